/*
 * Detects a win: each level load gathers every "Ball"-tagged object's BallMovement, and each frame
 * checks whether all are in victory, calling the controller's Finish once, since won blocks
 * repeats until the next load.
 */
using System;
using UnityEngine;

[Serializable]
public class VictoryHandler : MonoBehaviour
{
	public BallMovement[] ballMoveScripts;

	[HideInInspector]
	public GameController controlScript;

	public bool won;

	public virtual void Awake()
	{
		controlScript = (GameController)gameObject.GetComponent(typeof(GameController));
	}

	public virtual void OnLevelWasLoaded()
	{
		GameObject[] balls = GameObject.FindGameObjectsWithTag("Ball");
		ballMoveScripts = new BallMovement[balls.Length];
		for (int i = 0; i < balls.Length; i++)
		{
			ballMoveScripts[i] = (BallMovement)balls[i].GetComponent(typeof(BallMovement));
		}
		won = false;
	}

	public virtual void Update()
	{
		if (HasWon() && !won)
		{
			controlScript.Finish();
			won = true;
		}
	}

	public virtual bool HasWon()
	{
		// With no balls found, a level can never count as won.
		if (ballMoveScripts.Length == 0)
		{
			return false;
		}
		foreach (BallMovement ballMove in ballMoveScripts)
		{
			if (!ballMove.inVictory)
			{
				return false;
			}
		}
		return true;
	}
}
