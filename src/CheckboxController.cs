/*
 * Keeps a tick on/off flag and mirrors it onto the tick object's active state; Check toggles the
 * flag, SetCheck assigns it, and both refresh the visual.
 */
using UnityEngine;

public class CheckboxController : MonoBehaviour {

	public GameObject tickObj;
	public bool check = false;
		
	public void Start () {
		UpdateTick();
	}

	public void Update () {
	}
	
	public void Check() {
		check = !check;
		UpdateTick ();
	}
	
	public void UpdateTick(){
		if(check)
			tickObj.SetActive (true);
		else
			tickObj.SetActive (false);
	}
	
	public void SetCheck(bool val){
		check = val;
		UpdateTick();
	}
	
	public bool GetCheck(){
		return check;
	}
}
