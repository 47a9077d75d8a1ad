/*
 * Places a chapter and level label by pointing its MoveToTargetPosition target at a
 * screen-relative spot. The label is tilted and sized differently in the menu and in a level. It
 * then rewrites the text every frame from the controller's progress.
 */
using UnityEngine;

public class lvlNum : MonoBehaviour {
	
	[HideInInspector] public TextMesh mesh;

	[HideInInspector] public GameObject gameController;
	[HideInInspector] public GameController controlScript;
	[HideInInspector] public Transform target;
	[HideInInspector] public Camera cam;
	
	public float tilt = 15;
	public float fontSize = 60;
	
	public Vector2 indentMenu = new Vector2(0,0);
	public Vector2 indentLvl = new Vector2(0,0);
	
	// Use this for initialization
	public void Start () {
		gameController = GameObject.FindWithTag("GameController");
		controlScript = (GameController)gameController.GetComponent(typeof(GameController));
		
		mesh = (TextMesh)GetComponent(typeof(TextMesh));
		
		cam = GameObject.FindWithTag("MainCamera").camera;
		
		if(controlScript.inMenu) {
			mesh.transform.eulerAngles = new Vector3(0,0,tilt);
			target = ((MoveToTargetPosition)GetComponent(typeof(MoveToTargetPosition))).target;
			// The indents are screen fractions, with y measured from the top. For example, (0.1,
			// 0.2) on an 800x480 screen gives the screen point (80, 384).
			target.position = cam.ScreenToWorldPoint(new Vector3(indentMenu.x * Screen.width,Screen.height - indentMenu.y * Screen.height,0));
			// In the menu the target is pinned to z 0, whereas in a level its height is fixed at y
			// 20 instead.
			int newZ = 0;
			Vector3 newPos = target.position;
			newPos.z = newZ;
			target.position = newPos;
			
			mesh.fontSize = (int)fontSize;
		}
		else {
			mesh.transform.eulerAngles = new Vector3(90,-tilt,0);
			target = ((MoveToTargetPosition)GetComponent(typeof(MoveToTargetPosition))).target;
			target.position = cam.ScreenToWorldPoint(new Vector3(indentLvl.x * Screen.width,Screen.height - indentLvl.y * Screen.height,0));
			int newY = 20;
			Vector3 newPos = target.position;
			newPos.y = newY;
			target.position = newPos;
			
			mesh.fontSize = 120;
		}
	}
	
	// Update is called once per frame
	public void Update () {
		// Both numbers are shown 1-based. The level number counts from the chapter's first index,
		// so currentLevel 12 in a chapter starting at 10 shows "Level:3".
		mesh.text = "Chapter:" + (controlScript.currentChapter + 1) + "\n" + "Level:" + (controlScript.currentLevel + 1 - controlScript.chapters[controlScript.currentChapter].indexRange.x);
	}
}
