/*
 * Spins the object about its local y axis by degreesPerFrame on every physics step.
 */
using UnityEngine;

public class BladeRotation : MonoBehaviour
{
    public float degreesPerFrame = 10f;

    private void Start()
    {
    }

    private void FixedUpdate()
    {
        transform.Rotate(0f, this.degreesPerFrame, 0f);
    }
}
