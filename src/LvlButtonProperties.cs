/*
 * Holds only a level number, set per button object.
 */
using UnityEngine;

public class LvlButtonProperties : MonoBehaviour {
	
	public int lvl;
}
