// Stand-in for the Unity engine (headless): the object model. Object, GameObject, Component,
// Behaviour, MonoBehaviour and ScriptableObject, with cloning, destruction and coroutines
// (and WaitForSeconds).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal static bool Alive(Object o)
        {
            return !(o is null) && !o.destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return Alive(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            if (!Alive(a) || !Alive(b)) return !Alive(a) && !Alive(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other is null && destroyed;
        }

        public override int GetHashCode()
        {
            return id;
        }

        /// <summary>
        /// This gives the bare name. Unity's ToString adds the type in brackets, as in "Cube
        /// (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        internal Object MemberwiseCopy()
        {
            var copy = (Object)MemberwiseClone();
            copy.id = ++nextId;
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Clone(original, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Engine.Clone(original, t => { t.position = position; t.rotation = rotation; });
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            Engine.ScheduleDestroy(obj, t);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            // The new object is named after its type. In Unity, an object made by CreateInstance
            // starts with an empty name.
            so.name = type.Name;
            return so;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool isPrefab;
        internal bool active = true;

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] componentTypes)
        {
            this.name = name;
            isPrefab = Engine.PrefabMode;
            components.Add(new Transform { gameObject = this });
            Engine.Add(this);
            foreach (Type t in componentTypes) AddComponent(t);
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(req.RequiredType) is null) AddComponent(req.RequiredType);
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) transform.ReplaceWith(new RectTransform());
                return transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.Add(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        }

        public T GetComponent<T>()
        {
            return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default(T);
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            found.AddRange(components.Where(c => !c.destroyed).OfType<T>());
            foreach (Transform child in transform.children) child.gameObject.Collect(found, includeInactive);
        }

        /// <summary>This object and all below it, parents first.</summary>
        internal IEnumerable<GameObject> Hierarchy()
        {
            yield return this;
            foreach (Transform child in transform.children.ToList())
            {
                foreach (GameObject go in child.gameObject.Hierarchy()) yield return go;
            }
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that matches nothing gives null here. Unity throws when the tag is not defined
            // in its tag list.
            return Engine.SceneObjects.FirstOrDefault(go => go.tag == tag && go.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }

        /// <summary>Gives a fresh copy of the state a member-wise clone would share with the original.</summary>
        internal virtual void OnCloned() { }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb) Engine.EnabledChanged(mb);
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The coroutine starts whether or not this behaviour's object is active. Unity
            // refuses, logging an error, when the object is inactive.
            var co = new Coroutine(this, routine);
            Engine.Coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in Engine.Coroutines)
            {
                if (ReferenceEquals(co.owner, this)) co.done = true;
            }
        }

        internal override void OnCloned()
        {
            awoken = started = live = false;
        }
    }

    /// <summary>
    /// A running coroutine: a stack of enumerators, the top one nested in the one below it.
    /// </summary>
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int lastFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        /// <summary>
        /// Runs to the next yield that waits a frame: a nested enumerator starts at once and the
        /// outer one goes on as soon as it ends. A throw is logged and ends the coroutine.
        /// </summary>
        internal void Step()
        {
            lastFrame = Time.frameCount;
            try
            {
                while (!done && stack.Count > 0)
                {
                    IEnumerator top = stack.Peek();
                    if (top.MoveNext())
                    {
                        if (done) return;
                        // Only an IEnumerator that is yielded gets nested. A yielded Coroutine,
                        // such as the result of StartCoroutine, just waits one frame here, while
                        // Unity holds the outer coroutine until the yielded one finishes.
                        if (top.Current is IEnumerator nested) { stack.Push(nested); continue; }
                        return;
                    }
                    stack.Pop();
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            done = true;
        }
    }

    /// <summary>
    /// Holds a coroutine until that much game time (scaled by Time.timeScale) has passed; a
    /// coroutine runs it as a nested enumerator.
    /// </summary>
    public sealed class WaitForSeconds : IEnumerator
    {
        readonly float end;

        public WaitForSeconds(float seconds)
        {
            // The end time is fixed when the object is made, so one instance yielded twice waits
            // only once. Unity starts the wait again each time it is yielded.
            end = Time.time + seconds;
        }

        public object Current { get { return null; } }

        public bool MoveNext()
        {
            return Time.time < end;
        }

        public void Reset()
        {
        }
    }
}
