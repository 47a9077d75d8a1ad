/*
 * Drives a physics ball from device tilt and plays out its end when it reaches a finish or drops
 * into a hole. Start collects the shared GameController, its ScreenFader, the saved calibration
 * rotation and the axis settings, and FixedUpdate turns calibrated acceleration into a force while
 * input is allowed. Update runs a small state machine on moveState. Free enables input except
 * during screen fades. Finish and Hole stop the rigidbody and hand movement to
 * MoveToTargetPosition, aimed at targetHole. Finish then sets inVictory near the target, and Hole
 * shrinks the ball and reports a failure.
 */
using System;
using UnityEngine;

[System.Serializable]
public partial class BallMovement : MonoBehaviour
{
    /// <summary>
    /// Update clears this outside the Free state and while a fade runs, and FixedUpdate adds no
    /// force while it is false.
    /// </summary>
    public bool control = true;

    public float vertSensitivity = 20;
    public float horSensitivity = 20;

    /// <summary>
    /// Last values computed in FixedUpdate, before frame-time scaling; they keep their last value
    /// while input is off.
    /// </summary>
    [HideInInspector]
    public float horForce = 0;
    [HideInInspector]
    public float vertForce = 0;

    [HideInInspector]
    public GameObject gameController;
    [HideInInspector]
    public GameController controlScript;
    [HideInInspector]
    public ScreenFader faderScript;

    [HideInInspector]
    public MoveState moveState = MoveState.Free;
    //Stuff for moving to the finish after reaching it
    [HideInInspector]
    public Transform targetHole;
    [HideInInspector]
    public MoveToTargetPosition moveToPosScript;

    public float moveTime = 0.1f;
    public float scaleDownProportion = 0.95f;

    [HideInInspector]
    public bool flipAxis;
    [HideInInspector]
    public bool invertX;
    [HideInInspector]
    public bool invertY;

    /// <summary>
    /// Applied to every raw acceleration reading; cached in Start, so a later change to the saved
    /// calibration takes effect on the next Start.
    /// </summary>
    public Quaternion calibrationRotation;

    public GameObject dustPrefab;
    public float hardForce = 20;
    public bool inVictory = false;

    public virtual void Start()
    {
        // Needs an object tagged GameController that carries both GameController and ScreenFader,
        // and a MoveToTargetPosition on this object; if any is absent, a later member access
        // throws.
        gameController = GameObject.FindWithTag("GameController");
        controlScript = (GameController)gameController.GetComponent(typeof(GameController));
        moveToPosScript = (MoveToTargetPosition)GetComponent(typeof(MoveToTargetPosition));
        faderScript = (ScreenFader)controlScript.GetComponent(typeof(ScreenFader));

        flipAxis = controlScript.flipAxis;
        invertX = controlScript.xInversion;
        invertY = controlScript.yInversion;

        calibrationRotation = controlScript.externalDataHandler.GetCustomCalibration();

    }

    public virtual void Update()
    {
        if (moveState == MoveState.Free)
        {
            if (faderScript.sceneStarting || faderScript.sceneEnding)
                control = false;
            else
                control = true;

            moveToPosScript.enabled = false;
        }

        else if (moveState == MoveState.Finish)
        {
            control = false;
            moveToPosScript.enabled = true;

            moveToPosScript.target = targetHole;
            moveToPosScript.moveTime = moveTime;

            // Velocity is only zeroed on a non-kinematic body, so physics adds no drift while
            // MoveToTargetPosition carries the ball.
            if (rigidbody.isKinematic == false)
                rigidbody.velocity = Vector3.zero;

            if (rigidbody.isKinematic == false)
                rigidbody.angularVelocity = Vector3.zero;

            if (!controlScript.paused)
            {
                float distance = Vector3.Distance(transform.position, targetHole.position);
                // Within 0.6 units of the target the ball counts as arrived; inVictory is never
                // cleared in this class.
                if (distance < 0.6f)
                {
                    inVictory = true;
                }
            }
        }

        else if (moveState == MoveState.Hole)
        {
            control = false;
            moveToPosScript.enabled = true;

            moveToPosScript.target = targetHole;
            moveToPosScript.moveTime = moveTime;


            if (rigidbody.isKinematic == false)
                rigidbody.velocity = Vector3.zero;

            if (rigidbody.isKinematic == false)
                rigidbody.angularVelocity = Vector3.zero;

            if (!controlScript.paused)
            {
                // Example: from scale (1,1,1), magnitude about 1.732, it takes 11 unpaused frames
                // at 0.95 to drop below 1, after which the ball vanishes and Fail is called.
                transform.localScale *= scaleDownProportion;

                if (transform.localScale.magnitude < 1)
                {
                    transform.localScale = Vector3.zero;
                    controlScript.Fail();
                }
            }
        }
    }

    /// <summary>
    /// Turns an invert flag into a sign multiplier: true gives -1, false gives 1.
    /// </summary>
    public static int BoolToInversion(bool invert) {
        int a = 1;
        if(invert == true) {
            a = -1;
        }
        else {
            a = 1;
        }
        return a;
    }

    public virtual Vector3 AdjustCalibration(Vector3 acceleration)
    {
        // With the identity default the reading passes through unchanged.
        return calibrationRotation * acceleration;

    }


    public virtual void FixedUpdate()
    {
        if (!controlScript.paused && control)
        {
            Vector3 input = AdjustCalibration(Input.acceleration);

            // Flipped mode swaps the axes: device y drives horizontal force and negated device x
            // drives vertical force.
            if (!flipAxis)
            {

                horForce = input.x * horSensitivity * BoolToInversion(invertX);
                vertForce = input.y * vertSensitivity * BoolToInversion(invertY);
            }

            else
            {
                horForce = input.y * horSensitivity * BoolToInversion(invertX);
                vertForce = -input.x * vertSensitivity * BoolToInversion(invertY);
            }

            // Force goes on world x and z, so the ball is pushed across a horizontal plane; inside
            // FixedUpdate, Time.deltaTime is the fixed step. Example: input.x 0.5, sensitivity 20
            // and no inversion give horForce 10, times a 0.02 step is 0.2.
            rigidbody.AddForce(horForce * Time.deltaTime, 0, vertForce * Time.deltaTime);
        }
    }

    public virtual void OnCollisionEnter(Collision col)
    {
        // Dust appears only when the approach speed along the first contact normal exceeds
        // hardForce, and it faces out along that normal.
        if (col.transform.tag == "Wall" && Vector3.Dot(col.relativeVelocity, col.contacts[0].normal) > hardForce)
        {
            Instantiate(dustPrefab, col.contacts[0].point, Quaternion.LookRotation(col.contacts[0].normal));
        }
    }
}
