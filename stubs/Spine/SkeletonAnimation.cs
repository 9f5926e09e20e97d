// Stand-in for spine-unity (namespace Spine.Unity): the SkeletonAnimation and SkeletonGraphic components. Each owns a
// Spine.AnimationState (`state`) and a Spine.Skeleton (`skeleton`), usable right after the object is created, and
// advances the state in its own Update by Time.deltaTime (scaled game time) x state.TimeScale.
// Nothing is drawn. Inactive or destroyed objects get no Update, hence no callbacks. Prefab fields (all optional):
//   "durations": "attack:0.5,idle:2"         seconds of animation time per animation name (',' or ';' between
//                                             entries); an animation not listed lasts 1 s.
//   "events": "attack:attack@0.5;ren-jijia:ren-jijia@0.5,other@0.8"
//                                             keyed events per animation: ';' between animations, ',' between keys,
//                                             each key "eventName@seconds" of animation time (0..duration). Default none.
//   "_animationName", "loop"                  the animation set on track 0 when the object wakes (the inspector's
//                                             starting animation), as spine-unity's Initialize does.
using System;
using UnityEngine;

namespace Spine.Unity
{
    /// <summary>What SkeletonAnimation and SkeletonGraphic share.</summary>
    public abstract class SkeletonRenderer : MonoBehaviour
    {
        public string durations = "";
        public string events = "";
        [SerializeField] protected string _animationName = "";
        public bool loop;

        [NonSerialized] private Spine.AnimationState _state;
        [NonSerialized] private Spine.Skeleton _skeleton;
        [NonSerialized] private Spine.SkeletonTimings _timings;

        public Spine.AnimationState state { get { Ensure(); return _state; } }
        public Spine.Skeleton skeleton { get { Ensure(); return _skeleton; } }

        // Made on first use; a clone never shares its template's state (or handlers), however its fields were copied.
        private void Ensure()
        {
            if (_state != null && _state.Owner == (object)this) return;
            _state = new Spine.AnimationState { Owner = this };
            _skeleton = new Spine.Skeleton();
            _timings = new Spine.SkeletonTimings();
        }

        void Awake()
        {
            if (!string.IsNullOrEmpty(_animationName)) state.SetAnimation(0, _animationName, loop);
        }

        void Update()
        {
            Ensure();
            _state.Update(Time.deltaTime, _timings.Use(durations, events));
        }
    }

    public class SkeletonAnimation : SkeletonRenderer { }

    /// <summary>The UI (Canvas) variant; the game only shows and hides its object, but it plays the same way.</summary>
    public class SkeletonGraphic : SkeletonRenderer { }
}
