// Stand-in for the Unity engine (UnityEngine): Resources loading of the game's resource files, and
// Instantiate's deep clone. A resource is a file under the Resources folder whose name, less its
// extension, is the resource name: *.prefab (JSON GameObject tree), *.mesh (JSON mesh), *.txt/*.bytes
// (TextAsset). A prefab file holds
//   { "name", "active", "position", "rotation" (euler), "scale", "size",
//     "components": [ { "type", "enabled", "fields": { name: value } } ], "children": [ ... ] }
// where a reference is a path inside the prefab ("" is the root) and an asset reference a resource
// name. A serialized reference that no file gives becomes a blank placeholder: a new child holding
// the field's type. Absent art loaded through LoadOrPlaceholder is a blank placeholder with a warning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    /// <summary>
    /// Load finds a file by name through an index built once from the whole Resources folder, reads
    /// it according to its extension and caches the result. Prefab builds the object tree first and
    /// sets serialized fields afterwards, so a path can name any object in the tree, then fills
    /// missing references with Placeholders. Cloner copies a tree, maps references inside it to
    /// their copies, then attaches the clone to a parent or as a root.
    /// </summary>
    public class TextAsset : Object
    {
        public string text { get; internal set; }
        public byte[] bytes { get; internal set; }
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; bytes = System.Text.Encoding.UTF8.GetBytes(text); }
    }

    public static class Resources
    {
        /// <summary>The folder of resource files: next to the program unless set.</summary>
        public static string root = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
        static Dictionary<string, string> s_Index;
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        public static string FindFile(string name)
        {
            if (s_Index == null)
            {
                s_Index = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                if (Directory.Exists(root))
                    foreach (var f in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
                        s_Index[System.IO.Path.GetFileNameWithoutExtension(f)] = f;
            }
            // Only the file name counts: "A/Enemy" and "B/Enemy" give the same file, and of two
            // files sharing a name the one indexed last wins, unlike Unity, where the path under
            // Resources picks the file.
            s_Index.TryGetValue(System.IO.Path.GetFileName(name), out var path);
            return path;
        }
        public static void Forget(string name) { s_Index = null; s_Cache.Remove(name); }

        public static Object Load(string name)
        {
            if (s_Cache.TryGetValue(name, out var cached) && cached) return cached;
            string file = FindFile(name);
            if (file == null) return null;
            Object o;
            switch (System.IO.Path.GetExtension(file).ToLowerInvariant())
            {
                case ".prefab": o = Prefab.Read(File.ReadAllText(file), name); break;
                case ".mesh": o = MeshFile.Read(File.ReadAllText(file)); break;
                // Every other extension becomes a TextAsset read as UTF-8 text, so an image is not
                // a texture, and a .bytes file's bytes are that text re-encoded rather than the
                // raw file that Unity gives.
                default: o = new TextAsset(File.ReadAllText(file)); break;
            }
            o.name = name;
            s_Cache[name] = o;
            return o;
        }
        /// <summary>
        /// Loads by name alone and then checks the type, so a name matched by a file of another
        /// type gives null, where Unity looks for an asset of type T.
        /// </summary>
        public static T Load<T>(string name) where T : Object { return Load(name) as T; }
        public static Object Load(string name, Type type) { var o = Load(name); return type.IsInstanceOfType(o) ? o : null; }

        /// <summary>Load, or for absent art a blank placeholder of that type, with a warning.</summary>
        public static Object LoadOrPlaceholder(string name, Type type)
        {
            var o = Load(name);
            if (o != null) return o;
            Debug.LogWarning("Resource " + name + " is absent: a blank placeholder stands in");
            o = type == typeof(GameObject) || type == typeof(Object) ? new GameObject(name, true) : (Object)Activator.CreateInstance(type, true);
            o.name = name;
            s_Cache[name] = o;
            return o;
        }
    }

    /// <summary>The mesh file form: { "vertices": [[x,y,z]...], "triangles": [...], "colors": [[r,g,b,a]...] }.</summary>
    public static class MeshFile
    {
        public static Mesh Read(string json)
        {
            var n = JsonNode.Parse(json);
            var m = new Mesh();
            m.vertices = n["vertices"].AsArray().Select(v => new Vector3((float)v[0], (float)v[1], (float)v[2])).ToArray();
            m.triangles = n["triangles"].AsArray().Select(v => (int)v).ToArray();
            m.colors = (n["colors"]?.AsArray() ?? new JsonArray()).Select(v => new Color((float)v[0], (float)v[1], (float)v[2], (float)v[3])).ToArray();
            m.RecalculateNormals();
            return m;
        }
        public static string Write(Mesh m)
        {
            var o = new JsonObject
            {
                ["vertices"] = new JsonArray(m.vertices.Select(v => (JsonNode)new JsonArray(v.x, v.y, v.z)).ToArray()),
                ["triangles"] = new JsonArray(m.triangles.Select(t => (JsonNode)t).ToArray()),
                ["colors"] = new JsonArray(m.colors.Select(c => (JsonNode)new JsonArray(c.r, c.g, c.b, c.a)).ToArray()),
            };
            return o.ToJsonString();
        }
    }

    static class Serialized
    {
        // The fields that Unity serializes: public or [SerializeField], not static, not [NonSerialized].
        public static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    // Unlike Unity, a field of a type from this assembly is taken even when it is
                    // private and not marked [SerializeField].
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || t.Assembly == typeof(Object).Assembly) yield return f;
                }
        }
        public static FieldInfo Find(Type type, string name) { return Fields(type).FirstOrDefault(f => f.Name == name); }

        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
        public static Type TypeByName(string name)
        {
            if (s_Types.TryGetValue(name, out var t)) return t;
            t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
                .Where(x => typeof(Component).IsAssignableFrom(x)).FirstOrDefault(x => x.FullName == name || x.Name == name);
            if (t == null) throw new InvalidOperationException("No component type " + name);
            return s_Types[name] = t;
        }
    }

    static class Prefab
    {
        public static GameObject Read(string json, string name)
        {
            var node = JsonNode.Parse(json, documentOptions: new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
            var fields = new List<(Component, JsonObject)>();
            var root = Build(node.AsObject(), null, fields);
            foreach (var (c, f) in fields) Apply(c, f, root.transform);
            foreach (var (c, _) in fields.ToList()) Placeholders.Fill(c, 0);
            foreach (var t in root.transform.SelfAndDescendants()) foreach (var c in t.gameObject.m_Components.ToList())
                    if (!fields.Any(x => x.Item1 == c)) Placeholders.Fill(c, 0);
            return root;
        }

        static GameObject Build(JsonObject n, Transform parent, List<(Component, JsonObject)> fields)
        {
            var go = new GameObject((string)n["name"] ?? "GameObject", true);
            if (n["active"] != null) go.m_ActiveSelf = (bool)n["active"];
            if (n["tag"] != null) go.tag = (string)n["tag"];
            if (parent != null) { go.transform.m_Parent = parent; parent.m_Children.Add(go.transform); }
            var tr = (RectTransform)go.transform;
            if (n["position"] != null) tr.localPosition = (Vector3)Value(n["position"], typeof(Vector3), null);
            if (n["rotation"] != null) tr.localRotation = Quaternion.Euler((Vector3)Value(n["rotation"], typeof(Vector3), null));
            if (n["scale"] != null) tr.localScale = (Vector3)Value(n["scale"], typeof(Vector3), null);
            if (n["size"] != null) tr.sizeDelta = (Vector2)Value(n["size"], typeof(Vector2), null);
            foreach (var cn in n["components"]?.AsArray() ?? new JsonArray())
            {
                var type = Serialized.TypeByName((string)cn["type"]);
                var c = type == typeof(Transform) || type == typeof(RectTransform) ? go.transform : go.AddComponent(type);
                if (cn["enabled"] != null && c is Behaviour b) b.m_Enabled = (bool)cn["enabled"];
                if (cn["enabled"] != null && c is Collider col) col.enabled = (bool)cn["enabled"];
                if (cn["fields"] is JsonObject f) fields.Add((c, f));
            }
            foreach (var ch in n["children"]?.AsArray() ?? new JsonArray()) Build(ch.AsObject(), go.transform, fields);
            return go;
        }

        static void Apply(object target, JsonObject fields, Transform root)
        {
            foreach (var kv in fields)
            {
                var f = Serialized.Find(target.GetType(), kv.Key)
                    ?? throw new InvalidOperationException(target.GetType().Name + " has no serialized field " + kv.Key);
                f.SetValue(target, Value(kv.Value, f.FieldType, root));
            }
        }

        static object Value(JsonNode v, Type t, Transform root)
        {
            if (v == null) return null;
            if (typeof(Object).IsAssignableFrom(t))
            {
                string s = (string)v;
                if (typeof(GameObject) == t || typeof(Component).IsAssignableFrom(t))
                {
                    var tr = s == "" ? root : root.Find(s) ?? throw new InvalidOperationException("No object " + s + " in prefab " + root.gameObject.name);
                    return t == typeof(GameObject) ? (object)tr.gameObject : tr.gameObject.GetComponent(t);
                }
                return Resources.LoadOrPlaceholder(s, t);
            }
            if (t.IsArray)
            {
                var et = t.GetElementType();
                var items = v.AsArray().Select(x => Value(x, et, root)).ToArray();
                var arr = Array.CreateInstance(et, items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var x in v.AsArray()) list.Add(Value(x, t.GetGenericArguments()[0], root));
                return list;
            }
            if (t == typeof(Vector2)) return new Vector2((float)v[0], (float)v[1]);
            if (t == typeof(Vector3)) return new Vector3((float)v[0], (float)v[1], (float)v[2]);
            if (t == typeof(Vector4)) return new Vector4((float)v[0], (float)v[1], (float)v[2], (float)v[3]);
            if (t == typeof(Color)) return new Color((float)v[0], (float)v[1], (float)v[2], v.AsArray().Count > 3 ? (float)v[3] : 1f);
            if (t == typeof(Quaternion)) return Quaternion.Euler((float)v[0], (float)v[1], (float)v[2]);
            if (t.IsEnum) return v.GetValueKind() == JsonValueKind.String ? Enum.Parse(t, (string)v) : Enum.ToObject(t, (int)v);
            if (t.IsPrimitive || t == typeof(string) || t == typeof(decimal)) return v.Deserialize(t);
            var o = Activator.CreateInstance(t, true);
            Apply(o, v.AsObject(), root);
            return o;
        }
    }

    public static class Placeholders
    {
        // A serialized reference that no file gives: a new child holding the field's type (live in a scene, unless a script).
        public static void Fill(Component c, int depth)
        {
            if (depth > 2 || c is Transform) return;
            foreach (var f in Serialized.Fields(c.GetType()))
            {
                var ft = f.FieldType;
                if (!typeof(Object).IsAssignableFrom(ft) || f.GetValue(c) as Object != null || ft.IsAbstract || ft == typeof(Object)) continue;
                if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
                {
                    var go = new GameObject(f.Name, true) { m_IsAsset = c.gameObject.m_IsAsset || typeof(MonoBehaviour).IsAssignableFrom(ft) };
                    go.transform.m_Parent = c.transform; c.transform.m_Children.Add(go.transform);
                    var value = ft == typeof(GameObject) ? (Object)go : ft == typeof(Transform) || ft == typeof(RectTransform) ? go.transform : go.AddComponent(ft);
                    f.SetValue(c, value);
                    if (value is Component v && !(value is Transform)) Fill(v, depth + 1);
                }
                else if (ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    f.SetValue(c, Activator.CreateInstance(ft, true));
            }
        }

        /// <summary>Fills the blank placeholders of every component under go, as a scene would hold them
        /// (a script reference to a script that the same object holds is that script).</summary>
        public static void FillTree(GameObject go)
        {
            foreach (var t in go.transform.SelfAndDescendants().ToList())
                foreach (var c in t.gameObject.m_Components.ToList())
                {
                    foreach (var f in Serialized.Fields(c.GetType()))
                        if (typeof(MonoBehaviour).IsAssignableFrom(f.FieldType) && f.GetValue(c) as Object == null && c.gameObject.GetComponent(f.FieldType) is Component own && own != c) f.SetValue(c, own);
                    Fill(c, 0);
                }
        }
    }

    static class Cloner
    {
        public static Object Clone(Object original, Transform parent, bool worldStays)
        {
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                foreach (var f in Serialized.Fields(original.GetType())) f.SetValue(copy, f.GetValue(original));
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var srcGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var rootCopy = CopyTree(srcGo.transform, null, map);
            rootCopy.name = srcGo.name + "(Clone)";
            foreach (var kv in map.ToList())
                if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)kv.Value, map);
            rootCopy.m_IsAsset = false;
            if (parent != null)
            {
                rootCopy.transform.m_Parent = parent;
                parent.m_Children.Add(rootCopy.transform);
                // Only the world position is kept, not world rotation or scale, while Unity keeps
                // the whole world pose.
                if (worldStays) rootCopy.transform.position = srcGo.transform.position;
            }
            else Engine.AddRoot(rootCopy.transform);
            if (rootCopy.activeInHierarchy) Engine.HierarchyActiveChanged(rootCopy, true);
            return map[original];
        }

        static GameObject CopyTree(Transform src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.gameObject.name, true) { tag = src.gameObject.tag, layer = src.gameObject.layer };
            go.m_ActiveSelf = src.gameObject.m_ActiveSelf;
            map[src.gameObject] = go;
            var tr = (RectTransform)go.transform;
            var st = (RectTransform)src;
            tr.localPosition = st.localPosition; tr.localRotation = st.localRotation; tr.localScale = st.localScale;
            tr.sizeDelta = st.sizeDelta; tr.anchorMin = st.anchorMin; tr.anchorMax = st.anchorMax; tr.pivot = st.pivot;
            map[src] = tr;
            if (parent != null) { go.m_IsAsset = false; tr.m_Parent = parent; parent.m_Children.Add(tr); }
            foreach (var c in src.gameObject.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.AttachComponent(copy);
                map[c] = copy;
            }
            foreach (var ch in src.m_Children) CopyTree(ch, tr, map);
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in Serialized.Fields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map));
            if (src is Behaviour b) ((Behaviour)dst).m_Enabled = b.m_Enabled;
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Delegate _: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case IList l when v.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) list.Add(CopyValue(x, map));
                    return list;
            }
            var t = v.GetType();
            if (t.IsValueType) return v;
            if (!t.IsSerializable && t.Assembly != typeof(Object).Assembly) return null;
            var copy = Activator.CreateInstance(t, true);
            CopyFields(v, copy, map);
            return copy;
        }
    }
}
