using System;
using UnityEngine;

namespace ObreFen
{
    /// <summary>
    /// 弹出动画：物体从小放大、略过头再回到原大小，结束后调 ActionCall 并移除自己
    /// </summary>
    public class ScaleIn : MonoBehaviour
    {
        public Action ActionCall;

        private const float TIME = 0.25f;
        private Vector3 _scale;
        private float _countTime;

        void Start()
        {
            _scale = transform.localScale;
            transform.localScale = _scale * 0.5f;
        }

        void Update()
        {
            _countTime += Time.deltaTime;
            float t = Mathf.Clamp01(_countTime / TIME);
            // 0.5 → 1.1 → 1
            float k = t < 0.7f ? Mathf.Lerp(0.5f, 1.1f, t / 0.7f) : Mathf.Lerp(1.1f, 1f, (t - 0.7f) / 0.3f);
            transform.localScale = _scale * k;

            if (t >= 1)
            {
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
