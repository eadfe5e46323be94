// Stand-in for the Unity engine: 2D physics (Rigidbody2D, circle colliders, trigger messages
// and Physics2D.BoxCastAll). Bodies move by their velocity; nothing collides solidly.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Moves its object by velocity (units a second) at each fixed step.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    /// <summary>
    /// A trigger area. Two live colliders that start or stop overlapping, one of them with a
    /// Rigidbody2D on itself or a parent, send OnTriggerEnter2D or OnTriggerExit2D.
    /// </summary>
    public class Collider2D : Behaviour
    {
        internal Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb != null)
                    {
                        return rb;
                    }
                }
                return null;
            }
        }

        internal bool live
        {
            get { return !destroyed && enabled && gameObject.activeInHierarchy; }
        }

        internal Vector2 center
        {
            get { return transform.position; }
        }

        /// <summary>
        /// The world radius: the radius times the larger world scale.
        /// </summary>
        internal float worldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return (this is CircleCollider2D c ? c.radius : 0) * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
    }

    public static class Physics2D
    {
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// The live colliders that a box of the given size, moved from origin along direction up
        /// to distance, meets, nearest first. The box is not turned (angle is ignored).
        /// </summary>
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance)
        {
            Vector2 d = direction.normalized, h = size / 2;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in colliders.ToArray())
            {
                if (!c.live)
                {
                    continue;
                }
                Vector2 cc = c.center;
                float r = c.worldRadius;
                float t = Math.Min(Math.Min(RayBox(origin, d, cc, new Vector2(h.x + r, h.y)), RayBox(origin, d, cc, new Vector2(h.x, h.y + r))),
                    Math.Min(Math.Min(RayCircle(origin, d, cc + new Vector2(h.x, h.y), r), RayCircle(origin, d, cc + new Vector2(-h.x, h.y), r)),
                             Math.Min(RayCircle(origin, d, cc + new Vector2(h.x, -h.y), r), RayCircle(origin, d, cc + new Vector2(-h.x, -h.y), r))));
                if (t <= distance)
                {
                    Vector2 p = origin + d * t;
                    Vector2 q = new Vector2(Mathf.Clamp(cc.x, p.x - h.x, p.x + h.x), Mathf.Clamp(cc.y, p.y - h.y, p.y + h.y)) - cc;
                    hits.Add(new RaycastHit2D { collider = c, distance = t, point = q.sqrMagnitude > 0 ? cc + q.normalized * r : cc });
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        /// <summary>
        /// When the ray from o along unit d enters the box (0 if it starts inside), or infinity.
        /// </summary>
        static float RayBox(Vector2 o, Vector2 d, Vector2 c, Vector2 h)
        {
            float enter = 0, exit = float.PositiveInfinity;
            for (int i = 0; i < 2; i++)
            {
                float oi = i == 0 ? o.x - c.x : o.y - c.y, di = i == 0 ? d.x : d.y, hi = i == 0 ? h.x : h.y;
                if (Math.Abs(di) < 1e-9f)
                {
                    if (Math.Abs(oi) > hi)
                    {
                        return float.PositiveInfinity;
                    }
                    continue;
                }
                float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            return enter <= exit ? enter : float.PositiveInfinity;
        }

        static float RayCircle(Vector2 o, Vector2 d, Vector2 c, float r)
        {
            Vector2 m = o - c;
            float b = Vector2.Dot(m, d), k = m.sqrMagnitude - r * r;
            if (k <= 0)
            {
                return 0;
            }
            float disc = b * b - k;
            if (b > 0 || disc < 0)
            {
                return float.PositiveInfinity;
            }
            return -b - (float)Math.Sqrt(disc);
        }

        /// <summary>
        /// One physics step: bodies move, then trigger exits and enters are sent.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody2D rb in bodies.ToArray())
            {
                if (!rb.destroyed && rb.gameObject.activeInHierarchy && rb.velocity != Vector2.zero)
                {
                    rb.transform.position += (Vector3)(rb.velocity * dt);
                }
            }
            List<Collider2D> live = colliders.FindAll(c => c.live);
            Rigidbody2D[] rbs = live.ConvertAll(c => c.attachedRigidbody).ToArray();
            List<(Collider2D, Collider2D)> touching = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    if ((rbs[i] != null || rbs[j] != null) && !ReferenceEquals(rbs[i], rbs[j]))
                    {
                        float r = live[i].worldRadius + live[j].worldRadius;
                        if ((live[i].center - live[j].center).sqrMagnitude < r * r)
                        {
                            touching.Add((live[i], live[j]));
                        }
                    }
                }
            }
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>(touching);
            foreach ((Collider2D, Collider2D) pair in new List<(Collider2D, Collider2D)>(contacts))
            {
                if (!now.Contains(pair) && contacts.Remove(pair))
                {
                    Send(pair, "OnTriggerExit2D");
                }
            }
            foreach ((Collider2D, Collider2D) pair in touching)
            {
                if (pair.Item1.live && pair.Item2.live && contacts.Add(pair))
                {
                    Send(pair, "OnTriggerEnter2D");
                }
            }
        }

        /// <summary>
        /// Ends the contacts of a collider that stopped (disabled, deactivated or destroyed),
        /// sending OnTriggerExit2D to both sides, as Unity does.
        /// </summary>
        internal static void Detach(Collider2D c)
        {
            foreach ((Collider2D, Collider2D) pair in new List<(Collider2D, Collider2D)>(contacts))
            {
                if ((pair.Item1 == (object)c || pair.Item2 == (object)c) && contacts.Remove(pair))
                {
                    Send(pair, "OnTriggerExit2D");
                }
            }
        }

        static void Send((Collider2D, Collider2D) pair, string message)
        {
            bool enter = message == "OnTriggerEnter2D";
            SendTo(pair.Item1, pair.Item2, message);
            if (!enter || contacts.Contains(pair))
            {
                SendTo(pair.Item2, pair.Item1, message);
            }
        }

        /// <summary>
        /// Sends the message about other to the scripts (disabled ones included) on self's
        /// GameObject and on its rigidbody's GameObject.
        /// </summary>
        static void SendTo(Collider2D self, Collider2D other, string message)
        {
            if (self.owner.destroyed)
            {
                return;
            }
            Rigidbody2D rb = self.attachedRigidbody;
            GameObject[] targets = rb == null || rb.gameObject == self.gameObject ? new[] { self.gameObject } : new[] { self.gameObject, rb.gameObject };
            foreach (GameObject go in targets)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.destroyed)
                    {
                        mb.Call(message, other);
                    }
                }
            }
        }
    }
}
