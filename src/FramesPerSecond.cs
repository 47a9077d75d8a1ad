using UnityEngine;

/// <summary>
/// Debug frame-rate readout, averaged over updateInterval seconds.
/// </summary>
public class FramesPerSecond : MonoBehaviour
{
    public GameController gameControllerScript;
	
    public float updateInterval = 0.5f;
    
	/// <summary>
	/// This holds elapsed seconds, not FPS; frames divided by it gives the average rate.
	/// </summary>
	public float accum = 0; // FPS accumulated over the interval
    
	public int frames = 0; // Frames drawn over the interval
    
	public float timeLeft; // Left time for current interval
	
	public string fpsString = "0";

    public void Start()
    {
        gameControllerScript = (GameController)GetComponent(typeof(GameController));
		timeLeft = updateInterval;
    }
    
	public void Update()
    {
		// Counting pauses outside debug mode, so the first interval afterwards may include stale
		// time left.
		if(gameControllerScript.isDebugMode) {
			timeLeft -= Time.deltaTime;
        	accum += Time.deltaTime;
        	++frames;
		
			// Interval ended - update GUI text and start new interval
			if(timeLeft <= 0.0f)
			{
				// display two fractional digits (f2) of FPS
				fpsString = (frames/accum).ToString("F2");
				timeLeft = updateInterval;
				accum = 0.0f;
				frames = 0;
			}
		}
    }
		
	public void OnGUI() {
		if(gameControllerScript.isDebugMode)
			GUI.Label(new Rect(10, 10, 100,100), fpsString);
	}
}
