using UnityEngine;

/// <summary>
/// Applies the current chapter's colour to the floor, a darkened copy to the wall material and the
/// camera background.
/// </summary>
public class MaterialHandler : MonoBehaviour
{
	[HideInInspector] public GameController gameControllerScript;
	
	public Color currentColour = Color.white;
	
	
	[HideInInspector] public GameObject floor;
	
	
	public Color defWallCol = Color.gray;
	public Material wallMaterial;
	public float darkenFactor = 0.5f;
	
	public Color defHoleCol = Color.white;
	public Material holeMaterial;
	public float holeDarkenFactor = 0.5f;
	
	public void Awake() {
		gameControllerScript = (GameController)GetComponent(typeof(GameController));
		
		SetColours();
	}
	
	public void OnLevelWasLoaded()
	{
		SetColours();
	}
	
	public void Update() {
	}
	
	public void SetColours()
	{
		// The darkening also serves the background, so it is set even when no wall material is assigned.
		Vector4 darkenVector4 = new Vector4(darkenFactor,darkenFactor,darkenFactor,1);
		
		// Skips recolouring while the controller is being torn down.
		if(!((GameController)GetComponent(typeof(GameController))).beingDestroyed)
		{
			currentColour = gameControllerScript.chapters[gameControllerScript.currentChapter].colour;
			
			// set floor colour
			floor = GameObject.FindWithTag("Floor");
			// Needs an object tagged "Floor" in every loaded scene.
			floor.renderer.material.color = currentColour;
			
			
			if(wallMaterial) {
				// set darkend wall colour
				// Multiplying by (f, f, f, 1) scales RGB and keeps alpha, e.g. factor 0.5 turns
				// (1, 0.8, 0.4) into (0.5, 0.4, 0.2).
				wallMaterial.color = gameControllerScript.chapters[gameControllerScript.currentChapter].colour * darkenVector4;
			}
			
			// set background colour to match the material colour as well
			Camera.main.backgroundColor = gameControllerScript.chapters[gameControllerScript.currentChapter].colour * darkenVector4;
		}
	}
	
	public void OnApplicationQuit()
	{
		// Set the wall colour back to default; this was needed as if colour was set to the final level colour when the game closes, it saved that colour and was the one displayed when loaded again.
		if(wallMaterial)
			wallMaterial.color = defWallCol;
	}
}
