/*
 * Freezes a rigidbody on OnPause by saving its velocities and making it kinematic. OnResume
 * unfreezes it and reapplies the saved motion as instant velocity changes.
 */
using UnityEngine;

public class RigidbodyPauseHandle : MonoBehaviour {
	[HideInInspector] public Vector3 savedVelocity;
	[HideInInspector] public Vector3 savedAngularVelocity;
	
	public void OnPause () {
		savedVelocity        = rigidbody.velocity;
		savedAngularVelocity = rigidbody.angularVelocity;
		
		rigidbody.isKinematic = true;
	}
	
	public void OnResume () {
		rigidbody.isKinematic = false;
		rigidbody.AddForce(savedVelocity,ForceMode.VelocityChange);
		rigidbody.AddTorque(savedAngularVelocity,ForceMode.VelocityChange);
	}
}
