/*
 * Drives the options screen: three control checkboxes, a two-tap tilt calibration, a reset button
 * and a back button. Touch handling works as in the main menu. A button is armed by turning it
 * hover-coloured on Began and fires on Ended. After that, every colour is cleared. Each checkbox
 * toggle is written straight back to the GameController fields of the same name. Calibration
 * itself is stored through the external data handler.
 */
using UnityEngine;

public class OptionsMenu : MonoBehaviour {
	
	public Color defColour = Color.black;
	public Color hoverColour = Color.green;
	
	public TextMesh backButtonMesh;
	public TextMesh resetButtonMesh;
	
	[HideInInspector] public GameController gameControllerScript;
	[HideInInspector] public ExternalGameData externalDataHandler;
	[HideInInspector] public ScreenFader fader;
	
	public CheckboxController flipAxisCheck;
	public CheckboxController xInversion;
	public CheckboxController yInversion;
	
	public TextMesh calibrateButton;
	public bool calibrating = false;
	[HideInInspector] public CheckboxController callibratedCheck;
	public GameObject visualiser;
	[HideInInspector] public float visVelX;
	[HideInInspector] public float visVelW;
	public float visSmoothTime = 0.2f;
	
	// Use this for initialization
	public void Start () {
		gameControllerScript = (GameController)GameObject.FindWithTag("GameController").GetComponent(typeof(GameController));
		externalDataHandler = gameControllerScript.externalDataHandler;
		fader = gameControllerScript.fader;
		
		// The checkboxes start from the controller's current settings, so the screen shows what is
		// in effect.
		flipAxisCheck.SetCheck(gameControllerScript.flipAxis);
		xInversion.SetCheck(gameControllerScript.xInversion);
		yInversion.SetCheck(gameControllerScript.yInversion);
		
		// An identity rotation is read as "no custom calibration", which leaves the calibrated
		// tick clear.
		if(externalDataHandler.GetCustomCalibration() == Quaternion.identity) {
			callibratedCheck.SetCheck(false);
		}
		else {
			callibratedCheck.SetCheck(true);
		}
		
	}
	
	// Update is called once per frame
	public void Update () {
		// Escape returns to the menu even during a fade, since it is not gated like the touch
		// handling below.
		if(Input.GetKeyUp(KeyCode.Escape)) {
			if(Application.CanStreamedLevelBeLoaded("Menu"))
				gameControllerScript.GetComponent<ScreenFader>().GotoLevel("Menu");
			else
				Application.Quit ();
		}
		
		// Single touches are ignored while a scene fade is running, so nothing toggles
		// mid-transition.
		if(Input.touchCount == 1 && !fader.sceneStarting && !fader.sceneEnding)	{
			
			Touch t = Input.GetTouch(0);
		
			RaycastHit hit = new RaycastHit();
			if (Physics.Raycast(camera.ScreenToWorldPoint(new Vector3(t.position.x, t.position.y, camera.nearClipPlane)), Vector3.forward, out hit,100)) {
				
				Debug.DrawRay(camera.ScreenToWorldPoint(new Vector3(t.position.x, t.position.y, camera.nearClipPlane)), Vector3.forward * 10, Color.green);
				
				// The checkbox tests are separate ifs, while the calibrate, back and reset tests
				// form an else-if chain. A hit names only one object, though, so at most one
				// branch acts per frame.
				if(hit.transform.gameObject == flipAxisCheck.gameObject) {
				
					if(t.phase == TouchPhase.Began)
						((SpriteRenderer)flipAxisCheck.gameObject.GetComponent(typeof(SpriteRenderer))).color = hoverColour;
					else if(t.phase == TouchPhase.Ended && ((SpriteRenderer)flipAxisCheck.gameObject.GetComponent(typeof(SpriteRenderer))).color == hoverColour)
					{
						// The checkbox flips first and the controller copies its new state, so the
						// two cannot disagree.
						flipAxisCheck.Check();
						gameControllerScript.flipAxis = flipAxisCheck.GetCheck();
					}
				
				}
				
				if(hit.transform.gameObject == xInversion.gameObject) {
				
					if(t.phase == TouchPhase.Began)
						((SpriteRenderer)xInversion.gameObject.GetComponent(typeof(SpriteRenderer))).color = hoverColour;
					else if(t.phase == TouchPhase.Ended && ((SpriteRenderer)xInversion.gameObject.GetComponent(typeof(SpriteRenderer))).color == hoverColour)
					{
						xInversion.Check();
						gameControllerScript.xInversion = xInversion.GetCheck();
					}
				
				}
				if(hit.transform.gameObject == yInversion.gameObject) {
				
					if(t.phase == TouchPhase.Began)
						((SpriteRenderer)yInversion.gameObject.GetComponent(typeof(SpriteRenderer))).color = hoverColour;
					else if(t.phase == TouchPhase.Ended && ((SpriteRenderer)yInversion.gameObject.GetComponent(typeof(SpriteRenderer))).color == hoverColour)
					{
						yInversion.Check();
						gameControllerScript.yInversion = yInversion.GetCheck();
					}
				
				}
				if(hit.transform.gameObject == calibrateButton.gameObject) {
					if(t.phase == TouchPhase.Began)
						calibrateButton.color = hoverColour;
					else if(t.phase == TouchPhase.Ended && calibrateButton.color == hoverColour)
					{
						// The first tap only enters calibrating mode and changes the label. The
						// second tap stores the current accelerometer reading as the calibration
						// and leaves the mode.
						if(calibrating) {
							externalDataHandler.SetCustomCalibration(Input.acceleration);
							
							// Mathf.Sign returns 1 for zero as well as positive values. A reading
							// with z of 0.3 or 0 therefore forces both inversions on, while a
							// negative z leaves them as they were.
							if(Mathf.Sign(Input.acceleration.z) == 1) {
								xInversion.SetCheck(true);
								gameControllerScript.xInversion = true;
								yInversion.SetCheck(true);
								gameControllerScript.yInversion = true;
							}
							
							calibrateButton.text = "Calibrate";
							// A newly added BoxCollider fits the current text bounds, so replacing
							// it keeps the touch area matched to the longer or shorter label.
							Destroy(calibrateButton.collider);
							calibrateButton.gameObject.AddComponent("BoxCollider");
							calibrating = false;
							callibratedCheck.SetCheck(true);
						}
						else {
							calibrating = true;
							calibrateButton.text = "Press to set calibration";
							Destroy(calibrateButton.collider);
							calibrateButton.gameObject.AddComponent("BoxCollider");
						}
					}
				}
				else if(hit.transform.gameObject == backButtonMesh.gameObject) {
				
					if(t.phase == TouchPhase.Began)
						backButtonMesh.color = hoverColour;
					else if(t.phase == TouchPhase.Ended && backButtonMesh.color == hoverColour)
					{
						if(Application.CanStreamedLevelBeLoaded("Menu"))
							fader.GotoLevel("Menu");
						else
							Application.Quit();
					}
				
				}
				else if(hit.transform.gameObject == resetButtonMesh.gameObject) {
				
					if(t.phase == TouchPhase.Began)
						resetButtonMesh.color = hoverColour;
					else if(t.phase == TouchPhase.Ended && resetButtonMesh.color == hoverColour)
					{
						// Every control setting goes back to off, and the checkboxes are updated
						// to match.
						gameControllerScript.flipAxis = false;
						flipAxisCheck.SetCheck(false);
						gameControllerScript.xInversion = false;
						xInversion.SetCheck(false);
						gameControllerScript.yInversion = false;
						yInversion.SetCheck(false);
						
						// Calibration is reset by passing a zero vector, and the calibrated tick
						// is cleared alongside it.
						externalDataHandler.SetCustomCalibration(Vector3.zero);
						callibratedCheck.SetCheck(false);
					}
				}
			
			}
			// Checkbox sprites and text buttons all return to defColour here, after any armed
			// button has already fired in this frame.
			if(t.phase == TouchPhase.Ended) {
				backButtonMesh.color = defColour;
				resetButtonMesh.color = defColour;
				((SpriteRenderer)flipAxisCheck.gameObject.GetComponent(typeof(SpriteRenderer))).color = defColour;
				((SpriteRenderer)xInversion.gameObject.GetComponent(typeof(SpriteRenderer))).color = defColour;
				((SpriteRenderer)yInversion.gameObject.GetComponent(typeof(SpriteRenderer))).color = defColour;
				calibrateButton.color = defColour;
			}
		}
	}
}
