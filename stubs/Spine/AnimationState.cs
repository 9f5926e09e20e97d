// Stand-in for the Spine runtime (namespace Spine): AnimationState with tracks of TrackEntry, the Complete and Event
// callbacks, Spine.Event/EventData and Skeleton. No bones or pixels: an entry is only a clock. Every animation lasts
// 1 s of animation time unless its SkeletonAnimation/SkeletonGraphic gives a duration ("durations" field), and fires the
// named events that component lists for it ("events" field); see SkeletonAnimation.cs for the two formats.
// Deliberately absent: Spine.Animation (TuLang.cs means UnityEngine.Animation next to `using Spine;`).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Spine
{
    public class EventData
    {
        public string Name { get; }
        public EventData(string name) { Name = name; }
    }

    /// <summary>A keyed event met during playback; handlers read e.Data.Name.</summary>
    public class Event
    {
        public EventData Data { get; }
        public Event(EventData data) { Data = data; }
    }

    /// <summary>One animation playing on one track.</summary>
    public class TrackEntry
    {
        public int TrackIndex { get; internal set; }
        /// <summary>Name given to SetAnimation (the real runtime has Animation.Name; Spine.Animation is left out).</summary>
        public string AnimationName { get; internal set; }
        public bool Loop { get; set; }

        internal float LoopTime;    // time within the current loop
        internal bool Completed;    // a non-looping entry fired its Complete
    }

    /// <summary>The skeleton of a SkeletonAnimation: skins and the setup pose only change pixels, so the calls do nothing.</summary>
    public class Skeleton
    {
        public void SetSkin(string skinName) { }
        public void SetSlotsToSetupPose() { }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Spine.Event e);

        /// <summary>Raised when an entry reaches its end: once for a non-looping entry, at each loop end for a looping one.
        /// Not raised for entries removed by ClearTracks or replaced by SetAnimation.</summary>
        public event TrackEntryDelegate Complete;
        /// <summary>Raised when playback passes a keyed event of the playing animation.</summary>
        public event TrackEntryEventDelegate Event;

        /// <summary>Multiplies every entry's speed; 0 freezes playback.</summary>
        public float TimeScale { get; set; } = 1f;

        private readonly SortedDictionary<int, TrackEntry> _tracks = new SortedDictionary<int, TrackEntry>();
        internal object Owner;    // the component that made this state (its clones make their own)

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry { TrackIndex = trackIndex, AnimationName = animationName, Loop = loop };
            _tracks[trackIndex] = entry;
            return entry;
        }

        public void ClearTracks() { _tracks.Clear(); }

        private bool IsCurrent(TrackEntry e)
        {
            TrackEntry cur;
            return _tracks.TryGetValue(e.TrackIndex, out cur) && cur == e;
        }

        /// <summary>Advances every track by delta seconds of game time, raising Event and Complete on the way.
        /// Handlers may change tracks or subscriptions; a replaced or cleared entry stops at once.</summary>
        internal void Update(float delta, SkeletonTimings timings)
        {
            if (_tracks.Count == 0) return;
            foreach (TrackEntry entry in new List<TrackEntry>(_tracks.Values))
            {
                if (!IsCurrent(entry)) continue;
                float dt = delta * TimeScale;
                if (dt <= 0f) continue;
                if (!entry.Completed) Advance(entry, dt, timings);   // a finished one-shot holds its last pose
            }
        }

        private void Advance(TrackEntry entry, float dt, SkeletonTimings timings)
        {
            float duration = Math.Max(timings.Duration(entry.AnimationName), 1e-4f);
            List<KeyValuePair<float, string>> keys = timings.Events(entry.AnimationName);
            float from = entry.LoopTime, to = from + dt;
            for (int guard = 0; guard < 10000; guard++)
            {
                if (to < duration)
                {
                    entry.LoopTime = to;                       // still inside this loop: keys in [from, to)
                    FireKeys(entry, keys, from, to, false);
                    return;
                }
                entry.LoopTime = entry.Loop ? to - duration : duration;
                if (!FireKeys(entry, keys, from, duration, true)) return;   // the loop ends: keys in [from, end]
                if (!entry.Loop) entry.Completed = true;
                Complete?.Invoke(entry);
                if (!entry.Loop || !IsCurrent(entry)) return;
                from = 0f;                                     // next loop
                to -= duration;
            }
        }

        // Raises the keys with time in [from, to) (or [from, to] when closed). Returns false once the entry is gone.
        private bool FireKeys(TrackEntry entry, List<KeyValuePair<float, string>> keys, float from, float to, bool closed)
        {
            if (keys == null) return true;
            foreach (KeyValuePair<float, string> k in keys)
            {
                float t = k.Key;
                if (t < from || t > to || (!closed && t == to)) continue;
                Event?.Invoke(entry, new Spine.Event(new EventData(k.Value)));
                if (!IsCurrent(entry)) return false;
            }
            return true;
        }
    }

    /// <summary>Durations and event keys per animation, parsed from a component's "durations"/"events" strings.</summary>
    internal class SkeletonTimings
    {
        private string _durSrc, _evSrc;
        private readonly Dictionary<string, float> _durations = new Dictionary<string, float>();
        private readonly Dictionary<string, List<KeyValuePair<float, string>>> _events =
            new Dictionary<string, List<KeyValuePair<float, string>>>();

        /// <summary>Re-parses when the strings changed. durations: "attack:0.5,idle:2" (',' or ';' between entries);
        /// events: "attack:attack@0.5;ren-jijia:ren-jijia@0.5,other@0.8" (';' between animations, ',' between keys).</summary>
        internal SkeletonTimings Use(string durations, string events)
        {
            if (!string.Equals(durations, _durSrc))
            {
                _durSrc = durations;
                _durations.Clear();
                foreach (string part in (durations ?? "").Split(',', ';'))
                {
                    int c = part.LastIndexOf(':');
                    if (c <= 0) continue;
                    _durations[part.Substring(0, c).Trim()] = ParseFloat(part.Substring(c + 1), 1f);
                }
            }
            if (!string.Equals(events, _evSrc))
            {
                _evSrc = events;
                _events.Clear();
                foreach (string anim in (events ?? "").Split(';'))
                {
                    int c = anim.IndexOf(':');
                    if (c <= 0) continue;
                    string name = anim.Substring(0, c).Trim();
                    List<KeyValuePair<float, string>> list;
                    if (!_events.TryGetValue(name, out list)) _events[name] = list = new List<KeyValuePair<float, string>>();
                    foreach (string key in anim.Substring(c + 1).Split(','))
                    {
                        int at = key.LastIndexOf('@');
                        if (at <= 0) continue;
                        list.Add(new KeyValuePair<float, string>(ParseFloat(key.Substring(at + 1), 0f), key.Substring(0, at).Trim()));
                    }
                    _events[name] = list.OrderBy(k => k.Key).ToList();   // stable: same time keeps listed order
                }
            }
            return this;
        }

        internal float Duration(string animation)
        {
            float d;
            return animation != null && _durations.TryGetValue(animation, out d) ? d : 1f;
        }

        internal List<KeyValuePair<float, string>> Events(string animation)
        {
            List<KeyValuePair<float, string>> l;
            return animation != null && _events.TryGetValue(animation, out l) ? l : null;
        }

        private static float ParseFloat(string s, float fallback)
        {
            float v;
            return float.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : fallback;
        }
    }
}
