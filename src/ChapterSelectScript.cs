/*
 * Builds a paged grid of chapter buttons and handles single-touch input on them, on the page
 * arrows, on the back button and on a debug unlock button. Start takes the shared GameController,
 * its data handler and its fader, counts the chapters, then has CreateButtons lay out page zero.
 * ArrowFunctions dims any arrow that cannot be used and reports whether paging that way is
 * allowed. An action fires only when a press begins on a control, which tints it with hoverColour,
 * and ends on that same control. Paging calls DestroyButtons before CreateButtons, so buttonNum
 * still matches the array being torn down.
 */
using UnityEngine;

[System.Serializable]
public class ChapterSelectScript : MonoBehaviour {
	//Declare Variables
	public GameObject chptButtonPrefab;
	public Color defColour = Color.black, hoverColour = Color.green;
	public TextMesh backButtonMesh, unlockButtonMesh;
	/// <summary>
	/// Columns and rows per page. One page holds hNum*vNum buttons, and each chapter index is
	/// offset by page times that product.
	/// </summary>
	public int hNum = 2, vNum = 2;
	public GameObject arrowLeft, arrowRight;
	[HideInInspector]
	public GameObject[] chptButtons;
	[HideInInspector]
	public int lvlCount, chptCount, buttonNum;
	[HideInInspector]
	public GameController gameControllerScript;
	[HideInInspector]
	public ExternalGameData externalDataHandler;
	[HideInInspector]
	public ScreenFader fader;
	public int page;
	public float darkFactor = 0.5f;
	/// <summary>
	/// Random.value lies in [0,1], so 0.3 shows an interstitial on roughly three Start calls in
	/// ten.
	/// </summary>
	public float interstitialChance = 0.3f;

	//UNITY FUNCTIONS
	public virtual void Start() {
		gameControllerScript = (GameController)GameObject.FindWithTag("GameController").GetComponent(typeof(GameController));
		externalDataHandler = gameControllerScript.externalDataHandler;
		fader = gameControllerScript.fader;

		// Level scenes are all build scenes minus the listed non-level ones; the debug unlock
		// marks the last of them complete.
		lvlCount = Application.levelCount - gameControllerScript.nonLevelScenes.Length;
		chptCount = gameControllerScript.chapters.Length;

		buttonNum = Mathf.Min(vNum*hNum, chptCount);
		CreateButtons();
		// The return value is unused; the call only sets both arrows' alpha for page zero.
		ArrowFunctions(0);
		float r = Random.value;
		if(r < interstitialChance) StartCoroutine(gameControllerScript.DisplayInterstitial());	
	}

	public virtual void CreateButtons() {
		int horNum = 1, verNum = 1;
		// On the last page only the remainder is built: with 6 chapters and 4 per page, page 0
		// gets 4 buttons and page 1 gets 6-4=2.
		if(!ArrowFunctions(1)) buttonNum = chptCount-(page*(vNum*hNum));
		else buttonNum = Mathf.Min(vNum*hNum, chptCount);
		chptButtons = new GameObject[buttonNum];
		for(int i=0;i<buttonNum;i++) {
			// Buttons fill row by row, 8 units apart, starting at -hNum*6+8; with hNum=vNum=2 the
			// columns sit at x=-4 and 4 and the rows at y=1 and -1.
			GameObject chptButtonObj = (GameObject)Instantiate(chptButtonPrefab, new Vector3(horNum*8-hNum*6, vNum+1-verNum*2, 0), Quaternion.identity);
			chptButtons[i] = chptButtonObj;
			chptButtonObj.GetComponent<TextMesh>().text = "Chapter " + (i+1+page*(hNum*vNum));
			buttonController tempButtonScript = (buttonController) chptButtonObj.GetComponent(typeof(buttonController));
			// A chapter counts as locked when its first level, indexRange.x, is locked.
			LevelData tempLvl = externalDataHandler.GetLvlData((int)gameControllerScript.chapters[i+page*(hNum*vNum)].indexRange.x);
			Vector4 darken = new Vector4(darkFactor,darkFactor,darkFactor,1f);
			if(tempLvl.isLocked) { 
				tempButtonScript.ButtonAlpha(0.3f);
				tempButtonScript.LockAlpha(1f);
				tempButtonScript.TickAlpha(0f);
				// Locked chapters are darkened further: with darkFactor 0.5 the colour is
				// multiplied by 0.2 per channel and its alpha by 0.4, against 0.5 and 1 when
				// unlocked.
				tempButtonScript.InsideColour(gameControllerScript.chapters[i+page*(hNum*vNum)].colour*(Color)(darken/2.5f));
			}
			else {
				tempButtonScript.ButtonAlpha(1f);
				tempButtonScript.LockAlpha(0f);
				tempButtonScript.InsideColour(gameControllerScript.chapters[i+page*(hNum*vNum)].colour*(Color)darken);
			}
			// A completed chapter overrides the locked look, showing full alpha, no lock and a
			// tick.
			if(gameControllerScript.CheckChapterComplete(i+page*(hNum*vNum))) {
				tempButtonScript.ButtonAlpha(1f);
				tempButtonScript.LockAlpha(0f);
				tempButtonScript.TickAlpha(1f);
			}
			else tempButtonScript.TickAlpha(0f);
			horNum++;
			if(horNum==hNum+1) {
				horNum = 1;
				verNum++; 
			}
		}
	}
	
	/// <summary>
	/// Loops over the current buttonNum, so it must run before CreateButtons recomputes that count
	/// for the new page.
	/// </summary>
	public virtual void DestroyButtons() {
		for(int i=0;i<buttonNum;i++) {
			Destroy(chptButtons[i]);
			chptButtons[i] = null;
		}
	}
	/// <summary>
	/// Argument 0 asks about the left arrow and any other value about the right. Each call also
	/// resets both arrows' alpha to 0.5 or 1.
	/// </summary>
	public virtual bool ArrowFunctions(int arrow) {
		bool leftValid = false, rightValid = false;
		if(page == 0) {
			float temp = 0.5f;
			Color tempColour = arrowLeft.renderer.material.color;
			tempColour.a = temp;
			arrowLeft.renderer.material.color = tempColour;
			leftValid = false;
		}
		else {
			int temp = 1;
			Color tempColour = arrowLeft.renderer.material.color;
			tempColour.a = temp;
			arrowLeft.renderer.material.color = tempColour;
			leftValid = true;
		}

		// Subtracting 0.01 keeps an exact multiple from allowing an empty page: 8 chapters at 4
		// per page gives floor(1.99)=1, so page 1 is last.
		if(page >=  Mathf.Floor((float)(chptCount*1.0f)/(float)(vNum*hNum) - 0.01f)) {
			float temp = 0.5f;
			Color tempColour = arrowRight.renderer.material.color;
			tempColour.a = temp;
			arrowRight.renderer.material.color = tempColour;
			rightValid = false;
		}
		else {
			int temp = 1;
			Color tempColour = arrowRight.renderer.material.color;
			tempColour.a = temp;
			arrowRight.renderer.material.color = tempColour;
			rightValid = true;
		}
		return arrow==0 ? leftValid : rightValid;
	}
	
	public virtual void Update() {
		if(gameControllerScript.isDebugMode) unlockButtonMesh.gameObject.SetActive(true);
		else unlockButtonMesh.gameObject.SetActive(false);
		if(Input.GetKeyUp(KeyCode.Escape)) { 
			//if the menu level is not yet added, quit the application
			if(Application.CanStreamedLevelBeLoaded("Menu")) gameControllerScript.GetComponent<ScreenFader>().GotoLevel("Menu");
			else Application.Quit();
		}

		// Input is ignored during multi-touch and while the fader is mid-transition, so one tap
		// cannot start two scene loads.
		if(Input.touchCount == 1 && !fader.sceneStarting && !fader.sceneEnding)
		{

			Touch touch = Input.GetTouch(0) ;
			RaycastHit hit = new RaycastHit () ;
			// The ray starts at the touch point on the near clip plane and goes 100 units along
			// world forward, using the camera on this same object.
			if(Physics.Raycast(camera.ScreenToWorldPoint(new Vector3(touch.position.x,touch.position.y,camera.nearClipPlane)),Vector3.forward, out hit, 100))
			{
				Debug.DrawRay(camera.ScreenToWorldPoint(new Vector3(touch.position.x,touch.position.y,camera.nearClipPlane)), Vector3.forward*10, Color.green);
				if(hit.transform.tag == "ChptButton") {
					// matchObj gives the slot on this page; adding page*hNum*vNum turns it into
					// the chapter index.
					int tempInt = matchObj(hit.transform.gameObject) + page*(hNum*vNum);
					LevelData tempLvl = externalDataHandler.GetLvlData((int)gameControllerScript.chapters[tempInt].indexRange.x);
					if(!tempLvl.isLocked) {
						if(touch.phase == TouchPhase.Began ) hit.transform.gameObject.GetComponent<TextMesh>().color = hoverColour;
						else if( touch.phase == TouchPhase.Ended && hit.transform.gameObject.GetComponent<TextMesh>().color == hoverColour) {
							if(Application.CanStreamedLevelBeLoaded("LevelSelect")) {
								gameControllerScript.GetComponent<ScreenFader>().GotoLevel("LevelSelect");
								// The chosen chapter and its first level are stored on the
								// controller for the next scene to read.
								gameControllerScript.currentChapter = tempInt;
								gameControllerScript.currentLevel = (int)gameControllerScript.chapters[tempInt].indexRange.x;
							}
							else {
								Application.Quit();
								Debug.Log("ERROR");
							}
						}
					}
				}
				
				if (hit.transform.gameObject == arrowLeft) {
					if(touch.phase == TouchPhase.Began) {
						if(ArrowFunctions(0)) arrowLeft.renderer.material.color = hoverColour;
					}
					else if(touch.phase == TouchPhase.Ended && ArrowFunctions(0) && arrowLeft.renderer.material.color == hoverColour) {
						page--;
						arrowLeft.renderer.material.color = Color.white;
						DestroyButtons();
						CreateButtons();
					}
				}
				else if (hit.transform.gameObject == arrowRight) {
					if(touch.phase == TouchPhase.Began) {
						if(ArrowFunctions(1)) arrowRight.renderer.material.color = hoverColour;
					}
					else if(touch.phase == TouchPhase.Ended && ArrowFunctions(1) && arrowRight.renderer.material.color == hoverColour) {
						page++;
						arrowRight.renderer.material.color = Color.white;
						DestroyButtons();
						CreateButtons();
					}
				}
				else if (hit.transform.gameObject == backButtonMesh.gameObject) {
					if(touch.phase == TouchPhase.Began) backButtonMesh.color = hoverColour;
					else if(touch.phase == TouchPhase.Ended && backButtonMesh.color == hoverColour) {
						if(Application.CanStreamedLevelBeLoaded("Menu")) gameControllerScript.GetComponent<ScreenFader>().GotoLevel("Menu");
						else Application.Quit();
					}
				}
				else if (hit.transform.gameObject == unlockButtonMesh.gameObject) {
					if(touch.phase == TouchPhase.Began) unlockButtonMesh.color = hoverColour;
					else if(touch.phase == TouchPhase.Ended && unlockButtonMesh.color == hoverColour) {
						// Debug only: marks the last level complete, recomputes lock states and
						// reloads this scene so the buttons rebuild.
						externalDataHandler.SetLevelComplete(lvlCount-1);
						externalDataHandler.SetLockedLevels();
						Application.LoadLevel(Application.loadedLevel);
					}
				}
			}

			if(touch.phase == TouchPhase.Ended) {
				backButtonMesh.color = defColour;
				unlockButtonMesh.color = defColour;
				// Only usable arrows are reset, because white's full alpha would undo the 0.5
				// dimming on a disabled arrow.
				if(ArrowFunctions(0)) arrowLeft.renderer.material.color = Color.white;
				if(ArrowFunctions(1)) arrowRight.renderer.material.color = Color.white;
				var tempArray = GameObject.FindGameObjectsWithTag("ChptButton");
				foreach (var tempObj in tempArray) {
					tempObj.GetComponent<TextMesh>().color = defColour;
				}
			}
		}
	}

	/// <summary>
	/// Linear search of this page's buttons; it returns the slot index, or -1 when the object is
	/// not one of them.
	/// </summary>
	public virtual int matchObj(GameObject obj) {
		int rInt=-1;
		for(int i=0;i<buttonNum;i++) {
			if(chptButtons[i]==obj) rInt = i;
		}
		return rInt;
	}
}
