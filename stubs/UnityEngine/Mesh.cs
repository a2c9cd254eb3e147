// Stand-in for Unity's meshes and mesh colliders: a Mesh keeps vertices, triangles and texture coordinates; a MeshCollider raycasts against its front faces and gives the hit's texture coordinate.
using System;

namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
    }

    public partial struct RaycastHit
    {
        /// <summary>The texture coordinate at the hit point (mesh colliders only).</summary>
        public Vector2 textureCoord { get; set; }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        internal Bounds MeshBounds()
        {
            if (sharedMesh == null || sharedMesh.vertices.Length == 0) return new Bounds(transform.position, Vector3.zero);
            var b = new Bounds(transform.TransformPoint(sharedMesh.vertices[0]), Vector3.zero);
            foreach (Vector3 v in sharedMesh.vertices) b.Encapsulate(transform.TransformPoint(v));
            return b;
        }

        /// <summary>The nearest front face the ray crosses (a face is front when its vertices run clockwise seen from the ray).</summary>
        internal bool RaycastMesh(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            if (sharedMesh == null) return false;
            Vector3[] v = sharedMesh.vertices;
            int[] t = sharedMesh.triangles;
            Vector2[] uv = sharedMesh.uv;
            float best = float.PositiveInfinity;
            bool found = false;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                Vector3 a = transform.TransformPoint(v[t[i]]), b = transform.TransformPoint(v[t[i + 1]]), c = transform.TransformPoint(v[t[i + 2]]);
                Vector3 e1 = b - a, e2 = c - a;
                Vector3 normal = Vector3.Cross(e1, e2);
                if (Vector3.Dot(normal, ray.direction) >= 0f) continue;
                // Moller-Trumbore: distance along the ray and the barycentric weights of b and c.
                Vector3 p = Vector3.Cross(ray.direction, e2);
                float det = Vector3.Dot(e1, p);
                if (Math.Abs(det) < 1e-12f) continue;
                Vector3 s = ray.origin - a;
                float wb = Vector3.Dot(s, p) / det;
                if (wb < 0f || wb > 1f) continue;
                Vector3 q = Vector3.Cross(s, e1);
                float wc = Vector3.Dot(ray.direction, q) / det;
                if (wc < 0f || wb + wc > 1f) continue;
                float distance = Vector3.Dot(e2, q) / det;
                if (distance < 0f || distance > maxDistance || distance >= best) continue;
                best = distance;
                found = true;
                Vector2 coord = uv.Length == v.Length ? uv[t[i]] * (1f - wb - wc) + uv[t[i + 1]] * wb + uv[t[i + 2]] * wc : Vector2.zero;
                hit = new RaycastHit { point = ray.GetPoint(distance), normal = normal.normalized, distance = distance, collider = this, textureCoord = coord };
            }
            return found;
        }
    }
}
