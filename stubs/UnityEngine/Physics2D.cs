// Stand-in for the Unity engine (not the engine): a plain 2D physics with no contact response. Bodies fall,
// take forces and move; joints hold their bodies; overlaps raise the contact messages; circle and ray queries.
// See ../../README.md and ENGINE.md.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public float mass = 1, gravityScale = 1;
        public Vector2 velocity;
        public bool isKinematic;
        internal Vector2 force;
        internal Vector2? moveTo;
        internal float? turnTo;

        public void AddForce(Vector2 f) => force += f;
        public void MovePosition(Vector2 position) => moveTo = position;
        public void MoveRotation(float angle) => turnTo = angle;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal Vector2 center => transform.TransformPoint(offset);
        internal Vector2 velocity => GetComponent<Rigidbody2D>()?.velocity ?? Vector2.zero;

        /// <summary>The point of the shape nearest to p; p itself when inside.</summary>
        internal abstract Vector2 Closest(Vector2 p);

        /// <summary>How far along the ray the shape begins: 0 from inside, null when missed.</summary>
        internal abstract float? Enter(Vector2 origin, Vector2 direction);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        float r => radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));

        internal override Vector2 Closest(Vector2 p)
        {
            Vector2 d = p - center;
            return d.magnitude <= r ? p : center + d.normalized * r;
        }

        internal override float? Enter(Vector2 o, Vector2 dir)
        {
            Vector2 m = o - center;
            float b = m.x * dir.x + m.y * dir.y, c = m.sqrMagnitude - r * r;
            if (c <= 0) return 0;
            float disc = b * b - c;
            if (b > 0 || disc < 0) return null;
            return -b - (float)Math.Sqrt(disc);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        Vector2 half => new Vector2(size.x * Math.Abs(transform.lossyScale.x), size.y * Math.Abs(transform.lossyScale.y)) / 2;
        Vector2 Local(Vector2 p) => Quaternion.Inverse(transform.rotation) * (Vector3)(p - center);

        internal Vector2[] Corners()
        {
            Quaternion q = transform.rotation;
            Vector2 h = half, c = center;
            return new[] { new Vector2(h.x, h.y), new Vector2(-h.x, h.y), new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y) }
                .Select(v => c + (Vector2)(q * (Vector3)v)).ToArray();
        }

        internal override Vector2 Closest(Vector2 p)
        {
            Vector2 l = Local(p), h = half;
            var clamped = new Vector2(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y));
            return center + (Vector2)(transform.rotation * (Vector3)clamped);
        }

        internal override float? Enter(Vector2 o, Vector2 dir)
        {
            Vector2 l = Local(o), d = Quaternion.Inverse(transform.rotation) * (Vector3)dir, h = half;
            float near = 0, far = float.PositiveInfinity;
            foreach (var (p, v, e) in new[] { (l.x, d.x, h.x), (l.y, d.y, h.y) })
            {
                if (Math.Abs(v) < 1e-7f) { if (Math.Abs(p) > e) return null; continue; }
                float t1 = (-e - p) / v, t2 = (e - p) / v;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far ? near : (float?)null;
        }
    }

    public struct JointMotor2D
    {
        public float motorSpeed, maxMotorTorque;
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public float breakForce = float.PositiveInfinity;
        public Vector2 reactionForce { get; internal set; }
        internal Rigidbody2D held;
        internal Vector2 offset;
    }

    public class FixedJoint2D : Joint2D
    {
        public Vector2 connectedAnchor;
    }

    public class WheelJoint2D : Joint2D
    {
        /// <summary>
        /// Stored but never read here, so nothing is turned; in Unity a motor that is in use drives
        /// the wheel's rotation.
        /// </summary>
        public JointMotor2D motor;
    }

    public class AreaEffector2D : Behaviour
    {
        /// <summary>
        /// Never read here, so bodies inside get no force, where Unity pushes them.
        /// </summary>
        public float forceMagnitude;
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public Vector2 relativeVelocity;
        public ContactPoint2D[] contacts;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider;
    }

    public static class Physics2D
    {
        /// <summary>
        /// Fixed here; Unity's Physics2D.gravity can be set.
        /// </summary>
        static readonly Vector2 gravity = new Vector2(0, -9.81f);
        internal static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static IEnumerable<T> All<T>() where T : Component => Engine.objects.Where(g => g.inScene)
            .SelectMany(g => g.components.OfType<T>()).Where(c => c && (!(c is Behaviour b) || b.enabled)).ToList();

        internal static void Step(float dt)
        {
            foreach (var rb in All<Rigidbody2D>())
            {
                Vector3 pos = rb.transform.position;
                if (rb.moveTo is Vector2 to)
                {
                    rb.velocity = (to - (Vector2)pos) / dt;
                    rb.transform.position = new Vector3(to.x, to.y, pos.z);
                }
                else
                {
                    if (!rb.isKinematic) rb.velocity += (gravity * rb.gravityScale + rb.force / rb.mass) * dt;
                    rb.transform.position = pos + (Vector3)(rb.velocity * dt);
                }
                if (rb.turnTo is float angle) rb.transform.rotation = Quaternion.Euler(0, 0, angle);
                rb.force = Vector2.zero;
                rb.moveTo = null;
                rb.turnTo = null;
            }
            foreach (var j in All<Joint2D>()) Hold(j, dt);
            Contacts();
        }

        /// <summary>Holds the connected body at the offset it had when the joint took hold, moving with the
        /// joint's own body; the force that took is reactionForce, and past breakForce the joint breaks.</summary>
        static void Hold(Joint2D j, float dt)
        {
            Rigidbody2D cb = j.connectedBody;
            if (!cb || cb.isKinematic) return;
            if (!ReferenceEquals(j.held, cb))
            {
                j.held = cb;
                j.offset = cb.transform.position - j.transform.position;
            }
            Rigidbody2D own = null;
            for (var t = j.transform; t && !own; t = t.parent) own = t.GetComponent<Rigidbody2D>();
            Vector2 v = own ? own.velocity : Vector2.zero;
            j.reactionForce = (v - cb.velocity) * cb.mass / dt;
            if (j.reactionForce.magnitude > j.breakForce)
            {
                Engine.DestroyNow(j);
                Engine.SendAll(j.gameObject, "OnJointBreak2D", j);
                return;
            }
            cb.transform.position = (Vector2)j.transform.position + j.offset;
            cb.velocity = v;
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D || b is CircleCollider2D)
            {
                var (c, o) = a is CircleCollider2D ? (a, b) : (b, a);
                Vector2 p = o.Closest(c.center);
                return (c.Closest(p) - p).sqrMagnitude < 1e-8f;
            }
            Vector2[] ca = ((BoxCollider2D)a).Corners(), cbs = ((BoxCollider2D)b).Corners();
            foreach (var axis in new[] { ca[0] - ca[1], ca[1] - ca[2], cbs[0] - cbs[1], cbs[1] - cbs[2] })
            {
                var pa = ca.Select(p => p.x * axis.x + p.y * axis.y).ToArray();
                var pb = cbs.Select(p => p.x * axis.x + p.y * axis.y).ToArray();
                if (pa.Max() < pb.Min() || pb.Max() < pa.Min()) return false;
            }
            return true;
        }

        static void Contacts()
        {
            var cols = All<Collider2D>().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int k = i + 1; k < cols.Count; k++)
                {
                    Collider2D a = cols[i], b = cols[k];
                    // Unity keeps colliders of the same Rigidbody2D from meeting but lets separate
                    // bodies under one root touch; this stub skips every pair that shares a root.
                    if (a.transform.root == b.transform.root || !a.GetComponent<Rigidbody2D>() && !b.GetComponent<Rigidbody2D>() || !Overlap(a, b)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b)) || !a || !b) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Engine.SendAll(a.gameObject, "OnTriggerEnter2D", b);
                        Engine.SendAll(b.gameObject, "OnTriggerEnter2D", a);
                        continue;
                    }
                    var contact = new[] { new ContactPoint2D { point = a.Closest(b.Closest(a.center)) } };
                    Engine.SendAll(a.gameObject, "OnCollisionEnter2D", new Collision2D { collider = b, relativeVelocity = a.velocity - b.velocity, contacts = contact });
                    Engine.SendAll(b.gameObject, "OnCollisionEnter2D", new Collision2D { collider = a, relativeVelocity = b.velocity - a.velocity, contacts = contact });
                }
            // Only trigger pairs get an exit message here; Unity also sends OnCollisionExit2D and
            // the Stay messages, which this stub never sends.
            foreach (var (a, b) in touching)
                if (!now.Contains((a, b)) && a && b && (a.isTrigger || b.isTrigger))
                {
                    Engine.SendAll(a.gameObject, "OnTriggerExit2D", b);
                    Engine.SendAll(b.gameObject, "OnTriggerExit2D", a);
                }
            touching = now;
        }

        /// <summary>
        /// Unity's overloads without a layer mask leave out the Ignore Raycast layer; this stub
        /// tests colliders on every layer.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) =>
            All<Collider2D>().Where(c => (c.Closest(point) - point).magnitude <= radius).ToArray();

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) =>
            OverlapCircleAll(point, radius).FirstOrDefault(c => (layerMask & 1 << c.gameObject.layer) != 0);

        /// <summary>
        /// As with OverlapCircleAll, every layer is tested, where Unity's default mask leaves out
        /// Ignore Raycast.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            direction = direction.normalized;
            var hit = new RaycastHit2D { distance = float.PositiveInfinity };
            foreach (var c in All<Collider2D>())
                if (c.Enter(origin, direction) is float t && t <= distance && t < hit.distance)
                    hit = new RaycastHit2D { collider = c, distance = t, point = origin + direction * t };
            return hit.collider ? hit : default;
        }
    }
}
