/*
 * Moves its object each frame by the device's x and y acceleration, scaled by frame time.
 */
using UnityEngine;

[System.Serializable]
public partial class AccelScript : MonoBehaviour
{
    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        transform.Translate(Input.acceleration.x * Time.deltaTime, Input.acceleration.y * Time.deltaTime, 0);
    }

}
