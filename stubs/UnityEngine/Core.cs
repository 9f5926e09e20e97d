// Stand-in for UnityEngine's object model: Object, GameObject, Component, Transform, RectTransform, Behaviour,
// MonoBehaviour (messages by reflection, coroutines, SendMessage), attributes, Debug, Application, Screen.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates UnityEngine's object model outside Unity: objects with the Unity null rules, the
    /// GameObject/Transform hierarchy, components, MonoBehaviour coroutines, and a few static
    /// services. Destroy only queues an object for later removal. Activity changes from SetActive,
    /// SetParent and enabled are handed to the lifecycle calls. A coroutine runs to its first yield
    /// inside StartCoroutine and later resumes according to what it last yielded.
    /// </summary>
    public class Object
    {
        internal string _name = "";
        internal bool destroyed;

        public string name
        {
            get => this is Component c && c.gameObject is GameObject g ? g._name : _name;
            set { if (this is Component c && c.gameObject is GameObject g) g._name = value; else _name = value; }
        }

        internal static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = !Alive(a), bn = !Alive(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && !Alive(this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => Alive(this) ? name + " (" + GetType().FullName + ")" : "null";

        public static T Instantiate<T>(T original) where T : Object => (T)Prefab.Clone(original, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Prefab.Clone(original, (position, rotation));

        // Destruction happens at the end of the frame (t seconds of scaled game time later).
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (Alive(obj)) Engine.destroyQueue.Add((obj, Time.now + t));
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool active = true;
        internal bool inScene;          // false for prefab templates (assets)
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform { get; internal set; }
        public GameObject gameObject => this;

        // A new object is an active scene root, as in Unity.
        public GameObject(string name) : this(name, false) { inScene = true; Engine.roots.Add(this); }
        internal GameObject(string name, bool rect)
        {
            _name = name;
            transform = rect ? new RectTransform() : new Transform();
            transform.gameObject = this;
            comps.Add(transform);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy
        {
            get
            {
                if (!inScene || destroyed) return false;
                for (Transform t = transform; t != null; t = t.parent) if (!t.gameObject.active) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            bool was = activeInHierarchy;
            active = value;
            bool now = activeInHierarchy;
            if (!was && now) Life.Activate(this);
            else if (was && !now) Life.Deactivate(this);
        }

        public T GetComponent<T>()
        {
            foreach (var c in comps) if (c is T t && !c.destroyed) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in comps) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy && inScene) return default;
            T t = GetComponent<T>();
            if (t != null) return t;
            foreach (var ch in transform.children)
            {
                if (!ch.gameObject.active) continue;
                t = ch.gameObject.GetComponentInChildren<T>();
                if (t != null) return t;
            }
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = Attach(type);
            if (activeInHierarchy) Life.Awaken(c);
            return c;
        }
        internal Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            comps.Add(c);
            Prefab.InitSerialized(c);
            return c;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null);
        public void SendMessage(string methodName, object value) => Life.Send(this, methodName, value);
        /// <summary>
        /// The options argument is ignored here. In Unity it decides whether a missing receiver is
        /// reported as an error.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options) => Life.Send(this, methodName, value);
        public void SendMessageUpwards(string methodName)
        {
            for (Transform t = transform; t != null; t = t.parent) Life.Send(t.gameObject, methodName, null);
        }

        // Finds an active object by name, or by a path of names ("A/B/C") that may start at any depth ("/A/B" at the roots).
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            GameObject hit = null;
            Search(go =>
            {
                if (go._name != parts[0]) return false;
                Transform t = go.transform;
                for (int i = 1; i < parts.Length && t != null; i++) t = t.Child(parts[i], true);
                hit = t?.gameObject;
                return hit != null;
            }, rooted);
            return hit;
        }

        public static GameObject FindGameObjectWithTag(string tag) => Search(go => go.tag == tag, false);

        // First active object (depth-first in hierarchy order) that matches.
        static GameObject Search(Func<GameObject, bool> match, bool rootsOnly)
        {
            var roots = Engine.roots;
            for (int i = 0; i < roots.Count; i++)
                if (roots[i].active && !roots[i].destroyed && Search(roots[i], match, rootsOnly) is GameObject g) return g;
            return null;
        }
        static GameObject Search(GameObject go, Func<GameObject, bool> match, bool rootsOnly)
        {
            if (match(go)) return go;
            if (rootsOnly) return null;
            foreach (var c in go.transform.children)
                if (c.gameObject.active && !c.destroyed && Search(c.gameObject, match, false) is GameObject g) return g;
            return null;
        }
    }

    public enum SendMessageOptions { DontRequireReceiver = 1 }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject?.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb && gameObject != null && gameObject.activeInHierarchy)
                {
                    if (value) Life.Enable(mb); else Life.Disable(mb);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, startQueued, onEnabled;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Engine.coroutines.Add(co);
            co.Step();
            return co;
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in Engine.coroutines) if (co.owner == this && co.root == routine) co.done = true;
        }
    }

    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 _localPosition, _localScale = Vector3.one;
        Quaternion _localRotation = Quaternion.identity;

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }
        public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }
        public Vector3 localEulerAngles { get => _localRotation.eulerAngles; set => _localRotation = Quaternion.Euler(value); }

        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = _parent == null ? value : Rot.Inverse(_parent.rotation) * value;
        }
        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = _localScale;
                for (Transform p = _parent; p != null; p = p._parent) s = new Vector3(s.x * p._localScale.x, s.y * p._localScale.y, s.z * p._localScale.z);
                return s;
            }
        }

        internal Vector3 TransformPoint(Vector3 p)
        {
            for (Transform t = this; t != null; t = t._parent)
                p = t._localPosition + Rot.Apply(t._localRotation, new Vector3(p.x * t._localScale.x, p.y * t._localScale.y, p.z * t._localScale.z));
            return p;
        }
        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            if (_parent != null) p = _parent.InverseTransformPoint(p);
            p = Rot.Apply(Rot.Inverse(_localRotation), p - _localPosition);
            return new Vector3(Div(p.x, _localScale.x), Div(p.y, _localScale.y), Div(p.z, _localScale.z));
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Transform parent { get => _parent; set => SetParent(value); }
        // Keeps the world position, rotation and scale.
        public void SetParent(Transform p)
        {
            if (p == _parent) return;
            for (Transform a = p; a != null; a = a._parent) if (a == this) return;
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            if (_parent != null) _parent.children.Remove(this); else Engine.roots.Remove(gameObject);
            _parent = p;
            if (p != null) p.children.Add(this);
            else if (gameObject.inScene) Engine.roots.Add(gameObject);
            rotation = rot; position = pos;
            Vector3 ps = p == null ? Vector3.one : p.lossyScale;
            _localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            bool nowActive = gameObject.activeInHierarchy;
            if (!wasActive && nowActive) Life.Activate(gameObject);
            else if (wasActive && !nowActive) Life.Deactivate(gameObject);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        // Direct children by name, segment by segment, inactive ones included.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.Child(part, false);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string path) => Find(path);
        internal Transform Child(string n, bool activeOnly)
        {
            foreach (var c in children) if (c.gameObject._name == n && !c.destroyed && (!activeOnly || c.gameObject.active)) return c;
            return null;
        }

        public void Rotate(Vector3 eulers) => _localRotation = _localRotation * Quaternion.Euler(eulers);
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Rot.AngleAxis(angle, axis);
            position = point + Rot.Apply(q, position - point);
            rotation = q * rotation;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
    }

    // Quaternion helpers used by Transform.
    static class Rot
    {
        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
        public static Vector3 Apply(Quaternion q, Vector3 v)
        {
            if (q.x == 0 && q.y == 0 && q.z == 0) return v;
            var r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(r.x, r.y, r.z);
        }
        public static Quaternion AngleAxis(float deg, Vector3 axis)
        {
            Vector3 n = axis.normalized;
            double h = deg * Math.PI / 360;
            float s = (float)Math.Sin(h);
            return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(h));
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object wait;               // null, WaitForSeconds, WaitForEndOfFrame, AsyncOperation or Coroutine
        internal double resumeAt;
        internal int stepFrame = -1;
        bool stepEnd;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; root = routine; stack.Push(routine); }

        // Whether the current yield lets the coroutine continue now (endOfFrame: in the end-of-frame pass).
        internal bool Ready(bool endOfFrame)
        {
            if (stepFrame == Engine.frameCount && (stepEnd || !(wait is WaitForEndOfFrame))) return false;
            switch (wait)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.now >= resumeAt;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                case Coroutine c: return !endOfFrame && c.done;
                default: return !endOfFrame;
            }
        }

        internal void Step()
        {
            stepFrame = Engine.frameCount;
            stepEnd = Engine.endPass;
            while (!done)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { done = true; return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                wait = y;
                if (y is WaitForSeconds w) resumeAt = Time.now + w.seconds;
                return;
            }
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

    public static class Debug
    {
        /// <summary>
        /// The message goes to standard output with line breaks turned into spaces, so it always
        /// fits on one line. Unity keeps multi-line messages intact in its log.
        /// </summary>
        public static void Log(object message) => Console.WriteLine((message?.ToString() ?? "Null").Replace("\r", "").Replace("\n", " "));
        internal static void LogException(Exception e) => Log("Exception: " + e);
        /// <summary>
        /// This draws nothing, while Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// This only sets a flag and writes a log line. Unity closes the running player instead.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; Debug.Log("Application.Quit"); }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1136 by 640 here, while Unity reports the real size of the
        /// window or display.
        /// </summary>
        public static int width => 1136;
        public static int height => 640;
        public static int sleepTimeout { get; set; }
    }
}
