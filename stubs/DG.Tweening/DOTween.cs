// Stand-in for DOTween, DG.Tweening (package not available here). A tween waits its delay and duration on
// the engine clock (the frame loop checks it after LateUpdate), then sets its end value and calls
// OnStepComplete, and OnComplete after the last loop; there are no in-between values. Loops of -1 go on
// until killed; a Yoyo loop goes back to the start value on every second step. Callbacks are attached
// after the tween is made, so a tween never completes when it is made. A tween whose target is destroyed
// is dropped. Ease and AutoKill are accepted and change nothing.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InCirc, InCubic, InQuart, OutQuad, OutBack, OutBounce }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast, LocalAxisAdd }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal Action<bool> set;
        internal double startTime;
        internal float duration, delay;
        internal int loops = 1, steps;
        internal LoopType loopType;
        internal object id;
        internal bool killed;
        internal TweenCallback onComplete, onStepComplete;
    }

    public sealed class Tweener : Tween
    {
        internal Tweener() { }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        public static int Kill(object targetOrId, bool complete = false)
        {
            return KillWhere(t => Equals(t.id, targetOrId) || ReferenceEquals(t.target, targetOrId), complete);
        }

        public static int KillAll(bool complete = false) { return KillWhere(t => true, complete); }

        static int KillWhere(Predicate<Tween> match, bool complete)
        {
            int count = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed || !match(t)) continue;
                t.killed = true;
                count++;
                if (complete)
                {
                    t.set(true);
                    Call(t.onComplete);
                }
            }
            tweens.RemoveAll(t => t.killed);
            return count;
        }

        // Called by UnityEngine.Engine.Step once a frame.
        internal static void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed) continue;
                if (t.target == null) { t.killed = true; continue; }
                double elapsed = Engine.clock - t.startTime - t.delay + 1e-6;
                while (!t.killed && (t.loops < 0 || t.steps < t.loops) && elapsed >= (t.steps + 1) * (double)t.duration)
                {
                    t.steps++;
                    t.set(t.loopType != LoopType.Yoyo || t.steps % 2 == 1);
                    Call(t.onStepComplete);
                    if (t.loops >= 0 && t.steps >= t.loops)
                    {
                        t.killed = true;
                        Call(t.onComplete);
                    }
                    if (t.duration <= 0) break;
                }
            }
            tweens.RemoveAll(t => t.killed);
        }

        static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // set(true) puts the end value, set(false) the start value.
        internal static Tweener To(UnityEngine.Object target, float duration, Action<bool> set)
        {
            var t = new Tweener { target = target, duration = duration, set = set, startTime = Engine.clock };
            tweens.Add(t);
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// The snapping argument is ignored here; DOTween rounds the moved values to whole numbers
        /// when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            // The start value is read when the tween is made; DOTween reads it when the tween
            // starts playing, after any delay.
            Vector3 start = target.position;
            return DOTween.To(target, duration, end => target.position = end ? endValue : start);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float start = target.position.y;
            return DOTween.To(target, duration, end =>
            {
                Vector3 p = target.position;
                p.y = end ? endValue : start;
                target.position = p;
            });
        }

        // A punch or shake ends where it started.
        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            // The punch, vibrato and elasticity arguments are ignored: DOTween rotates the
            // transform back and forth during the tween, while here the rotation just stays at its
            // start.
            Quaternion start = target.rotation;
            return DOTween.To(target, duration, end => target.rotation = start);
        }

        /// <summary>
        /// As with DOPunchRotation, the scale does not move during the tween here, where DOTween
        /// bounces it by the punch vector.
        /// </summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            Vector3 start = target.localScale;
            return DOTween.To(target, duration, end => target.localScale = start);
        }

        /// <summary>
        /// Strength, vibrato, randomness and fadeOut are ignored; DOTween shakes the rotation
        /// during the tween, while here it stays at its start value.
        /// </summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            Quaternion start = target.rotation;
            return DOTween.To(target, duration, end => target.rotation = start);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = target.eulerAngles;
            Vector3 to = mode == RotateMode.LocalAxisAdd ? start + endValue : endValue;
            return DOTween.To(target, duration, end => target.eulerAngles = end ? to : start);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.localScale;
            return DOTween.To(target, duration, end => target.localScale = end ? endValue : start);
        }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            float start = target.anchoredPosition.y;
            return DOTween.To(target, duration, end => target.anchoredPosition = new Vector2(target.anchoredPosition.x, end ? endValue : start));
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            Color start = target.color;
            return DOTween.To(target, duration, end => target.color = end ? endValue : start);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            float start = target.fillAmount;
            return DOTween.To(target, duration, end => target.fillAmount = end ? endValue : start);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { return t; }
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween { return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loopType = loopType; return t.SetLoops(loops); }
    }
}
