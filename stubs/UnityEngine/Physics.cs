// Stand-in for the Unity engine: colliders, bodies and ray casts. There is no physics step: the
// host sends the physics events with GameObject.SendMessage.
namespace UnityEngine
{
    public enum ForceMode { Impulse }
    public enum RigidbodyConstraints { FreezeRotation = 112 }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public bool isKinematic;
        public Vector3 linearVelocity, angularVelocity;
        public RigidbodyConstraints constraints;

        /// <summary>
        /// Velocity changes at once, whatever the mode and even when isKinematic is set, unlike
        /// Unity, which applies a force only in its physics step and does not move kinematic
        /// bodies. With the default mass 1, a force of (1,0,0) gives a velocity of (1,0,0) here.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) => linearVelocity += force / mass;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        /// <summary>The unit cube scaled by localScale around the position.</summary>
        public Bounds bounds => new Bounds(transform.position, transform.localScale);

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() is Rigidbody body) return body;
                return null;
            }
        }
    }

    public class BoxCollider : Collider { }
    public class CharacterController : Collider { }

    public struct LayerMask { public int value; }

    public struct ContactPoint
    {
        public Vector3 point;
        public ContactPoint(Vector3 point) { this.point = point; }
    }

    public class Collision
    {
        public GameObject gameObject { get; }
        public ContactPoint[] contacts { get; }
        public Collision(GameObject gameObject, params ContactPoint[] contacts) { this.gameObject = gameObject; this.contacts = contacts; }
    }

    public class ControllerColliderHit
    {
        public Collider collider { get; }
        public Vector3 moveDirection { get; }
        public ControllerColliderHit(Collider collider, Vector3 moveDirection) { this.collider = collider; this.moveDirection = moveDirection; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public static class Physics
    {
        /// <summary>The nearest enabled collider of an active object that the ray meets within maxDistance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            float best = maxDistance;
            foreach (var c in Engine.Live<Collider>())
            {
                if (!c.enabled) continue;
                Bounds b = c.bounds;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    float o = At(origin, i), dir = At(d, i), lo = At(b.min, i), hi = At(b.max, i);
                    if (System.MathF.Abs(dir) < 1e-8f)
                    {
                        if (o < lo || o > hi) near = float.PositiveInfinity;
                        continue;
                    }
                    float t1 = (lo - o) / dir, t2 = (hi - o) / dir;
                    near = System.MathF.Max(near, System.MathF.Min(t1, t2));
                    far = System.MathF.Min(far, System.MathF.Max(t1, t2));
                }
                // A ray that starts inside a collider does not hit it.
                if (near >= 0f && near <= far && near <= best)
                {
                    best = near;
                    hitInfo = new RaycastHit { point = origin + d * near, collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        static float At(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
    }
}
