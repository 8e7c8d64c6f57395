// Stand-in for Unity's scene and prefab loading (UnityEngine): Resources.Load reads the game's data files
// (Resources/<path>.json), builds prefab templates and data assets from them, and fills the serialized fields of
// scene objects and prefabs the way the missing scenes would:
//  - values come from the data: a prefab's own file, or Resources/Settings/<ComponentType>.json for a scene object;
//  - a string where a reference is expected names a Resources path, or else a child object by that name;
//  - each serialized reference left null gets an object: a component of the game's own types is looked up in the
//    same prefab or scene (one object of that type, shared by every field that names it), else made on a new child
//    named after the field; engine components, GameObjects and Transforms get a new child each; art (Sprite,
//    AudioClip, Material, Texture) gets a blank placeholder; lists stay empty; abstract types stay null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Resources.Load is served from JSON files under Root instead of built assets. A file with a
    /// "prefab" key becomes a GameObject template, built by BuildNode and then wired. A file with
    /// "$type" becomes a ScriptableObject with its fields set, and any other file becomes a
    /// TextAsset; each result is cached by path, so repeated loads give the same object. BuildScene
    /// makes one inactive object per root type, applies its Settings file, wires it and then
    /// activates it. Field values pass through ApplyFields and Convert, which create children or
    /// load other resources for references, while Wire and Provide fill references the data left
    /// null, sharing components by type through the Context. Cloner imitates Instantiate: it copies
    /// a hierarchy node by node into a map, then copies serialized fields so that references inside
    /// the copy point at the copies.
    /// </summary>
    public static class Resources
    {
        public static Object Load(string path) => Wiring.Load(path, null);
        public static Object Load(string path, Type systemTypeInstance) => Wiring.Load(path, systemTypeInstance);
        public static T Load<T>(string path) where T : Object => Wiring.Load(path, typeof(T)) as T;
    }

    public static class Wiring
    {
        static string root;
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        static readonly Assembly stubAssembly = typeof(Wiring).Assembly;

        /// <summary>The folder of the data files: Resources beside the program, unless set.</summary>
        public static string Root
        {
            get => root ?? Path.Combine(AppContext.BaseDirectory, "Resources");
            set { root = value; cache.Clear(); }
        }

        public static void ClearCache() => cache.Clear();

        static readonly Type[] artTypes = { typeof(Sprite), typeof(AudioClip), typeof(Material), typeof(Texture), typeof(Mesh), typeof(Font), typeof(Shader) };
        static bool IsArt(Type t) => artTypes.Any(a => a.IsAssignableFrom(t));

        static Object Placeholder(Type t, string name)
        {
            if (t == typeof(Texture)) t = typeof(Texture2D);
            var o = (Object)Activator.CreateInstance(t, true);
            o.name = name;
            return o;
        }

        internal static Object Load(string path, Type type)
        {
            // Any path asked for with an art type gives a blank placeholder named after the path's
            // last part, cached per type and path, whether or not a file exists, where Unity
            // returns null for a missing asset. An untyped Load never takes this branch, so it
            // finds only JSON files and gives null for an art path that Unity would load.
            if (type != null && IsArt(type))
            {
                string key = type.Name + ":" + path;
                if (!cache.TryGetValue(key, out var art)) cache[key] = art = Placeholder(type, Path.GetFileName(path));
                return art;
            }
            if (!cache.TryGetValue(path, out var obj))
            {
                string file = Path.Combine(Root, path + ".json");
                if (!File.Exists(file)) return null;
                string text = File.ReadAllText(file);
                using (var doc = JsonDocument.Parse(text))
                {
                    var e = doc.RootElement;
                    if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("prefab", out var prefab))
                        obj = BuildPrefab(prefab, Path.GetFileName(path));
                    else if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("$type", out var typeName))
                    {
                        var so = (ScriptableObject)Activator.CreateInstance(ResolveType(typeName.GetString()), true);
                        so.name = Path.GetFileName(path);
                        cache[path] = so;
                        ApplyFields(so, e, null);
                        FillDefaults(so);
                        obj = so;
                    }
                    else obj = new TextAsset(text) { name = Path.GetFileName(path) };
                }
                cache[path] = obj;
            }
            if (type == null || type.IsInstanceOfType(obj)) return obj;
            if (obj is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
            return null;
        }

        internal static bool Exists(string path) => File.Exists(Path.Combine(Root, path + ".json"));

        public static Type ResolveType(string name)
        {
            if (typeCache.TryGetValue(name, out var t)) return t;
            var matches = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a == stubAssembly || a.GetReferencedAssemblies().Any(r => r.Name == stubAssembly.GetName().Name))
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); } })
                .Where(x => x.FullName == name || x.Name == name).ToList();
            t = matches.FirstOrDefault(x => x.FullName == name) ?? (matches.Count == 1 ? matches[0] : null);
            if (t == null) throw new ArgumentException(matches.Count == 0 ? "No type named " + name : "Type name " + name + " is ambiguous: use its full name");
            return typeCache[name] = t;
        }

        // ---- scene and prefab building ----

        /// <summary>What one scene or prefab being built holds: its root and the own components shared by type.</summary>
        internal sealed class Context
        {
            public GameObject root;
            public bool scene;
            public readonly Dictionary<Type, Component> shared = new Dictionary<Type, Component>();
            public readonly HashSet<Component> wired = new HashSet<Component>();
            /// <summary>Fields the data named (null included), which wiring leaves as they are.</summary>
            public readonly HashSet<(object, string)> given = new HashSet<(object, string)>();
        }

        internal static void BuildScene(Type[] roots)
        {
            var ctx = new Context { scene = true };
            var built = new List<GameObject>();
            foreach (var t in roots)
            {
                var go = new GameObject(t.Name) { active = false };
                var c = go.AddComponent(t);
                ctx.shared[t] = c;
                built.Add(go);
            }
            foreach (var go in built)
            {
                ctx.root = go;
                var c = go.components[1];
                ApplySettings(c, ctx);
                Wire(c, ctx);
            }
            foreach (var go in built) if (!go.isDestroyed) go.SetActive(go.GetComponent<SceneRootState>()?.inactive != true);
        }

        /// <summary>Marks a scene root that its settings file asked to start inactive.</summary>
        internal sealed class SceneRootState : Component { public bool inactive; }

        /// <summary>
        /// Applies Resources/Settings/&lt;type&gt;.json to a scene object: "$active": false starts its object inactive,
        /// "$children" builds child objects (in the prefab node form) first, then the fields are set.
        /// </summary>
        static void ApplySettings(Component c, Context ctx)
        {
            string file = Path.Combine(Root, "Settings", c.GetType().Name + ".json");
            if (!File.Exists(file)) return;
            using var doc = JsonDocument.Parse(File.ReadAllText(file));
            var e = doc.RootElement;
            if (e.TryGetProperty("$active", out var act) && act.ValueKind == JsonValueKind.False)
            {
                if (c.go.transform.parent == null) c.go.AddComponent<SceneRootState>().inactive = true;
                else c.go.active = false;
            }
            AddComponents(c.go, e, ctx);
            BuildChildren(c.go, e, ctx);
            ApplyFields(c, e, ctx);
        }

        static GameObject BuildPrefab(JsonElement spec, string name)
        {
            bool prev = Host.BuildingTemplate;
            Host.BuildingTemplate = true;
            try
            {
                var ctx = new Context();
                var pending = new List<(Component, JsonElement)>();
                var go = BuildNode(spec, null, name, pending);
                ctx.root = go;
                foreach (var (c, fields) in pending) { ctx.shared.TryAdd(c.GetType(), c); }
                foreach (var (c, fields) in pending) ApplyFields(c, fields, ctx);
                foreach (var (c, _) in pending) Wire(c, ctx);
                return go;
            }
            finally { Host.BuildingTemplate = prev; }
        }

        static GameObject BuildNode(JsonElement node, Transform parent, string defaultName, List<(Component, JsonElement)> pending)
        {
            var go = new GameObject(node.TryGetProperty("name", out var n) ? n.GetString() : defaultName);
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (var p in node.EnumerateObject())
            {
                switch (p.Name)
                {
                    case "active": go.active = p.Value.GetBoolean(); break;
                    case "tag": go.tag = p.Value.GetString(); break;
                    case "layer": go.layer = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : LayerMask.NameToLayer(p.Value.GetString()); break;
                    case "position": go.transform.localPosition = (Vector3)Convert(p.Value, typeof(Vector3), null, null); break;
                    case "scale": go.transform.localScale = (Vector3)Convert(p.Value, typeof(Vector3), null, null); break;
                    case "rotation": go.transform.localEulerAngles = (Vector3)Convert(p.Value, typeof(Vector3), null, null); break;
                    case "size": ((RectTransform)go.transform).sizeDelta = (Vector2)Convert(p.Value, typeof(Vector2), null, null); break;
                    case "components":
                        foreach (var c in p.Value.EnumerateObject())
                            pending.Add((go.AddComponent(ResolveType(c.Name)), c.Value.Clone()));
                        break;
                }
            }
            if (node.TryGetProperty("children", out var children))
                foreach (var child in children.EnumerateArray()) BuildNode(child, go.transform, "GameObject", pending);
            return go;
        }

        static bool IsOwn(Type t) => t.Assembly != stubAssembly;

        /// <summary>Fills each serialized reference of the component that is still null (see the file's header).</summary>
        internal static void Wire(Component c, Context ctx)
        {
            if (!ctx.wired.Add(c)) return;
            FillDefaults(c);
            if (!IsOwn(c.GetType())) return;
            foreach (var f in SerializedFields(c.GetType()))
            {
                var ft = f.FieldType;
                if (!typeof(Object).IsAssignableFrom(ft) || ft.IsAbstract || ctx.given.Contains((c, f.Name))) continue;
                if (f.GetValue(c) is Object existing && existing) continue;
                // In Unity a reference left unassigned in a scene or prefab stays null; here it
                // gets whatever Provide finds or makes for it.
                f.SetValue(c, Provide(ft, f.Name, c, ctx));
            }
        }

        static Object Provide(Type ft, string name, Component owner, Context ctx)
        {
            if (IsArt(ft)) return Placeholder(ft, name);
            if (ft == typeof(GameObject)) return NewChild(name, owner).gameObject;
            if (ft == typeof(Transform) || ft == typeof(RectTransform)) return NewChild(name, owner);
            if (!typeof(Component).IsAssignableFrom(ft)) return null;
            if (IsOwn(ft))
            {
                if (ctx.shared.TryGetValue(ft, out var found) && found) return found;
                if (!ctx.scene && ctx.root.GetComponentInChildren(ft, true) is Component inPrefab) return inPrefab;
                if (ctx.scene)
                {
                    var live = Host.AllObjects().SelectMany(g => g.components).FirstOrDefault(x => x.GetType() == ft && !x.isDestroyed);
                    if (live != null) return ctx.shared[ft] = live;
                }
            }
            var comp = NewChild(name, owner).gameObject.AddComponent(ft);
            if (comp is SpriteRenderer sr) sr.sprite = (Sprite)Placeholder(typeof(Sprite), name);
            if (IsOwn(ft))
            {
                ctx.shared[ft] = comp;
                if (ctx.scene) ApplySettings(comp, ctx);
                Wire(comp, ctx);
            }
            return comp;
        }

        static Transform NewChild(string name, Component owner)
        {
            var go = new GameObject(name);
            go.transform.SetParent(owner.transform, false);
            return go.transform;
        }

        /// <summary>Unity never leaves a serialized string, list, array or [Serializable] object null.</summary>
        public static void FillDefaults(object target, int depth = 0)
        {
            if (depth > 8) return;
            foreach (var f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                var t = f.FieldType;
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (IsList(t)) f.SetValue(target, Activator.CreateInstance(t));
                else if (t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t.IsSerializable && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    var v = Activator.CreateInstance(t);
                    f.SetValue(target, v);
                    FillDefaults(v, depth + 1);
                }
            }
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Public fields and [SerializeField] ones, up the class chain, that Unity's serializer would keep.</summary>
        public static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var cached)) return cached;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!IsSerializable(f.FieldType)) continue;
                    if (list.Any(x => x.Name == f.Name)) continue;
                    list.Add(f);
                }
            }
            return fieldCache[type] = list.ToArray();
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (IsList(t)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsGenericType || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.IsSerializable || t.IsValueType && t.Namespace == "UnityEngine";
        }

        // ---- values ----

        /// <summary>
        /// Sets the target's serialized fields from a JSON object of field names; "$"-keys are meta data. A name the
        /// target lacks is an error in the game's data, and is skipped in a lenient read (JsonUtility).
        /// </summary>
        internal static void ApplyFields(object target, JsonElement obj, Context ctx, bool lenient = false, Component owner = null)
        {
            owner = target as Component ?? owner;
            var fields = SerializedFields(target.GetType());
            foreach (var p in obj.EnumerateObject())
            {
                if (p.Name.StartsWith("$")) continue;
                var f = fields.FirstOrDefault(x => x.Name == p.Name);
                if (f == null && lenient) continue;
                if (f == null) throw new ArgumentException(target.GetType().Name + " has no serialized field " + p.Name);
                f.SetValue(target, Convert(p.Value, f.FieldType, owner, ctx, f.Name));
                ctx?.given.Add((target, f.Name));
            }
        }

        static float F(JsonElement e, int i, string n) =>
            e.ValueKind == JsonValueKind.Array ? (i < e.GetArrayLength() ? e[i].GetSingle() : 0f)
            : e.TryGetProperty(n, out var v) ? v.GetSingle() : 0f;

        internal static object Convert(JsonElement v, Type t, Component owner, Context ctx, string name = "item")
        {
            if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t == typeof(bool)) return v.GetBoolean();
            if (t == typeof(int)) return v.GetInt32();
            if (t == typeof(long)) return v.GetInt64();
            if (t == typeof(float)) return v.GetSingle();
            if (t == typeof(double)) return v.GetDouble();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.Number ? Enum.ToObject(t, v.GetInt32()) : Enum.Parse(t, v.GetString());
            if (t == typeof(Vector2)) return new Vector2(F(v, 0, "x"), F(v, 1, "y"));
            if (t == typeof(Vector3)) return new Vector3(F(v, 0, "x"), F(v, 1, "y"), F(v, 2, "z"));
            if (t == typeof(Vector4)) return new Vector4(F(v, 0, "x"), F(v, 1, "y"), F(v, 2, "z"), F(v, 3, "w"));
            if (t == typeof(Quaternion)) return Quaternion.Euler(F(v, 0, "x"), F(v, 1, "y"), F(v, 2, "z"));
            if (t == typeof(Color))
            {
                if (v.ValueKind == JsonValueKind.String)
                {
                    string s = v.GetString().TrimStart('#');
                    float H(int i) => i + 2 <= s.Length ? System.Convert.ToInt32(s.Substring(i, 2), 16) / 255f : 1f;
                    return new Color(H(0), H(2), H(4), H(6));
                }
                return new Color(F(v, 0, "r"), F(v, 1, "g"), F(v, 2, "b"), v.ValueKind == JsonValueKind.Array && v.GetArrayLength() < 4 ? 1f : F(v, 3, "a"));
            }
            if (typeof(Object).IsAssignableFrom(t))
                return v.ValueKind == JsonValueKind.Object ? NewReference(name, t, v, owner, ctx) : Reference(v.GetString(), t, owner, ctx);
            if (v.ValueKind == JsonValueKind.Number && (t.IsArray || IsList(t)))
            {
                // A count where a list of references is expected: that many new children.
                var element = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                using var doc = JsonDocument.Parse("[" + string.Join(",", Enumerable.Repeat("{}", v.GetInt32())) + "]");
                return Convert(doc.RootElement, t, owner, ctx, name);
            }
            if (t.IsArray)
            {
                var items = v.EnumerateArray().Select((x, i) => Convert(x, t.GetElementType(), owner, ctx, name + "_" + i)).ToArray();
                var arr = Array.CreateInstance(t.GetElementType(), items.Length);
                Array.Copy(items, arr, items.Length);
                return arr;
            }
            if (IsList(t))
            {
                var list = (IList)Activator.CreateInstance(t);
                int i = 0;
                foreach (var x in v.EnumerateArray()) list.Add(Convert(x, t.GetGenericArguments()[0], owner, ctx, name + "_" + i++));
                return list;
            }
            var implicitOp = t.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == t && m.GetParameters()[0].ParameterType.IsPrimitive == (v.ValueKind != JsonValueKind.String)
                    && (v.ValueKind != JsonValueKind.Object));
            if (implicitOp != null && v.ValueKind != JsonValueKind.Object)
                return implicitOp.Invoke(null, new[] { Convert(v, implicitOp.GetParameters()[0].ParameterType, owner, ctx) });
            var obj = Activator.CreateInstance(t, true);
            ApplyFields(obj, v, ctx, false, owner);
            FillDefaults(obj);
            return obj;
        }

        /// <summary>
        /// An object where a reference is expected: a new child named after the field, with the referenced component
        /// (for a GameObject or Transform, none) given those fields.
        /// </summary>
        static Object NewReference(string name, Type t, JsonElement fields, Component owner, Context ctx)
        {
            if (ctx == null || owner == null) throw new ArgumentException("A new " + t.Name + " can only be made while building");
            var go = NewChild(name, owner).gameObject;
            BuildChildren(go, fields, ctx);
            if (fields.TryGetProperty("$position", out var pos)) go.transform.localPosition = (Vector3)Convert(pos, typeof(Vector3), null, null);
            if (fields.TryGetProperty("$active", out var act)) go.active = act.GetBoolean();
            AddComponents(go, fields, ctx);
            if (t == typeof(GameObject)) return go;
            if (t == typeof(Transform) || t == typeof(RectTransform)) return go.transform;
            var c = go.AddComponent(t);
            if (IsOwn(t) && ctx.scene) ApplySettings(c, ctx);
            ApplyFields(c, fields, ctx);
            if (IsOwn(t)) Wire(c, ctx);
            return c;
        }

        /// <summary>Adds the "$components" of the data to the object, with their values.</summary>
        static void AddComponents(GameObject go, JsonElement e, Context ctx)
        {
            if (!e.TryGetProperty("$components", out var comps)) return;
            foreach (var cp in comps.EnumerateObject())
            {
                var c = go.AddComponent(ResolveType(cp.Name));
                ApplyFields(c, cp.Value, ctx);
                if (IsOwn(c.GetType())) Wire(c, ctx);
            }
        }

        /// <summary>Builds the "$children" nodes of the data under the object, with their components' values.</summary>
        static void BuildChildren(GameObject go, JsonElement e, Context ctx)
        {
            if (!e.TryGetProperty("$children", out var children)) return;
            var pending = new List<(Component, JsonElement)>();
            foreach (var node in children.EnumerateArray()) BuildNode(node, go.transform, "GameObject", pending);
            foreach (var (child, _) in pending) if (IsOwn(child.GetType())) ctx.shared.TryAdd(child.GetType(), child);
            foreach (var (child, fields) in pending)
            {
                if (IsOwn(child.GetType()) && ctx.scene) ApplySettings(child, ctx);
                ApplyFields(child, fields, ctx);
            }
            foreach (var (child, _) in pending) Wire(child, ctx);
        }

        /// <summary>A Resources path if one exists, else (while building) a child of that name, made if missing.</summary>
        static Object Reference(string s, Type t, Component owner, Context ctx)
        {
            if (string.IsNullOrEmpty(s)) return null;
            if (IsArt(t)) return Placeholder(t, s);
            if (Exists(s))
            {
                var loaded = Load(s, t == typeof(Transform) ? typeof(GameObject) : t);
                return t == typeof(Transform) && loaded is GameObject lg ? lg.transform : loaded;
            }
            if (ctx == null || owner == null) throw new ArgumentException("No data file Resources/" + s + ".json for a " + t.Name);
            var go = GameObject.Walk(ctx.root, true).FirstOrDefault(g => g.name == s)?.gameObject ?? NewChild(s, owner).gameObject;
            if (t == typeof(GameObject)) return go;
            if (t == typeof(Transform) || t == typeof(RectTransform)) return go.transform;
            var c = go.GetComponent(t);
            if (c == null)
            {
                if (t.IsAbstract) return null;
                c = go.AddComponent(t);
                if (IsOwn(t) && ctx.scene) ApplySettings(c, ctx);
            }
            if (IsOwn(t)) Wire(c, ctx);
            return c;
        }
    }

    /// <summary>Unity's Instantiate: copies a hierarchy; references inside it point at the copies.</summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldStays, (Vector3 pos, Quaternion rot)? place)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject g) return CloneGameObject(g, parent, worldStays, place, null);
            if (original is Component c)
            {
                var map = new Dictionary<Object, Object>();
                CloneGameObject(c.gameObject, parent, worldStays, place, map);
                return map[c];
            }
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            copy.name = original.name + "(Clone)";
            foreach (var f in Wiring.SerializedFields(original.GetType())) f.SetValue(copy, Copy(f.GetValue(original), null));
            return copy;
        }

        static GameObject CloneGameObject(GameObject src, Transform parent, bool worldStays, (Vector3 pos, Quaternion rot)? place, Dictionary<Object, Object> map)
        {
            map = map ?? new Dictionary<Object, Object>();
            bool prev = Host.BuildingTemplate;
            Host.BuildingTemplate = false;
            GameObject root;
            try { root = CopyNode(src, null, map); }
            finally { Host.BuildingTemplate = prev; }
            foreach (var kv in map.ToArray())
            {
                if (!(kv.Key is Component oc) || oc is Transform) continue;
                foreach (var f in Wiring.SerializedFields(oc.GetType())) f.SetValue(kv.Value, Copy(f.GetValue(oc), map));
            }
            root.name = src.name + "(Clone)";
            if (place.HasValue) { root.transform.position = place.Value.pos; root.transform.rotation = place.Value.rot; }
            if (parent != null) root.transform.SetParent(parent, worldStays && !place.HasValue ? true : place.HasValue);
            root.active = src.active;
            if (root.activeInHierarchy) Host.Propagate(root, true);
            return root;
        }

        static GameObject CopyNode(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.active = parent == null ? false : src.active;
            if (parent != null) go.transform.SetParent(parent, false);
            map[src] = go;
            var st = (RectTransform)src.transform;
            var dt = (RectTransform)go.transform;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            dt.sizeDelta = st.sizeDelta; dt.pivot = st.pivot; dt.anchorMin = st.anchorMin; dt.anchorMax = st.anchorMax;
            map[st] = dt;
            foreach (var c in src.components)
            {
                if (c is Transform || c.isDestroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = go;
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children.ToArray()) CopyNode(child.go, go.transform, map);
            return go;
        }

        static object Copy(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map != null && map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
            }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || t.IsValueType && t.Namespace == "UnityEngine") return v;
            if (v is Array a)
            {
                var arr = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map), i);
                return arr;
            }
            if (v is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var x in list) copy.Add(Copy(x, map));
                return copy;
            }
            var obj = Activator.CreateInstance(t, true);
            foreach (var f in Wiring.SerializedFields(t)) f.SetValue(obj, Copy(f.GetValue(v), map));
            return obj;
        }
    }
}
