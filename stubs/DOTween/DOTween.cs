// Stand-in for DOTween (DG.Tweening), not DOTween itself: the calls the scripts make, tweening
// for real on the stand-in engine's frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace DG.Tweening.Core
{
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad, InExpo, OutExpo, InOutQuad, OutQuint, OutElastic }

    public class Tween
    {
        readonly object target;
        readonly Action<float> apply;
        readonly double duration;
        double elapsed;
        int loops = 1, loopsDone;
        bool unscaled, killed;
        Ease ease = Ease.OutQuad;
        TweenCallback onComplete, onKill;

        internal Tween(object target, float duration, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.apply = apply;
            DOTween.tweens.Add(this);
        }

        internal object Target => target;

        public Tween SetEase(Ease ease) { this.ease = ease; return this; }
        public Tween SetUpdate(bool isIndependentUpdate) { unscaled = isIndependentUpdate; return this; }
        public Tween SetLoops(int loops) { this.loops = loops; return this; }
        public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }
        public Tween OnKill(TweenCallback action) { onKill = action; return this; }

        public bool IsPlaying() => !killed;

        public void Restart()
        {
            if (killed) return;
            elapsed = 0;
            loopsDone = 0;
            apply(Evaluate(0f));
        }

        public void Complete() => Kill(true);

        public void Kill(bool complete = false)
        {
            if (killed) return;
            killed = true;
            DOTween.tweens.Remove(this);
            if (complete)
            {
                apply(Evaluate(1f));
                onComplete?.Invoke();
            }
            onKill?.Invoke();
        }

        internal void Update()
        {
            if (killed) return;
            if (target is Object o && o == null) { killed = true; DOTween.tweens.Remove(this); return; }
            elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            while (elapsed + 1e-6 >= duration)
            {
                if (loops >= 0 && ++loopsDone >= loops) { Kill(true); return; }
                elapsed = duration > 0 ? elapsed - duration : 0;
                if (duration <= 0) break;
            }
            apply(Evaluate((float)(elapsed / duration)));
        }

        float Evaluate(float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * t - 10);
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - (float)Math.Pow(-2 * t + 2, 2) / 2;
                case Ease.OutQuint: return 1 - (float)Math.Pow(1 - t, 5);
                case Ease.OutElastic:
                    return t <= 0f ? 0f : t >= 1f ? 1f : (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        public static Tween To(DOSetter<float> setter, float startValue, float endValue, float duration) =>
            new Tween(null, duration, x => setter(startValue + (endValue - startValue) * x));

        internal static void Update()
        {
            foreach (Tween tween in tweens.ToList()) tween.Update();
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOScale(this Transform target, float endValue, float duration) => target.DOScale(Vector3.one * endValue, duration);

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.localScale;
            return new Tween(target, duration, x => target.localScale = start + (endValue - start) * x);
        }

        /// <summary>
        /// vibrato and randomness are ignored in this stub, where each frame takes a fresh random
        /// offset, while in DOTween vibrato sets how many shakes occur and randomness how far their
        /// directions vary.
        /// </summary>
        public static Tween DOShakeScale(this Transform target, float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            Vector3 start = target.localScale;
            return new Tween(target, duration, x => target.localScale = start + Shake(x, strength, fadeOut, true)).SetEase(Ease.Linear);
        }

        /// <summary>
        /// vibrato, randomness and snapping are ignored here, while DOTween uses them to set the
        /// shake count, the spread of directions and rounding to whole units.
        /// </summary>
        public static Tween DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            Vector3 start = target.localPosition;
            return new Tween(target, duration, x => target.localPosition = start + Shake(x, strength, fadeOut, false)).SetEase(Ease.Linear);
        }

        // A random offset that is zero at the end.
        static Vector3 Shake(float t, float strength, bool fadeOut, bool depth) => t >= 1f ? Vector3.zero
            : new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), depth ? Random.Range(-1f, 1f) : 0f) * strength * (fadeOut ? 1f - t : 1f);

        /// <summary>
        /// elasticity is ignored here, and the scale swings by a sine with vibrato half-periods
        /// that shrinks linearly to zero. DOTween instead uses elasticity to set how far the scale
        /// swings back past its start.
        /// </summary>
        public static Tween DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            Vector3 start = target.localScale;
            return new Tween(target, duration, x => target.localScale = start + punch * (Mathf.Sin(x * Mathf.PI * vibrato) * (1f - x))).SetEase(Ease.Linear);
        }

        public static Tween DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            float start = target.localPosition.x;
            return new Tween(target, duration, x =>
            {
                Vector3 p = target.localPosition;
                p.x = start + (endValue - start) * x;
                target.localPosition = p;
            });
        }

        public static Tween DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            Vector2 start = target.sizeDelta;
            return new Tween(target, duration, x => target.sizeDelta = start + (endValue - start) * x);
        }

        public static Tween DOFade(this Image target, float endValue, float duration)
        {
            float start = target.color.a;
            return new Tween(target, duration, x =>
            {
                Color c = target.color;
                c.a = start + (endValue - start) * x;
                target.color = c;
            });
        }

        public static Tween DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float start = target.alpha;
            return new Tween(target, duration, x => target.alpha = start + (endValue - start) * x);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            List<Tween> of = DOTween.tweens.Where(t => t.Target == (object)target).ToList();
            of.ForEach(t => t.Kill(complete));
            return of.Count;
        }

        public static int DOComplete(this Component target, bool withCallbacks = false) => target.DOKill(true);
    }
}
