/*
 * Third-person orbit camera. Mouse X turns the target around its y axis, and the camera follows
 * behind at the offset captured in Start, rotated by the target's yaw, then faces look.
 */
using UnityEngine;

public class MouseAim : MonoBehaviour
{
    public GameObject target = null;
    public GameObject look = null;
    private Vector3 offset;
	public float rotateSpeed = 5.0f;

    void Start()
    {
        offset = target.transform.position - transform.position;
    }

    /// <summary>
    /// Runs after Update, so the camera uses the target's position for this frame.
    /// </summary>
    void LateUpdate()
    {
        // rotate player
        float horizontal = Input.GetAxis("Mouse X") * rotateSpeed;
        target.transform.Rotate(0, horizontal, 0);

        // rotate camera
        float desiredAngle = target.transform.eulerAngles.y;
        Quaternion rotation = Quaternion.Euler(0, desiredAngle, 0);
        transform.position = target.transform.position - (rotation * offset);
        transform.LookAt(look.transform);

    }
}
