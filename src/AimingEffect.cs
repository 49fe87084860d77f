/*
 * Keeps a short-lived aiming marker turned toward an optional target, then destroys it. Start and
 * LateUpdate run the same steps: face lookThere if it is set, then add a rotation offset. The
 * offset's pitch is -rotateX*outSpeed for the outer marker or rotateX*innSpeed for the inner one,
 * plus 90 degrees on y and z.
 */
using System;
using UnityEngine;

public class AimingEffect : MonoBehaviour
{
    public float rotateX = 1f;
    public float outSpeed = 3f;
    public float innSpeed = 5f;
    public bool isInner;
    public GameObject lookThere;
    private float counter;

    private void Start()
    {
        if (!isInner)
    	{
            if(lookThere)
            {
                transform.LookAt(lookThere.transform);
            }
            // LookAt replaces the whole rotation, so this Rotate does not build up across frames.
            // Without lookThere, each call adds to the previous rotation.
            transform.Rotate(-this.rotateX * this.outSpeed, 90f, 90f);
    	}
    	if (isInner)
    	{
            if (lookThere)
            {
                transform.LookAt(lookThere.transform);
            }
            transform.Rotate(this.rotateX * this.innSpeed, 90f, 90f);
    	}
    }
	
	private void LateUpdate()
    {
        counter += 1f;
		if (!isInner)
    	{
            if (lookThere)
            {
                transform.LookAt(lookThere.transform);
            }
            transform.Rotate(-this.rotateX * this.outSpeed, 90f, 90f);
    	}
    	if (isInner)
    	{
            if (lookThere)
            {
                transform.LookAt(lookThere.transform);
            }
            transform.Rotate(this.rotateX * this.innSpeed, 90f, 90f);
    	}
		// counter starts at 0 and gains 1 per LateUpdate. It reaches 1 on the first frame, which
		// fails the test, and 2 on the second, so the marker lives for two frames.
		if (counter > 1f) {
			Destroy(gameObject);
		}
	}
}
