// Stand-in for the Unity engine's physics (no real physics engine): bodies move by their velocity and
// gravity, box colliders report when they start to overlap, and two moving bodies that hit share
// their momentum. A body at rest that nothing has hit stays put: resting contact is not simulated.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        public bool freezeRotation;
        /// <summary>
        /// angularVelocity is never applied and freezeRotation is ignored. In Unity, a body turns
        /// by its angular velocity.
        /// </summary>
        public Vector3 angularVelocity;
        internal Vector3 speed;
        internal bool moving;

        public Vector3 velocity
        {
            get { return speed; }
            set { speed = value; moving = moving || value != Vector3.zero; }
        }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        internal bool Simulated { get { return moving && !isKinematic && !destroyed && gameObject.active; } }
    }

    /// <summary>A box of the given size around the transform's position.</summary>
    public class Collider : Component
    {
        public Vector3 size = Vector3.one;

        public Bounds bounds { get { return new Bounds(transform.position, size); } }

        internal bool Overlaps(Collider other)
        {
            Vector3 d = transform.position - other.transform.position;
            return Mathf.Abs(d.x) * 2 < size.x + other.size.x
                && Mathf.Abs(d.y) * 2 < size.y + other.size.y
                && Mathf.Abs(d.z) * 2 < size.z + other.size.z;
        }
    }

    public class Collision
    {
        public GameObject gameObject;
        public Collision(GameObject other) { gameObject = other; }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

        internal static void Simulate(float dt)
        {
            List<Collider> colliders = new List<Collider>();
            foreach (Object o in Object.FindObjectsOfType(typeof(Component)))
            {
                Rigidbody body = o as Rigidbody;
                if (body != null && body.Simulated)
                {
                    if (body.useGravity) body.speed = body.speed + gravity * dt;
                    body.transform.position = body.transform.position + body.speed * dt;
                }
                if (o is Collider) colliders.Add((Collider)o);
            }
            HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
            List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (!Moves(a) && !Moves(b)) continue;
                    if (!a.Overlaps(b)) continue;
                    KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(a, b);
                    now.Add(pair);
                    if (!touching.Contains(pair)) entered.Add(pair);
                }
            touching = now;
            foreach (KeyValuePair<Collider, Collider> pair in entered)
            {
                Rigidbody a = pair.Key.rigidbody, b = pair.Value.rigidbody;
                if (a != null && b != null && !a.isKinematic && !b.isKinematic)
                {
                    Vector3 shared = (a.speed * a.mass + b.speed * b.mass) / (a.mass + b.mass);
                    a.velocity = shared;
                    b.velocity = shared;
                }
                // Only OnCollisionEnter is sent, and its Collision holds just the other object.
                // Unity also sends OnCollisionStay and OnCollisionExit and fills in contacts and
                // relative velocity.
                Host.SendToObject(pair.Key.gameObject, "OnCollisionEnter", new Collision(pair.Value.gameObject));
                Host.SendToObject(pair.Value.gameObject, "OnCollisionEnter", new Collision(pair.Key.gameObject));
            }
        }

        private static bool Moves(Collider c)
        {
            Rigidbody body = c.rigidbody;
            return body != null && body.Simulated;
        }
    }
}
