using System;
using UnityEngine;

namespace ObreFen
{
    /// <summary>
    /// 收起动画：物体略放大后缩到 0，结束后调 ActionCall（通常关闭界面）、还原大小并移除自己
    /// </summary>
    public class ScaleOut : MonoBehaviour
    {
        public Action ActionCall;

        private const float TIME = 0.2f;
        private Vector3 _scale;
        private float _countTime;

        void Start()
        {
            _scale = transform.localScale;
        }

        void Update()
        {
            _countTime += Time.deltaTime;
            float t = Mathf.Clamp01(_countTime / TIME);
            // 1 → 1.1 → 0
            float k = t < 0.3f ? Mathf.Lerp(1f, 1.1f, t / 0.3f) : Mathf.Lerp(1.1f, 0f, (t - 0.3f) / 0.7f);
            transform.localScale = _scale * k;

            if (t >= 1)
            {
                if (ActionCall != null)
                {
                    ActionCall();
                }
                // 还原大小，下次打开时照常显示
                transform.localScale = _scale;
                Destroy(this);
            }
        }
    }
}
