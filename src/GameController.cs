using System.Collections;
using UnityEngine;

/// <summary>
/// Kept across scenes on the object tagged GameController: chapters, the current chapter and level,
/// the control settings, pause, and what happens when a level is finished or failed.
/// </summary>
public class GameController : MonoBehaviour {
	
	public static GameController instance;
	
	public string[] nonLevelScenes;
	public ChapterProperties[] chapters;
	
	public int currentChapter;
	public int currentLevel;
	
	public bool isDebugMode = false;
	public bool adFree = false;
	
	[HideInInspector] public bool paused = false;
	[HideInInspector] public bool inMenu = true;
	[HideInInspector] public bool beingDestroyed = false;
	[HideInInspector] public bool isFirstTimePlaying;
	[HideInInspector] public bool flipAxis;
	[HideInInspector] public bool xInversion;
	[HideInInspector] public bool yInversion;
	
	[HideInInspector] public ExternalGameData externalDataHandler;
	[HideInInspector] public ScreenFader fader;
	
	[HideInInspector] public float levelTime;
	[HideInInspector] public bool failed;
	
	public void Awake() {
		// The Menu scene loaded again brings a second copy, which removes itself.
		if(instance != null && instance != this) {
			beingDestroyed = true;
			Destroy(gameObject);
			return;
		}
		
		instance = this;
		DontDestroyOnLoad(gameObject);
		
		externalDataHandler = (ExternalGameData)GetComponent(typeof(ExternalGameData));
		fader = (ScreenFader)GetComponent(typeof(ScreenFader));
		
		inMenu = System.Array.IndexOf(nonLevelScenes, Application.loadedLevelName) != -1;
	}
	
	public void OnLevelWasLoaded() {
		inMenu = System.Array.IndexOf(nonLevelScenes, Application.loadedLevelName) != -1;
		paused = false;
		failed = false;
		levelTime = 0;
	}
	
	public void Update() {
		if(!inMenu) {
			// The back key pauses a level and resumes it again.
			if(Input.GetKeyUp(KeyCode.Escape)) {
				paused = !paused;
				foreach(RigidbodyPauseHandle pauseHandle in FindObjectsOfType(typeof(RigidbodyPauseHandle))) {
					if(paused)
						pauseHandle.OnPause();
					else
						pauseHandle.OnResume();
				}
			}
			
			if(!paused)
				levelTime += Time.deltaTime;
		}
	}
	
	public IEnumerator DisplayInterstitial() {
		if(!adFree)
			Interstitial.Show();
		yield break;
	}
	
	/// <summary>
	/// True when every level from indexRange.x to indexRange.y of the chapter is completed.
	/// </summary>
	public bool CheckChapterComplete(int chapter) {
		for(int i = (int)chapters[chapter].indexRange.x; i <= (int)chapters[chapter].indexRange.y; i++) {
			if(!externalDataHandler.GetLvlData(i).completed)
				return false;
		}
		return true;
	}
	
	public void Finish() {
		externalDataHandler.UpdateBestTime(currentLevel, levelTime);
		externalDataHandler.SetLevelComplete(currentLevel);
		externalDataHandler.UpdateMiscData(1, 0);
		fader.GotoLevel("LevelSelect");
	}
	
	/// <summary>
	/// Called every frame once the ball is gone, so the failure is counted only once.
	/// </summary>
	public void Fail() {
		if(failed)
			return;
		failed = true;
		externalDataHandler.UpdateMiscData(0, 1);
		fader.GotoLevel(Application.loadedLevelName);
	}
}
