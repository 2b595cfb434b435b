// Stand-in for DOTween's DOTween class and its tween control/settings extensions.
using System.Collections.Generic;

namespace DG.Tweening
{
    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            tweens.Add(s);
            return s;
        }

        public static int KillAll(bool complete = false)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active && !t.isComplete)
                {
                    t.DoKill(complete);
                    n++;
                }
            }
            tweens.RemoveAll(t => !t.active || t.isComplete);
            return n;
        }

        internal static int KillTarget(object target, bool complete)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active && !t.isComplete && ReferenceEquals(t.target, target))
                {
                    t.DoKill(complete);
                    n++;
                }
            }
            return n;
        }

        // Called by the engine's frame loop once a frame.
        internal static void Step(float scaledDelta, float unscaledDelta)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || t.isComplete)
                {
                    continue;
                }
                if (t.target is UnityEngine.Object o && o == null)
                {
                    t.active = false;
                    continue;
                }
                t.Goto(t.elapsed + (t.isIndependentUpdate ? unscaledDelta : scaledDelta));
            }
            tweens.RemoveAll(t => !t.active || t.isComplete);
        }

        internal static void ResetAll()
        {
            tweens.Clear();
        }
    }

    public static class TweenExtensions
    {
        public static void Complete(this Tween t, bool withCallbacks)
        {
            if (t == null || !t.active || t.isComplete)
            {
                return;
            }
            t.Finish(withCallbacks);
            t.active = false;
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active)
            {
                return;
            }
            t.DoKill(complete);
        }

        /// <summary>
        /// Returns the tween untouched, unlike DOTween, where Play starts or resumes a paused
        /// tween.
        /// </summary>
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            DOTween.tweens.Remove(t);
            s.Add(t);
            return s;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops;
            return t;
        }

        public static T SetRelative<T>(this T t) where T : Tween
        {
            t.isRelative = true;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        /// <summary>
        /// The update type is ignored in this stub, so every tween advances in the same per-frame
        /// Step; in DOTween it picks normal, late or fixed update.
        /// </summary>
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }
    }
}
