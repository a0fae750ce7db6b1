// Stand-in for DG.Tweening (DOTween): float tweens on UI graphics' alpha and rect transforms'
// anchored position, advanced by EngineHost.RunFrame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>Easing curves the game names (standard formulas).</summary>
    public enum Ease
    {
        OutQuad,
        InOutQuad,
        OutBack
    }

    /// <summary>
    /// A tween from the target's value when it starts (after its delay) to an end value. It
    /// advances with the frames and never completes inside the call that creates it; a killed
    /// tween neither updates nor completes; a tween whose target is destroyed is dropped.
    /// </summary>
    public class Tweener
    {
        private readonly Func<float> _getter;
        private readonly Action<float> _setter;
        private readonly float _endValue;
        private readonly float _duration;
        private float _delay;
        private Ease _ease = Ease.OutQuad;
        private Action _onComplete;
        private Action _onUpdate;
        private float _elapsed;
        private bool _started;
        private float _startValue;

        internal readonly object target;
        internal bool killed;

        internal Tweener(object target, Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            this.target = target;
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
            _duration = duration;
        }

        public Tweener SetEase(Ease ease)
        {
            _ease = ease;
            return this;
        }

        public Tweener SetDelay(float delay)
        {
            _delay = delay;
            return this;
        }

        public Tweener OnComplete(Action action)
        {
            _onComplete = action;
            return this;
        }

        public Tweener OnUpdate(Action action)
        {
            _onUpdate = action;
            return this;
        }

        /// <summary>Moves the tween on by dt; marks it killed once it is finished (completed, killed or its target gone).</summary>
        internal void Advance(float dt)
        {
            if (target is UnityEngine.Object o && o == null) killed = true;
            if (killed) return;
            _elapsed += dt;
            if (_elapsed < _delay) return;
            if (!_started)
            {
                _started = true;
                _startValue = _getter();
            }
            float t = _duration <= 0f ? 1f : Mathf.Clamp01((_elapsed - _delay) / _duration);
            _setter(_startValue + (_endValue - _startValue) * Evaluate(_ease, t));
            _onUpdate?.Invoke();
            if (killed || t < 1f) return;
            killed = true;
            _onComplete?.Invoke();
        }

        private static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - (-2f * t + 2f) * (-2f * t + 2f) / 2f;
                case Ease.OutBack:
                {
                    const float back = 1.70158f;
                    float u = t - 1f;
                    return 1f + (back + 1f) * u * u * u + back * u * u;
                }
                default: return 1f - (1f - t) * (1f - t);
            }
        }
    }

    /// <summary>The running tweens.</summary>
    public static class DOTween
    {
        private static readonly List<Tweener> _tweens = new List<Tweener>();

        /// <summary>Kills every tween of the target (no update or completion after this).</summary>
        public static void Kill(object targetOrId)
        {
            foreach (Tweener tween in _tweens)
            {
                if (ReferenceEquals(tween.target, targetOrId)) tween.killed = true;
            }
        }

        internal static Tweener Add(Tweener tween)
        {
            _tweens.Add(tween);
            return tween;
        }

        internal static void Advance(float dt)
        {
            foreach (Tweener tween in _tweens.ToArray())
            {
                try
                {
                    tween.Advance(dt);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    tween.killed = true;
                }
            }
            _tweens.RemoveAll(t => t.killed);
        }

        internal static void Clear()
        {
            _tweens.Clear();
        }
    }

    /// <summary>The tween shortcuts the game calls.</summary>
    public static class ShortcutExtensions
    {
        /// <summary>Tweens the graphic's colour alpha.</summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration));
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, () => target.anchoredPosition.x,
                x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration));
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, () => target.anchoredPosition.y,
                y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration));
        }

        /// <summary>Kills every tween of this component.</summary>
        public static void DOKill(this Component target)
        {
            DOTween.Kill(target);
        }
    }
}
