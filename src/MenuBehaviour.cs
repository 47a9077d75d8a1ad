/*
 * Runs the main menu by hit-testing a single touch against its buttons each frame. The menu reads
 * settings and progress from the GameController found by tag. Scene changes go through that
 * controller's ScreenFader. A button fires only when the touch both begins and ends on it. The
 * hover colour marks the press between those two phases. When the touch ends, every button colour
 * is reset.
 */
using UnityEngine;

public class MenuBehaviour : MonoBehaviour {
	
	public string levelToLoad;
	
	[HideInInspector] public GameController gameControllerScript;
	[HideInInspector] public ScreenFader fader;
	
	public Color defColour = Color.black;
	public Color hoverColour = Color.green;
	
	public TextMesh	playButtonMesh;
	public TextMesh levelSelectButton;
	public TextMesh	quitButtonMesh;
	public GameObject optionsButton;
	public GameObject rateButton;
	public GameObject noAdsButton;
	public GameObject resetLevelButton;
	public GameObject resetLevelCosmetic;
	/// <summary>
	/// Captured in Start because the reset cosmetic's own colour is restored on release, unlike the
	/// icons, which go back to white.
	/// </summary>
	[HideInInspector] public Color resetColourOrigin;
	
	// Use this for initialization
	public void Start () {
		gameControllerScript = (GameController)GameObject.FindWithTag("GameController").GetComponent(typeof(GameController));
		fader = gameControllerScript.fader;
		
		resetColourOrigin = resetLevelCosmetic.renderer.material.color;
		
		if(GameController.instance.adFree)
			noAdsButton.SetActive(false);
	}
	
	// Update is called once per frame
	public void Update () {
		// Re-evaluated every frame, so the reset button appears or hides as soon as debug mode
		// changes.
		if(gameControllerScript.isDebugMode)
			resetLevelButton.SetActive(true);
		else
			resetLevelButton.SetActive(false);
		
		// Touches are ignored while the fader is fading in or out, so no button can fire during a
		// scene transition.
		if(Input.touchCount == 1 && !fader.sceneStarting && !fader.sceneEnding)	{
			
			Touch t = Input.GetTouch(0);
		
			RaycastHit hit = new RaycastHit();
			// The ray starts at the touch point on the near plane and runs along world forward,
			// not the camera's view direction, so buttons must sit ahead on +z within 100 units to
			// be hit.
			if (Physics.Raycast(camera.ScreenToWorldPoint(new Vector3(t.position.x, t.position.y, camera.nearClipPlane)), Vector3.forward, out hit,100)) {
				
				Debug.DrawRay(camera.ScreenToWorldPoint(new Vector3(t.position.x, t.position.y, camera.nearClipPlane)), Vector3.forward * 10, Color.green);
				
				if(hit.transform.gameObject == playButtonMesh.gameObject) {
				
					// Turning the button hover-coloured on Began is what arms it; a touch that
					// starts elsewhere and slides on ends with the default colour and does
					// nothing.
					if(t.phase == TouchPhase.Began)
						playButtonMesh.color = hoverColour;
					else if(t.phase == TouchPhase.Ended && playButtonMesh.color == hoverColour)
					{
						// The scene name is built from the stored level index, e.g. currentLevel 3
						// gives "Level3"; if that scene is not in the build, the app quits
						// instead.
						string lvlStr = "Level" + gameControllerScript.currentLevel;
						
						if(Application.CanStreamedLevelBeLoaded(lvlStr))
							fader.GotoLevel(lvlStr);
						else
							Application.Quit();
					}
					
				}
				else if(hit.transform.gameObject == levelSelectButton.gameObject){
				
					if(t.phase == TouchPhase.Began)
						levelSelectButton.color = hoverColour;
					else if(t.phase == TouchPhase.Ended && levelSelectButton.color == hoverColour)
					{
						if(Application.CanStreamedLevelBeLoaded("ChapterSelect"))
							fader.GotoLevel("ChapterSelect");
						else
							Application.Quit();
					}
				
				}
				else if(hit.transform.gameObject == quitButtonMesh.gameObject) {
				
					if(t.phase == TouchPhase.Began)
						quitButtonMesh.color = hoverColour;
					else if(t.phase == TouchPhase.Ended && quitButtonMesh.color == hoverColour)
					{
						Application.Quit();
					}
				
				}
				else if(hit.transform.gameObject == optionsButton) {
				
					if(t.phase == TouchPhase.Began)
						optionsButton.renderer.material.color = hoverColour;
					else if(t.phase == TouchPhase.Ended && optionsButton.renderer.material.color == hoverColour)
					{
						if(Application.CanStreamedLevelBeLoaded("Options"))
							fader.GotoLevel("Options");
						else
							Application.Quit();
					}
				
				}
				else if(hit.transform.gameObject == rateButton) {
				
					if(t.phase == TouchPhase.Began)
						rateButton.renderer.material.color = hoverColour;
					else if(t.phase == TouchPhase.Ended && rateButton.renderer.material.color == hoverColour)
					{
						// Opens the app's store page in an external browser or store app.
						Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_APP_ID");
					}
				
				}
				else if(hit.transform.gameObject == noAdsButton) {
				
					if(t.phase == TouchPhase.Began)
						noAdsButton.renderer.material.color = hoverColour;
					else if(t.phase == TouchPhase.Ended && noAdsButton.renderer.material.color == hoverColour)
					{
						// The no-ads purchase is handed off entirely to the billing singleton.
						InAppBilling.instance.BuyAdFree();
					}
				}
				else if(hit.transform.gameObject == resetLevelButton) {
				
					if(t.phase == TouchPhase.Began)
						resetLevelCosmetic.renderer.material.color = hoverColour;
					else if(t.phase == TouchPhase.Ended && resetLevelCosmetic.renderer.material.color == hoverColour) {
					
						// The level is zeroed both before and after the data calls, and the
						// chapter after them, so the menu always ends at level 0 of chapter 0.
						gameControllerScript.currentLevel = 0;
					
						gameControllerScript.externalDataHandler.ResetData();
						gameControllerScript.externalDataHandler.SetLockedLevels();
						
						gameControllerScript.currentLevel = 0;
						gameControllerScript.currentChapter = 0;
					
					}
				}
			
			}
			// This runs after the button checks in the same frame, so an armed button fires before
			// its colour is cleared. A release off any button just cancels the press.
			if(t.phase == TouchPhase.Ended) {
				playButtonMesh.color = defColour;
				levelSelectButton.color = defColour;
				quitButtonMesh.color = defColour;
				
				// Icon buttons reset to white rather than defColour, which applies only to the
				// text buttons.
				optionsButton.renderer.material.color = Color.white;
				rateButton.renderer.material.color = Color.white;
				noAdsButton.renderer.material.color = Color.white;
				resetLevelCosmetic.renderer.material.color = resetColourOrigin;
			}
		}
	}
}
