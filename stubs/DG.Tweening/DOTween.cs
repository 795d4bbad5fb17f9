// Stand-in for DOTween (DG.Tweening): linear tweens run by the frame loop, on scaled or unscaled time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void DOSetter<T>(T value);

    public class Tween
    {
        internal float duration, delay, elapsed;
        internal bool unscaled, started, done;
        internal Object target;
        internal Func<Action<float>> setup;
        internal Action<float> apply;
        internal TweenCallback onComplete;

        internal void Update(float dt)
        {
            if (delay > 0) { delay -= dt; if (delay > 0) return; dt = -delay; }
            if (!started) { started = true; apply = setup(); }
            elapsed += dt;
            // Progress is applied linearly here, unlike DOTween, whose default ease is OutQuad.
            apply(duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration));
            if (elapsed >= duration) Finish();
        }

        void Finish()
        {
            done = true;
            onComplete?.Invoke();
        }

        public void Complete()
        {
            if (done) return;
            if (!started) { started = true; apply = setup(); }
            apply(1);
            Finish();
        }

        public void Kill(bool complete = false)
        {
            if (complete) Complete();
            done = true;
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        static List<Tween> tweens = new List<Tween>();

        internal static Tweener Add(Object target, float duration, Func<Action<float>> setup)
        {
            var t = new Tweener { target = target, duration = duration, setup = setup };
            tweens.Add(t);
            return t;
        }

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) =>
            Add(null, duration, () => p => setter(startValue + (endValue - startValue) * p));

        internal static void Step()
        {
            foreach (var t in tweens.ToArray())
            {
                // Safe mode: an error in a tween's step is logged and kills that tween.
                try { if (!t.done && (t.target is null || t.target)) t.Update(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime); }
                catch (Exception e) { EngineLoop.LogException(e, "DOTween"); t.done = true; }
                if (t.done || (t.target is not null && !t.target)) tweens.Remove(t);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        // A vector of the target, from its value when the tween starts to endValue.
        static Tweener Vector(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 endValue) =>
            DOTween.Add(target, duration, () =>
            {
                var from = get();
                return p => set(Vector3.Lerp(from, endValue, p));
            });

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Vector(target, duration, () => target.localScale, v => target.localScale = v, endValue);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            DOTween.Add(target, duration, () =>
            {
                var from = target.position.y;
                return p => target.position = new Vector3(target.position.x, Mathf.Lerp(from, endValue, p), target.position.z);
            });

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            Vector(target, duration, () => target.localPosition, v => target.localPosition = v, endValue);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Add(target, duration, () =>
            {
                var from = target.localRotation;
                return p => target.localRotation = Quaternion.Slerp(from, Quaternion.Euler(endValue), p);
            });

        /// <summary>
        /// The vibrato and randomness arguments are ignored in this stub. Each step applies a fresh
        /// random tilt of up to strength on x and y. In DOTween, vibrato sets the shake frequency
        /// and randomness sets the spread of its direction.
        /// </summary>
        public static Tweener DOShakeRotation(this Camera target, float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            var t = target.transform;
            return DOTween.Add(target, duration, () =>
            {
                var from = t.localRotation;
                return p =>
                {
                    float s = p >= 1 ? 0 : strength * (fadeOut ? 1 - p : 1);
                    t.localRotation = from * Quaternion.Euler(UnityEngine.Random.Range(-s, s), UnityEngine.Random.Range(-s, s), 0);
                };
            });
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            DOTween.Add(target, duration, () =>
            {
                var from = target.color.a;
                return p => target.color = new Color(target.color.r, target.color.g, target.color.b, Mathf.Lerp(from, endValue, p));
            });
    }
}
