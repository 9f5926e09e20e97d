// Stand-in for Unity's asset serialization: Resources.Load (prefabs, text assets, placeholder art), the JSON prefab
// loader of DESIGN.md "Prefabs and scenes", and Instantiate's deep copy of serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(Type, string), Object> placeholders = new Dictionary<(Type, string), Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        /// <summary>
        /// Reads loose files under Engine.resourcesRoot (JSON .prefab, .json or .txt) instead of
        /// Unity's imported assets. A GameObject or Object request tries the prefab first, and an
        /// Object request falls back to a text asset.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                var go = Prefab.Template(path);
                if (go != null || type == typeof(GameObject)) return go;
                return Prefab.Text(path);
            }
            if (typeof(Component).IsAssignableFrom(type)) return Prefab.Template(path)?.GetComponent(type);
            if (type == typeof(TextAsset)) return Prefab.Text(path);
            // Art and sound: a blank placeholder named after the asset, never null.
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
            // Cached per type and path, so repeated loads return the same object. Unity returns
            // null when no asset exists at the path.
            if (!placeholders.TryGetValue((type, path), out var o))
            {
                o = (Object)Activator.CreateInstance(type, true);
                o.name = path;
                placeholders[(type, path)] = o;
            }
            return o;
        }
        internal static void Clear() => placeholders.Clear();
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Always 100 by 100. Unity reports the sprite's own rectangle in its texture.
        /// </summary>
        public Rect rect => new Rect(100, 100);
    }

    /// <summary>
    /// Has no members. Unity's AudioClip exposes data such as length and samples, none of which
    /// exist here.
    /// </summary>
    public sealed class AudioClip : Object { }

    static class Prefab
    {
        static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, TextAsset> texts = new Dictionary<string, TextAsset>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static void ClearCache() { templates.Clear(); texts.Clear(); Resources.Clear(); }

        static string File(string path, string ext) => Path.Combine(Engine.resourcesRoot, path + ext);

        internal static TextAsset Text(string path)
        {
            if (texts.TryGetValue(path, out var t)) return t;
            // Only .json and then .txt are tried, in that order. Unity also accepts other text
            // extensions such as .bytes, .csv and .xml.
            foreach (var ext in new[] { ".json", ".txt" })
            {
                string f = File(path, ext);
                if (System.IO.File.Exists(f)) return texts[path] = new TextAsset { _name = Path.GetFileName(path), text = System.IO.File.ReadAllText(f) };
            }
            return null;
        }

        // The prefab asset at <root>/<path>.prefab (not part of the scene), or null.
        internal static GameObject Template(string path)
        {
            if (templates.TryGetValue(path, out var go)) return go;
            string f = File(path, ".prefab");
            if (!System.IO.File.Exists(f)) return null;
            JsonElement doc;
            try { doc = JsonDocument.Parse(System.IO.File.ReadAllText(f), new JsonDocumentOptions { AllowTrailingCommas = true }).RootElement; }
            catch (JsonException x) { Debug.Log("Prefab " + path + ": bad JSON: " + x.Message); return null; }
            var pending = new List<(Component, JsonElement)>();
            go = Build(doc, null, pending, path);
            templates[path] = go;
            foreach (var (c, json) in pending) SetFields(c, json, go, path);
            return go;
        }

        static GameObject Build(JsonElement e, Transform parent, List<(Component, JsonElement)> pending, string asset)
        {
            string name = e.TryGetProperty("name", out var n) ? n.GetString() : "GameObject";
            var comps = e.TryGetProperty("components", out var cs) ? cs.EnumerateArray().ToList() : new List<JsonElement>();
            var compTypes = comps.Select(c => FindType(c.GetProperty("type").GetString(), asset)).ToList();
            bool rect = parent is RectTransform || compTypes.Any(t => t != null && (t == typeof(RectTransform) || t == typeof(Canvas)
                || typeof(Graphic).IsAssignableFrom(t) || typeof(Selectable).IsAssignableFrom(t)));
            var go = new GameObject(name, rect);
            if (e.TryGetProperty("active", out var a)) go.active = a.GetBoolean();
            if (e.TryGetProperty("tag", out var tag)) go.tag = tag.GetString();
            if (e.TryGetProperty("layer", out var layer)) go.layer = layer.GetInt32();
            if (e.TryGetProperty("position", out var pos)) go.transform.localPosition = (Vector3)Value(pos, typeof(Vector3), null, asset);
            if (parent != null) { go.transform._parent = parent; parent.children.Add(go.transform); }
            for (int i = 0; i < comps.Count; i++)
            {
                if (compTypes[i] == null) continue;
                var c = typeof(Transform).IsAssignableFrom(compTypes[i]) ? go.transform : go.Attach(compTypes[i]);
                pending.Add((c, comps[i]));
            }
            if (e.TryGetProperty("children", out var ch)) foreach (var child in ch.EnumerateArray()) Build(child, go.transform, pending, asset);
            return go;
        }

        static Type FindType(string name, string asset)
        {
            if (types.TryGetValue(name, out var t)) return t;
            var all = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException x) { return x.Types.Where(y => y != null); } })
                .Where(x => x.Name == name || x.FullName == name).ToList();
            t = all.FirstOrDefault(x => typeof(Component).IsAssignableFrom(x) && !x.IsAbstract);
            if (t == null) Debug.Log("Prefab " + asset + ": no component type " + name);
            else types[name] = t;
            return t;
        }

        static void SetFields(object target, JsonElement json, GameObject root, string asset)
        {
            foreach (var p in json.EnumerateObject())
            {
                if (p.Name == "type") continue;
                string key = p.Name;
                if (target is Toggle && key == "onClick") key = "onValueChanged";
                var f = FindField(target.GetType(), key);
                try
                {
                    if (f != null) f.SetValue(target, Value(p.Value, f.FieldType, root, asset, f.GetValue(target)));
                    else if (target.GetType().GetProperty(key, BindingFlags.Instance | BindingFlags.Public) is PropertyInfo pi && pi.CanWrite)
                        pi.SetValue(target, Value(p.Value, pi.PropertyType, root, asset, pi.CanRead ? pi.GetValue(target) : null));
                    else Debug.Log("Prefab " + asset + ": " + target.GetType().Name + " has no field " + key);
                }
                catch (Exception x) { Debug.Log("Prefab " + asset + ": cannot set " + target.GetType().Name + "." + key + ": " + x.Message); }
            }
        }

        static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
                if (t.GetField(name, All) is FieldInfo f && !f.IsStatic) return f;
            return null;
        }

        // Converts a JSON value to a field of the given type.
        static object Value(JsonElement v, Type t, GameObject root, string asset, object existing = null)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t == typeof(bool)) return v.ValueKind == JsonValueKind.Number ? v.GetDouble() != 0 : v.GetBoolean();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
            if (t.IsPrimitive || t == typeof(decimal)) return Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color) || t == typeof(Quaternion) || t == typeof(Rect))
            {
                var f = v.EnumerateArray().Select(x => (float)x.GetDouble()).ToArray();
                float At(int i, float d) => i < f.Length ? f[i] : d;
                if (t == typeof(Vector2)) return new Vector2(At(0, 0), At(1, 0));
                if (t == typeof(Vector3)) return new Vector3(At(0, 0), At(1, 0), At(2, 0));
                if (t == typeof(Color)) return new Color(At(0, 1), At(1, 1), At(2, 1), At(3, 1));
                // Reads [x, y, width, height] but keeps only width and height, because this Rect
                // has no position.
                if (t == typeof(Rect)) return new Rect(At(2, 0), At(3, 0));
                return Quaternion.Euler(At(0, 0), At(1, 0), At(2, 0));
            }
            if (v.ValueKind == JsonValueKind.Number && t.GetMethod("op_Implicit", new[] { typeof(int) }) is MethodInfo imp && imp.ReturnType == t)
                return imp.Invoke(null, new object[] { v.GetInt32() });
            if (typeof(UnityEventBase).IsAssignableFrom(t))
            {
                var ev = (UnityEventBase)(existing ?? Activator.CreateInstance(t, true));
                foreach (var call in v.EnumerateArray())
                {
                    var pc = new PersistentCall
                    {
                        target = call.TryGetProperty("target", out var tg) ? Ref(tg.GetString(), typeof(GameObject), root, asset) as GameObject : root,
                        method = call.GetProperty("method").GetString(),
                    };
                    if (call.TryGetProperty("arg", out var arg))
                    {
                        pc.arg = arg.ValueKind switch
                        {
                            JsonValueKind.Number => arg.TryGetInt32(out int i) ? i : (object)(float)arg.GetDouble(),
                            JsonValueKind.True => true,
                            JsonValueKind.False => false,
                            JsonValueKind.String => arg.GetString(),
                            _ => null
                        };
                        if (arg.ValueKind == JsonValueKind.String) pc.argObject = Ref(arg.GetString(), typeof(GameObject), root, asset, quiet: true) as GameObject;
                    }
                    ev.persistent.Add(pc);
                }
                return ev;
            }
            if (typeof(Object).IsAssignableFrom(t)) return Ref(v.GetString(), t, root, asset);
            if (t.IsArray)
            {
                var items = v.EnumerateArray().Select(x => Value(x, t.GetElementType(), root, asset)).ToList();
                var arr = Array.CreateInstance(t.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var x in v.EnumerateArray()) list.Add(Value(x, t.GetGenericArguments()[0], root, asset));
                return list;
            }
            if (v.ValueKind == JsonValueKind.Object && !t.IsAbstract)
            {
                object o = existing ?? Activator.CreateInstance(t, true);
                SetFields(o, v, root, asset);
                return o;
            }
            throw new InvalidOperationException("unsupported value for " + t.Name);
        }

        // An object path relative to the prefab root, "@Folder/Name" for another prefab, or a resource path for art.
        static Object Ref(string s, Type t, GameObject root, string asset, bool quiet = false)
        {
            GameObject go;
            if (s.StartsWith("@")) go = Template(s.Substring(1));
            else if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) go = s == "" ? root : root.transform.Find(s)?.gameObject;
            else return Resources.Load(s, t);
            if (go == null) { if (!quiet) Debug.Log("Prefab " + asset + ": no object " + s); return null; }
            if (t == typeof(GameObject) || t == typeof(Object)) return go;
            var c = go.GetComponent(t);
            if (c == null && !quiet) Debug.Log("Prefab " + asset + ": no " + t.Name + " on " + s);
            return c;
        }

        // Serialized as Unity does: public or [SerializeField] fields (and public auto-property backing fields) of
        // serializable types.
        static readonly Dictionary<Type, List<FieldInfo>> serialized = new Dictionary<Type, List<FieldInfo>>();
        static List<FieldInfo> Serialized(Type type)
        {
            if (serialized.TryGetValue(type, out var list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(All))
                {
                    if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !Serializable(f.FieldType, 0)) continue;
                    // Unity serializes an auto-property's backing field only when it is marked
                    // [field: SerializeField]. Here a public getter alone is enough.
                    bool backing = f.Name.StartsWith("<") && t.GetProperty(f.Name.Substring(1, f.Name.IndexOf('>') - 1), All)?.GetMethod?.IsPublic == true;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField)) || backing) list.Add(f);
                }
            return serialized[type] = list;
        }

        static bool Serializable(Type t, int depth)
        {
            // Stops at depth 5, whereas Unity's serializer allows nesting up to 10 levels.
            if (depth > 5) return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType(), depth + 1);
            // Nested collections such as List<List<T>> pass here, although Unity does not
            // serialize them.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0], depth + 1);
            if (t.Namespace == "UnityEngine" && t.IsValueType) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || (t.Namespace ?? "").StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        // Fresh component: null serialized arrays, lists, strings, events and [Serializable] classes are created, as Unity does.
        internal static void InitSerialized(object o, int depth = 0)
        {
            if (depth > 5) return;
            foreach (var f in Serialized(o.GetType()))
            {
                Type t = f.FieldType;
                if (t.IsValueType || typeof(Object).IsAssignableFrom(t) || f.GetValue(o) != null) continue;
                object v;
                try { v = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t, true); }
                catch (MissingMethodException) { continue; }
                f.SetValue(o, v);
                if (!(v is IList) && !(v is string) && !(v is UnityEventBase)) InitSerialized(v, depth + 1);
            }
        }

        // Instantiate: deep copy of the hierarchy; references inside it are remapped to the copies.
        internal static Object Clone(Object original, (Vector3 pos, Quaternion rot)? at)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original is Component oc ? oc.gameObject : original as GameObject;
            // Anything other than a GameObject or Component comes back as the same instance, where
            // Unity's Instantiate makes a copy of it.
            if (src == null) return original;
            var map = new Dictionary<Object, Object>();
            var copy = Copy(src, null, map);
            copy._name = src._name + "(Clone)";
            if (at != null) { copy.transform.localPosition = at.Value.pos; copy.transform.localRotation = at.Value.rot; }
            else if (src.inScene) { copy.transform.localPosition = src.transform.position; copy.transform.localRotation = src.transform.rotation; }
            Remap(map);
            Engine.roots.Add(copy);
            SetInScene(copy);
            if (copy.active) Life.Activate(copy);
            return map[original];
        }

        // Scene load: every child of the scene prefab becomes a root; all are built before any Awake.
        internal static void LoadScene(GameObject scene)
        {
            var map = new Dictionary<Object, Object>();
            var made = scene.transform.children.Select(c => Copy(c.gameObject, null, map)).ToList();
            Remap(map);
            foreach (var go in made) { Engine.roots.Add(go); SetInScene(go); }
            foreach (var go in made) if (go.active && !go.destroyed) Life.Activate(go);
        }

        static void SetInScene(GameObject go) { go.inScene = true; foreach (var c in go.transform.children) SetInScene(c.gameObject); }

        static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src._name, src.transform is RectTransform) { active = src.active, tag = src.tag, layer = src.layer };
            map[src] = go;
            var st = src.transform; var t = go.transform;
            map[st] = t;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            if (st is RectTransform sr) ((RectTransform)t).sizeDelta = sr.sizeDelta;
            if (parent != null) { t._parent = parent; parent.children.Add(t); }
            foreach (var c in src.comps)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = go;
                go.comps.Add(n);
                map[c] = n;
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                foreach (var f in Serialized(c.GetType())) f.SetValue(n, f.GetValue(c));
            }
            foreach (var ch in st.children.ToList()) if (!ch.destroyed) Copy(ch.gameObject, t, map);
            return go;
        }

        static void Remap(Dictionary<Object, Object> map)
        {
            foreach (var n in map.Values.OfType<Component>().Where(c => !(c is Transform)).ToList())
                foreach (var f in Serialized(n.GetType())) f.SetValue(n, Deep(f.GetValue(n), map, 0));
        }

        // Copies a serialized value: Object references remapped, arrays/lists/events/[Serializable] classes copied.
        static object Deep(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case string _: return v;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case UnityEventBase ev:
                    var ne = (UnityEventBase)Activator.CreateInstance(ev.GetType(), true);
                    foreach (var pc in ev.persistent)
                        ne.persistent.Add(new PersistentCall { target = (GameObject)Deep(pc.target, map, depth), method = pc.method, arg = pc.arg, argObject = (GameObject)Deep(pc.argObject, map, depth) });
                    return ne;
                case Array a:
                    var na = (Array)a.Clone();
                    for (int i = 0; i < na.Length; i++) na.SetValue(Deep(na.GetValue(i), map, depth + 1), i);
                    return na;
                case IList l:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) nl.Add(Deep(x, map, depth + 1));
                    return nl;
            }
            Type t = v.GetType();
            if (t.IsValueType || depth > 5) return v;
            var copy = Activator.CreateInstance(t, true);
            foreach (var f in Serialized(t)) f.SetValue(copy, Deep(f.GetValue(v), map, depth + 1));
            return copy;
        }
    }
}
