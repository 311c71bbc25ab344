/*
 * Stand-in for Unity (UnityEngine physics): plain geometry, no physics engine. Sphere and box colliders answer
 * raycasts and overlap tests; each fixed step moves rigidbodies by their velocity (gravity onto a plain ground at
 * y = 0), lets wheel colliders push, brake and turn their body, lets joints drag their body after the connected one,
 * and sends trigger messages for overlapping pairs. Bodies pass through each other: there is no collision response.
 * Only what src/ and the host call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public abstract class Collider : Component
    {
        static int serial;
        internal static readonly List<Collider> all = new List<Collider>();
        internal readonly int id = ++serial;
        bool enabledValue = true;

        public bool isTrigger;

        protected Collider() { all.Add(this); }

        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var r = t.gameObject.GetComponent<Rigidbody>();
                    if (r != null) return r;
                }
                return null;
            }
        }

        internal bool Live { get { return !destroyed && enabledValue && gameObjectRef != null && gameObjectRef.activeInHierarchy; } }
        internal float Scale
        {
            get
            {
                var s = transform.lossyScale;
                return Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }
        internal abstract Vector3 WorldCenter { get; }
        internal abstract float BoundingRadius { get; }
        /// <summary>Signed distance from a world point to the surface: negative inside.</summary>
        internal abstract float Distance(Vector3 p);
        internal abstract Vector3 ClosestPoint(Vector3 p);

        /// <summary>The point of a ball around c of radius r nearest to p (p itself when inside).</summary>
        internal static Vector3 BallPoint(Vector3 c, float r, Vector3 p)
        {
            var d = p - c;
            return d.magnitude <= r ? p : c + d.normalized * r;
        }

        internal override void CopyFrom(Component original, Func<object, object> map)
        {
            var c = (Collider)original;
            isTrigger = c.isTrigger;
            enabledValue = c.enabledValue;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        internal override float BoundingRadius { get { return radius * Scale; } }
        internal override float Distance(Vector3 p) { return (p - WorldCenter).magnitude - radius * Scale; }
        internal override Vector3 ClosestPoint(Vector3 p) { return BallPoint(WorldCenter, radius * Scale, p); }
        internal override void CopyFrom(Component original, Func<object, object> map)
        {
            base.CopyFrom(original, map);
            center = ((SphereCollider)original).center;
            radius = ((SphereCollider)original).radius;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        Vector3 Half
        {
            get
            {
                var s = transform.lossyScale;
                return new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) * 0.5f;
            }
        }
        Vector3 Local(Vector3 p) { return Quaternion.Inverse(transform.rotation) * (p - WorldCenter); }

        internal override Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        internal override float BoundingRadius { get { return Half.magnitude; } }
        internal override float Distance(Vector3 p)
        {
            var q = Local(p);
            var h = Half;
            var d = new Vector3(Mathf.Abs(q.x) - h.x, Mathf.Abs(q.y) - h.y, Mathf.Abs(q.z) - h.z);
            var outside = new Vector3(Mathf.Max(d.x, 0), Mathf.Max(d.y, 0), Mathf.Max(d.z, 0));
            return outside.magnitude + Mathf.Min(Mathf.Max(d.x, Mathf.Max(d.y, d.z)), 0f);
        }
        internal override Vector3 ClosestPoint(Vector3 p)
        {
            var q = Local(p);
            var h = Half;
            var c = new Vector3(Mathf.Clamp(q.x, -h.x, h.x), Mathf.Clamp(q.y, -h.y, h.y), Mathf.Clamp(q.z, -h.z, h.z));
            return WorldCenter + transform.rotation * c;
        }
        internal override void CopyFrom(Component original, Func<object, object> map)
        {
            base.CopyFrom(original, map);
            center = ((BoxCollider)original).center;
            size = ((BoxCollider)original).size;
        }
    }

    /// <summary>No scene builds a capsule: the game reads only its center and height.</summary>
    public abstract class CapsuleCollider : Collider
    {
        /// <summary>
        /// Abstract in this stub, while Unity's CapsuleCollider is a concrete class. AddComponent
        /// fails on the abstract type, so no capsule ever answers raycasts, overlaps or trigger
        /// tests.
        /// </summary>
        public Vector3 center = Vector3.zero;
        public float height = 2f;
    }

    /// <summary>A plain wheel: it drives, brakes and steers the rigidbody above it (see Physics.Step).</summary>
    public class WheelCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float motorTorque;
        public float brakeTorque;
        public float steerAngle;
        public float rpm { get; internal set; }

        internal override Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        internal override float BoundingRadius { get { return radius * Scale; } }
        internal override float Distance(Vector3 p) { return (p - WorldCenter).magnitude - radius * Scale; }
        internal override Vector3 ClosestPoint(Vector3 p) { return BallPoint(WorldCenter, radius * Scale, p); }
        internal override void CopyFrom(Component original, Func<object, object> map)
        {
            base.CopyFrom(original, map);
            var w = (WheelCollider)original;
            center = w.center;
            radius = w.radius;
        }
    }

    public class Rigidbody : Component
    {
        internal static readonly List<Rigidbody> all = new List<Rigidbody>();
        bool tracking, sleeping;
        Vector3 worldPosition, lastLocal;
        Vector3 velocityValue;

        public float mass = 1f;
        public bool isKinematic;
        /// <summary>
        /// Stored and copied but never read by this stub's stepping. In Unity it changes how forces
        /// and wheels turn the body.
        /// </summary>
        public Vector3 centerOfMass;

        public Rigidbody() { all.Add(this); }

        public Vector3 velocity
        {
            get { return velocityValue; }
            set { velocityValue = value; sleeping = false; }
        }
        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }
        public void Sleep() { sleeping = true; velocityValue = Vector3.zero; }

        internal bool Live { get { return !destroyed && gameObjectRef.activeInHierarchy; } }
        internal bool Moving { get { return Live && !isKinematic && !sleeping; } }

        /// <summary>The body's own world position: a parent moving does not carry a non-kinematic body along; a kinematic one follows its transform.</summary>
        internal Vector3 WorldPosition
        {
            get
            {
                if (!tracking || isKinematic || transform.localPosition != lastLocal)
                {
                    worldPosition = transform.position;
                    tracking = true;
                }
                return worldPosition;
            }
        }
        internal void MoveTo(Vector3 p)
        {
            worldPosition = p;
            tracking = true;
            transform.position = p;
            lastLocal = transform.localPosition;
        }

        internal override void CopyFrom(Component original, Func<object, object> map)
        {
            var r = (Rigidbody)original;
            mass = r.mass;
            isKinematic = r.isKinematic;
            centerOfMass = r.centerOfMass;
            velocityValue = r.velocityValue;
        }
    }

    /// <summary>A plain distance joint: each step it drags its body back to the length it had from the connected one.</summary>
    public class Joint : Component
    {
        internal static readonly List<Joint> all = new List<Joint>();
        internal Rigidbody restFor;
        internal float restLength;

        public Rigidbody connectedBody;

        public Joint() { all.Add(this); }

        internal override void CopyFrom(Component original, Func<object, object> map)
        {
            connectedBody = (Rigidbody)map(((Joint)original).connectedBody);
        }
    }

    /// <summary>
    /// Adds nothing to Joint in this stub, so it has no axis, limits, spring or motor and keeps
    /// only the distance rule. Unity's hinge constrains rotation about an axis.
    /// </summary>
    public class HingeJoint : Joint { }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        /// <summary>
        /// Fixed and not readable in this stub, unlike Unity's settable Physics.gravity. Step also
        /// stops every moving body at y = 0 whether or not any collider is there, a ground that
        /// Unity does not have.
        /// </summary>
        static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        /// <summary>Plain ground: the share of horizontal speed a body resting on y = 0 loses each second.</summary>
        internal static float groundFriction = 0.3f;

        static readonly HashSet<long> contacts = new HashSet<long>();

        internal static void Reset()
        {
            contacts.Clear();
            Collider.all.Clear();
            Rigidbody.all.Clear();
            Joint.all.Clear();
        }

        static bool InMask(Collider c, int mask) { return (mask & (1 << c.gameObject.layer)) != 0; }

        #region Queries
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            RaycastHit h;
            return Raycast(origin, direction, out h, maxDistance, layerMask);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Raycast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            var dir = direction.normalized;
            if (dir.sqrMagnitude == 0f) return false;
            float best = maxDistance;
            bool found = false;
            foreach (var c in Collider.all.ToArray())
            {
                if (!c.Live || !InMask(c, layerMask)) continue;
                float t;
                if (Trace(c, origin, dir, best, out t))
                {
                    best = t;
                    found = true;
                    hitInfo = new RaycastHit { point = origin + dir * t, distance = t, collider = c };
                }
            }
            return found;
        }

        /// <summary>Sphere tracing along the ray; a ray that starts inside a collider does not hit it, as in Unity.</summary>
        static bool Trace(Collider c, Vector3 origin, Vector3 dir, float maxDistance, out float t)
        {
            t = 0f;
            var oc = c.WorldCenter - origin;
            float along = Vector3.Dot(oc, dir);
            float r = c.BoundingRadius;
            if ((oc - dir * along).sqrMagnitude > r * r) return false;
            if (along + r < 0f || along - r > maxDistance) return false;
            if (c.Distance(origin) <= 0f) return false;
            t = Mathf.Max(0f, along - r);
            for (int i = 0; i < 256 && t <= maxDistance; i++)
            {
                float d = c.Distance(origin + dir * t);
                if (d < 1e-3f) return true;
                t += d;
            }
            return false;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Collider.all.Where(c => c.Live && InMask(c, layerMask) && c.Distance(position) <= radius).ToArray();
        }
        #endregion

        #region Step
        internal static void Step(float dt)
        {
            Collider.all.RemoveAll(c => c.destroyed);
            Rigidbody.all.RemoveAll(r => r.destroyed);
            Joint.all.RemoveAll(j => j.destroyed);

            var start = new Dictionary<Rigidbody, Vector3>();
            foreach (var body in Rigidbody.all.Where(b => b.Moving).ToArray()) start[body] = body.WorldPosition;

            Wheels(dt);
            foreach (var body in start.Keys)
            {
                var v = body.velocity;
                var p = body.WorldPosition;
                v += gravity * dt;
                p += v * dt;
                if (p.y <= 0f)
                {
                    p.y = 0f;
                    if (v.y < 0f) v.y = 0f;
                    float keep = Mathf.Max(0f, 1f - groundFriction * dt);
                    v.x *= keep;
                    v.z *= keep;
                }
                body.velocity = v;
                body.MoveTo(p);
            }
            Joints(dt, start);
            Triggers();
        }

        static void Wheels(float dt)
        {
            var byBody = new Dictionary<Rigidbody, List<WheelCollider>>();
            foreach (var w in Collider.all.OfType<WheelCollider>())
            {
                if (!w.Live) continue;
                var body = w.attachedRigidbody;
                if (body == null || !body.Moving) continue;
                List<WheelCollider> list;
                if (!byBody.TryGetValue(body, out list)) byBody[body] = list = new List<WheelCollider>();
                list.Add(w);
            }
            foreach (var pair in byBody)
            {
                var body = pair.Key;
                var bt = body.transform;
                var fwd = bt.forward;
                fwd.y = 0f;
                fwd = fwd.normalized;
                float vF = Vector3.Dot(body.velocity, fwd);
                float yawRate = 0f;
                foreach (var w in pair.Value)
                {
                    float r = Mathf.Max(0.05f, w.radius);
                    // Torque pushes the body here whether or not the wheel touches anything.
                    // Unity's WheelCollider drives, brakes and steers only while its wheel is
                    // grounded. This model also has no suspension or tire friction.
                    vF += w.motorTorque / (r * body.mass) * dt;
                    if (w.brakeTorque > 0f) vF = Mathf.MoveTowards(vF, 0f, w.brakeTorque / (r * body.mass) * dt);
                    float z = bt.InverseTransformPoint(w.transform.position).z;
                    float wheelBase = Mathf.Max(1f, 2f * Mathf.Abs(z));
                    yawRate += vF * Mathf.Tan(w.steerAngle * Mathf.Deg2Rad) / wheelBase * Mathf.Sign(z) * 0.5f;
                }
                var turn = Quaternion.AngleAxis(yawRate * Mathf.Rad2Deg * dt, Vector3.up);
                bt.rotation = turn * bt.rotation;
                var v = body.velocity;
                var nf = turn * fwd;
                body.velocity = new Vector3(nf.x * vF, v.y, nf.z * vF);
                foreach (var w in pair.Value) w.rpm = vF / (2f * Mathf.PI * Mathf.Max(0.05f, w.radius)) * 60f;
            }
        }

        static void Joints(float dt, Dictionary<Rigidbody, Vector3> start)
        {
            // A joint with no connected body does nothing in this stub. In Unity a joint left
            // unconnected is anchored to a fixed point in the world.
            var live = Joint.all.Where(j => !j.destroyed && j.gameObject.activeInHierarchy && j.connectedBody != null && !j.connectedBody.destroyed).ToArray();
            for (int pass = 0; pass < Mathf.Max(1, live.Length); pass++)
            {
                foreach (var j in live)
                {
                    var body = j.GetComponent<Rigidbody>();
                    if (body == null || !body.Moving) continue;
                    var anchor = j.connectedBody.WorldPosition;
                    var p = body.WorldPosition;
                    if (j.restFor != j.connectedBody)
                    {
                        j.restFor = j.connectedBody;
                        j.restLength = (p - anchor).magnitude;
                    }
                    var d = p - anchor;
                    if (d.magnitude > j.restLength) body.MoveTo(anchor + d.normalized * j.restLength);
                }
            }
            foreach (var j in live)
            {
                var body = j.GetComponent<Rigidbody>();
                Vector3 s;
                if (body != null && start.TryGetValue(body, out s)) body.velocity = (body.WorldPosition - s) / dt;
            }
        }

        static void Triggers()
        {
            var now = new Dictionary<long, KeyValuePair<Collider, Collider>>();
            var colliders = Collider.all.Where(c => c.Live && !(c is WheelCollider)).ToArray();
            var bodies = colliders.Select(c => c.attachedRigidbody).ToArray();
            for (int i = 0; i < colliders.Length; i++)
            {
                if (bodies[i] == null) continue;
                for (int k = 0; k < colliders.Length; k++)
                {
                    if (k == i || (bodies[k] != null && k < i)) continue;
                    var a = colliders[i];
                    var b = colliders[k];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (bodies[k] == bodies[i]) continue;
                    if (!Overlaps(a, b)) continue;
                    long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
                    now[key] = new KeyValuePair<Collider, Collider>(a, b);
                }
            }
            foreach (var p in now)
                Send(p.Value.Key, p.Value.Value, contacts.Contains(p.Key) ? "OnTriggerStay" : "OnTriggerEnter");
            // No OnTriggerExit is ever sent in this stub: a pair that stops overlapping is simply
            // dropped from the set. Unity reports that separation with OnTriggerExit.
            contacts.Clear();
            contacts.UnionWith(now.Keys);
        }

        static bool Overlaps(Collider a, Collider b)
        {
            var ca = a.WorldCenter;
            var cb = b.WorldCenter;
            float r = a.BoundingRadius + b.BoundingRadius;
            if ((ca - cb).sqrMagnitude > r * r) return false;
            return b.Distance(a.ClosestPoint(cb)) <= 0f || a.Distance(b.ClosestPoint(ca)) <= 0f;
        }

        static void Send(Collider a, Collider b, string message)
        {
            Notify(a, b, message);
            Notify(b, a, message);
        }
        static void Notify(Collider self, Collider other, string message)
        {
            if (!self || !other) return;
            EngineHost.SendTrigger(self.gameObject, message, other);
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) EngineHost.SendTrigger(body.gameObject, message, other);
        }
        #endregion
    }
}
