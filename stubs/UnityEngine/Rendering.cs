// Stand-in for the Unity engine's rendering types (UnityEngine): a plain stand-in. Nothing is drawn;
// cameras, renderers, materials, sprites and particle systems hold the values the game sets and reads.
// Renderer.material(s) gives the renderer its own copies of its shared materials on first use.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Shader.Find feeds a cache that each new Material takes its default shader from, and
    /// ParticleSystem counts as playing from the time Play was called.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        /// <summary>Orthographic: the screen's height spans 2 x orthographicSize world units around the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = 2f * orthographicSize / Screen.height;
            return transform.position + transform.rotation * new Vector3((p.x - Screen.width * 0.5f) * unit, (p.y - Screen.height * 0.5f) * unit, p.z);
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            // Any name gives a shader, made on first request; Unity returns null for a shader it
            // cannot find.
            if (!s_Shaders.TryGetValue(name, out var s)) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector4> m_Values = new Dictionary<string, Vector4>();
        public Shader shader = Shader.Find("Standard");
        Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name + " (Instance)";
            shader = source.shader;
            foreach (var kv in source.m_Values) m_Values[kv.Key] = kv.Value;
        }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string property, Color value) { m_Values[property] = value; }
        public Color GetColor(string property) { return m_Values.TryGetValue(property, out var v) ? (Color)v : Color.white; }
        public void SetVector(string property, Vector4 value) { m_Values[property] = value; }
        public Vector4 GetVector(string property) { return m_Values.TryGetValue(property, out var v) ? v : Vector4.zero; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        /// <summary>A renderer that no file gives materials holds one blank material.</summary>
        public Material[] sharedMaterials = { new Material(Shader.Find("Standard")) };
        [NonSerialized] bool m_Instanced;
        public Material[] materials
        {
            get
            {
                if (!m_Instanced) { sharedMaterials = sharedMaterials.Select(m => m == null ? null : new Material(m)).ToArray(); m_Instanced = true; }
                return sharedMaterials;
            }
        }
        public Material material { get { return materials.FirstOrDefault(); } }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { public Color color = Color.white; }
    public class TrailRenderer : Renderer { public void Clear() { } }

    public class Sprite : Object
    {
        public Rect rect;
    }

    public class ParticleSystem : Component
    {
        public MainModule main = new MainModule();
        public EmissionModule emission = new EmissionModule();
        [NonSerialized] float m_PlayedAt = -1f;
        /// <summary>
        /// Playing ends once the duration has passed, unlike Unity, where a system stays playing
        /// while its particles live.
        /// </summary>
        public bool isPlaying { get { return m_PlayedAt >= 0 && (main.loop || Time.time - m_PlayedAt < main.duration); } }
        public void Play() { m_PlayedAt = Time.time; }
        public void Stop() { m_PlayedAt = -1f; }
        public void Clear() { }

        public class MainModule
        {
            public float duration = 5f;
            public bool loop = true;
            public float startDelayMultiplier;
            public float startLifetimeMultiplier = 5f;
        }
        public class EmissionModule
        {
            public bool enabled = true;
            public float rateOverDistanceMultiplier;
        }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
