// Stand-in for Unity's player loop and runtime services: Engine (the host's and tests' driver: boot, frames, input),
// MonoBehaviour messages by reflection (Life), Time, Input, Touch, KeyCode, Event (IMGUI), PlayerPrefs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every Frame advances game time by this fixed step times Time.timeScale, whereas in Unity
        /// deltaTime follows the real time between frames. At timeScale 1, Wait(1) runs 60 frames
        /// and adds 1 s.
        /// </summary>
        const float FrameTime = 1f / 60f;
        public static bool QuitRequested;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<(Object obj, double at)> destroyQueue = new List<(Object, double)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        internal static int frameCount;
        internal static bool endPass;       // the end-of-frame coroutine pass is running
        internal static string resourcesRoot = ".";
        static double fixedAccum;
        static int lastTapFrame = -1000;

        // Per-frame input fed by Key/Tap/Drag.
        internal static readonly List<Event> guiEvents = new List<Event>();
        static (IDragHandler drag, IBeginDragHandler begin, IEndDragHandler end, Vector2 pos)? dragEvent;

        public static void Boot(string resourcesRoot, string prefsFile)
        {
            foreach (var go in roots.ToList()) Life.DestroyNow(go);
            roots.Clear(); destroyQueue.Clear(); coroutines.Clear(); startQueue.Clear(); guiEvents.Clear();
            SceneManager.pending = null; SceneManager.pendingOp = null;
            Prefab.ClearCache();
            Time.Reset(); Input.Clear(); Input.mousePosition = Vector3.zero;
            fixedAccum = 0; frameCount = 0; lastTapFrame = -1000; dragEvent = null; QuitRequested = false;
            Engine.resourcesRoot = resourcesRoot;
            PlayerPrefs.Load(prefsFile);
        }

        public static void Frame()
        {
            frameCount++;
            float dt = FrameTime * Time.timeScale;
            Time.now += dt;
            Life.RunStarts();
            if (Time.timeScale > 0)
            {
                fixedAccum += dt;
                int steps = 0;
                // At most 10 fixed steps run per frame, and any backlog still of a full step is
                // dropped, whereas Unity limits catch-up through Time.maximumDeltaTime.
                while (fixedAccum >= Time.fixedDeltaTime && steps < 10)
                {
                    fixedAccum -= Time.fixedDeltaTime;
                    steps++;
                    Life.RunStarts();
                    float fdt = Time.fixedDeltaTime;
                    Time.deltaTime = fdt;
                    Life.Broadcast("FixedUpdate");
                    Physics2D.Simulate(fdt);
                }
                if (fixedAccum >= Time.fixedDeltaTime) fixedAccum = 0;
            }
            Time.deltaTime = dt;
            Life.RunStarts();
            DeliverDrag();
            Life.Broadcast("Update");
            RunCoroutines(false);
            foreach (var a in ActiveComponents<Animator>()) if (a.enabled) a.Tick(dt);
            Life.Broadcast("LateUpdate");
            // OnGUI runs once per queued input event and once for Repaint, with none of the Layout
            // events Unity sends in between.
            foreach (var e in guiEvents.ToList()) { Event.current = e; Life.Broadcast("OnGUI"); }
            Event.current = new Event { type = EventType.Repaint };
            Life.Broadcast("OnGUI");
            Event.current = null;
            RunCoroutines(true);
            RunDestroys();
            SceneManager.EndOfFrame();
            Input.Clear();
            guiEvents.Clear();
            dragEvent = null;
        }

        public static void Wait(float seconds)
        {
            int n = (int)Math.Round(seconds * 60);
            for (int i = 0; i < n; i++) Frame();
        }

        /// <summary>Presses the Button, Toggle or EventTrigger at path and releases it after 'seconds' of frames (one frame by default).</summary>
        public static bool Click(string path, float seconds = 1 / 60f)
        {
            var go = GameObject.Find(path);
            if (go == null) return false;
            var button = go.GetComponent<Button>();
            var toggle = go.GetComponent<Toggle>();
            var trigger = go.GetComponent<EventTrigger>();
            if (button == null && toggle == null && trigger == null) return false;
            var data = new PointerEventData(EventSystem.current) { position = Input.mousePosition };
            Safe(() =>
            {
                trigger?.Fire(EventTriggerType.PointerDown, data);
                // Unlike a real pointer click, this fires onClick on the press, not on release,
                // and without any raycast, so an object covering the button does not block it.
                if (button != null && button.enabled && button.interactable) button.onClick.Invoke();
                if (toggle != null && toggle.enabled && toggle.interactable) toggle.isOn = !toggle.isOn;
            });
            Wait(seconds);
            if (trigger) Safe(() => trigger.Fire(EventTriggerType.PointerUp, data));
            return true;
        }

        public static void Key(KeyCode k)
        {
            Input.keysDown.Add(k);
            Frame();
        }

        public static void Tap(float x, float y)
        {
            var p = new Vector2(x, y);
            int clicks = frameCount + 1 - lastTapFrame < 18 ? 2 : 1;
            lastTapFrame = frameCount + 1;
            Press(p, TouchPhase.Began, EventType.MouseDown, clicks);
            Frame();
            Press(p, TouchPhase.Ended, EventType.MouseUp, clicks);
            Frame();
        }

        public static void Drag(float x1, float y1, float x2, float y2)
        {
            Vector2 a = new Vector2(x1, y1), b = new Vector2(x2, y2);
            MonoBehaviour target = null;
            foreach (var mb in ActiveComponents<MonoBehaviour>())
                if (mb.enabled && (mb is IBeginDragHandler || mb is IDragHandler || mb is IEndDragHandler)) target = mb;
            // Unity's EventSystem picks the drag target by a raycast at the start point; here the
            // last enabled drag handler in hierarchy order gets the events, wherever the drag
            // runs.
            int moves = Math.Max(8, (int)(Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1)) / 8));   // 8 px a frame: a long drag is a long press
            Press(a, TouchPhase.Began, EventType.MouseDown, 1);
            Frame();
            for (int i = 1; i <= moves; i++)
            {
                Vector2 p = a + (b - a) * (i / (float)moves);
                Press(p, TouchPhase.Moved, EventType.MouseDrag, 1);
                if (target != null) dragEvent = (target as IDragHandler, i == 1 ? target as IBeginDragHandler : null, null, p);
                Frame();
            }
            Press(b, TouchPhase.Ended, EventType.MouseUp, 1);
            if (target != null) dragEvent = (null, null, target as IEndDragHandler, b);
            Frame();
        }

        static void Press(Vector2 p, TouchPhase phase, EventType type, int clicks)
        {
            Input.touchList.Add(new Touch { fingerId = 0, phase = phase, position = p });
            Input.mousePosition = p;
            Input.mouseDown = phase == TouchPhase.Began;
            Input.mouseUp = phase == TouchPhase.Ended;
            Input.mouseHeld = phase != TouchPhase.Ended;
            guiEvents.Add(new Event { type = type, clickCount = clicks });
        }

        static void DeliverDrag()
        {
            if (dragEvent == null) return;
            var d = dragEvent.Value;
            var data = new PointerEventData(EventSystem.current) { position = d.pos };
            Safe(() =>
            {
                if (d.begin != null && (Object)d.begin) d.begin.OnBeginDrag(data);
                if (d.drag != null && (Object)d.drag) d.drag.OnDrag(data);
                if (d.end != null && (Object)d.end) d.end.OnEndDrag(data);
            });
        }

        public static string Show(string path)
        {
            var sb = new StringBuilder();
            if (string.IsNullOrEmpty(path)) { foreach (var r in roots.ToList()) ShowTree(r, 0, sb); }
            else { var go = GameObject.Find(path); if (go != null) ShowTree(go, 0, sb); }
            return sb.ToString();
        }

        static void ShowTree(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.activeInHierarchy) return;
            sb.Append(' ', depth * 2).Append(go.name);
            var text = go.GetComponent<Text>();
            if (text != null) sb.Append("  text=\"").Append((text.text ?? "").Replace("\n", "\\n")).Append('"');
            var image = go.GetComponent<Image>();
            if (image != null) sb.Append("  sprite=").Append(image.sprite != null ? image.sprite.name : "none");
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null) sb.Append(toggle.isOn ? "  [on]" : "  [off]");
            sb.Append('\n');
            foreach (var c in go.transform.children.ToList()) ShowTree(c.gameObject, depth + 1, sb);
        }

        // Active objects depth-first in hierarchy order.
        internal static List<GameObject> Walk()
        {
            var list = new List<GameObject>();
            foreach (var r in roots) if (r.active && !r.destroyed) AddTree(r, list);
            return list;
        }
        static void AddTree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (var c in go.transform.children) if (c.gameObject.active && !c.destroyed) AddTree(c.gameObject, list);
        }

        // Components of type T on active objects, in hierarchy order.
        internal static List<T> ActiveComponents<T>() where T : class
        {
            var list = new List<T>();
            foreach (var go in Walk()) foreach (var c in go.comps) if (c is T t && !c.destroyed) list.Add(t);
            return list;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            endPass = endOfFrame;
            foreach (var co in coroutines.ToList())
            {
                if (co.done) continue;
                if (!co.owner || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (co.Ready(endOfFrame)) co.Step();
            }
            coroutines.RemoveAll(c => c.done);
            endPass = false;
        }

        static void RunDestroys()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var due = destroyQueue.Where(d => d.at <= Time.now).ToList();
                if (due.Count == 0) return;
                destroyQueue.RemoveAll(d => d.at <= Time.now);
                foreach (var (obj, _) in due)
                {
                    if (obj is GameObject go) Life.DestroyNow(go);
                    else if (obj is Component c && Object.Alive(c) && !(c is Transform)) Life.DestroyComponent(c);
                    else if (Object.Alive(obj)) obj.destroyed = true;
                }
            }
        }

        internal static void Safe(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e); }
        }
    }

    // MonoBehaviour messages found by reflection, activation and destruction.
    static class Life
    {
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static MethodInfo Message(Type type, string name)
        {
            if (!messages.TryGetValue(type, out var byName)) messages[type] = byName = new Dictionary<string, MethodInfo>();
            if (byName.TryGetValue(name, out var m)) return m;
            for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(Any).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
            return byName[name] = m;
        }

        internal static void Call(MonoBehaviour mb, string name)
        {
            var m = Message(mb.GetType(), name);
            if (m == null) return;
            Engine.Safe(() =>
            {
                object r = m.Invoke(mb, null);
                if (r is IEnumerator e) mb.StartCoroutine(e);
            });
        }

        // Calls the named method (any access, 0 or 1 parameter) on every MonoBehaviour of an active object.
        internal static void Send(GameObject go, string name, object value)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.comps.ToList())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                MethodInfo m = null;
                for (Type t = c.GetType(); t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    var all = t.GetMethods(Any).Where(x => x.Name == name).ToList();
                    m = all.FirstOrDefault(x => x.GetParameters().Length == (value != null ? 1 : 0)) ?? all.FirstOrDefault(x => x.GetParameters().Length <= 1);
                }
                // A missing method is skipped silently, unlike Unity's SendMessage, whose default
                // RequireReceiver option logs an error when no component answers.
                if (m == null) continue;
                var args = m.GetParameters().Length == 1 ? new[] { value } : null;
                Engine.Safe(() => m.Invoke(c, args));
            }
        }

        internal static void Broadcast(string name)
        {
            var calls = new List<(MonoBehaviour, MethodInfo)>();
            foreach (var go in Engine.Walk())
                foreach (var c in go.comps)
                    if (c is MonoBehaviour mb && mb.enabled && mb.started && !mb.destroyed && Message(mb.GetType(), name) is MethodInfo m)
                        calls.Add((mb, m));
            foreach (var (mb, m) in calls)
                if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
                    Engine.Safe(() => m.Invoke(mb, null));
        }

        internal static void RunStarts()
        {
            for (int guard = 0; guard < 100 && Engine.startQueue.Count > 0; guard++)
            {
                var list = Engine.startQueue.ToList();
                Engine.startQueue.Clear();
                foreach (var mb in list)
                {
                    mb.startQueued = false;
                    if (mb.started || mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
        }

        // Awake (once) and OnEnable for a component on an active object.
        internal static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Enable(mb);
        }

        internal static void Enable(MonoBehaviour mb)
        {
            if (mb.onEnabled || !mb.awoken) return;
            mb.onEnabled = true;
            Call(mb, "OnEnable");
            if (!mb.started && !mb.startQueued) { mb.startQueued = true; Engine.startQueue.Add(mb); }
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.onEnabled) return;
            mb.onEnabled = false;
            Call(mb, "OnDisable");
        }

        static List<GameObject> Tree(GameObject go)
        {
            var list = new List<GameObject> { go };
            for (int i = 0; i < list.Count; i++) foreach (var c in list[i].transform.children) list.Add(c.gameObject);
            return list;
        }

        // Called when an object became active in the hierarchy.
        internal static void Activate(GameObject go)
        {
            foreach (var g in Tree(go))
                foreach (var c in g.comps.ToList())
                    if (g.activeInHierarchy) Awaken(c);
        }

        // Called when an object stopped being active in the hierarchy.
        internal static void Deactivate(GameObject go)
        {
            foreach (var g in Tree(go))
                foreach (var c in g.comps.ToList())
                    if (c is MonoBehaviour mb && !g.activeInHierarchy) Disable(mb);
            foreach (var co in Engine.coroutines) if (!co.owner.gameObject.activeInHierarchy) co.done = true;
        }

        internal static void DestroyNow(GameObject go)
        {
            if (!Object.Alive(go)) return;
            // Unity logs this as an error; here it is a plain log message, and the asset stays.
            if (!go.inScene) { Debug.Log("Destroying assets is not permitted: " + go.name); return; }
            var tree = Tree(go);
            foreach (var g in tree) foreach (var c in g.comps.ToList()) if (c is MonoBehaviour mb) Disable(mb);
            foreach (var g in tree) foreach (var c in g.comps.ToList()) if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
            foreach (var g in tree) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
            var parent = go.transform._parent;
            if (parent != null) parent.children.Remove(go.transform); else Engine.roots.Remove(go);
            foreach (var co in Engine.coroutines) if (co.owner.destroyed) co.done = true;
        }

        internal static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Disable(mb);
                if (mb.awoken) Call(mb, "OnDestroy");
            }
            c.destroyed = true;
            c.gameObject.comps.Remove(c);
            foreach (var co in Engine.coroutines) if (co.owner == c) co.done = true;
        }
    }

    public static class Time
    {
        internal static double now;
        static float _fixed = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get => _fixed; set => _fixed = Math.Max(value, 0.0001f); }
        internal static void Reset() { now = 0; timeScale = 1f; _fixed = 0.02f; deltaTime = 0; }
    }

    /// <summary>
    /// Unity's Stationary (2) and Canceled (4) phases are absent, so a touch is never reported as
    /// held still or cancelled; Ended keeps Unity's value.
    /// </summary>
    public enum TouchPhase { Began, Moved, Ended = 3 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only these three keys exist, with Unity's numeric values, so the host's key command and
        /// GetKeyDown accept no other key.
        /// </summary>
        Escape = 27, J = 106, Delete = 127
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly List<Touch> touchList = new List<Touch>();
        internal static bool mouseDown, mouseHeld, mouseUp;

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static int touchCount => touchList.Count;
        public static Touch GetTouch(int index) => touchList[index];
        public static Touch[] touches => touchList.ToArray();
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Only button 0 can report, and only through the stub's simulated taps and drags.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;

        internal static void Clear() { keysDown.Clear(); touchList.Clear(); mouseDown = mouseUp = false; }
    }

    public enum EventType
    {
        /// <summary>
        /// A subset of Unity's event types with the same numbers; MouseMove, key and scroll events
        /// do not exist here.
        /// </summary>
        MouseDown = 0, MouseUp = 1, MouseDrag = 3, Repaint = 7,
        [Obsolete("Use MouseDown instead")] mouseDown = 0,
    }

    // IMGUI event; current while OnGUI runs.
    public sealed class Event
    {
        public static Event current { get; internal set; }
        public EventType type { get; set; }
        public int clickCount { get; set; }
        public bool isMouse => type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseDrag;
    }

    // Int preferences kept in a JSON file (written on Save and DeleteAll).
    public static class PlayerPrefs
    {
        /// <summary>
        /// Unlike Unity, only int preferences exist (no floats, strings, HasKey or DeleteKey), and
        /// the file is written only on Save or DeleteAll, not when the program ends.
        /// </summary>
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        static string file;

        internal static void Load(string path)
        {
            file = path; values.Clear();
            if (path == null || !File.Exists(path)) return;
            var d = JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(path));
            if (d != null) foreach (var kv in d) values[kv.Key] = kv.Value;
        }

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void DeleteAll() { values.Clear(); Save(); }
        public static void Save()
        {
            if (file == null) return;
            // Keys are written in ordinal key order, so the file's order does not depend on the
            // order keys were set.
            File.WriteAllText(file, JsonSerializer.Serialize(values.OrderBy(kv => kv.Key, StringComparer.Ordinal).ToDictionary(kv => kv.Key, kv => kv.Value),
                new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
