// Stand-in for the engine: the frame loop, scene loading and placeholders. The player drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Runtime
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> s_ToDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        static readonly List<AsyncOperation> s_Async = new List<AsyncOperation>();
        static string s_PendingScene;
        static int s_FillDepth;
        static List<MonoBehaviour> s_Deferred;
        static List<GameObject> s_Building;
        internal static List<Component> s_Unfilled;
        static readonly HashSet<KeyValuePair<Component, string>> s_KeptEmpty = new HashSet<KeyValuePair<Component, string>>();

        /// <summary>Builds a scene by name (the player's scene table); false for an unknown name.</summary>
        public static Func<string, bool> SceneBuilder;
        /// <summary>Raised for each scene loaded.</summary>
        public static event Action<string> SceneLoaded;
        public static string LoadedScene { get; private set; }
        /// <summary>Log lines and outward actions are printed on the player's output.</summary>
        internal static void Print(string line) { Console.WriteLine(line); }
        public static bool QuitRequested { get; set; }

        // ---- messages ----
        static MethodInfo Find(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (!s_Methods.TryGetValue(key, out MethodInfo m))
            {
                // The most derived declaration hides the base one, private or not, as in the engine.
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                s_Methods[key] = m;
            }
            return m;
        }
        internal static bool Has(MonoBehaviour mb, string name) { return Find(mb.GetType(), name) != null; }

        internal static object Invoke(MonoBehaviour mb, string name, object arg, bool startCoroutine = true)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null) return null;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
            try
            {
                object result = m.Invoke(mb, args);
                if (startCoroutine && result is IEnumerator e && m.ReturnType == typeof(IEnumerator)) mb.StartCoroutine(e);
                return result;
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException ?? ex);
                return null;
            }
        }
        /// <summary>Sends a message to one script; true when it has the method.</summary>
        public static bool Send(MonoBehaviour mb, string name, object arg)
        {
            if (mb == null || Find(mb.GetType(), name) == null) return false;
            Invoke(mb, name, arg);
            return true;
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            return s_Objects.ToList().Where(g => !g.m_Destroyed && g.activeInHierarchy)
                .SelectMany(g => g.m_Components.ToList()).OfType<MonoBehaviour>().Where(m => !m.m_Destroyed);
        }

        // ---- creation ----
        internal static void Added(Component c)
        {
            GameObject go = c.gameObject;
            if (c is MonoBehaviour mb && !go.m_IsAsset && go.activeInHierarchy)
            {
                if (s_Deferred != null) s_Deferred.Add(mb);
                else Awake(mb);
            }
        }
        static void Awake(MonoBehaviour mb)
        {
            if (mb.m_Awoken) return;
            mb.m_Awoken = true;
            Invoke(mb, "Awake", null);
            if (mb.m_Enabled && !mb.m_Destroyed) Invoke(mb, "OnEnable", null);
        }
        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (go.m_IsAsset) return;
            foreach (GameObject g in go.SelfAndDescendants().ToList())
            {
                if (nowActive && !g.activeInHierarchy) continue;
                foreach (MonoBehaviour mb in g.m_Components.OfType<MonoBehaviour>().ToList())
                {
                    if (nowActive && !mb.m_Awoken) Awake(mb);
                    else if (mb.m_Enabled) Invoke(mb, nowActive ? "OnEnable" : "OnDisable", null);
                }
            }
        }

        internal static GameObject NewPlaceholder(string name, bool asset)
        {
            GameObject go = new GameObject(name, asset);
            go.m_Placeholder = true;
            return go;
        }

        internal static GameObject FindOrPlaceholder(string path)
        {
            string[] parts = path.TrimStart('/').Split('/');
            GameObject root = s_Objects.FirstOrDefault(g => !g.m_Destroyed && g.activeInHierarchy && g.name == parts[parts.Length - 1]
                && (parts.Length == 1 || Matches(g.transform, parts)));
            if (root != null) return root;
            // A name that no live object has: a placeholder stands in for the unwritten scene object, and is kept.
            GameObject current = s_Objects.FirstOrDefault(g => !g.m_Destroyed && g.transform.parent == null && g.name == parts[0]) ?? NewPlaceholder(parts[0], false);
            return parts.Length == 1 ? current : current.transform.Find(string.Join("/", parts.Skip(1))).gameObject;
        }
        static bool Matches(Transform t, string[] parts)
        {
            for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
                if (t == null || t.name != parts[i]) return false;
            return true;
        }

        /// <summary>Gives each null engine-object field of a placeholder's component a blank placeholder.</summary>
        internal static void FillPlaceholderFields(Component c)
        {
            // Unity leaves an unassigned serialized object reference null; this stub gives such a
            // field a placeholder object or component, and stops nesting these fills after three
            // levels.
            if (s_FillDepth > 2) return;
            s_FillDepth++;
            try
            {
                for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
                        // A blank serialized array or list is empty, as the engine loads it; its entries are not made up.
                        if (f.FieldType.IsArray && f.GetValue(c) == null) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                        else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) && f.GetValue(c) == null) f.SetValue(c, Activator.CreateInstance(f.FieldType));
                        if (!typeof(Object).IsAssignableFrom(f.FieldType) || f.FieldType.IsAbstract || s_KeptEmpty.Contains(new KeyValuePair<Component, string>(c, f.Name))) continue;
                        if (f.GetValue(c) is Object existing && existing != null) continue;
                        f.SetValue(c, BlankFor(f.FieldType, f.Name, c.gameObject.m_IsAsset, c));
                    }
            }
            finally { s_FillDepth--; }
        }
        static Object BlankFor(Type type, string name, bool asset, Component owner = null)
        {
            if (type == typeof(GameObject) || type == typeof(Object)) return NewPlaceholder(name, asset);
            if (typeof(Component).IsAssignableFrom(type))
            {
                // Two fields of one component stand for two scene objects: what another of its fields holds is not reused.
                HashSet<object> held = new HashSet<object>();
                for (Type t = owner?.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(owner) is Object o) held.Add(o);
                // The scene's own objects count as live while the scene is being built (they wake after the fill).
                Object live = asset ? null : s_Building?.SelectMany(g => g.m_Components).FirstOrDefault(x => type.IsInstanceOfType(x) && !held.Contains(x)) ?? FindComponents(type).FirstOrDefault(x => !held.Contains(x));
                if (live != null) return live;
                GameObject go = NewPlaceholder(name, asset);
                return type == typeof(Transform) ? go.transform : go.GetComponent(type);
            }
            return Resources.Blank(type, name);
        }

        public static IEnumerable<Component> FindComponents(Type type)
        {
            return s_Objects.ToList().Where(g => !g.m_Destroyed && g.activeInHierarchy)
                .SelectMany(g => g.m_Components).Where(c => type.IsInstanceOfType(c) && !c.m_Destroyed);
        }

        // ---- cloning ----
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original is GameObject go)
            {
                Dictionary<Object, Object> map = new Dictionary<Object, Object>();
                GameObject copy = CloneTree(go, null, map);
                foreach (KeyValuePair<Object, Object> pair in map.ToList())
                    if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
                if (position.HasValue) copy.transform.position = position.Value;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
                copy.name = go.name + "(Clone)";
                foreach (GameObject g in copy.SelfAndDescendants().ToList())
                    foreach (Component c in g.m_Components.ToList())
                        if (g.activeInHierarchy) Added(c);
                return copy;
            }
            if (original is Component comp)
            {
                GameObject copy = (GameObject)Clone(comp.gameObject, position, rotation);
                return copy.m_Components[comp.gameObject.m_Components.IndexOf(comp)];
            }
            Object asset = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, asset, new Dictionary<Object, Object>());
            asset.name = original.name + "(Clone)";
            return asset;
        }
        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(src.name, false) { tag = src.tag, layer = src.layer };
            copy.m_ActiveSelf = src.m_ActiveSelf;
            copy.m_Placeholder = src.m_Placeholder;
            map[src] = copy;
            map[src.transform] = copy.transform;
            copy.transform.m_Parent = parent;
            if (parent != null) parent.m_Children.Add(copy.transform);
            copy.transform.localPosition = src.transform.localPosition;
            copy.transform.localRotation = src.transform.localRotation;
            copy.transform.localScale = src.transform.localScale;
            foreach (Component c in src.m_Components.Where(c => !(c is Transform)))
            {
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.m_GameObject = copy;
                copy.m_Components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in src.transform.m_Children.ToList()) CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool engine = t.Namespace == "UnityEngine" && t.Assembly == typeof(Object).Assembly;
                    // What an engine component holds (a line's positions, a clip's state) is copied; a script's serialized fields are.
                    bool held = engine && src is Component && !f.IsPublic && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour)
                        && (f.FieldType.IsValueType || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>));
                    if (!held && (f.IsInitOnly || engine && !f.IsPublic || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsDefined(typeof(NonSerializedAttribute), false))) continue;
                    object v = f.GetValue(src);
                    if (v is Object o && map.TryGetValue(o, out Object mapped)) v = mapped;
                    else if (v is IList list && !(v is Array) && v.GetType().IsGenericType)
                    {
                        IList copy = (IList)Activator.CreateInstance(v.GetType());
                        foreach (object item in list) copy.Add(item is Object io && map.TryGetValue(io, out Object m2) ? m2 : item);
                        v = copy;
                    }
                    else if (v is Array arr) v = arr.Clone();
                    f.SetValue(dst, v);
                }
        }

        // ---- destruction ----
        internal static void Destroy(Object obj, float delay)
        {
            if (obj != null) s_ToDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }
        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (GameObject g in go.SelfAndDescendants().Reverse().ToList())
                {
                    bool active = g.activeInHierarchy;
                    foreach (MonoBehaviour mb in g.m_Components.OfType<MonoBehaviour>().ToList())
                    {
                        if (active && mb.m_Enabled && mb.m_Awoken) Invoke(mb, "OnDisable", null);
                        if (mb.m_Awoken) Invoke(mb, "OnDestroy", null);
                    }
                }
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                foreach (GameObject g in go.SelfAndDescendants().ToList())
                {
                    g.m_Destroyed = true;
                    foreach (Component c in g.m_Components) c.m_Destroyed = true;
                    s_Objects.Remove(g);
                }
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is MonoBehaviour mb && mb.m_Awoken)
                {
                    if (mb.m_Enabled && c.gameObject.activeInHierarchy) Invoke(mb, "OnDisable", null);
                    Invoke(mb, "OnDestroy", null);
                }
                c.m_Destroyed = true;
                c.gameObject.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }
        internal static void KeepOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Keeping a child object here marks its root, so the whole hierarchy survives
            // LoadScene; Unity's DontDestroyOnLoad works only on a root object or a component on
            // one.
            if (go != null) go.transform.root.gameObject.m_Persistent = true;
        }

        // ---- scenes ----
        internal static void RequestScene(string name) { s_PendingScene = name; }
        internal static AsyncOperation RequestSceneAsync(string name)
        {
            AsyncOperation op = new AsyncOperation { m_Scene = name };
            s_Async.Add(op);
            return op;
        }

        /// <summary>Loads a scene now: every object not kept on load is destroyed, then the scene table builds the new one.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject g in s_Objects.Where(g => g.transform.parent == null && !g.m_Persistent).ToList()) DestroyNow(g);
            if (SceneBuilder == null || !SceneBuilder(name))
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            LoadedScene = name;
            SceneLoaded?.Invoke(name);
        }

        /// <summary>Builds one scene object per script type, named after the type, then the scene's layout; fields are filled before any Awake.</summary>
        public static List<GameObject> BuildObjects(Type[] scripts, Action<List<GameObject>> layout)
        {
            List<GameObject> made = new List<GameObject>();
            HashSet<GameObject> before = new HashSet<GameObject>(s_Objects);
            // The placeholders that fields get wake after the scene's own objects, which the scene would hold.
            s_Deferred = new List<MonoBehaviour>();
            Lay(() =>
            {
                foreach (Type t in scripts)
                {
                    GameObject go = NewPlaceholder(t.Name, false);
                    go.m_ActiveSelf = false;
                    go.AddComponent(t);
                    made.Add(go);
                }
                layout?.Invoke(made);
                s_Building = s_Objects.Where(g => !before.Contains(g)).ToList();
            });
            s_Building = null;
            List<MonoBehaviour> deferred = s_Deferred;
            s_Deferred = null;
            foreach (GameObject go in made) go.SetActive(true);
            foreach (MonoBehaviour mb in deferred) if (!mb.m_Destroyed && mb.gameObject.activeInHierarchy) Awake(mb);
            return made;
        }

        /// <summary>Runs a layout (a scene's or a prefab's): the components added on its placeholders get their blank fields after it, so what it sets, null included, stays.</summary>
        public static void Lay(Action layout)
        {
            List<Component> outer = s_Unfilled;
            s_Unfilled = new List<Component>();
            try { layout(); }
            finally
            {
                List<Component> added = s_Unfilled;
                s_Unfilled = outer;
                foreach (Component c in added) FillPlaceholderFields(c);
            }
        }

        /// <summary>A layout gives this field null: no placeholder fills it.</summary>
        public static void KeepEmpty(Component c, string field) { s_KeptEmpty.Add(new KeyValuePair<Component, string>(c, field)); }

        /// <summary>A blank placeholder object of the layout under parent (part of the prefab when parent is one), carrying the given scripts.</summary>
        public static GameObject Placeholder(string name, Transform parent, params Type[] scripts)
        {
            GameObject go = NewPlaceholder(name, parent != null && parent.gameObject.m_IsAsset);
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (Type t in scripts) go.AddComponent(t);
            return go;
        }

        /// <summary>A prefab the layout holds whole: a look-up of a component it lacks finds none, as in the engine.</summary>
        public static GameObject BuildAsset(string name, params Type[] components)
        {
            GameObject go = new GameObject(name, true);
            foreach (Type t in components) go.AddComponent(t);
            return go;
        }

        /// <summary>An object kept out of the scene (a prefab) that carries the given scripts.</summary>
        public static GameObject BuildPrefab(string name, params Type[] scripts)
        {
            GameObject go = NewPlaceholder(name, true);
            foreach (Type t in scripts) go.AddComponent(t);
            return go;
        }

        /// <summary>The player's prefab layouts: the prefab at a Resources path, or null where it gives none.</summary>
        public static Func<string, GameObject> PrefabLayout;

        // ---- frame loop ----
        internal static void Step(Coroutine co)
        {
            while (!co.m_Done && co.m_Stack.Count > 0)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    co.m_Done = true;
                    break;
                }
                if (!moved) { co.m_Stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
                co.m_Waiting = y;
                if (y is WaitForSeconds w) co.m_WaitUntil = Time.time + w.m_Seconds;
                return;
            }
            co.m_Done = true;
        }
        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.m_Waiting;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.time >= co.m_WaitUntil;
            if (w is Coroutine other) return other.m_Done;
            if (w is AsyncOperation op) return op.isDone;
            if (w is WWW www) return www.isDone;
            // Any other yield value, null and WaitForFixedUpdate included, resumes in the pass
            // after Update; Unity resumes WaitForFixedUpdate after the physics step instead.
            return true;
        }
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour mb in Live().ToList())
            {
                foreach (Coroutine co in mb.m_Coroutines.ToList())
                    if (!co.m_Done && !mb.m_Destroyed && Ready(co, endOfFrame)) Step(co);
                mb.m_Coroutines.RemoveAll(c => c.m_Done);
            }
        }

        /// <summary>Runs one frame: Start, FixedUpdate, Update, coroutines, LateUpdate, OnGUI, end of frame.</summary>
        public static void Frame()
        {
            Time.Advance();
            foreach (MonoBehaviour mb in Live().Where(m => m.m_Enabled && !m.m_Started).ToList())
            {
                mb.m_Started = true;
                Invoke(mb, "Start", null);
            }
            foreach (MonoBehaviour mb in Live().ToList()) if (mb.m_Enabled && mb.m_Started && !mb.m_Destroyed) Invoke(mb, "FixedUpdate", null);
            Physics();
            foreach (MonoBehaviour mb in Live().ToList()) if (mb.m_Enabled && mb.m_Started && !mb.m_Destroyed) Invoke(mb, "Update", null);
            foreach (MonoBehaviour mb in Live().ToList())
                foreach (KeyValuePair<string, float> inv in mb.m_Invokes.Where(i => i.Value <= Time.time).ToList())
                {
                    mb.m_Invokes.Remove(inv);
                    Invoke(mb, inv.Key, null);
                }
            RunCoroutines(false);
            foreach (MonoBehaviour mb in Live().ToList()) if (mb.m_Enabled && mb.m_Started && !mb.m_Destroyed) Invoke(mb, "LateUpdate", null);
            GUI.BeginFrame();
            // Unity may call OnGUI several times a frame, once per GUI event; this stub calls it
            // once per frame.
            foreach (MonoBehaviour mb in Live().ToList()) if (mb.m_Enabled && !mb.m_Destroyed) Invoke(mb, "OnGUI", null);
            RunCoroutines(true);
            foreach (KeyValuePair<Object, float> d in s_ToDestroy.Where(d => d.Value <= Time.time).ToList())
            {
                s_ToDestroy.Remove(d);
                DestroyNow(d.Key);
            }
            foreach (AsyncOperation op in s_Async.ToList())
            {
                // An async load takes at least two frames here: progress jumps to 0.9 on the
                // first, and the operation finishes and its scene loads at the end of a later
                // frame once allowSceneActivation is true, whereas Unity's progress climbs with
                // the real load.
                if (op.progress < 0.9f) op.progress = 0.9f;
                else if (op.allowSceneActivation)
                {
                    s_Async.Remove(op);
                    s_PendingScene = op.m_Scene;
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
            Input.EndFrame();
            if (s_PendingScene != null)
            {
                string scene = s_PendingScene;
                s_PendingScene = null;
                LoadScene(scene);
            }
        }

        // ---- physics, as far as the scripts lean on it ----
        static HashSet<KeyValuePair<Collider, Collider>> s_Touching = new HashSet<KeyValuePair<Collider, Collider>>();

        /// <summary>Rigidbodies move by their velocity, falling with gravity; a collider's box that starts to overlap a trigger's sends OnTriggerEnter to both.</summary>
        static void Physics()
        {
            // FixedUpdate and this step run once per frame with Time.deltaTime, where Unity runs
            // them zero or more times a frame on a fixed timestep; gravity is fixed at 9.81
            // downward rather than read from Physics.gravity.
            foreach (Rigidbody rb in FindComponents(typeof(Rigidbody)).Cast<Rigidbody>().ToList())
            {
                if (rb.useGravity) rb.velocity += new Vector3(0f, -9.81f, 0f) * Time.deltaTime;
                if (rb.velocity != Vector3.zero) rb.position += rb.velocity * Time.deltaTime;
            }
            List<Collider> colliders = FindComponents(typeof(Collider)).Cast<Collider>().Where(c => c.enabled).ToList();
            HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();
            foreach (Collider trigger in colliders.Where(c => c.isTrigger))
            {
                trigger.Box(out Vector3 tc, out Vector3 th);
                foreach (Collider other in colliders)
                {
                    if (other.gameObject == trigger.gameObject || other.isTrigger && other.m_Id < trigger.m_Id) continue;
                    other.Box(out Vector3 oc, out Vector3 oh);
                    // Overlap is tested on the axis-aligned boxes from Box, not each collider's
                    // real shape, and no Rigidbody is needed on either object, though Unity needs
                    // one for trigger messages; only OnTriggerEnter is sent, never OnTriggerStay
                    // or OnTriggerExit.
                    if (Mathf.Abs(tc.x - oc.x) > th.x + oh.x || Mathf.Abs(tc.y - oc.y) > th.y + oh.y || Mathf.Abs(tc.z - oc.z) > th.z + oh.z) continue;
                    KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(trigger, other);
                    touching.Add(pair);
                    if (s_Touching.Contains(pair)) continue;
                    foreach (MonoBehaviour mb in trigger.gameObject.m_Components.OfType<MonoBehaviour>().ToList()) if (mb.m_Enabled) Send(mb, "OnTriggerEnter", other);
                    foreach (MonoBehaviour mb in other.gameObject.m_Components.OfType<MonoBehaviour>().ToList()) if (mb.m_Enabled) Send(mb, "OnTriggerEnter", trigger);
                }
            }
            s_Touching = touching;
        }

        /// <summary>A tap on the collider of the object named name: OnMouseDown, OnMouseUp, OnMouseUpAsButton.</summary>
        public static bool Tap(string name)
        {
            return Tap(name, "OnMouseDown", "OnMouseUp", "OnMouseUpAsButton");
        }

        /// <summary>Part of a tap on the collider of the object named name: the press alone, or the release alone, for a press held over frames.</summary>
        public static bool Tap(string name, params string[] messages)
        {
            List<GameObject> named = s_Objects.Where(g => !g.m_Destroyed && g.activeInHierarchy && g.name == name).ToList();
            if (named.Count == 0) return false;
            // A disabled collider takes no click; where several that take it share the name, the one nearest the pointer's
            // point in the world, as a click there would hit.
            List<GameObject> clickable = named.Where(g => !g.m_Components.OfType<Collider>().Any(c => !c.enabled && !c.m_Destroyed)).ToList();
            Vector3 at = clickable.Count > 1 ? Camera.main.ScreenToWorldPoint(Input.mousePosition) : Vector3.zero;
            GameObject go = clickable.OrderBy(g => ((Vector2)(g.transform.position - at)).sqrMagnitude).FirstOrDefault();
            if (go == null) return true;
            foreach (string msg in messages)
                foreach (MonoBehaviour mb in go.m_Components.OfType<MonoBehaviour>().ToList())
                    if (mb.m_Enabled && !mb.m_Destroyed) Send(mb, msg, null);
            return true;
        }

        /// <summary>Forgets every object and pending work (a fresh start for a new run in the same process).</summary>
        public static void Reset()
        {
            foreach (GameObject g in s_Objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            s_Objects.Clear();
            s_ToDestroy.Clear();
            s_Async.Clear();
            s_PendingScene = null;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string m_Scene;
        public bool isDone;
        public float progress;
        public bool allowSceneActivation = true;
    }
}
