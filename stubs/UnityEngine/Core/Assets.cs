// Stand-in for the Unity engine's assets: Instantiate of hierarchies, Resources, TextAsset, ScriptableObject, and the plain-JSON
// form of prefabs and scenes that replaces Unity's asset files (src/Assets/Resources/<path>.json, src/Assets/Scenes/<name>.json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Action<Transform> place)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return CloneTree(go, parent, worldStays, place);
            if (original is Component c)
            {
                GameObject copy = CloneTree(c.m_GameObject, parent, worldStays, place);
                return copy.m_Components[c.m_GameObject.m_Components.IndexOf(c)];
            }
            var clone = (Object)Activator.CreateInstance(original.GetType(), true);
            Serializer.CopyFields(original, clone, null);
            clone.name = original.name + "(Clone)";
            return clone;
        }

        static GameObject CloneTree(GameObject original, Transform parent, bool worldStays, Action<Transform> place)
        {
            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            var created = new List<GameObject>();
            GameObject root;
            bool was = Host.s_Loading;
            Host.s_Loading = true;
            try
            {
                root = Build(original, map, pairs, created);
                root.name = original.name + "(Clone)";
                foreach (var p in pairs) Serializer.CopyFields(p.Key, p.Value, map);
            }
            finally { Host.s_Loading = was; }
            int scene = parent != null ? parent.m_GameObject.m_Scene : SceneManagement.SceneManager.ActiveHandle;
            foreach (GameObject g in created) { g.m_Scene = scene; Host.Register(g); }
            bool active = root.m_ActiveSelf;
            root.m_ActiveSelf = false;
            if (parent != null) root.transform.SetParent(parent, worldStays);
            place?.Invoke(root.transform);
            root.SetActive(active);
            return root;
        }

        static GameObject Build(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs, List<GameObject> created)
        {
            var go = new GameObject(src.name, src.m_Transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            created.Add(go);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            map[src.m_Transform] = go.m_Transform;
            go.m_Transform.localPosition = src.m_Transform.localPosition;
            go.m_Transform.localRotation = src.m_Transform.localRotation;
            go.m_Transform.localScale = src.m_Transform.localScale;
            if (src.m_Transform is RectTransform sr) Serializer.CopyFields(sr, go.m_Transform, null);
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform ch in src.m_Transform.m_Children)
            {
                GameObject child = Build(ch.m_GameObject, map, pairs, created);
                child.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(child.m_Transform);
            }
            return go;
        }
    }

    internal static class TypeResolver
    {
        static Dictionary<string, Type> s_Types;
        internal static Type Find(string name)
        {
            if (s_Types == null)
            {
                try { Assembly.Load("Game"); } catch (Exception) { }
                s_Types = new Dictionary<string, Type>();
                var all = AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name == "Game" || a == Serializer.StubsAssembly)
                    .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                    .Where(t => typeof(Object).IsAssignableFrom(t)).ToList();
                foreach (Type t in all) s_Types[t.FullName] = t;
                foreach (var g in all.GroupBy(t => t.Name))
                    if (!s_Types.ContainsKey(g.Key)) s_Types[g.Key] = g.OrderBy(t => t.Namespace == null ? 0 : 1).First();
            }
            s_Types.TryGetValue(name, out Type found);
            return found;
        }
    }

    /// <summary>Builds objects from the plain JSON form: {"name", "active", "tag", "components": {"Type": {fields}}, "children": [...]},
    /// or {"prefab": "Resources path"} for an instance of a prefab in a scene.
    /// A reference field takes a path from the file's roots ("Root/Child"), or "res:Path" for a Resources asset; art fields
    /// take any name and get a blank placeholder. A reference the file leaves out gets a blank placeholder of its type.</summary>
    internal static class AssetLoader
    {
        class Context
        {
            public readonly List<GameObject> Roots = new List<GameObject>();
            public readonly List<KeyValuePair<Component, JsonElement>> Pending = new List<KeyValuePair<Component, JsonElement>>();
            public readonly List<GameObject> All = new List<GameObject>();
            public string File;
        }

        internal static string AssetsRoot
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("GAME_ASSETS");
                return !string.IsNullOrEmpty(env) ? env : Path.Combine(AppContext.BaseDirectory, "Assets");
            }
        }

        internal static List<GameObject> Load(JsonElement json, string file, bool asset)
        {
            var ctx = new Context { File = file };
            bool was = Host.s_Loading;
            Host.s_Loading = true;
            try
            {
                IEnumerable<JsonElement> roots = json.ValueKind == JsonValueKind.Array ? json.EnumerateArray()
                    : json.TryGetProperty("roots", out JsonElement r) ? r.EnumerateArray() : new[] { json };
                foreach (JsonElement e in roots) ctx.Roots.Add(Build(e, null, ctx));
                foreach (var p in ctx.Pending) Serializer.Fill(p.Key, p.Value, (s, t) => Resolve(s, t, ctx));
                foreach (var p in ctx.Pending) Serializer.ApplyDefaults(p.Key);
                foreach (var p in ctx.Pending) AddPlaceholders(p.Key, p.Value, ctx);
            }
            finally { Host.s_Loading = was; }
            foreach (GameObject g in ctx.All)
            {
                if (asset) g.m_IsAsset = true;
                else { g.m_Scene = SceneManagement.SceneManager.ActiveHandle; Host.Register(g); }
            }
            return ctx.Roots;
        }

        static GameObject Build(JsonElement e, Transform parent, Context ctx)
        {
            if (e.TryGetProperty("prefab", out JsonElement prefab))
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(AssetsRoot, "Resources", prefab.GetString() + ".json")), Serializer.JsonOptions))
                    return Build(doc.RootElement.Clone(), parent, ctx);
            string name = e.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject";
            var go = new GameObject(name, typeof(RectTransform));
            ctx.All.Add(go);
            if (e.TryGetProperty("active", out JsonElement a)) go.m_ActiveSelf = a.GetBoolean();
            if (e.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
            if (parent != null) go.transform.SetParent(parent, false);
            if (e.TryGetProperty("components", out JsonElement comps))
                foreach (JsonProperty p in comps.EnumerateObject())
                {
                    Type t = TypeResolver.Find(p.Name);
                    if (t == null) { Debug.LogError(ctx.File + ": unknown component type " + p.Name); continue; }
                    Component c = t == typeof(RectTransform) || t == typeof(Transform) ? go.transform : go.AddComponent(t);
                    ctx.Pending.Add(new KeyValuePair<Component, JsonElement>(c, p.Value));
                }
            if (e.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement ch in children.EnumerateArray()) Build(ch, go.transform, ctx);
            return go;
        }

        static Object Resolve(string s, Type t, Context ctx)
        {
            if (s.StartsWith("res:"))
            {
                string path = s.Substring(4);
                if (typeof(Component).IsAssignableFrom(t)) return (Resources.Load(path) as GameObject)?.GetComponent(t);
                return Resources.Load(path, t == typeof(Object) ? typeof(Object) : t);
            }
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                string[] parts = s.Split(new[] { '/' }, 2);
                GameObject root = ctx.Roots.FirstOrDefault(r => r.name == parts[0]);
                Transform found = root == null ? null : parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
                if (found == null) { Debug.LogError(ctx.File + ": no object at " + s); return null; }
                return t == typeof(GameObject) ? found.gameObject : (Object)found.GetComponent(t);
            }
            return Blank(t, s);
        }

        internal static Object Blank(Type t, string name)
        {
            if (t.IsAbstract || t == typeof(Object)) return null;
            Object o = typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t) : (Object)Activator.CreateInstance(t, true);
            o.name = name;
            return o;
        }

        static void AddPlaceholders(Component c, JsonElement given, Context ctx)
        {
            if (c is Transform) return;
            foreach (FieldInfo f in Serializer.Fields(c.GetType()))
            {
                Type t = f.FieldType;
                if (!Serializer.IsUnityObject(t) || t.IsAbstract || f.GetValue(c) is Object) continue;
                if (given.ValueKind == JsonValueKind.Object && given.TryGetProperty(f.Name, out JsonElement _)) continue;
                if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
                {
                    var ph = new GameObject(f.Name, typeof(RectTransform));
                    ctx.All.Add(ph);
                    ph.transform.SetParent(c.transform, false);
                    Component pc = t == typeof(GameObject) || typeof(Transform).IsAssignableFrom(t) ? ph.transform : ph.AddComponent(t);
                    f.SetValue(c, t == typeof(GameObject) ? (object)ph : pc);
                }
                else f.SetValue(c, Blank(t, f.Name));
            }
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        static string FileFor(string path) { return Path.Combine(AssetLoader.AssetsRoot, "Resources", path + ".json"); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = FileFor(path);
            if (!File.Exists(file)) return null;
            // A TextAsset request reads any file as text, so one path can give two cached objects,
            // where Unity's Resources gives one asset per path.
            string key = path + "|" + (typeof(TextAsset).IsAssignableFrom(systemTypeInstance) ? "text" : "asset");
            if (!s_Cache.TryGetValue(key, out Object o) || !o)
                s_Cache[key] = o = Read(file, path, systemTypeInstance);
            if (o is GameObject g && systemTypeInstance != typeof(Object) && systemTypeInstance != typeof(GameObject))
                return typeof(Component).IsAssignableFrom(systemTypeInstance) ? g.GetComponent(systemTypeInstance) : null;
            return systemTypeInstance.IsInstanceOfType(o) ? o : null;
        }

        static Object Read(string file, string path, Type wanted)
        {
            string text = File.ReadAllText(file);
            string name = Path.GetFileName(path);
            if (typeof(TextAsset).IsAssignableFrom(wanted)) return new TextAsset(text) { name = name };
            using (JsonDocument doc = JsonDocument.Parse(text, Serializer.JsonOptions))
            {
                JsonElement root = doc.RootElement;
                if (root.ValueKind == JsonValueKind.Object && root.TryGetProperty("$art", out JsonElement art))
                {
                    Type t = art.ValueKind == JsonValueKind.String ? TypeResolver.Find(art.GetString()) : wanted;
                    return AssetLoader.Blank(t == null || t == typeof(Object) ? typeof(Sprite) : t, name);
                }
                if (root.ValueKind == JsonValueKind.Object && root.TryGetProperty("$scriptableObject", out JsonElement so))
                {
                    Type t = TypeResolver.Find(so.GetString());
                    var obj = ScriptableObject.CreateInstance(t);
                    obj.name = name;
                    Serializer.Fill(obj, root, ResolveAsset);
                    Serializer.ApplyDefaults(obj);
                    return obj;
                }
                if (root.ValueKind == JsonValueKind.Object && (root.TryGetProperty("components", out _) || root.TryGetProperty("children", out _)))
                {
                    GameObject go = AssetLoader.Load(root, file, true)[0];
                    go.name = name;
                    return go;
                }
            }
            return new TextAsset(text) { name = name };
        }

        static Object ResolveAsset(string s, Type t) { return s.StartsWith("res:") ? Load(s.Substring(4), t) : AssetLoader.Blank(t, s); }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(AssetLoader.AssetsRoot, "Resources", path);
            var found = new List<Object>();
            if (File.Exists(FileFor(path))) found.Add(Load(path, systemTypeInstance));
            if (Directory.Exists(dir))
                foreach (string f in Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories).OrderBy(x => x, StringComparer.Ordinal))
                {
                    string rel = Path.GetRelativePath(Path.Combine(AssetLoader.AssetsRoot, "Resources"), f);
                    found.Add(Load(rel.Substring(0, rel.Length - 5).Replace('\\', '/'), systemTypeInstance));
                }
            return found.Where(o => o != null).ToArray();
        }
    }

    public class TextAsset : Object
    {
        readonly string m_Text;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Text = text ?? ""; }
        public string text { get { return m_Text; } }
        public override string ToString() { return m_Text; }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            // Unity calls Awake and OnEnable on a new ScriptableObject inside CreateInstance; this
            // stub calls neither.
            Serializer.ApplyDefaults(so);
            return so;
        }
    }
}
