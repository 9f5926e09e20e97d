/*
 * Start records the object's current scale and multiplies it by From. Update then scales it by a
 * factor that moves linearly to Peak by the PeakAt share of Duration, and linearly to To after
 * that. At the end the recorded scale is restored, ActionCall runs, and only this component is
 * destroyed.
 */
using System;
using UnityEngine;

namespace ObreFen
{
    /// <summary>
    /// 缩放动画（ScaleIn / ScaleOut 共用）：大小从 from 到 peak（在 peakAt 处）再到 to，
    /// 结束后还原大小、调 ActionCall 并移除自己
    /// </summary>
    public abstract class ScaleAnim : MonoBehaviour
    {
        public Action ActionCall;

        private Vector3 _scale;
        private float _countTime;

        protected abstract float Duration { get; }
        protected abstract float From { get; }
        protected abstract float Peak { get; }
        protected abstract float PeakAt { get; }
        protected abstract float To { get; }

        void Start()
        {
            _scale = transform.localScale;
            transform.localScale = _scale * From;
        }

        void Update()
        {
            _countTime += Time.deltaTime;
            float t = Mathf.Clamp01(_countTime / Duration);
            // For ScaleIn, t 0.35 gives Lerp(0.5, 1.1, 0.5) = 0.8.
            float k = t < PeakAt ? Mathf.Lerp(From, Peak, t / PeakAt) : Mathf.Lerp(Peak, To, (t - PeakAt) / (1 - PeakAt));
            transform.localScale = _scale * k;

            if (t >= 1)
            {
                // 还原大小，下次打开时照常显示
                transform.localScale = _scale;
                if (ActionCall != null)
                {
                    ActionCall();
                }
                Destroy(this);
            }
        }
    }
}
