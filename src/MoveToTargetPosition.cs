/*
 * Each frame, eases this object toward the target's position on each enabled axis with SmoothDamp.
 * Disabled axes are left alone, and nothing moves without a target.
 */
using UnityEngine;

public class MoveToTargetPosition : MonoBehaviour
{
	public Transform target;
	public bool xAxis = true;
	public bool yAxis = true;
	public bool zAxis = true;
	public float moveTime = 1;
	
	/// <summary>
	/// SmoothDamp updates these per-axis velocities through its ref argument. They must persist
	/// between frames, or the motion would restart from rest every frame.
	/// </summary>
	[HideInInspector] public float xVel;
	[HideInInspector] public float yVel;
	[HideInInspector] public float zVel;
	
	public void Start () {
	}
	
	public void Update () {
		if(target)
		{
			if(xAxis)
			{
				var newPosX = Mathf.SmoothDamp(transform.position.x, target.position.x, ref xVel, moveTime);
				// Position is a struct copy, so one component is changed and the whole vector is
				// assigned back.
				var V = transform.position;
				V.x = newPosX;
				transform.position = V;
			}
			if(yAxis)
			{
				var newPosY = Mathf.SmoothDamp(transform.position.y, target.position.y, ref yVel, moveTime);
				var V = transform.position;
				V.y = newPosY;
				transform.position = V;
			}
			if(zAxis)
			{
				var newPosZ = Mathf.SmoothDamp(transform.position.z, target.position.z, ref zVel, moveTime);
				var V = transform.position;
				V.z = newPosZ;
				transform.position = V;
			}
		}
	}
}
