// The scenes of the build, in its order, set up in code in place of the scene files: each object
// with its components and inspector values. Art is blank placeholders.
using UnityEngine;

public static class Scenes {
	
	public static bool debug;
	
	// The wall material asset, shared by the walls of every level and MaterialHandler.
	public static Material wallMaterial = new Material();
	
	static Color black = Color.black;
	
	public static void Register() {
		Engine.AddScene("Menu", Menu);
		Engine.AddScene("ChapterSelect", ChapterSelect);
		Engine.AddScene("LevelSelect", LevelSelect);
		Engine.AddScene("Options", Options);
		// Indices 0 to 31 match the chapter ranges set in Menu.
		for(int i = 0; i < 32; i++) {
			// A copy per pass is needed because a for loop shares one variable across passes.
			// Capturing i would make every level scene build Level(32).
			int index = i;
			Engine.AddScene("Level" + i, () => Level(index));
		}
	}
	
	static GameObject Make(string name, Vector3 position, Transform parent = null) {
		GameObject go = new GameObject(name);
		// The parent is set first so the position below lands as a world position. This stub's
		// parent setter keeps localPosition, so the other order would shift the object by the
		// parent's position.
		go.transform.parent = parent;
		go.transform.position = position;
		return go;
	}
	
	static BoxCollider Box(GameObject go, Vector3 size) {
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		return box;
	}
	
	// A 3D text button, named as its text.
	static TextMesh Text(string text, Vector3 position, float width) {
		GameObject go = Make(text, position);
		TextMesh mesh = go.AddComponent<TextMesh>();
		mesh.text = text;
		mesh.color = black;
		// A width of 0 gives text with no collider, as for the chapter label.
		if(width > 0)
			Box(go, new Vector3(width, 1, 0.2f));
		return mesh;
	}
	
	// A shape drawn by a renderer, with a box collider when it has a size.
	static GameObject Shape(string name, Vector3 position, Vector3 size, Transform parent = null) {
		GameObject go = Make(name, position, parent);
		go.AddComponent<Renderer>();
		// Only x is checked: a zero size (floor, dust, visualiser, reset cosmetic) gives no
		// collider.
		if(size.x > 0)
			Box(go, size);
		return go;
	}
	
	static SpriteRenderer Sprite(string name, Transform parent) {
		// Placed at the parent's own position, so each sprite sits at the button's origin.
		return Make(name, parent.position, parent).AddComponent<SpriteRenderer>();
	}
	
	static Camera MainCamera(Vector3 position, Quaternion rotation) {
		GameObject go = Make("MainCamera", position);
		// Camera.main finds the camera by this tag, so every scene's camera needs it.
		go.tag = "MainCamera";
		go.transform.rotation = rotation;
		return go.AddComponent<Camera>();
	}
	
	static void Floor(Vector3 position) {
		Shape("Floor", position, Vector3.zero).tag = "Floor";
	}
	
	// The chapter and level label, moved to its target by MoveToTargetPosition.
	static void Label(Vector3 position) {
		GameObject label = Make("Level Label", position);
		label.AddComponent<TextMesh>().color = black;
		MoveToTargetPosition mover = label.AddComponent<MoveToTargetPosition>();
		mover.target = Make("Label Target", position).transform;
		mover.moveTime = 0.5f;
		lvlNum num = label.AddComponent<lvlNum>();
		num.indentMenu = new Vector2(0.1f, 0.1f);
		num.indentLvl = new Vector2(0.15f, 0.1f);
	}
	
	static ChapterProperties Chapter(int first, int last, Color colour) {
		ChapterProperties chapter = new ChapterProperties();
		chapter.indexRange = new Vector2(first, last);
		chapter.colour = colour;
		return chapter;
	}
	
	// A chapter or level select button prefab, kept out of the scene until Instantiate.
	static GameObject ButtonPrefab(string tag, Vector3 size) {
		GameObject go = new GameObject(tag);
		go.tag = tag;
		go.AddComponent<TextMesh>().color = black;
		Box(go, size);
		buttonController button = go.AddComponent<buttonController>();
		// The sprites are children, so Instantiate copies them and points the clone's fields at
		// its own copies.
		button.background = Sprite("Background", go.transform);
		button.insideSprite = Sprite("Inside", go.transform);
		button.lockSprite = Sprite("Lock", go.transform);
		button.tickSprite = Sprite("Tick", go.transform);
		return Engine.MakePrefab(go);
	}
	
	static CheckboxController Checkbox(string name, Vector3 position, bool pressable) {
		GameObject go = Make(name, position);
		go.AddComponent<SpriteRenderer>().color = black;
		// A checkbox that is not pressable, such as Calibrated, has no collider.
		if(pressable)
			Box(go, new Vector3(1, 1, 0.2f));
		CheckboxController check = go.AddComponent<CheckboxController>();
		check.tickObj = Make(name + " Tick", position, go.transform);
		check.tickObj.AddComponent<SpriteRenderer>();
		return check;
	}
	
	static void Menu() {
		GameObject controllerObj = Make("GameController", Vector3.zero);
		controllerObj.tag = "GameController";
		GameController controller = controllerObj.AddComponent<GameController>();
		// These must match the names given in Register.
		controller.nonLevelScenes = new string[] { "Menu", "ChapterSelect", "LevelSelect", "Options" };
		// The chapter ranges run 0 to 31 with no gap, covering the 32 levels that Register adds.
		controller.chapters = new ChapterProperties[] {
			Chapter(0, 3, new Color(1, 0.6f, 0.2f)),
			Chapter(4, 7, new Color(0.3f, 0.7f, 1)),
			Chapter(8, 11, new Color(0.5f, 1, 0.4f)),
			Chapter(12, 15, new Color(1, 0.4f, 0.7f)),
			Chapter(16, 31, new Color(0.8f, 0.8f, 0.3f))
		};
		// Read when the Menu scene is built, so debug has to be set before then.
		controller.isDebugMode = debug;
		controllerObj.AddComponent<ExternalGameData>();
		controllerObj.AddComponent<GUITexture>();
		controllerObj.AddComponent<ScreenFader>();
		// The same instance as the one given to every wall in Level.
		controllerObj.AddComponent<MaterialHandler>().wallMaterial = wallMaterial;
		controllerObj.AddComponent<VictoryHandler>();
		controllerObj.AddComponent<FramesPerSecond>();
		
		Floor(new Vector3(0, 0, 5));
		MenuBehaviour menu = MainCamera(new Vector3(0, 0, -10), Quaternion.identity).gameObject.AddComponent<MenuBehaviour>();
		menu.playButtonMesh = Text("Play", new Vector3(0, 2, 0), 3);
		menu.levelSelectButton = Text("Level Select", new Vector3(0, 0.5f, 0), 5);
		menu.quitButtonMesh = Text("Quit", new Vector3(0, -1, 0), 3);
		menu.optionsButton = Shape("Options", new Vector3(-6, -3.5f, 0), new Vector3(1.5f, 1.5f, 0.2f));
		menu.rateButton = Shape("Rate", new Vector3(-3, -3.5f, 0), new Vector3(1.5f, 1.5f, 0.2f));
		menu.noAdsButton = Shape("No Ads", new Vector3(3, -3.5f, 0), new Vector3(1.5f, 1.5f, 0.2f));
		menu.resetLevelButton = Text("Reset", new Vector3(6, -3.5f, 0), 2).gameObject;
		// A child of the reset button at z 0.1, one tenth behind it as seen from the camera at z
		// -10. It has no collider.
		menu.resetLevelCosmetic = Shape("Reset Cosmetic", new Vector3(6, -3.5f, 0.1f), Vector3.zero, menu.resetLevelButton.transform);
		menu.resetLevelCosmetic.renderer.material.color = Color.gray;
		Label(new Vector3(-6, 4, 0));
	}
	
	static void ChapterSelect() {
		Floor(new Vector3(0, 0, 5));
		ChapterSelectScript select = MainCamera(new Vector3(0, 0, -10), Quaternion.identity).gameObject.AddComponent<ChapterSelectScript>();
		select.chptButtonPrefab = ButtonPrefab("ChptButton", new Vector3(5, 1.5f, 0.2f));
		select.backButtonMesh = Text("Back", new Vector3(-6, -4, 0), 2);
		select.unlockButtonMesh = Text("Unlock", new Vector3(6, -4, 0), 2);
		select.arrowLeft = Shape("Left", new Vector3(-7.5f, 0, 0), new Vector3(1, 1, 0.2f));
		select.arrowRight = Shape("Right", new Vector3(7.5f, 0, 0), new Vector3(1, 1, 0.2f));
	}
	
	static void LevelSelect() {
		Floor(new Vector3(0, 0, 5));
		LevelSelectBehaviour select = MainCamera(new Vector3(0, 0, -10), Quaternion.identity).gameObject.AddComponent<LevelSelectBehaviour>();
		select.lvlButtonPrefab = ButtonPrefab("LvlButton", new Vector3(1.5f, 1.5f, 0.2f));
		select.backButtonMesh = Text("Back", new Vector3(-6, -4, 0), 2);
		select.unlockButtonMesh = Text("Unlock", new Vector3(6, -4, 0), 2);
		select.chapterLabelMesh = Text("Chapter Label", new Vector3(0, 4, 0), 0);
		select.arrowLeft = Shape("Left", new Vector3(-7, 0, 0), new Vector3(1, 1, 0.2f));
		select.arrowRight = Shape("Right", new Vector3(7, 0, 0), new Vector3(1, 1, 0.2f));
	}
	
	static void Options() {
		Floor(new Vector3(0, 0, 5));
		OptionsMenu options = MainCamera(new Vector3(0, 0, -10), Quaternion.identity).gameObject.AddComponent<OptionsMenu>();
		options.flipAxisCheck = Checkbox("Flip Axis", new Vector3(-3, 2, 0), true);
		options.xInversion = Checkbox("Invert X", new Vector3(-3, 0.5f, 0), true);
		options.yInversion = Checkbox("Invert Y", new Vector3(-3, -1, 0), true);
		options.calibrateButton = Text("Calibrate", new Vector3(3, 2, 0), 4);
		options.callibratedCheck = Checkbox("Calibrated", new Vector3(3, 0.5f, 0), false);
		options.backButtonMesh = Text("Back", new Vector3(-6, -4, 0), 2);
		options.resetButtonMesh = Text("Reset", new Vector3(6, -4, 0), 2);
		options.visualiser = Shape("Visualiser", new Vector3(3, -2, 0), Vector3.zero);
		options.visualiser.AddComponent<AccelScript>();
	}
	
	// A level: the ball near the middle, the finish ahead of it (+z), a hole to one side and a
	// wall on the other, under a camera looking down.
	static void Level(int index) {
		Floor(Vector3.zero);
		// Euler(90, 0, 0) turns the camera to look down -y, with its up along +z. Size 6 shows z
		// from -6 to 6, the wall's full length.
		MainCamera(new Vector3(0, 30, 0), Quaternion.Euler(90, 0, 0)).orthographicSize = 6;
		
		// Size 1 at y 0.5 puts the ball's bottom at y 0, the floor's height.
		GameObject ball = Shape("Ball", new Vector3(0, 0.5f, 0), Vector3.one);
		ball.tag = "Ball";
		// Physics.Step moves only objects with a Rigidbody. It also tests their child colliders
		// for overlaps.
		ball.AddComponent<Rigidbody>();
		BallMovement move = ball.AddComponent<BallMovement>();
		move.horSensitivity = 500;
		move.vertSensitivity = 500;
		move.hardForce = 5;
		move.dustPrefab = Engine.MakePrefab(Shape("Dust", Vector3.zero, Vector3.zero));
		ball.AddComponent<MoveToTargetPosition>();
		ball.AddComponent<RigidbodyPauseHandle>();
		// A child, so Step treats it as part of the ball. It gets trigger messages, but only the
		// ball's own collider is pushed out of walls.
		GameObject holeCheck = Make("Hole Check", ball.transform.position, ball.transform);
		Box(holeCheck, new Vector3(0.5f, 0.5f, 0.5f));
		holeCheck.AddComponent<HoleCollider>();
		
		GameObject finish = Shape("Finish", new Vector3(0, 0.5f, 4), Vector3.one);
		finish.tag = "Finish";
		// As a trigger it only sends OnTriggerEnter and never pushes the ball back.
		finish.collider.isTrigger = true;
		GameObject hole = Shape("Hole", new Vector3(4, 0.5f, 0), Vector3.one);
		hole.tag = "Hole";
		hole.collider.isTrigger = true;
		// Its 12 along z spans -6 to 6. Its face at x -4.5 leaves 4 units to the ball's edge at
		// -0.5.
		GameObject wall = Shape("Wall", new Vector3(-5, 0.5f, 0), new Vector3(1, 1, 12));
		wall.tag = "Wall";
		wall.renderer.material = wallMaterial;
		// At y 20, between the camera at 30 and the floor.
		Label(new Vector3(-6, 20, 4));
	}
}
