// Stand-in for Unity's physics queries: Bounds, collider bounds, LayerMask names and Physics.Raycast/RaycastAll against enabled box and sphere colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        public bool Contains(Vector3 point)
        {
            Vector3 d = point - center;
            return Math.Abs(d.x) <= extents.x && Math.Abs(d.y) <= extents.y && Math.Abs(d.z) <= extents.z;
        }

        public void Encapsulate(Vector3 point)
        {
            Vector3 lo = min, hi = max;
            lo = new Vector3(Math.Min(lo.x, point.x), Math.Min(lo.y, point.y), Math.Min(lo.z, point.z));
            hi = new Vector3(Math.Max(hi.x, point.x), Math.Max(hi.y, point.y), Math.Max(hi.z, point.z));
            center = (lo + hi) * 0.5f;
            extents = (hi - lo) * 0.5f;
        }

        /// <summary>Slab test; distance is where the ray enters (0 when it starts inside).</summary>
        public bool IntersectRay(Ray ray, out float distance)
        {
            distance = 0f;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            Vector3 lo = min, hi = max, o = ray.origin, d = ray.direction;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, los = { lo.x, lo.y, lo.z }, his = { hi.x, hi.y, hi.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f)
                {
                    if (os[i] < los[i] || os[i] > his[i]) return false;
                    continue;
                }
                float t1 = (los[i] - os[i]) / ds[i], t2 = (his[i] - os[i]) / ds[i];
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            if (exit < Math.Max(enter, 0f)) return false;
            distance = Math.Max(enter, 0f);
            return true;
        }
    }

    public partial struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        /// <summary>
        /// This is always the collider's own transform, while Unity gives the transform of the
        /// Rigidbody the hit collider belongs to, when there is one.
        /// </summary>
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct LayerMask
    {
        /// <summary>The layers of the project's settings that the game's code names.</summary>
        static readonly Dictionary<string, int> s_layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "Ignore Raycast", 2 }, { "UI", 5 }, { "Preview", 8 },
        };

        int m_Mask;

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int mask) { return new LayerMask { m_Mask = mask }; }

        public static int NameToLayer(string layerName)
        {
            // Any name outside the table gives -1. That includes Unity's built-in TransparentFX
            // and Water layers, for which Unity would return 1 and 4.
            return layerName != null && s_layers.TryGetValue(layerName, out int layer) ? layer : -1;
        }
    }

    public partial class Collider
    {
        /// <summary>The world-space box around the collider.</summary>
        public Bounds bounds
        {
            get
            {
                // The enabled state and the object's activity are ignored here, while Unity gives
                // an empty box for a disabled collider or an inactive object.
                switch (this)
                {
                    case BoxCollider box:
                        Vector3 e = box.size * 0.5f;
                        var b = new Bounds(transform.TransformPoint(box.center), Vector3.zero);
                        for (int i = 0; i < 8; i++)
                            b.Encapsulate(transform.TransformPoint(box.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                        return b;
                    case SphereCollider sphere:
                        return new Bounds(transform.TransformPoint(sphere.center), Vector3.one * (2f * WorldRadius(sphere)));
                    case MeshCollider mesh:
                        return mesh.MeshBounds();
                    default:
                        return new Bounds(transform.position, Vector3.zero);
                }
            }
        }

        float WorldRadius(SphereCollider sphere)
        {
            Vector3 s = transform.lossyScale;
            return sphere.radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
        }

        /// <summary>The first point where the ray enters this collider from outside.</summary>
        internal bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            Vector3 point, normal;
            switch (this)
            {
                case BoxCollider box:
                    // In the box's own space the collider is an axis-aligned box.
                    var local = new Ray(transform.InverseTransformPoint(ray.origin), transform.InverseTransformVector(ray.direction));
                    var box0 = new Bounds(box.center, box.size);
                    if (box0.Contains(local.origin) || !box0.IntersectRay(local, out float localDistance)) return false;
                    Vector3 lp = local.GetPoint(localDistance);
                    Vector3 rel = lp - box.center, ext = box0.extents;
                    float[] r = { Math.Abs(rel.x) / Math.Max(ext.x, 1e-9f), Math.Abs(rel.y) / Math.Max(ext.y, 1e-9f), Math.Abs(rel.z) / Math.Max(ext.z, 1e-9f) };
                    int axis = r[0] >= r[1] && r[0] >= r[2] ? 0 : r[1] >= r[2] ? 1 : 2;
                    Vector3 s = transform.lossyScale;
                    Vector3 n = axis == 0 ? new Vector3(Math.Sign(rel.x) / s.x, 0f, 0f) : axis == 1 ? new Vector3(0f, Math.Sign(rel.y) / s.y, 0f) : new Vector3(0f, 0f, Math.Sign(rel.z) / s.z);
                    point = transform.TransformPoint(lp);
                    normal = (transform.rotation * n).normalized;
                    break;
                case SphereCollider sphere:
                    Vector3 c = transform.TransformPoint(sphere.center);
                    float radius = WorldRadius(sphere);
                    Vector3 oc = ray.origin - c;
                    float bq = Vector3.Dot(oc, ray.direction), cq = oc.sqrMagnitude - radius * radius;
                    float disc = bq * bq - cq;
                    if (cq <= 0f || disc < 0f) return false;
                    float t = -bq - (float)Math.Sqrt(disc);
                    if (t < 0f) return false;
                    point = ray.GetPoint(t);
                    normal = (point - c).normalized;
                    break;
                case MeshCollider mesh:
                    return mesh.RaycastMesh(ray, maxDistance, out hit);
                default:
                    return false;
            }
            float distance = Vector3.Distance(ray.origin, point);
            if (distance > maxDistance) return false;
            hit = new RaycastHit { point = point, normal = normal, distance = distance, collider = this };
            return true;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        }

        /// <summary>The nearest hit among the enabled colliders of active objects on the masked layers.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            return RaycastAll(new Ray(origin, direction), maxDistance, DefaultRaycastLayers);
        }

        /// <summary>Every hit along the ray, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.Raycast(ray, maxDistance, out RaycastHit hit)) hits.Add(hit);
            }
            // The sort is this stub's own: Unity's RaycastAll leaves the order of its results
            // undefined.
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }
}
