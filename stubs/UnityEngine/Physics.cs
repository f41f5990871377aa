// Stand-in for the Unity engine (UnityEngine): box colliders with trigger overlap (OnTriggerEnter
// sent once when two boxes first overlap, to each collider and its attached Rigidbody's object),
// a ray cast against boxes, and the Mesh data type with its filter and renderer.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Colliders taken from Engine's live components are tested in pairs for trigger overlap and
    /// one by one against rays, using each collider's world-aligned bounds.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
                for (int i = 0; i < 8; i++)
                {
                    var corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    var w = transform.TransformPoint(corner);
                    min = Vector3.Min(min, w); max = Vector3.Max(max, w);
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    /// <summary>
    /// An empty body: nothing here moves objects by velocity or gravity, unlike Unity.
    /// </summary>
    public class Rigidbody : Component
    {
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Live())
                if (RayBox(origin, direction.normalized, c.bounds, out float d) && d <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, distance = d, point = origin + direction.normalized * d });
            return hits.ToArray();
        }
        public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray.origin, ray.direction); }

        static bool RayBox(Vector3 o, Vector3 d, Bounds b, out float t)
        {
            float tmin = 0, tmax = float.PositiveInfinity; t = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f) { if (o[i] < b.min[i] || o[i] > b.max[i]) return false; continue; }
                float t1 = (b.min[i] - o[i]) / d[i], t2 = (b.max[i] - o[i]) / d[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax) return false;
            }
            // A ray that starts inside a box hits it at distance 0, unlike Unity, which does not
            // report colliders that contain the ray's origin.
            t = tmin;
            return true;
        }

        static List<Collider> Live()
        {
            return Engine.AllComponents().OfType<Collider>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToList();
        }

        internal static void StepTriggers(HashSet<(Collider, Collider)> touching)
        {
            var cols = Live();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    // Unlike Unity, neither collider needs a Rigidbody, and only the enter message
                    // is sent, with no stay or exit.
                    if (!(a.isTrigger || b.isTrigger) || !a.bounds.Intersects(b.bounds)) continue;
                    var pair = (a, b);
                    now.Add(pair);
                    if (touching.Contains(pair)) continue;
                    Notify(a, b);
                    Notify(b, a);
                }
            touching.Clear();
            touching.UnionWith(now);
        }
        static void Notify(Collider self, Collider other)
        {
            if (self.m_Destroyed) return;
            foreach (var c in self.gameObject.GetComponents<MonoBehaviour>()) Engine.Trigger(c, other);
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject)
                foreach (var c in rb.gameObject.GetComponents<MonoBehaviour>()) Engine.Trigger(c, other);
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Color[] colors = new Color[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; colors = new Color[0]; normals = new Vector3[0]; uv = new Vector2[0]; }
        /// <summary>Vertex normals: the normalised sum of the face normals of the triangles around each vertex.</summary>
        public void RecalculateNormals()
        {
            var n = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
                var f = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
                n[a] += f; n[b] += f; n[c] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normals = n;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }
}
