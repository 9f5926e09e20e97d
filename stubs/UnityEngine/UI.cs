// Stand-in for UnityEngine.Events (UnityEvent, UnityAction, persistent listeners), UnityEngine.UI (Graphic, Text,
// Image, Selectable, Button, Toggle, ToggleGroup) and UnityEngine.EventSystems (EventSystem, pointer data, EventTrigger, drag handlers).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // A listener wired in a prefab: a method called by name on a component of the target object.
    sealed class PersistentCall
    {
        public GameObject target;
        public string method;
        public object arg;              // int, float, bool or string from the prefab
        public GameObject argObject;    // the arg read as an object path, when it names one

        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public void Invoke(bool hasDynamic, object dynamic)
        {
            if (!Object.Alive(target)) return;
            foreach (object receiver in target.comps.Where(c => !c.destroyed).Cast<object>().Append(target))
                for (Type t = receiver.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                {
                    var m = t.GetMethods(Any).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg != null || hasDynamic ? 1 : 0))
                            ?? t.GetMethods(Any).FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1);
                    if (m == null) continue;
                    var ps = m.GetParameters();
                    object[] args = ps.Length == 0 ? null : new[] { Arg(ps[0].ParameterType, hasDynamic, dynamic) };
                    m.Invoke(receiver, args);
                    return;
                }
            Debug.Log("Persistent listener: no method " + method + " on " + target.name);
        }

        object Arg(Type p, bool hasDynamic, object dynamic)
        {
            if (arg == null) return hasDynamic ? dynamic : (p.IsValueType ? Activator.CreateInstance(p) : null);
            if (p == typeof(GameObject)) return argObject;
            if (typeof(Component).IsAssignableFrom(p)) return argObject != null ? argObject.GetComponent(p) : null;
            if (p == typeof(string)) return Convert.ToString(arg, System.Globalization.CultureInfo.InvariantCulture);
            return Convert.ChangeType(arg, p, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public abstract class UnityEventBase
    {
        internal readonly List<PersistentCall> persistent = new List<PersistentCall>();
        internal void InvokePersistent(bool hasDynamic, object dynamic)
        {
            foreach (var pc in persistent.ToList()) pc.Invoke(hasDynamic, dynamic);
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke()
        {
            InvokePersistent(false, null);
            foreach (var c in calls.ToList()) c();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0)
        {
            InvokePersistent(true, arg0);
            foreach (var c in calls.ToList()) c(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public Material material;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;

        // Height of the wrapped text: lines of fontSize * 1.2 in the RectTransform's width.
        public float preferredHeight
        {
            get
            {
                // Each character counts as fontSize wide here, unlike Unity, which measures the
                // font. With width 100 and fontSize 14 a line holds 7 characters, so "hello world"
                // (11) takes 2 lines and the height is 2 * 14 * 1.2 = 33.6.
                float width = transform is RectTransform rt && rt.sizeDelta.x > 0 ? rt.sizeDelta.x : float.MaxValue;
                int perLine = Math.Max(1, (int)(width / fontSize));
                int lines = 0;
                foreach (var line in (text ?? "").Split('\n')) lines += Math.Max(1, (line.Length + perLine - 1) / perLine);
                return lines * fontSize * 1.2f;
            }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        /// <summary>
        /// This stub does not clamp the value, unlike Unity, whose fillAmount setter keeps it
        /// between 0 and 1.
        /// </summary>
        public float fillAmount = 1f;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        public ToggleGroup group;

        // Setting a new value fires onValueChanged (not while the object is a prefab asset). In a group, turning one on
        // turns the others off first; the last one on stays on unless the group allows switching off.
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                bool live = gameObject != null && gameObject.inScene;
                var others = live && group != null ? Engine.ActiveComponents<Toggle>().Where(t => t != this && t.group == group && t.m_IsOn).ToList() : new List<Toggle>();
                if (!value && live && group != null && !group.allowSwitchOff && others.Count == 0) return;
                m_IsOn = value;
                if (!live) return;
                if (value) foreach (var t in others) t.isOn = false;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        public bool allowSwitchOff;
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    // No UI geometry exists, so nothing is ever under a pointer; buttons are pressed with Engine.Click.
    public class EventSystem : MonoBehaviour
    {
        static EventSystem _current;
        /// <summary>
        /// Creates an EventSystem when none exists, unlike Unity, where current is null until one
        /// is active.
        /// </summary>
        public static EventSystem current => _current ??= new EventSystem();
        public bool IsPointerOverGameObject(int pointerId) => false;
        /// <summary>
        /// Leaves raycastResults as given, unlike Unity, which clears the list before adding hits.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
    }

    public struct RaycastResult { }

    public enum EventTriggerType { PointerDown = 2, PointerUp = 3 }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }
        public List<Entry> triggers = new List<Entry>();

        internal void Fire(EventTriggerType id, BaseEventData data)
        {
            foreach (var e in triggers.ToList()) if (e.eventID == id) e.callback?.Invoke(data);
        }
    }
}
