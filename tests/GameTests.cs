/*
 * Plays the game end to end under xUnit: each test starts it through Program.Start on a fresh data
 * folder, drives it with text commands through Program.Do (tap a label, wait, press a key, set a
 * tilt), then checks the scene, the objects found by name or label, the GameController and its
 * saved data. Console output is captured so printed messages can be checked. A second Start within
 * one test reopens the same folder, which is how saving is tested. Parallel runs are off because
 * the tests share the console and static engine and controller state.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the player's scenes with its own commands, as a person at the player would.
public class GameTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test gets its own empty save folder,
	/// which Dispose deletes again.
	/// </summary>
	string data = Path.Combine(Path.GetTempPath(), "tilt-test-" + Guid.NewGuid());
	StringWriter output = new StringWriter();

	public GameTests()
	{
		Directory.CreateDirectory(data);
		Console.SetOut(output);
	}

	public void Dispose()
	{
		Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
		Directory.Delete(data, true);
	}

	void Start(params string[] flags)
	{
		// The data flag sends saving to the temporary folder; the wait of 200 lets the opening
		// fade end, since a tap after only 100 is still ignored, as TapsWhileFadingAreIgnored
		// shows.
		Program.Start(flags.Concat(new[] { "--data", data }).ToArray());
		Do("wait 200");
	}

	void Do(params string[] lines) { foreach (string line in lines) Program.Do(line); }

	// A scene change: the fade out, the load and the fade in.
	void Go(string tap) { Do("tap " + tap, "wait 300"); }

	static GameController Controller { get { return GameController.instance; } }
	static ExternalGameData Saved { get { return Controller.externalDataHandler; } }
	static string Scene { get { return Application.loadedLevelName; } }
	/// <summary>
	/// Takes the first active object in Engine.objects order whose name or TextMesh text matches,
	/// so buttons are found by their visible label; null when none matches.
	/// </summary>
	static GameObject Find(string name) { return Engine.objects.Find(go => go.activeInHierarchy && (go.name == name || go.GetComponent<TextMesh>() != null && go.GetComponent<TextMesh>().text == name)); }
	static buttonController Button(GameObject button) { return (buttonController)button.GetComponent(typeof(buttonController)); }
	static buttonController Button(string text) { return Button(Find(text)); }
	static Vector3 BallPosition { get { return Find("Ball").transform.position; } }

	[Fact]
	public void StartShowsMenuKeepsControllerAndCreatesSaveFile()
	{
		Start();
		Assert.Equal("Menu", Scene);
		Assert.False(Find("GameController").guiTexture.enabled);
		Assert.True(File.Exists(Path.Combine(data, "GameData.xml")));
		Assert.True(Controller.isFirstTimePlaying);
		GameController first = Controller;
		Go("Options");
		Go("Back");
		Assert.Equal("Menu", Scene);
		// Going to Options and back reloads the menu; the same instance and a single tagged object
		// show that the kept controller is not doubled by the reload.
		Assert.Same(first, Controller);
		Assert.Single(GameObject.FindGameObjectsWithTag("GameController"));
		Start();
		Assert.False(Controller.isFirstTimePlaying);
	}

	[Fact]
	public void QuitSavesAndEndsRateOpensStorePage()
	{
		Start();
		Do("tap Rate");
		Assert.Contains("open URL: https://play.google.com/store/apps/details?id=YOUR_APP_ID", output.ToString());
		// This is held only in memory; the restart after Quit proves that quitting wrote it to the
		// file.
		Saved.UpdateMiscData(1, 0);
		Do("tap Quit");
		Assert.True(Application.hasQuit);
		Start();
		Assert.Equal(1, Saved.myData._Misc.totalSuccesses);
	}

	[Fact]
	public void MenuOpensChapterSelectOptionsAndCurrentLevel()
	{
		Start();
		Go("Level Select");
		Assert.Equal("ChapterSelect", Scene);
		Do("key escape", "wait 300");
		Assert.Equal("Menu", Scene);
		Go("Options");
		Assert.Equal("Options", Scene);
		Do("key escape", "wait 300");
		Controller.currentLevel = 2;
		Go("Play");
		Assert.Equal("Level2", Scene);
	}

	[Fact]
	public void ChapterSelectPagesLocksAndOpensChapter()
	{
		Start();
		Go("Level Select");
		GameObject chapter2 = Find("Chapter 2");
		// At the start only chapter 1 is open: its lock is hidden, while chapter 2 shows its lock
		// and has its background dimmed to 0.3 alpha.
		Assert.Equal(1, Button("Chapter 1").background.color.a);
		Assert.Equal(0, Button("Chapter 1").lockSprite.color.a);
		Assert.Equal(1, Button(chapter2).lockSprite.color.a);
		Assert.Equal(0.3f, Button(chapter2).background.color.a, 3);
		Do("tap Right");
		Assert.NotNull(Find("Chapter 5"));
		Assert.Null(Find("Chapter 1"));
		Do("tap Left", "tap Chapter 2", "wait 300");
		Assert.Equal("ChapterSelect", Scene);
		Go("Back");
		Assert.Equal("Menu", Scene);
		for (int i = 0; i < 4; i++) Saved.SetLevelComplete(i);
		Go("Level Select");
		Assert.Equal(1, Button("Chapter 1").tickSprite.color.a);
		Assert.Equal(0, Button("Chapter 2").tickSprite.color.a);
		Go("Chapter 1");
		Assert.Equal("LevelSelect", Scene);
		Assert.Equal("Chapter 1", Find("Chapter Label").GetComponent<TextMesh>().text);
	}

	[Fact]
	public void LevelSelectPagesLocksAndOpensLevel()
	{
		Start();
		Saved.SetLevelComplete(15);
		// Locks follow the highest completed level: with 15 done, levels up to 18 open (three past
		// it, as LocksFollowHighestCompletedLevel shows for 9 and 12), so in chapter 5 button 3 is
		// open and button 4 locked.
		Saved.SetLockedLevels();
		Go("Level Select");
		Do("tap Right");
		Go("Chapter 5");
		Assert.Equal(15, GameObject.FindGameObjectsWithTag("LvlButton").Length);
		Assert.Equal(0, Button("3").lockSprite.color.a);
		Assert.Equal(1, Button("4").lockSprite.color.a);
		Do("tap 4", "wait 300");
		Assert.Equal("LevelSelect", Scene);
		Do("tap Right");
		Assert.NotNull(Find("16"));
		Go("Back");
		Assert.Equal("ChapterSelect", Scene);
		Go("Chapter 1");
		Assert.Equal(4, GameObject.FindGameObjectsWithTag("LvlButton").Count(b => Button(b).lockSprite.color.a == 0));
		Do("key escape", "wait 300");
		Assert.Equal("ChapterSelect", Scene);
		Go("Chapter 1");
		// Button 3 opens Level2, as labels count from 1 and level indices from 0.
		Go("3");
		Assert.Equal("Level2", Scene);
		Assert.Equal(2, Controller.currentLevel);
	}

	[Fact]
	public void OptionsCheckboxesResetAndCalibrationKept()
	{
		Start();
		Go("Options");
		Do("tap Flip Axis", "tap Invert X");
		Assert.True(Controller.flipAxis && Controller.xInversion && !Controller.yInversion);
		Assert.True(Find("Flip Axis Tick") != null);
		Do("tap Calibrate");
		Assert.NotNull(Find("Press to set calibration"));
		// The first Calibrate tap shows the prompt; the second stores a rotation made from the
		// current tilt, after which both inversions are on.
		Do("tilt 0.3 0 0.9", "tap Calibrate");
		Assert.True(Controller.xInversion && Controller.yInversion);
		Assert.NotNull(Find("Calibrated Tick"));
		Quaternion calibration = Saved.GetCustomCalibration();
		Assert.True(Vector3.Distance(calibration * new Vector3(0.3f, 0, 0.9f).normalized, new Vector3(0, 0, -1)) < 1e-4f);
		Go("Back");
		Start();
		// Quaternion == compares turns within a tolerance, so the value read back after the
		// restart still matches.
		Assert.True(Saved.GetCustomCalibration() == calibration);
		Go("Options");
		Assert.NotNull(Find("Calibrated Tick"));
		Do("tap Reset");
		Assert.False(Controller.flipAxis || Controller.xInversion || Controller.yInversion);
		Assert.True(Saved.GetCustomCalibration() == Quaternion.identity);
		Assert.Null(Find("Calibrated Tick"));
	}

	[Fact]
	public void NoAdsIsNotPaidAndAdFreeHidesButtonAndAds()
	{
		Start();
		Do("tap No Ads");
		Assert.Contains("not paid", output.ToString());
		Assert.False(Controller.adFree);
		Assert.NotNull(Find("No Ads"));
		// Set directly rather than paid for; the No Ads button goes only once the menu loads
		// again, hence Options and Back.
		Controller.adFree = true;
		Go("Options");
		Go("Back");
		Assert.Null(Find("No Ads"));
		Controller.StartCoroutine(Controller.DisplayInterstitial());
		Assert.DoesNotContain("Interstitial ad shown", output.ToString());
	}

	[Fact]
	public void InterstitialsByChanceOnChapterAndLevelSelect()
	{
		Start();
		// A wait of 114 lands after ChapterSelect has loaded but before its buttons exist, as the
		// empty list checks, so the chance can be set before the draw in the next wait of 1: 0
		// rules an advert out, then 1 in LevelSelect forces one.
		Do("tap Level Select", "wait 114");
		Assert.Equal("ChapterSelect", Scene);
		Assert.Empty(Find("MainCamera").GetComponent<ChapterSelectScript>().chptButtons);
		Find("MainCamera").GetComponent<ChapterSelectScript>().interstitialChance = 0;
		Do("wait 1");
		Assert.DoesNotContain("Interstitial ad shown", output.ToString());
		Do("wait 200", "tap Chapter 1", "wait 114");
		Assert.Empty(Find("MainCamera").GetComponent<LevelSelectBehaviour>().lvlButtons);
		Find("MainCamera").GetComponent<LevelSelectBehaviour>().interstitialChance = 1;
		Do("wait 1");
		Assert.Contains("Interstitial ad shown", output.ToString());
	}

	[Fact]
	public void DebugModeShowsFrameRateUnlockAndReset()
	{
		Start();
		Assert.Empty(Engine.guiLabels);
		Assert.Null(Find("Reset"));
		Start("--debug");
		Assert.Equal("50.00", Engine.guiLabels.Single());
		Saved.SetLevelComplete(5);
		Go("Reset");
		Assert.False(Saved.GetLvlData(5).completed);
		Assert.Equal(0, Controller.currentLevel);
		Go("Level Select");
		// Unlock in chapter select opens level 16 and chapter 4; in chapter 1's level select it
		// marks levels completed, level 3 among them.
		Go("Unlock");
		Assert.False(Saved.GetLvlData(16).isLocked);
		Assert.Equal(0, Button("Chapter 4").lockSprite.color.a);
		Go("Chapter 1");
		Go("Unlock");
		Assert.True(Saved.GetLvlData(3).completed);
	}

	[Fact]
	public void TapsWhileFadingAreIgnored()
	{
		// Started without the helper's wait of 200, so the tap after 100 falls in the fade and
		// must be ignored.
		Program.Start(new[] { "--data", data });
		Do("wait 100", "tap Options", "wait 300");
		Assert.Equal("Menu", Scene);
	}

	// From the level's start, after its fade-in.
	void Level(int index)
	{
		Start();
		Controller.currentLevel = index;
		Go("Play");
		Assert.Equal("Level" + index, Scene);
	}

	[Fact]
	public void TiltRollsBallThroughSettings()
	{
		// Default controls roll the ball along +x for an x tilt; flipping the axes sends that tilt
		// along -z; inverting both sends a y tilt along -z.
		RollWith(false, false, false, new Vector3(0.5f, 0, -0.8f), new Vector3(1, 0, 0));
		RollWith(true, false, false, new Vector3(0.5f, 0, -0.8f), new Vector3(0, 0, -1));
		RollWith(false, true, true, new Vector3(0, 0.5f, -0.8f), new Vector3(0, 0, -1));
	}

	void RollWith(bool flip, bool invertX, bool invertY, Vector3 tilt, Vector3 direction)
	{
		Start();
		Controller.flipAxis = flip;
		Controller.xInversion = invertX;
		Controller.yInversion = invertY;
		Go("Play");
		Do("tilt " + tilt.x + " " + tilt.y + " " + tilt.z, "wait 20");
		Vector3 moved = BallPosition - new Vector3(0, 0.5f, 0);
		// A dot product above 0.99 between unit vectors keeps the roll within about 8 degrees of
		// the expected direction, measured from the start at (0, 0.5, 0).
		Assert.True(Vector3.Dot(moved.normalized, direction) > 0.99f, moved.ToString());
	}

	[Fact]
	public void NoControlWhileFadingAndCalibrationTurnsTilt()
	{
		Start();
		Saved.SetCustomCalibration(new Vector3(0.5f, 0, -0.8f));
		// The tilt equals the stored calibration, so it reads as level: there is no control during
		// the fade at 200, and once control comes at 400 the ball has moved less than 0.01.
		Do("tilt 0.5 0 -0.8", "tap Play", "wait 200");
		Assert.False(Find("Ball").GetComponent<BallMovement>().control);
		Do("wait 200");
		Assert.True(Find("Ball").GetComponent<BallMovement>().control);
		Assert.True(Vector3.Distance(BallPosition, new Vector3(0, 0.5f, 0)) < 0.01f);
	}

	[Fact]
	public void FinishRecordsAndShowsLevelTicked()
	{
		Level(1);
		Do("tilt 0 0.5 -0.8", "wait 100");
		Assert.True(Find("Ball").GetComponent<BallMovement>().inVictory);
		Assert.True(Vector3.Distance(BallPosition, new Vector3(0, 0.5f, 4)) < 0.01f);
		Do("wait 300");
		Assert.Equal("LevelSelect", Scene);
		Assert.True(Saved.GetLvlData(1).completed);
		Assert.InRange(Saved.GetBestTime(1), 4, 6);
		Assert.Equal(1, Saved.myData._Misc.totalSuccesses);
		Assert.Equal(1, Button("2").tickSprite.color.a);
		// Completing level 1 opens up to level 4, three past it, and with it chapter 2.
		Assert.False(Saved.GetLvlData(4).isLocked);
		Go("Back");
		Assert.Equal(0, Button("Chapter 2").lockSprite.color.a);
	}

	[Fact]
	public void HoleShrinksBallCountsOneFailureAndRestarts()
	{
		Level(0);
		Do("tilt 0.5 0 -0.8", "wait 80");
		Assert.Equal(Vector3.zero, Find("Ball").transform.localScale);
		Do("wait 200");
		Assert.Equal(1, Saved.myData._Misc.totalFailures);
		// Split gives one more piece than there are matches: 3 pieces mean Level0 was loaded
		// twice, once by Play and once by the restart after the hole.
		Assert.Equal(3, output.ToString().Split("scene: Level0").Length);
	}

	[Fact]
	public void EscapePausesAndResumesLevel()
	{
		Level(0);
		Do("tilt 0.2 0 -0.8", "wait 20");
		Vector3 speed = Find("Ball").rigidbody.velocity;
		Do("key escape", "tilt 0 0.5 -0.8");
		Vector3 paused = BallPosition;
		Do("wait 150");
		Assert.True(Controller.paused);
		Assert.True(Vector3.Distance(paused, BallPosition) == 0);
		Assert.Equal("Level0", Scene);
		Do("tilt 0 0 -1", "key escape");
		Assert.False(Controller.paused);
		// While paused the ball stays still though the tilt changes; on resume it gets back the
		// velocity it had at pausing, to within 0.05.
		Assert.True(Vector3.Distance(Find("Ball").rigidbody.velocity, speed) < 0.05f);
	}

	[Fact]
	public void HardWallHitMakesDust()
	{
		Level(0);
		// A gentle tilt toward -x keeps the ball past -4.1 and makes no dust; a full tilt hits the
		// wall hard enough to spawn a Dust clone at (-4.5, 0.5, 0).
		Do("tilt -0.3 0 -0.8", "wait 120");
		Assert.Null(Find("Dust(Clone)"));
		Assert.True(BallPosition.x > -4.1f);
		Level(0);
		Do("tilt -1 0 0", "wait 120");
		Assert.Equal(new Vector3(-4.5f, 0.5f, 0), Find("Dust(Clone)").transform.position);
	}

	[Fact]
	public void ChapterColourAndLevelLabel()
	{
		Start();
		Assert.True(Find("Level Label").transform.rotation == Quaternion.Euler(0, 0, 15));
		Controller.currentChapter = 1;
		Controller.currentLevel = 6;
		Go("Play");
		Color colour = Controller.chapters[1].colour;
		Assert.Equal(colour, Find("Floor").renderer.material.color);
		// Walls and the camera background take the chapter colour at half brightness, with alpha
		// unchanged.
		Assert.Equal(colour * new Color(0.5f, 0.5f, 0.5f, 1), Find("Wall").renderer.material.color);
		Assert.Equal(colour * new Color(0.5f, 0.5f, 0.5f, 1), Camera.main.backgroundColor);
		// Both count from 1 within the chapter: chapter 1 holds levels 0 to 3, so level 6 is the
		// third level of chapter index 1.
		Assert.Equal("Chapter:2\nLevel:3", Find("Level Label").GetComponent<TextMesh>().text);
	}

	[Fact]
	public void ProgressSavedOnMenuAndLoadedAtStart()
	{
		Level(0);
		// Finishing takes the game to LevelSelect; two escapes walk back through ChapterSelect to
		// the menu, and the restart shows that the result reached the file.
		Do("tilt 0 0.5 -0.8", "wait 400");
		Do("key escape", "wait 300", "key escape", "wait 300");
		Assert.Equal("Menu", Scene);
		Start();
		Assert.True(Saved.GetLvlData(0).completed);
		Assert.True(Saved.GetBestTime(0) > 0);
		Assert.Equal(1, Saved.myData._Misc.totalSuccesses);
		Go("Level Select");
		Go("Chapter 1");
		Assert.Equal(1, Button("1").tickSprite.color.a);
	}

	[Fact]
	public void LocksFollowHighestCompletedLevel()
	{
		Start();
		Saved.SetLevelComplete(9);
		Saved.SetLockedLevels();
		// With level 9 complete, levels up to 12 open and 13 stays locked, while earlier ones such
		// as 5 stay open.
		Assert.False(Saved.GetLvlData(12).isLocked);
		Assert.True(Saved.GetLvlData(13).isLocked);
		Assert.False(Saved.GetLvlData(5).isLocked);
		Saved.UpdateBestTime(9, 5);
		Saved.UpdateBestTime(9, 7);
		Assert.Equal(5, Saved.GetBestTime(9));
	}
}
