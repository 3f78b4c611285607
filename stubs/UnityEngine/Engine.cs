// Stand-in for the Unity engine (headless): the player loop, scenes, messages, cloning and
// destruction, with Time, Application, Debug and Resources. Engine holds the stand-in's own calls
// for the start and the tests: registering resources and scenes, loading, and running frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        /// <summary>While true, new GameObjects are prefabs: outside every scene, never sent messages.</summary>
        public static bool PrefabMode { get; set; }
        public static bool QuitRequested { get; internal set; }

        internal static readonly List<GameObject> SceneObjects = new List<GameObject>();
        internal static readonly List<Component> SceneComponents = new List<Component>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static readonly Dictionary<string, Object> Registered = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static bool holding, inFrame;
        static int pendingScene = -1;

        /// <summary>Every live scene object, in creation order.</summary>
        public static IEnumerable<GameObject> Objects
        {
            get { return SceneObjects.Where(go => !go.destroyed); }
        }

        public static void RegisterResource(string path, Object obj)
        {
            Registered[path] = obj;
        }

        public static void RegisterScene(int index, Action build)
        {
            scenes[index] = build;
        }

        /// <summary>Every live scene component of type T, in creation order.</summary>
        public static IEnumerable<T> Scene<T>()
        {
            return SceneComponents.Where(c => !c.destroyed).OfType<T>();
        }

        internal static void Add(GameObject go)
        {
            if (!go.isPrefab) SceneObjects.Add(go);
        }

        internal static void Add(Component c)
        {
            if (c.gameObject.isPrefab) return;
            SceneComponents.Add(c);
            if (c is MonoBehaviour mb && !holding && c.gameObject.activeInHierarchy) Wake(mb);
        }

        public static void LoadScene(int index)
        {
            if (inFrame) { pendingScene = index; return; }
            foreach (GameObject go in SceneObjects.Where(g => g.transform.parent is null).ToList()) DestroyNow(go);
            destroys.Clear();
            Coroutines.Clear();
            SceneObjects.Clear();
            SceneComponents.Clear();
            Physics.Reset();
            EventSystem.Reset();
            holding = true;
            try { scenes[index](); }
            finally { holding = false; }
            foreach (MonoBehaviour mb in Scene<MonoBehaviour>().ToList())
            {
                if (mb.gameObject.activeInHierarchy) Wake(mb);
            }
        }

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            inFrame = true;
            RunStarts();
            // FixedUpdate runs exactly once per frame here, with physics stepped by that frame's
            // deltaTime. Unity runs FixedUpdate on its own fixed timestep, so zero or several
            // times in a frame.
            Broadcast("FixedUpdate");
            Physics.Step(Time.deltaTime);
            Broadcast("Update");
            foreach (Coroutine co in Coroutines.ToList())
            {
                if (!co.done && co.lastFrame < Time.frameCount && Object.Alive(co.owner)) co.Step();
            }
            Coroutines.RemoveAll(co => co.done || !Object.Alive(co.owner));
            Broadcast("LateUpdate");
            // OnGUI is sent once per frame with no GUI event in this stub, while Unity calls it
            // once per GUI event, so several times a frame.
            Broadcast("OnGUI");
            EventSystem.ProcessInput();
            foreach (var due in destroys.Where(d => d.Value <= Time.time).ToList())
            {
                destroys.Remove(due);
                if (due.Key is GameObject go) DestroyNow(go);
                else DestroyNow((Component)due.Key);
            }
            SceneObjects.RemoveAll(go => go.destroyed);
            SceneComponents.RemoveAll(c => c.destroyed);
            inFrame = false;
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                LoadScene(index);
            }
            Input.EndFrame();
        }

        /// <summary>Runs frames for that much game time, or until Application.Quit.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f && !QuitRequested; t += FrameTime) Frame();
        }

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in Scene<MonoBehaviour>().ToList())
                {
                    if (mb.started || !mb.live || mb.destroyed) continue;
                    mb.started = true;
                    any = true;
                    Send(mb, "Start");
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Scene<MonoBehaviour>().ToList())
            {
                if (mb.started && mb.live && !mb.destroyed) Send(mb, message);
            }
        }

        static MethodInfo Find(Type type, string message, int argCount)
        {
            if (messages.TryGetValue((type, message), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == argCount);
            }
            return messages[(type, message)] = found;
        }

        internal static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo m = Find(mb.GetType(), message, args.Length);
            if (m == null) return;
            try
            {
                m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        /// <summary>Awake once, then OnEnable when enabled on an active object.</summary>
        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.live && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.live = true;
                Send(mb, "OnEnable");
            }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (!mb.live) return;
            mb.live = false;
            Send(mb, "OnDisable");
        }

        internal static void ActiveChanged(GameObject root, bool nowActive)
        {
            if (root.isPrefab || holding) return;
            foreach (GameObject go in root.Hierarchy())
            {
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (nowActive && go.activeInHierarchy) Wake(mb);
                    else if (!nowActive)
                    {
                        Sleep(mb);
                        mb.StopAllCoroutines();
                    }
                }
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.gameObject.isPrefab || holding || !mb.awoken) return;
            if (mb.enabled) Wake(mb);
            else Sleep(mb);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (!Object.Alive(obj)) return;
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void DestroyNow(GameObject root)
        {
            if (root.destroyed) return;
            List<GameObject> all = root.Hierarchy().ToList();
            foreach (GameObject go in all)
            {
                foreach (Component c in go.components.ToList()) DestroyNow(c);
                go.destroyed = true;
            }
            root.transform.SetParent(null, false);
        }

        static void DestroyNow(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                Sleep(mb);
                if (mb.awoken) Send(mb, "OnDestroy");
                mb.StopAllCoroutines();
            }
            c.destroyed = true;
        }

        /// <summary>
        /// Copies the hierarchy of the original's object into the scene, points every reference
        /// into that hierarchy at its copy, then wakes the copy.
        /// </summary>
        internal static Object Clone(Object original, Action<Transform> place)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            bool wasHolding = holding;
            holding = true;
            GameObject root;
            try
            {
                root = CopyTree(source, null, map);
                foreach (Object copy in map.Values.ToList())
                {
                    if (copy is Component c && !(c is Transform)) Remap(c, map);
                }
                root.name = source.name + "(Clone)";
                place?.Invoke(root.transform);
            }
            finally { holding = wasHolding; }
            if (root.activeInHierarchy) ActiveChanged(root, true);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { layer = source.layer, tag = source.tag, active = source.active };
            Transform t = source.transform.CopyDetached();
            go.transform.ReplaceWith(t);
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            if (!(parent is null)) t.AttachTo(parent);
            map[source] = go;
            map[source.transform] = t;
            foreach (Component c in source.components.Skip(1).Where(c => !c.destroyed))
            {
                // MemberwiseCopy copies every field, private and non-serialized ones included,
                // whereas Unity's Instantiate copies only serialized fields.
                var copy = (Component)c.MemberwiseCopy();
                copy.destroyed = false;
                copy.gameObject = go;
                copy.OnCloned();
                go.components.Add(copy);
                Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children) CopyTree(child.gameObject, t, map);
            return go;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only fields holding an Object, a UnityEvent or an array of Objects are
                    // remapped or copied. A List or a nested serializable class stays shared with
                    // the original here, while Unity's Instantiate gives the copy its own.
                    object value = f.GetValue(c);
                    if (value is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
                    else if (value is Events.UnityEvent ev) f.SetValue(c, ev.Copy());
                    else if (value is Array arr && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
                    {
                        var copy = (Array)arr.Clone();
                        for (int i = 0; i < copy.Length; i++)
                        {
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) copy.SetValue(m, i);
                        }
                        f.SetValue(c, copy);
                    }
                }
            }
        }
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Fixed at one step of 1/60 second times timeScale in this stub, unlike Unity, whose
        /// deltaTime is the measured length of the last frame.
        /// </summary>
        public static float deltaTime { get { return Engine.FrameTime * timeScale; } }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Application
    {
        public static void Quit()
        {
            // Only sets the flag that Run and the start's command loop check; unlike Unity's
            // player, nothing shuts down.
            Engine.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("ERROR: " + message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Console.WriteLine(format, args);
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        /// <summary>
        /// What the start registered under the path (a component of a registered object where one
        /// is asked for), else Resources/path.json beside the program, read once.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            if (Engine.Registered.TryGetValue(path, out Object obj) || loaded.TryGetValue(path, out obj))
            {
                if (obj is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
                return type.IsInstanceOfType(obj) ? obj : null;
            }
            // Unity loads assets built from Resources folders. This stub returns only registered
            // objects or, for a ScriptableObject type, a JSON file read into its public fields,
            // and null for anything else.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file) || !typeof(ScriptableObject).IsAssignableFrom(type)) return null;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                obj = (Object)FromJson(doc.RootElement, type);
            }
            obj.name = Path.GetFileName(path);
            loaded[path] = obj;
            return obj;
        }

        static object FromJson(JsonElement e, Type type)
        {
            if (type == typeof(string)) return e.GetString();
            if (type == typeof(int)) return e.GetInt32();
            if (type == typeof(float)) return e.GetSingle();
            if (type == typeof(bool)) return e.GetBoolean();
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                JsonElement[] items = e.EnumerateArray().ToArray();
                Array arr = Array.CreateInstance(element, items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(FromJson(items[i], element), i);
                return arr;
            }
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (e.ValueKind == JsonValueKind.String) return Load(e.GetString(), type);
            object obj = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : Activator.CreateInstance(type);
            foreach (JsonProperty p in e.EnumerateObject())
            {
                FieldInfo f = type.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public);
                if (f != null) f.SetValue(obj, FromJson(p.Value, f.FieldType));
                else if (p.Name == "name" && obj is Object o) o.name = p.Value.GetString();
            }
            return obj;
        }
    }
}
