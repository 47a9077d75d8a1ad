/*
 * While the game is not paused, this trigger on the ball's child steers the parent's BallMovement:
 * an enabled "Finish" trigger sets state Finish if the ball isn't in victory yet, and a "Hole"
 * trigger sets state Hole, each storing the trigger as target.
 */
using System;
using UnityEngine;

[Serializable]
public class HoleCollider : MonoBehaviour
{
	[HideInInspector]
	public GameController controlScript;

	[HideInInspector]
	public BallMovement ballObjectMove;

	public virtual void Start()
	{
		controlScript = (GameController)GameObject.FindWithTag("GameController").GetComponent(typeof(GameController));
		ballObjectMove = (BallMovement)transform.parent.gameObject.GetComponent(typeof(BallMovement));
	}

	public virtual void Update()
	{
		transform.rotation = Quaternion.Euler(Vector3.up);
	}

	public virtual void OnTriggerEnter(Collider col)
	{
		if (!controlScript.paused)
		{
			if (col.transform.tag == "Finish")
			{
				if (!ballObjectMove.inVictory && col.enabled)
				{
					ballObjectMove.moveState = MoveState.Finish;
					ballObjectMove.targetHole = col.transform;
					// Disabling the finish trigger means no ball can claim it again.
					col.enabled = false;
				}
			}
			else if (col.transform.tag == "Hole")
			{
				ballObjectMove.moveState = MoveState.Hole;
				ballObjectMove.targetHole = col.transform;
			}
		}
	}
}
