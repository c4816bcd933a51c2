// Stand-in for the engine's physics (UnityEngine.Physics, colliders, Rigidbody, RaycastHit, LayerMask): written from this project's callers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// This stub keeps only isKinematic and runs no simulation, so bodies never move under gravity
    /// or forces as Unity's do. Here a body only groups colliders when trigger pairs are found.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
    }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        internal Rigidbody body => GetComponentInParent<Rigidbody>();
        internal abstract Vector3 Mid { get; }
        internal abstract float Reach { get; }
        internal virtual float R => 0;
        internal abstract Vector3 Core(Vector3 p);
        internal abstract bool Hit(Vector3 o, Vector3 d, out float t);
        internal virtual Vector3 Normal(Vector3 p) => (p - Core(p)).normalized;
        internal static float Max(Vector3 s) => Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));

        internal static Vector3 OnSeg(Vector3 a, Vector3 b, Vector3 p)
        {
            var ab = b - a; float l = ab.sqrMagnitude;
            return l < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l);
        }

        internal static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
        {
            var m = o - c; float b = Vector3.Dot(m, d), cc = m.sqrMagnitude - r * r, disc = b * b - cc;
            t = disc < 0 ? -1 : -b - Mathf.Sqrt(disc);
            return cc > 0 && t >= 0;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public Vector3 center { get; set; }
        internal override Vector3 Mid => transform.TransformPoint(center);
        internal override float R => Mathf.Abs(radius) * Max(transform.lossyScale);
        internal override float Reach => R;
        internal override Vector3 Core(Vector3 p) => Mid;
        internal override bool Hit(Vector3 o, Vector3 d, out float t) => RaySphere(o, d, Mid, R, out t);
    }

    public class CapsuleCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public Vector3 center { get; set; }
        internal override Vector3 Mid => transform.TransformPoint(center);
        internal override float R { get { var s = transform.lossyScale; return Mathf.Abs(radius) * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.z)); } }
        float H => Mathf.Max(0, Mathf.Abs(height * transform.lossyScale.y) / 2 - R);
        Vector3 Axis => transform.rotation * Vector3.up * H;
        internal override float Reach => H + R;
        internal override Vector3 Core(Vector3 p) => OnSeg(Mid - Axis, Mid + Axis, p);

        internal override bool Hit(Vector3 o, Vector3 d, out float t)
        {
            Vector3 a = Mid - Axis, u = Axis.normalized; float r = R, len = 2 * H, t1;
            t = -1;
            if ((o - Core(o)).magnitude <= r) return false;
            if (RaySphere(o, d, a, r, out t1)) t = t1;
            if (RaySphere(o, d, Mid + Axis, r, out t1) && (t < 0 || t1 < t)) t = t1;
            Vector3 m = o - a, dp = d - u * Vector3.Dot(d, u), mp = m - u * Vector3.Dot(m, u);
            float A = dp.sqrMagnitude, B = Vector3.Dot(mp, dp), disc = B * B - A * (mp.sqrMagnitude - r * r);
            if (A > 1e-9f && disc >= 0)
            {
                t1 = (-B - Mathf.Sqrt(disc)) / A;
                float s = Vector3.Dot(m + d * t1, u);
                if (t1 >= 0 && s >= 0 && s <= len && (t < 0 || t1 < t)) t = t1;
            }
            return t >= 0;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }
        internal override Vector3 Mid => transform.TransformPoint(center);
        Vector3 Half { get { var s = Vector3.Scale(size, transform.lossyScale) * 0.5f; return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); } }
        internal override float Reach => Half.magnitude;
        Vector3 Local(Vector3 p) => Quaternion.Inverse(transform.rotation) * (p - Mid);

        internal override Vector3 Core(Vector3 p)
        {
            Vector3 l = Local(p), h = Half;
            return Mid + transform.rotation * new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
        }

        internal override bool Hit(Vector3 o, Vector3 d, out float t)
        {
            Vector3 lo = Local(o), ld = Quaternion.Inverse(transform.rotation) * d, h = Half;
            float[] O = { lo.x, lo.y, lo.z }, D = { ld.x, ld.y, ld.z }, E = { h.x, h.y, h.z };
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(D[i]) < 1e-9f) { if (Mathf.Abs(O[i]) > E[i]) { t = -1; return false; } continue; }
                float a = (-E[i] - O[i]) / D[i], b = (E[i] - O[i]) / D[i];
                near = Mathf.Max(near, Mathf.Min(a, b)); far = Mathf.Min(far, Mathf.Max(a, b));
            }
            t = near;
            return near >= 0 && near <= far;
        }

        internal override Vector3 Normal(Vector3 p)
        {
            Vector3 l = Local(p), h = Half;
            float x = Mathf.Abs(l.x) - h.x, y = Mathf.Abs(l.y) - h.y, z = Mathf.Abs(l.z) - h.z;
            var n = x >= y && x >= z ? new Vector3(Mathf.Sign(l.x), 0, 0) : y >= z ? new Vector3(0, Mathf.Sign(l.y), 0) : new Vector3(0, 0, Mathf.Sign(l.z));
            return transform.rotation * n;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        Vector3 hitN;

        Vector3[] World()
        {
            var v = sharedMesh ? sharedMesh.vertices : new Vector3[0];
            var w = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) w[i] = transform.TransformPoint(v[i]);
            return w;
        }

        int[] Tris => sharedMesh ? sharedMesh.triangles : new int[0];

        internal override Vector3 Mid
        {
            get { var s = Vector3.zero; var w = World(); foreach (var p in w) s += p; return w.Length > 0 ? s / w.Length : transform.position; }
        }

        internal override float Reach
        {
            get { var m = Mid; float r = 0; foreach (var p in World()) r = Mathf.Max(r, (p - m).magnitude); return r; }
        }

        internal override Vector3 Core(Vector3 p)
        {
            var w = World(); var tr = Tris; var best = Mid; float bd = float.PositiveInfinity;
            for (int i = 0; i + 2 < tr.Length; i += 3)
            {
                Vector3 a = w[tr[i]], b = w[tr[i + 1]], c = w[tr[i + 2]], n = Vector3.Cross(b - a, c - a).normalized;
                var q = p - n * Vector3.Dot(p - a, n);
                if (!(Vector3.Dot(Vector3.Cross(b - a, q - a), n) >= 0 && Vector3.Dot(Vector3.Cross(c - b, q - b), n) >= 0 && Vector3.Dot(Vector3.Cross(a - c, q - c), n) >= 0))
                {
                    q = OnSeg(a, b, p);
                    foreach (var e in new[] { OnSeg(b, c, p), OnSeg(c, a, p) }) if ((e - p).sqrMagnitude < (q - p).sqrMagnitude) q = e;
                }
                if ((q - p).sqrMagnitude < bd) { bd = (q - p).sqrMagnitude; best = q; }
            }
            return best;
        }

        internal override bool Hit(Vector3 o, Vector3 d, out float t)
        {
            var w = World(); var tr = Tris; t = float.PositiveInfinity;
            for (int i = 0; i + 2 < tr.Length; i += 3)
            {
                Vector3 a = w[tr[i]], e1 = w[tr[i + 1]] - a, e2 = w[tr[i + 2]] - a, p = Vector3.Cross(d, e2);
                float det = Vector3.Dot(e1, p);
                if (det < 1e-9f) continue;
                Vector3 s = o - a, q = Vector3.Cross(s, e1);
                float u = Vector3.Dot(s, p) / det, v = Vector3.Dot(d, q) / det, k = Vector3.Dot(e2, q) / det;
                if (u >= 0 && v >= 0 && u + v <= 1 && k >= 0 && k < t) { t = k; hitN = Vector3.Cross(e1, e2).normalized; }
            }
            return t < float.PositiveInfinity;
        }

        internal override Vector3 Normal(Vector3 p) => hitN;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { var b = collider ? collider.body : null; return b ? b.transform : collider ? collider.transform : null; } }
    }

    public struct LayerMask
    {
        /// <summary>
        /// Layer names come from this fixed table. Unity reads them from the project's layer
        /// settings instead. A name that is not in the table gives -1.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Units", "TeslaCoil", "Ground" };
        int mask;
        public int value { get => mask; set => mask = value; }
        public static int NameToLayer(string layerName) => layerName == null ? -1 : Array.IndexOf(names, layerName);
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        static HashSet<long> touching = new HashSet<long>();

        internal static void ResetStatics() => touching.Clear();

        static List<Collider> Live(int mask)
        {
            var l = new List<Collider>();
            foreach (var c in Object.FindObjectsOfType<Collider>())
                if (c.enabled && c.gameObject.activeInHierarchy && !(c is MeshCollider m && !m.sharedMesh) && ((1 << c.gameObject.layer) & mask) != 0) l.Add(c);
            return l;
        }

        public static bool Raycast(Ray ray, float maxDistance, int layerMask) => Raycast(ray.origin, ray.direction, out _, maxDistance, layerMask);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            if (direction.sqrMagnitude < 1e-12f) return false;
            var d = direction.normalized; float best = maxDistance; bool any = false;
            foreach (var c in Live(layerMask))
                if (c.Hit(origin, d, out var t) && t <= best)
                {
                    var p = origin + d * t;
                    best = t; any = true;
                    hitInfo = new RaycastHit { point = p, normal = c.Normal(p), distance = t, collider = c };
                }
            return any;
        }

        static bool Touch(Func<Vector3, Vector3> a, float ra, Vector3 start, float reach, Collider b)
        {
            if ((start - b.Mid).magnitude > reach + b.Reach + 1e-3f) return false;
            Vector3 x = start, y = b.Core(x);
            for (int i = 0; i < 32; i++) { x = a(y); y = b.Core(x); }
            return (x - y).magnitude <= ra + b.R + 1e-4f;
        }

        static int Fill(Func<Vector3, Vector3> core, float r, Vector3 mid, float reach, Collider[] results, int mask)
        {
            int n = 0;
            foreach (var c in Live(mask))
                if (n < results.Length && Touch(core, r, mid, reach, c)) results[n++] = c;
            return n;
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask) =>
            Fill(p => position, radius, position, radius, results, layerMask);

        public static int OverlapCapsuleNonAlloc(Vector3 point0, Vector3 point1, float radius, Collider[] results, int layerMask) =>
            Fill(p => Collider.OnSeg(point0, point1, p), radius, (point0 + point1) / 2, (point1 - point0).magnitude / 2 + radius, results, layerMask);

        /// <summary>
        /// Only OnTriggerEnter is ever sent, on the first step in which a pair is found touching.
        /// Unity also sends OnTriggerStay while a pair keeps touching and OnTriggerExit when it
        /// separates. A pair that stops touching is simply dropped from the set, so its next
        /// contact counts as a new enter.
        /// </summary>
        internal static void ProcessTriggers()
        {
            var cs = Live(~0); var now = new HashSet<long>(); var enter = new List<Collider>();
            for (int i = 0; i < cs.Count; i++)
                for (int j = i + 1; j < cs.Count; j++)
                {
                    Collider a = cs[i], b = cs[j]; Rigidbody ra = a.body, rb = b.body;
                    if (!a.isTrigger && !b.isTrigger || !ra && !rb || ra == rb) continue;
                    if (!Touch(a.Core, a.R, a.Mid, a.Reach, b)) continue;
                    int x = a.GetInstanceID(), y = b.GetInstanceID();
                    long k = (long)Math.Min(x, y) << 32 | (uint)Math.Max(x, y);
                    now.Add(k);
                    if (!touching.Contains(k)) { enter.Add(a); enter.Add(b); }
                }
            touching = now;
            for (int i = 0; i < enter.Count; i += 2) { Send(enter[i], enter[i + 1]); Send(enter[i + 1], enter[i]); }
        }

        static void Send(Collider c, Collider other)
        {
            if (!c || !other) return;
            c.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
            var b = c.body;
            if (b && b.gameObject != c.gameObject) b.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
        }
    }
}
