// Stand-in for the Unity engine's physics (UnityEngine): box colliders, the CharacterController
// (Move slides against solid boxes), Physics.IgnoreCollision, and the trigger messages
// OnTriggerEnter/Stay/Exit that the frame loop sends. Axis-aligned boxes only, no rigidbodies.
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }

        public abstract Bounds bounds { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>
        /// Only center is rotated here, and size is used without the transform's rotation or scale.
        /// In Unity, bounds is the box that encloses the rotated and scaled collider.
        /// </summary>
        public override Bounds bounds => new Bounds(transform.position + transform.rotation * center, size);
    }

    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4
    }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public float radius { get; set; } = 0.5f;

        public float height { get; set; } = 2f;

        public bool isGrounded { get; private set; }

        public bool detectCollisions { get; set; } = true;

        /// <summary>
        /// This is an upright box around the capsule. Unity's controller collides as a capsule, so
        /// the box's corners can hit here where Unity's capsule would pass.
        /// </summary>
        public override Bounds bounds
            => new Bounds(transform.position + center, new Vector3(radius * 2f, height, radius * 2f));

        // Moves along x, then along y, each stopped at the first solid box in the way.
        public CollisionFlags Move(Vector3 motion)
        {
            CollisionFlags flags = CollisionFlags.None;
            List<BoxCollider> solids = Physics.Solids(this);

            float dx = Physics.Clamp(bounds, solids, 0, motion.x);
            if (dx != motion.x)
            {
                flags |= CollisionFlags.Sides;
            }
            transform.position = transform.position + new Vector3(dx, 0f, 0f);

            float dy = Physics.Clamp(bounds, solids, 1, motion.y);
            bool blockedY = dy != motion.y;
            if (blockedY)
            {
                flags |= motion.y < 0f ? CollisionFlags.Below : CollisionFlags.Above;
            }
            // The z part of motion is applied with no collision check. Unity's Move also stops or
            // slides along z.
            transform.position = transform.position + new Vector3(0f, dy, motion.z);

            isGrounded = blockedY && motion.y < 0f;
            return flags;
        }
    }

    public static class Physics
    {
        const float Epsilon = 1e-4f;

        static readonly HashSet<(long, long)> s_ignored = new HashSet<(long, long)>();
        static Dictionary<(long, long), Collider[]> s_contacts = new Dictionary<(long, long), Collider[]>();

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ReferenceEquals(collider1, null) || ReferenceEquals(collider2, null))
            {
                return;
            }
            if (ignore)
            {
                s_ignored.Add(Key(collider1, collider2));
            }
            else
            {
                s_ignored.Remove(Key(collider1, collider2));
            }
        }

        internal static void ResetState()
        {
            s_ignored.Clear();
            s_contacts.Clear();
        }

        static (long, long) Key(Collider a, Collider b) => a.m_id < b.m_id ? (a.m_id, b.m_id) : (b.m_id, a.m_id);

        static bool Ignored(Collider a, Collider b) => s_ignored.Contains(Key(a, b));

        static bool Active(Collider c)
        {
            if (!c.enabled || !EngineLoop.Runnable(c))
            {
                return false;
            }
            return !(c is CharacterController cc) || cc.detectCollisions;
        }

        // Enabled, non-trigger boxes on live active objects that this controller does not ignore.
        internal static List<BoxCollider> Solids(CharacterController controller)
        {
            List<BoxCollider> list = new List<BoxCollider>();
            foreach (Component c in EngineLoop.s_components)
            {
                if (c is BoxCollider box && !box.isTrigger && Active(box) && !Ignored(controller, box))
                {
                    list.Add(box);
                }
            }
            return list;
        }

        // One coordinate of v: x, y or z.
        static float Along(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        // Open intervals overlap when they share more than Epsilon; a flat interval (a 2D box
        // with no depth) overlaps what it lies within, edges included.
        static bool AxisOverlap(float aMin, float aMax, float bMin, float bMax)
        {
            if (aMax - aMin < Epsilon || bMax - bMin < Epsilon)
            {
                return aMin <= bMax + Epsilon && bMin <= aMax + Epsilon;
            }
            return aMin < bMax - Epsilon && bMin < aMax - Epsilon;
        }

        static bool AxisOverlap(Bounds a, Bounds b, int axis)
        {
            return AxisOverlap(Along(a.min, axis), Along(a.max, axis), Along(b.min, axis), Along(b.max, axis));
        }

        internal static bool Overlap(Bounds a, Bounds b)
        {
            return AxisOverlap(a, b, 0) && AxisOverlap(a, b, 1) && AxisOverlap(a, b, 2);
        }

        // The part of a move along axis that keeps box clear of every solid ahead of it. Solids
        // that already overlap the box on that axis do not hold it, so it can get out of them.
        internal static float Clamp(Bounds box, List<BoxCollider> solids, int axis, float delta)
        {
            if (delta == 0f)
            {
                return 0f;
            }
            foreach (BoxCollider solid in solids)
            {
                Bounds s = solid.bounds;
                bool across = true;
                for (int other = 0; other < 3; other++)
                {
                    if (other != axis && !AxisOverlap(box, s, other))
                    {
                        across = false;
                    }
                }
                if (!across)
                {
                    continue;
                }
                if (delta > 0f && Along(s.min, axis) >= Along(box.max, axis) - Epsilon)
                {
                    delta = Mathf.Min(delta, Mathf.Max(0f, Along(s.min, axis) - Along(box.max, axis)));
                }
                else if (delta < 0f && Along(s.max, axis) <= Along(box.min, axis) + Epsilon)
                {
                    delta = Mathf.Max(delta, Mathf.Min(0f, Along(s.max, axis) - Along(box.min, axis)));
                }
            }
            return delta;
        }

        // Once a frame: finds the overlapping pairs (one of them a trigger), then sends Enter for
        // new pairs, Stay for lasting ones and Exit for ended ones whose two sides are still active.
        internal static void ProcessTriggers()
        {
            List<Collider> colliders = new List<Collider>();
            HashSet<long> active = new HashSet<long>();
            foreach (Component c in EngineLoop.s_components)
            {
                if (c is Collider col && Active(col))
                {
                    colliders.Add(col);
                    active.Add(col.m_id);
                }
            }
            Bounds[] bounds = new Bounds[colliders.Count];
            for (int i = 0; i < colliders.Count; i++)
            {
                bounds[i] = colliders[i].bounds;
            }

            Dictionary<(long, long), Collider[]> current = new Dictionary<(long, long), Collider[]>();
            List<(string, Collider, Collider)> events = new List<(string, Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    // Trigger messages here need no Rigidbody on either side. Unity sends trigger
                    // messages only when a Rigidbody is involved.
                    if (!(a.isTrigger || b.isTrigger) || ReferenceEquals(a.gameObject, b.gameObject)
                        || Ignored(a, b) || !Overlap(bounds[i], bounds[j]))
                    {
                        continue;
                    }
                    (long, long) key = Key(a, b);
                    current[key] = new Collider[] { a, b };
                    events.Add((s_contacts.ContainsKey(key) ? "OnTriggerStay" : "OnTriggerEnter", a, b));
                }
            }
            foreach (KeyValuePair<(long, long), Collider[]> old in s_contacts)
            {
                Collider a = old.Value[0];
                Collider b = old.Value[1];
                if (!current.ContainsKey(old.Key) && active.Contains(a.m_id) && active.Contains(b.m_id))
                {
                    events.Add(("OnTriggerExit", a, b));
                }
            }
            s_contacts = current;

            foreach ((string message, Collider a, Collider b) in events)
            {
                Send(a, message, b);
                Send(b, message, a);
            }
        }

        static void Send(Collider receiver, string message, Collider other)
        {
            if (!EngineLoop.Runnable(receiver))
            {
                return;
            }
            foreach (Component c in receiver.gameObject.m_components.ToArray())
            {
                // Disabled behaviours are skipped here. Unity sends trigger messages to disabled
                // MonoBehaviours as well.
                if (c is MonoBehaviour b && b.enabled && b.m_awoken && EngineLoop.Runnable(b))
                {
                    EngineLoop.Call(b, message, other);
                }
            }
        }
    }
}
