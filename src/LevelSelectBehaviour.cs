/*
 * Shows the levels of the chapter stored in GameController.currentChapter as a paged grid of
 * numbered buttons and turns completed single-touch presses into scene loads. Start derives the
 * chapter's first global level index and its level count from the chapter's inclusive indexRange.
 * CreateButtons builds one page, and ArrowFunctions gates paging and dims arrows that cannot be
 * used. Button slots map to global level indices through startIndex plus the page offset; that
 * index both picks the LevelData and names the scene to load.
 */
using UnityEngine;

[System.Serializable]
public class LevelSelectBehaviour : MonoBehaviour {
	//Declare Variables
	public GameObject lvlButtonPrefab;
	public Color defColour = Color.black, hoverColour = Color.green;
	public TextMesh backButtonMesh, unlockButtonMesh,chapterLabelMesh;
	/// <summary>
	/// Five columns by three rows, so 15 levels per page.
	/// </summary>
	public int hNum = 5, vNum = 3;
	public GameObject arrowLeft, arrowRight;
	[HideInInspector]
	public GameObject[] lvlButtons;
	[HideInInspector]
	public int lvlCount, buttonNum;
	/// <summary>
	/// chpt is the zero-based chapter shown; startIndex is the global index of its first level.
	/// </summary>
	public int chpt, startIndex;
	[HideInInspector]
	public GameController gameControllerScript;
	[HideInInspector]
	public ExternalGameData externalDataHandler;
	[HideInInspector]
	public ScreenFader fader;
	public int page;
	public float interstitialChance = 0.5f;


	public virtual void Start() {
		gameControllerScript = (GameController)GameObject.FindWithTag("GameController").GetComponent(typeof(GameController));
		externalDataHandler = gameControllerScript.externalDataHandler;
		fader = gameControllerScript.fader;
		chpt = gameControllerScript.currentChapter;
		chapterLabelMesh.text = "Chapter " + (chpt+1);
		startIndex = (int)gameControllerScript.chapters[chpt].indexRange.x;
		// indexRange is inclusive at both ends: x=5 and y=14 give 14-5+1=10 levels.
		lvlCount = (int)(gameControllerScript.chapters[chpt].indexRange.y - gameControllerScript.chapters[chpt].indexRange.x + 1);
		buttonNum = Mathf.Min(vNum*hNum, lvlCount);
		CreateButtons();
		// Called only for its side effect of setting the arrows' alpha; the result is ignored.
		ArrowFunctions(0);
		float r = Random.value;
		Debug.Log(r);
		if(r < interstitialChance) StartCoroutine(gameControllerScript.DisplayInterstitial());	
	}

	public virtual void CreateButtons() {
		int horNum = 1, verNum = 1;
		// The last page holds only the remainder: 20 levels at 15 per page give 15 buttons on page
		// 0 and 20-15=5 on page 1.
		if(!ArrowFunctions(1)) buttonNum = lvlCount-(page*(vNum*hNum));
		else buttonNum = Mathf.Min(vNum*hNum, lvlCount);
		lvlButtons = new GameObject[buttonNum];
		for(int i=0;i<buttonNum;i++) {
			// Columns are 2 units apart and centred on zero: with hNum=5, x runs -4, -2, 0, 2, 4,
			// and with vNum=3 the rows sit at y=2, 0, -2.
			GameObject lvlButtonObj = (GameObject)Instantiate(lvlButtonPrefab, new Vector3(horNum*2-(hNum+1), vNum+1-verNum*2, 0), Quaternion.identity);
			lvlButtons[i] = lvlButtonObj;
			// The label is the level's number within the chapter, counting from 1, not its global
			// index.
			lvlButtonObj.GetComponent<TextMesh>().text = "" + (i+1+page*(hNum*vNum));
			buttonController tempButtonScript = (buttonController) lvlButtonObj.GetComponent(typeof(buttonController));
			// LevelData is looked up by global index: the chapter's first level plus the slot and
			// page offset.
			LevelData tempLvl = externalDataHandler.GetLvlData(startIndex+i+page*(hNum*vNum));
			if(tempLvl.isLocked) { 
				tempButtonScript.ButtonAlpha(0.3f);
				tempButtonScript.LockAlpha(1f);
				tempButtonScript.TickAlpha(0f);
			}
			else {
				tempButtonScript.ButtonAlpha(1f);
				tempButtonScript.LockAlpha(0f);
			}
			// Completion overrides the locked look, so a completed level shows full alpha and a
			// tick.
			if(tempLvl.completed) {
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
	/// Must run before CreateButtons changes buttonNum, or buttons from the old page would be left
	/// behind.
	/// </summary>
	public virtual void DestroyButtons() {
		for(int i=0;i<buttonNum;i++) {
			Destroy(lvlButtons[i]);
			lvlButtons[i] = null;
		}
	}
	
	/// <summary>
	/// Returns whether the left arrow (argument 0) or the right arrow (any other value) can page,
	/// and sets both arrows' alpha as a side effect.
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
		
		// The 0.01 offset keeps exact multiples from opening an empty page: 15 levels at 15 per
		// page gives floor(0.99)=0, so page 0 is last.
		if(page >= Mathf.Floor((float)(lvlCount*1.0f)/(float)(vNum*hNum)-0.01f)) {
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
			//if the chapter select level is not yet added, quit the application
			if(Application.CanStreamedLevelBeLoaded("ChapterSelect")) gameControllerScript.GetComponent<ScreenFader>().GotoLevel("ChapterSelect");
			else Application.Quit();
		}


		// A single touch is required, and none while the fader is transitioning.
		if(Input.touchCount == 1 && !fader.sceneStarting && !fader.sceneEnding) {
			Touch touch = Input.GetTouch(0) ;
			RaycastHit hit = new RaycastHit () ;
			if(Physics.Raycast(camera.ScreenToWorldPoint(new Vector3(touch.position.x,touch.position.y,camera.nearClipPlane)),Vector3.forward, out hit, 100))
			{
				Debug.DrawRay(camera.ScreenToWorldPoint(new Vector3(touch.position.x,touch.position.y,camera.nearClipPlane)), Vector3.forward*10, Color.green);
				if(hit.transform.tag == "LvlButton") {
					// The global level index is the slot plus the page offset plus the chapter's
					// first level.
					int tempInt = matchObj(hit.transform.gameObject) + page*(hNum*vNum) + startIndex;
					LevelData tempLvl = externalDataHandler.GetLvlData(tempInt);
					if(!tempLvl.isLocked) {
						if(touch.phase == TouchPhase.Began ) hit.transform.gameObject.GetComponent<TextMesh>().color = hoverColour;
						else if( touch.phase == TouchPhase.Ended && hit.transform.gameObject.GetComponent<TextMesh>().color == hoverColour) {
							string tempStr = "Level" + tempInt;
							if(Application.CanStreamedLevelBeLoaded(tempStr)) {
								gameControllerScript.GetComponent<ScreenFader>().GotoLevel(tempStr);
								// Stores the chosen level on the shared controller before the fade
								// finishes.
								gameControllerScript.currentLevel = tempInt;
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
						if(Application.CanStreamedLevelBeLoaded("ChapterSelect")) gameControllerScript.GetComponent<ScreenFader>().GotoLevel("ChapterSelect");
						else Application.Quit();
					}
				}
				else if (hit.transform.gameObject == unlockButtonMesh.gameObject) {
					if(touch.phase == TouchPhase.Began) unlockButtonMesh.color = hoverColour;
					else if(touch.phase == TouchPhase.Ended && unlockButtonMesh.color == hoverColour) {
						// Debug only: marks this chapter's last level complete and reloads the
						// scene to redraw the buttons.
						externalDataHandler.SetLevelComplete(startIndex+lvlCount-1);
						Application.LoadLevel(Application.loadedLevel);
					}
				}
			}


			if(touch.phase == TouchPhase.Ended) {
				backButtonMesh.color = defColour;
				unlockButtonMesh.color = defColour;
				// Disabled arrows are skipped so their half alpha is not overwritten by opaque
				// white.
				if(ArrowFunctions(0)) arrowLeft.renderer.material.color = Color.white;
				if(ArrowFunctions(1)) arrowRight.renderer.material.color = Color.white;
				var tempArray = GameObject.FindGameObjectsWithTag("LvlButton");
				foreach (var tempObj in tempArray) {
					tempObj.GetComponent<TextMesh>().color = defColour;
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the slot of obj among this page's buttons, or -1 if it is not one of them.
	/// </summary>
	public virtual int matchObj(GameObject obj) {
		int rInt=-1;
		for(int i=0;i<buttonNum;i++) {
			if(lvlButtons[i]==obj) rInt = i;
		}
		return rInt;
	}
}
