using UnityEngine;

/// <summary>
/// Full-screen black overlay that fades in on each scene start and fades out before loading the
/// next scene.
/// </summary>
[RequireComponent (typeof (GUITexture))]
public class ScreenFader : MonoBehaviour {
	
	public float fadeSpeed = 1;
	
	public bool sceneStarting = true;
	public bool sceneEnding = false;
	public string levelGoingTo;
	
	
	public void Awake() {
		guiTexture.color = Color.black;
		guiTexture.enabled = true;
		// The overlay is sized to the screen once; a later resolution change is not followed.
		guiTexture.pixelInset = new Rect(0,0,Screen.width,Screen.height);
	}
	
	public void OnLevelWasLoaded () {
		sceneEnding = false;
		guiTexture.color = Color.black;
		guiTexture.enabled = true;
		sceneStarting = true;
	}
	
	// Update is called once per frame
	public void Update () {
		if(sceneStarting)
			StartScene ();
			
		if(sceneEnding)
			EndScene ();
	}
	
	public void FadeToClear() {
		// Lerp by speed times frame time gives an easing fade that never quite reaches its goal,
		// hence the alpha thresholds below.
		guiTexture.color = Color.Lerp(guiTexture.color,Color.clear,fadeSpeed * Time.deltaTime);
	}
	
	public void FadeToBlack() {
		guiTexture.color = Color.Lerp(guiTexture.color,Color.black,fadeSpeed * Time.deltaTime);
	}
	
	public void GotoLevel(string lvlStr) {
		sceneStarting = false;
		
		levelGoingTo = lvlStr;
		sceneEnding = true;
	}
	
	public void StartScene() {
		FadeToClear ();
		
		// If the texture is almost clear...
		if(guiTexture.color.a <= 0.05f)
		{
			// ... set the colour to clear and disable the GUITexture.
			guiTexture.color = Color.clear;
			guiTexture.enabled = false;
			
			// The scene is no longer starting.
			sceneStarting = false;
		}
	}
	
	public void EndScene() {
		// Make sure the texture is enabled.
		guiTexture.enabled = true;
		
		// Start fading towards black.
		FadeToBlack();
		
		// Loading starts at 90% opacity rather than full, since the lerp only approaches black.
		if(guiTexture.color.a >= 0.9f) {
			if(Application.CanStreamedLevelBeLoaded(levelGoingTo)) {
				Application.LoadLevel(levelGoingTo);
				sceneEnding = false;
			}
			else
				Application.Quit();
		}
	}
}
