// Stand-in for Unity's physics: colliders as axis-aligned world boxes, rigidbodies moved by their
// velocity, trigger and collision messages, bounces, the ground at y = 0, and the NavMeshAgent.
using System.Collections.Generic;
using UnityEngine.AI;

namespace UnityEngine
{
    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        private static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        internal static void Clear()
        {
            contacts.Clear();
        }

        /// <summary>
        /// One step: agents and bodies move, then every overlapping pair of colliders gets its
        /// trigger or collision messages.
        /// </summary>
        internal static void Step(float deltaTime)
        {
            foreach (NavMeshAgent agent in Live<NavMeshAgent>())
                agent.Step(deltaTime);

            // Physics.gravity is never applied, so bodies move only by their velocity and drag.
            // Unity adds gravity each step to bodies that use it, which they do by default.
            foreach (Rigidbody body in Live<Rigidbody>())
            {
                if (body.isKinematic) continue;
                body.velocity *= Mathf.Max(0, 1 - body.drag * deltaTime);
                body.transform.position += body.velocity * deltaTime;
            }

            List<Collider> colliders = new List<Collider>();
            foreach (Collider collider in Live<Collider>())
                if (collider.enabled && !(collider is CharacterController controller && !controller.detectCollisions))
                    colliders.Add(collider);

            HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || !Overlap(a.bounds, b.bounds)) continue;
                    bool entered = !contacts.Contains((a, b));

                    // Any overlapping pair gets trigger messages here. Unity sends them only when
                    // one of the two carries a Rigidbody or is a CharacterController.
                    if (a.isTrigger || b.isTrigger)
                    {
                        touching.Add((a, b));
                        string message = entered ? "OnTriggerEnter" : "OnTriggerStay";
                        Engine.SendToObject(a.gameObject, message, b);
                        Engine.SendToObject(b.gameObject, message, a);
                        continue;
                    }

                    Rigidbody bodyA = a.GetComponent<Rigidbody>(), bodyB = b.GetComponent<Rigidbody>();
                    bool movesA = bodyA != null && !bodyA.isKinematic, movesB = bodyB != null && !bodyB.isKinematic;
                    if (!movesA && !movesB) continue;

                    touching.Add((a, b));
                    Vector3 velocityA = movesA ? bodyA.velocity : Vector3.zero;
                    Vector3 velocityB = movesB ? bodyB.velocity : Vector3.zero;
                    Bounce(a, b, movesA ? bodyA : null, movesB ? bodyB : null);
                    if (!entered) continue;
                    Engine.SendToObject(a.gameObject, "OnCollisionEnter", new Collision(b, bodyB, velocityA - velocityB));
                    Engine.SendToObject(b.gameObject, "OnCollisionEnter", new Collision(a, bodyA, velocityB - velocityA));
                }
            }
            // Pairs that part are simply dropped. No OnTriggerExit, OnCollisionExit or
            // OnCollisionStay is ever sent, unlike in Unity.
            contacts = touching;
        }

        private static List<T> Live<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (Component component in Engine.components)
                if (component is T t && !component.destroyed && component.gameObject.activeInHierarchy)
                    found.Add(t);
            return found;
        }

        private static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x < b.max.x && b.min.x < a.max.x
                && a.min.y < b.max.y && b.min.y < a.max.y
                && a.min.z < b.max.z && b.min.z < a.max.z;
        }

        /// <summary>
        /// Pushes the moving bodies out along the axis of least overlap and reflects their velocity
        /// on it.
        /// </summary>
        private static void Bounce(Collider a, Collider b, Rigidbody bodyA, Rigidbody bodyB)
        {
            Bounds boxA = a.bounds, boxB = b.bounds;
            float[] overlap =
            {
                Mathf.Min(boxA.max.x, boxB.max.x) - Mathf.Max(boxA.min.x, boxB.min.x),
                Mathf.Min(boxA.max.y, boxB.max.y) - Mathf.Max(boxA.min.y, boxB.min.y),
                Mathf.Min(boxA.max.z, boxB.max.z) - Mathf.Max(boxA.min.z, boxB.min.z)
            };
            int axis = overlap[0] <= overlap[1] && overlap[0] <= overlap[2] ? 0 : overlap[1] <= overlap[2] ? 1 : 2;
            Vector3 normal = axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward;
            if (Vector3.Dot(boxA.center - boxB.center, normal) < 0) normal = -normal;

            float share = bodyA != null && bodyB != null ? 0.5f : 1f;
            if (bodyA != null) Push(bodyA, normal, overlap[axis] * share);
            if (bodyB != null) Push(bodyB, -normal, overlap[axis] * share);
        }

        private static void Push(Rigidbody body, Vector3 normal, float distance)
        {
            body.transform.position += normal * distance;
            float along = Vector3.Dot(body.velocity, normal);
            // The speed toward the contact is reflected in full, an elastic bounce. Unity's
            // default physic material has zero bounciness.
            if (along < 0) body.velocity -= normal * (2 * along);
        }
    }

    public class Collision
    {
        public Collider collider { get; }
        public Rigidbody rigidbody { get; }
        public Vector3 relativeVelocity { get; }
        public GameObject gameObject => collider.gameObject;

        internal Collision(Collider collider, Rigidbody rigidbody, Vector3 relativeVelocity)
        {
            this.collider = collider;
            this.rigidbody = rigidbody;
            this.relativeVelocity = relativeVelocity;
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }
        public float drag { get; set; }
    }

    /// <summary>
    /// Every collider is an axis-aligned box in world space around its transform.
    /// </summary>
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 size = LocalSize();
                // Rotation is ignored, so the box stays on the world axes at its unrotated size.
                // Unity's bounds enclose the rotated shape.
                return new Bounds(transform.position + Vector3.Scale(scale, LocalCenter()),
                    new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), Mathf.Abs(size.z * scale.z)));
            }
        }

        internal virtual Vector3 LocalCenter()
        {
            return Vector3.zero;
        }

        internal abstract Vector3 LocalSize();
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 LocalCenter() => center;
        internal override Vector3 LocalSize() => size;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Vector3 LocalCenter() => center;
        internal override Vector3 LocalSize() => Vector3.one * (2 * radius);
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2;
        internal override Vector3 LocalCenter() => center;
        internal override Vector3 LocalSize() => new Vector3(2 * radius, Mathf.Max(height, 2 * radius), 2 * radius);
    }

    /// <summary>
    /// There are no meshes: the box of its transform's scale.
    /// </summary>
    public class MeshCollider : Collider
    {
        internal override Vector3 LocalSize() => Vector3.one;
    }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2;
        public bool detectCollisions { get; set; } = true;
        internal override Vector3 LocalCenter() => center;
        internal override Vector3 LocalSize() => new Vector3(2 * radius, Mathf.Max(height, 2 * radius), 2 * radius);

        /// <summary>
        /// Moves the object by motion; the ground at y = 0 stops it.
        /// </summary>
        public void Move(Vector3 motion)
        {
            // Colliders are passed through and only y = 0 stops the motion. Unity's Move slides
            // along colliders in the way and returns collision flags.
            Vector3 position = transform.position + motion;
            position.y = Mathf.Max(position.y, 0);
            transform.position = position;
        }
    }
}

namespace UnityEngine.AI
{
    /// <summary>
    /// There is no nav mesh: while enabled the agent walks straight to its destination on the
    /// ground plane.
    /// </summary>
    public class NavMeshAgent : Behaviour
    {
        private Vector3? destination;

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120;
        public Vector3 velocity { get; private set; }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        internal void Step(float deltaTime)
        {
            velocity = Vector3.zero;
            // A disabled agent loses its path, as in Unity.
            if (!enabled) destination = null;
            if (destination == null) return;
            Vector3 offset = destination.Value - transform.position;
            offset.y = 0;
            if (offset.magnitude < 0.01f) return;

            // The agent moves at full speed at once, with no acceleration and no path around
            // obstacles, unlike Unity's agent.
            Vector3 step = Vector3.MoveTowards(Vector3.zero, offset, speed * deltaTime);
            transform.position += step;
            // It turns toward the way it goes at its angular speed.
            float yaw = transform.eulerAngles.y;
            float turn = Mathf.Atan2(offset.x, offset.z) * Mathf.Rad2Deg - yaw;
            turn = (turn % 360 + 540) % 360 - 180;
            transform.rotation = Quaternion.Euler(0, yaw + Mathf.Clamp(turn, -angularSpeed * deltaTime, angularSpeed * deltaTime), 0);
            velocity = offset.normalized * speed;
        }
    }
}
