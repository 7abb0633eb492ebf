/*
 * Each LateUpdate moves the camera to the target's x and y plus the offset, keeping its own z;
 * SetTarget must be called before the first frame.
 */
using UnityEngine;

public class FollowCamera : MonoBehaviour
{
    public Vector3 offset;

    private Transform target;

    public void SetTarget(Transform target)
    {
        this.target = target;
    }

    private void LateUpdate()
    {
        Vector3 targetPosition = target.position;
        transform.position = new Vector3(targetPosition.x + offset.x, targetPosition.y + offset.y, transform.position.z);
    }
}
