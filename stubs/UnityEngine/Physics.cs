// Stand-in for the game engine's physics, plain: box colliders as axis-aligned boxes in world
// space, enter and exit messages when a pair starts or stops overlapping, and a velocity value.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody r = t.GetComponent<Rigidbody>();
                    if (r != null)
                        return r;
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal bool Overlaps(BoxCollider other)
        {
            Vector3 a = transform.TransformPoint(center), b = other.transform.TransformPoint(other.center);
            Vector3 ea = Vector3.Scale(transform.lossyScale, size) / 2, eb = Vector3.Scale(other.transform.lossyScale, other.size) / 2;
            return Mathf.Abs(a.x - b.x) < Mathf.Abs(ea.x) + Mathf.Abs(eb.x)
                && Mathf.Abs(a.y - b.y) < Mathf.Abs(ea.y) + Mathf.Abs(eb.y)
                && Mathf.Abs(a.z - b.z) < Mathf.Abs(ea.z) + Mathf.Abs(eb.z);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Transform transform;
    }

    public static class Physics
    {
        // The pairs that overlapped in the last frame.
        internal static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        /// <summary>There is no world geometry to hit here.</summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            // Unlike Unity, which sweeps the sphere against the scene's colliders, this stub
            // reports no hit for any call.
            hitInfo = new RaycastHit();
            return false;
        }

        internal static void Step()
        {
            List<BoxCollider> all = Engine.Colliders().ToList();
            HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    BoxCollider a = all[i], b = all[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (a.gameObject == b.gameObject || (ra != null && ra == rb) || !a.Overlaps(b))
                        continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b)))
                        continue;
                    // Unity sends these only when one of the pair has a Rigidbody and also sends
                    // Stay messages; this stub sends Enter for any two overlapping colliders.
                    if (a.isTrigger || b.isTrigger)
                    {
                        Send(a, "OnTriggerEnter", b);
                        Send(b, "OnTriggerEnter", a);
                    }
                    else
                    {
                        Send(a, "OnCollisionEnter", new Collision { collider = b });
                        Send(b, "OnCollisionEnter", new Collision { collider = a });
                    }
                }
            // Only trigger pairs get an exit message here, where Unity would also send
            // OnCollisionExit when two solid colliders part.
            foreach ((BoxCollider a, BoxCollider b) in touching)
                if (!now.Contains((a, b)) && a && b && all.Contains(a) && all.Contains(b) && (a.isTrigger || b.isTrigger))
                {
                    Send(a, "OnTriggerExit", b);
                    Send(b, "OnTriggerExit", a);
                }
            touching = now;
        }

        // The message goes to the collider's object and to the object that holds its Rigidbody.
        static void Send(Collider c, string message, object arg)
        {
            if (!c)
                return;
            c.gameObject.SendMessage(message, arg);
            Rigidbody r = c.attachedRigidbody;
            if (r != null && r.gameObject != c.gameObject)
                r.gameObject.SendMessage(message, arg);
        }
    }
}
