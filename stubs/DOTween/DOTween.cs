// Stand-in for DG.Tweening (DOTween): float tweens on UI graphics' alpha and rect transforms'
// anchored position, advanced by EngineHost.RunFrame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>Easing curves (standard formulas).</summary>
    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InBack,
        OutBack,
        InOutBack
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
        private TweenCallback _onComplete;
        private TweenCallback _onUpdate;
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

        public Tweener OnComplete(TweenCallback action)
        {
            _onComplete = action;
            return this;
        }

        public Tweener OnUpdate(TweenCallback action)
        {
            _onUpdate = action;
            return this;
        }

        /// <summary>Moves the tween on by dt; returns true once it is finished (completed, killed or its target gone).</summary>
        internal bool Advance(float dt)
        {
            if (killed) return true;
            if (target is UnityEngine.Object o && o == null) return true;
            _elapsed += dt;
            if (_elapsed < _delay) return false;
            if (!_started)
            {
                _started = true;
                _startValue = _getter();
            }
            float t = _duration <= 0f ? 1f : Mathf.Clamp01((_elapsed - _delay) / _duration);
            _setter(_startValue + (_endValue - _startValue) * Evaluate(_ease, t));
            _onUpdate?.Invoke();
            if (killed) return true;
            if (t < 1f) return false;
            killed = true;
            _onComplete?.Invoke();
            return true;
        }

        private static float Evaluate(Ease ease, float t)
        {
            const float back = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - (-2f * t + 2f) * (-2f * t + 2f) / 2f;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 3) / 2f;
                case Ease.InBack: return (back + 1f) * t * t * t - back * t * t;
                case Ease.OutBack:
                {
                    float u = t - 1f;
                    return 1f + (back + 1f) * u * u * u + back * u * u;
                }
                case Ease.InOutBack:
                {
                    const float c = back * 1.525f;
                    return t < 0.5f
                        ? (2f * t) * (2f * t) * ((c + 1f) * 2f * t - c) / 2f
                        : ((2f * t - 2f) * (2f * t - 2f) * ((c + 1f) * (t * 2f - 2f) + c) + 2f) / 2f;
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
        public static int Kill(object targetOrId)
        {
            int count = 0;
            foreach (Tweener tween in _tweens)
            {
                if (!tween.killed && ReferenceEquals(tween.target, targetOrId))
                {
                    tween.killed = true;
                    count++;
                }
            }
            return count;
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
                bool finished;
                try
                {
                    finished = tween.Advance(dt);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    finished = true;
                    tween.killed = true;
                }
                if (finished) tween.killed = true;
            }
            _tweens.RemoveAll(t => t.killed);
        }

        internal static void Clear()
        {
            foreach (Tweener tween in _tweens) tween.killed = true;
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
        public static int DOKill(this Component target)
        {
            return DOTween.Kill(target);
        }
    }
}
