// Stand-in for Unity's 2D physics types. No simulation: bodies and joints hold their values
// (MoveRotation sets the rotation, AddTorque changes the angular velocity), collisions and
// triggers are raised by the host, and Physics2D.Raycast tests the active EdgeCollider2Ds' segments.
using System.Collections.Generic;

namespace UnityEngine
{
    public class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float rotation;
        public float mass = 1f;
        public Vector2 centerOfMass;

        public void MoveRotation(float angle)
        {
            // Sets the rotation at once, whereas Unity moves the body to this angle during the
            // next physics step.
            rotation = angle;
        }

        public void AddTorque(float torque)
        {
            // Divides the torque by mass and changes angular velocity immediately, unlike Unity,
            // which divides by the body's rotational inertia and applies the torque over the
            // physics step.
            angularVelocity += torque / mass;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
    }

    public class Collider2D : Behaviour
    {
        public PhysicsMaterial2D sharedMaterial;
        public bool isTrigger;
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
    }

    public class PolygonCollider2D : Collider2D
    {
    }

    public class CircleCollider2D : Collider2D
    {
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public struct JointSuspension2D
    {
        public float dampingRatio;
        public float frequency;
        public float angle;
    }

    public struct JointMotor2D
    {
        public float motorSpeed;
        public float maxMotorTorque;
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
    }

    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 anchor;
        public Vector2 connectedAnchor;
    }

    public class WheelJoint2D : AnchoredJoint2D
    {
        public bool useMotor;
        public JointMotor2D motor;
        public JointSuspension2D suspension;
    }

    public class HingeJoint2D : AnchoredJoint2D
    {
    }

    // What the host passes with OnCollisionEnter2D/OnCollisionExit2D.
    public class Collision2D
    {
        public Collision2D(GameObject other)
        {
            gameObject = other;
        }

        public GameObject gameObject { get; private set; }
    }

    public struct RaycastHit2D
    {
        public Vector2 point;
        public Vector2 normal;
        public float distance;
        public Collider2D collider;

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~4;

        static Vector2 gravityValue = new Vector2(0, -9.81f);

        public static Vector2 gravity
        {
            get { return gravityValue; }
            set { gravityValue = value; }
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            return Raycast(origin, direction, distance, DefaultRaycastLayers);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D nearest = new RaycastHit2D();
            Vector2 dir = direction.normalized;
            // Only edge colliders are tested here, while Unity's Raycast hits every enabled 2D
            // collider type, including circles, boxes and polygons.
            foreach (EdgeCollider2D edge in Object.FindObjectsOfType<EdgeCollider2D>())
            {
                if (!edge.enabled || (layerMask & (1 << edge.gameObject.layer)) == 0)
                {
                    continue;
                }
                Transform t = edge.transform;
                for (int i = 0; i + 1 < edge.points.Length; i++)
                {
                    Vector2 a = t.TransformPoint(edge.points[i]);
                    Vector2 b = t.TransformPoint(edge.points[i + 1]);
                    Vector2 ab = b - a;
                    float denominator = dir.x * ab.y - dir.y * ab.x;
                    if (Mathf.Abs(denominator) < 1e-9f)
                    {
                        continue;
                    }
                    Vector2 ao = a - origin;
                    float along = (ao.x * ab.y - ao.y * ab.x) / denominator;
                    float onSegment = (ao.x * dir.y - ao.y * dir.x) / denominator;
                    if (along < 0 || along > distance || onSegment < 0 || onSegment > 1 || (nearest && along >= nearest.distance))
                    {
                        continue;
                    }
                    Vector2 normal = new Vector2(-ab.y, ab.x).normalized;
                    nearest.point = origin + dir * along;
                    nearest.normal = Vector2.Dot(normal, dir) > 0 ? -normal : normal;
                    nearest.distance = along;
                    nearest.collider = edge;
                }
            }
            return nearest;
        }
    }
}
