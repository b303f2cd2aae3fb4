// Stand-in for DOTween: tweens that move one value to an end value, advanced by the frame loop with Time.deltaTime.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad
    }

    public class Tween
    {
        readonly UnityEngine.Object target;
        readonly float duration;
        readonly float delay;
        readonly Func<Action<float>> begin;
        Action<float> apply;
        /// <summary>
        /// Starts as Linear when SetEase is never called, whereas DOTween's default ease is
        /// OutQuad.
        /// </summary>
        Ease ease;
        float time;
        bool killed;
        Action onComplete;
        Action onKill;

        // begin runs once the delay is over: it reads the start value and returns the setter for progress 0..1.
        internal Tween(UnityEngine.Object target, float duration, float delay, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.delay = delay;
            this.begin = begin;
            FrameLoop.AddTicker(Tick);
        }

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tween OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        public Tween OnKill(Action action)
        {
            onKill = action;
            return this;
        }

        /// <summary>
        /// Takes no complete flag, unlike DOTween's Kill(bool complete = false), so killing never
        /// jumps to the end value or calls OnComplete.
        /// </summary>
        public void Kill()
        {
            if (!killed)
            {
                killed = true;
                onKill?.Invoke();
            }
        }

        bool Tick()
        {
            if (killed)
            {
                return false;
            }
            if (target == null)
            {
                // Target destroyed: stop quietly, no callbacks on a dead object.
                killed = true;
                return false;
            }
            time += Time.deltaTime;
            if (time < delay)
            {
                return true;
            }
            apply ??= begin();
            var p = duration > 0 ? Math.Min(1f, (time - delay) / duration) : 1f;
            apply(ease == Ease.InQuad ? p * p : ease == Ease.OutQuad ? p * (2 - p) : p);
            if (p < 1)
            {
                return true;
            }
            try
            {
                onComplete?.Invoke();
            }
            finally
            {
                Kill();
            }
            return false;
        }

        internal static Tween Float(UnityEngine.Object target, Func<float> get, Action<float> set, float end, float duration)
        {
            return new Tween(target, duration, 0, () =>
            {
                var from = get();
                return p => set(from + (end - from) * p);
            });
        }

        internal static Tween Vector(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end,
            float duration, float delay)
        {
            return new Tween(target, duration, delay, () =>
            {
                var from = get();
                return p => set(from + (end - from) * p);
            });
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOFade(this Image image, float end, float duration)
        {
            return Tween.Float(image, () => image.color.a, a =>
            {
                var c = image.color;
                c.a = a;
                image.color = c;
            }, end, duration);
        }

        public static Tween DOFade(this CanvasGroup group, float end, float duration)
        {
            return Tween.Float(group, () => group.alpha, a => group.alpha = a, end, duration);
        }

        public static Tween DOFade(this AudioSource source, float end, float duration)
        {
            return Tween.Float(source, () => source.volume, v => source.volume = v, end, duration);
        }

        /// <summary>
        /// There is no snapping argument here, unlike DOTween's DOLocalMoveX.
        /// </summary>
        public static Tween DOLocalMoveX(this Transform transform, float end, float duration)
        {
            return Tween.Float(transform, () => transform.localPosition.x, x =>
            {
                var v = transform.localPosition;
                v.x = x;
                transform.localPosition = v;
            }, end, duration);
        }

        public static Tween DOScale(this Transform transform, Vector3 end, float duration)
        {
            return Tween.Vector(transform, () => transform.localScale, v => transform.localScale = v, end, duration, 0);
        }
    }
}
