// Stand-in for iTween (global class iTween): MoveTo, MoveBy, ScaleTo, RotateBy, FadeTo, MoveUpdate and Hash. A tween
// call adds (or reuses) one iTween component on the target object, which plays all of that object's tweens at once
// in its Update over delay + time seconds of scaled game time (Time.deltaTime), so nothing runs while the object is
// inactive and nothing is left once it is destroyed. At the end each tween sends its "oncomplete" message once, by
// SendMessage, to "oncompletetarget" (default: the target object) if that object still exists. Looping tweens never
// complete. Keys are matched case-insensitively; numbers may be int, float or double; "easetype"/"looptype" may be
// strings or the enums. Easing: linear, or easeOutExpo when asked; other names play linear. FadeTo changes nothing
// visible (as classic iTween on UI objects); only its timing and oncomplete matter. RotateBy's amount is in turns
// (x 360 degrees), as iTween documents.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutExpo }
    public enum LoopType { none, loop }

    private enum Kind { MoveTo, MoveBy, ScaleTo, RotateBy, FadeTo }

    private sealed class Tween
    {
        public Kind kind;
        public Vector3 amount;            // MoveBy/RotateBy: the change; MoveTo/ScaleTo: the target
        public bool hasX = true, hasY = true, hasZ = true;   // axes given (MoveTo/ScaleTo by "x"/"y"/"z")
        public Vector3 from;              // MoveTo/ScaleTo: the value when the tween starts moving
        public float delay, time;
        public EaseType ease;
        public bool loop;
        public string onComplete;
        public GameObject onCompleteTarget;
        public float elapsed;             // game time since the call
        public float applied;             // eased progress already applied (relative tweens)
        public bool started;
    }

    private readonly List<Tween> _tweens = new List<Tween>();

    // ---- public API -------------------------------------------------------------------------------------------

    /// <summary>Builds the argument table from name, value pairs.</summary>
    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        if (args == null) return h;
        if (args.Length % 2 != 0) Debug.Log("iTween.Hash: odd number of arguments, the last one is ignored");
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Add(target, Kind.MoveTo, args, "position"); }
    public static void MoveBy(GameObject target, Hashtable args) { Add(target, Kind.MoveBy, args, "amount"); }
    public static void ScaleTo(GameObject target, Hashtable args) { Add(target, Kind.ScaleTo, args, "scale"); }
    public static void RotateBy(GameObject target, Hashtable args) { Add(target, Kind.RotateBy, args, "amount"); }
    public static void FadeTo(GameObject target, Hashtable args) { Add(target, Kind.FadeTo, args, null); }

    /// <summary>Called every frame: moves the object one step toward position, closing the gap exponentially with a
    /// time constant of 5 % of time, so that it arrives well within time; all the way when time &lt;= 0.</summary>
    public static void MoveUpdate(GameObject target, Vector3 position, float time)
    {
        if (target == null) return;
        Transform t = target.transform;
        float k = time <= 0f ? 1f : 1f - (float)Math.Exp(-Time.deltaTime / (time * 0.05f));
        t.position = t.position + (position - t.position) * k;
    }

    // ---- setup --------------------------------------------------------------------------------------------------

    private static void Add(GameObject target, Kind kind, Hashtable args, string vectorKey)
    {
        if (target == null) return;
        var tw = new Tween { kind = kind, time = 1f, ease = EaseType.linear, onCompleteTarget = target };
        object v;
        if (vectorKey != null && TryGet(args, vectorKey, out v) && v is Vector3) tw.amount = (Vector3)v;
        else if (kind != Kind.FadeTo)
        {
            Vector3 a = kind == Kind.ScaleTo ? target.transform.localScale : Vector3.zero;
            tw.hasX = TryFloat(args, "x", ref a.x);
            tw.hasY = TryFloat(args, "y", ref a.y);
            tw.hasZ = TryFloat(args, "z", ref a.z);
            tw.amount = a;
        }
        if (kind == Kind.RotateBy) tw.amount = tw.amount * 360f;
        TryFloat(args, "time", ref tw.time);
        TryFloat(args, "delay", ref tw.delay);
        if (TryGet(args, "easetype", out v)) tw.ease = ParseEnum(v, EaseType.linear);
        if (TryGet(args, "looptype", out v)) tw.loop = ParseEnum(v, LoopType.none) == LoopType.loop;
        if (TryGet(args, "oncomplete", out v) && v != null) tw.onComplete = v.ToString();
        if (TryGet(args, "oncompletetarget", out v) && v is GameObject) tw.onCompleteTarget = (GameObject)v;

        iTween runner = target.GetComponent<iTween>();
        if (runner == null) runner = target.AddComponent<iTween>();
        runner._tweens.Add(tw);
    }

    private static bool TryGet(Hashtable args, string key, out object value)
    {
        value = null;
        if (args == null) return false;
        foreach (DictionaryEntry e in args)
        {
            if (e.Key is string k && string.Equals(k, key, StringComparison.OrdinalIgnoreCase)) { value = e.Value; return true; }
        }
        return false;
    }

    private static bool TryFloat(Hashtable args, string key, ref float value)
    {
        object v;
        if (!TryGet(args, key, out v) || v == null) return false;
        if (v is IConvertible && !(v is string) && !(v is bool)) { value = Convert.ToSingle(v); return true; }
        float f;
        if (v is string s && float.TryParse(s, System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out f)) { value = f; return true; }
        return false;
    }

    private static T ParseEnum<T>(object v, T fallback) where T : struct
    {
        if (v is T) return (T)v;
        T r;
        return v != null && Enum.TryParse(v.ToString(), true, out r) ? r : fallback;
    }

    // ---- playback -----------------------------------------------------------------------------------------------

    void Update()
    {
        if (_tweens.Count == 0) return;
        float dt = Time.deltaTime;
        foreach (Tween tw in _tweens.ToArray())
        {
            if (!_tweens.Contains(tw)) continue;
            tw.elapsed += dt;
            if (tw.elapsed < tw.delay) continue;
            if (!tw.started) Begin(tw);
            float run = tw.elapsed - tw.delay;
            if (tw.loop)
            {
                if (tw.time <= 0f) continue;
                while (run >= tw.time)     // a loop ended: finish it and start the next one from here
                {
                    Apply(tw, 1f);
                    tw.elapsed -= tw.time;
                    run -= tw.time;
                    tw.applied = 0f;       // relative tweens go on from here; MoveTo/ScaleTo restart from their start
                }
                Apply(tw, Ease(tw.ease, run / tw.time));
                continue;
            }
            if (tw.time > 0f && run < tw.time) { Apply(tw, Ease(tw.ease, run / tw.time)); continue; }
            Apply(tw, 1f);
            _tweens.Remove(tw);
            GameObject to = tw.onCompleteTarget;
            if (!string.IsNullOrEmpty(tw.onComplete) && to != null) to.SendMessage(tw.onComplete);
        }
    }

    private void Begin(Tween tw)
    {
        tw.started = true;
        if (tw.kind == Kind.MoveTo) tw.from = transform.position;
        else if (tw.kind == Kind.ScaleTo) tw.from = transform.localScale;
    }

    private void Apply(Tween tw, float p)
    {
        switch (tw.kind)
        {
            case Kind.MoveBy:
                transform.position = transform.position + tw.amount * (p - tw.applied);
                break;
            case Kind.RotateBy:
                transform.Rotate(tw.amount * (p - tw.applied));
                break;
            case Kind.MoveTo:
                transform.position = Mix(transform.position, tw, p);
                break;
            case Kind.ScaleTo:
                transform.localScale = Mix(transform.localScale, tw, p);
                break;
        }
        tw.applied = p;
    }

    // from -> amount on the axes the tween names; the other axes keep their current value.
    private static Vector3 Mix(Vector3 current, Tween tw, float p)
    {
        return new Vector3(tw.hasX ? tw.from.x + (tw.amount.x - tw.from.x) * p : current.x,
                           tw.hasY ? tw.from.y + (tw.amount.y - tw.from.y) * p : current.y,
                           tw.hasZ ? tw.from.z + (tw.amount.z - tw.from.z) * p : current.z);
    }

    private static float Ease(EaseType e, float p)
    {
        if (p >= 1f) return 1f;
        if (e == EaseType.easeOutExpo) return 1f - (float)Math.Pow(2, -10 * p);
        return p;
    }
}
