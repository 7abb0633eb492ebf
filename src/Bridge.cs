/*
 * Hinges a bridge to the terrain body at both ends. Attach calls Join twice, and each call adds
 * its own HingeJoint2D, so an attached bridge carries two joints.
 */
using UnityEngine;

public class Bridge : MonoBehaviour
{
    public void Attach(Rigidbody2D terrainBody, Vector2 leftAnchor, Vector2 rightAnchor, Vector2 offset)
    {
        Join(terrainBody, leftAnchor, offset);
        Join(terrainBody, rightAnchor, offset);
    }

    private void Join(Rigidbody2D terrainBody, Vector2 end, Vector2 offset)
    {
        HingeJoint2D joint = gameObject.AddComponent<HingeJoint2D>();
        joint.connectedBody = terrainBody;
        joint.anchor = transform.InverseTransformPoint(end);
        joint.connectedAnchor = end + offset;
    }
}
