/*
 * Raises the image's alpha from 0 to 1 over _fadeTime and invokes FadeHalfCall once at the peak.
 * It then lowers alpha back to 0 over a second _fadeTime, invokes FadeCall once and stops
 * updating.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 标志淡入再淡出：一半时调 FadeHalfCall，结束时调 FadeCall（各一次）
/// </summary>
public class FadeInToOut : MonoBehaviour
{
    public Action FadeHalfCall;
    public Action FadeCall;

    public float _fadeTime = 1.5f;     // 淡入、淡出各用的时间（秒）

    private Image _image;
    private float _countTime;
    private bool _halfCalled;
    private bool _endCalled;

    void Start()
    {
        _image = GetComponent<Image>();
        SetAlpha(0);
    }

    void Update()
    {
        if (_endCalled)
        {
            return;
        }

        _countTime += Time.deltaTime;

        if (_countTime < _fadeTime)
        {
            SetAlpha(_countTime / _fadeTime);
            return;
        }

        // A single frame can jump past both phases at once; the half callback still runs before
        // the end callback.
        if (!_halfCalled)
        {
            _halfCalled = true;
            if (FadeHalfCall != null)
            {
                FadeHalfCall();
            }
        }

        if (_countTime < _fadeTime * 2)
        {
            // With _fadeTime 1.5, at 2.25 s alpha is 2 - 1.5 = 0.5.
            SetAlpha(2 - _countTime / _fadeTime);
            return;
        }

        SetAlpha(0);
        _endCalled = true;
        if (FadeCall != null)
        {
            FadeCall();
        }
    }

    private void SetAlpha(float alpha)
    {
        if (_image == null)
        {
            return;
        }
        Color c = _image.color;
        _image.color = new Color(c.r, c.g, c.b, alpha);
    }
}
