// Stand-in for DOTween's tween types (Tween, Tweener, TweenerCore, Sequence, options and enums):
// tweens advance in the engine's frame loop (DOTween.Step).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only six eases exist here, numbered from 0 with Linear; DOTween's Ease has many more and
    /// begins with Unset.
    /// </summary>
    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        InOutQuad,
        OutQuart,
        OutBack
    }

    /// <summary>
    /// Only Normal is declared here; DOTween also has Late, Fixed and Manual update types.
    /// </summary>
    public enum UpdateType
    {
        Normal
    }

    public enum AxisConstraint
    {
        None = 0,
        Y = 4
    }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        internal bool isRelative;
        internal bool isIndependentUpdate;
        internal TweenCallback onComplete;
        internal bool active = true;
        internal bool started;
        internal bool isComplete;
        internal float elapsed;
        internal int loop;

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : delay + duration * loops; }
        }

        internal virtual void Startup()
        {
        }

        // Sets the animated value for a position (0..duration) inside the current loop.
        internal abstract void Render(float position);

        internal virtual void Rewind()
        {
        }

        // Moves the tween to a time counted from its creation (delay included).
        internal void Goto(float time)
        {
            elapsed = time;
            if (time < delay)
            {
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            float t = time - delay;
            if (loops >= 0 && t >= duration * loops)
            {
                Finish(true);
                return;
            }
            // Loops here always restart from the start value, like DOTween's Restart loop type;
            // there is no Yoyo or Incremental looping. For example, with duration 2 and t = 5,
            // current is loop 2 and the position inside it is 1.
            int current = duration > 0f ? (int)(t / duration) : 0;
            if (current != loop)
            {
                Render(duration);
                loop = current;
                Rewind();
            }
            Render(t - current * duration);
        }

        internal void Finish(bool withCallbacks)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            Render(duration);
            isComplete = true;
            if (withCallbacks && onComplete != null)
            {
                onComplete();
            }
        }

        internal void DoKill(bool complete)
        {
            if (complete && !isComplete)
            {
                Finish(true);
            }
            active = false;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InQuad:
                    return t * t;
                case Ease.OutQuad:
                    return -t * (t - 2f);
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.OutQuart:
                    return 1f - (1f - t) * (1f - t) * (1f - t) * (1f - t);
                case Ease.OutBack:
                    const float s = 1.70158f;
                    t -= 1f;
                    return t * t * ((s + 1f) * t + s) + 1f;
                default:
                    return t;
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal float EasedPosition(float position)
        {
            return duration > 0f ? Evaluate(ease, position / duration) : 1f;
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float start, Tween tween)> items = new List<(float start, Tween tween)>();

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal void Add(Tween t)
        {
            items.Add((duration, t));
            duration += t.FullDuration;
        }

        internal override void Render(float position)
        {
            foreach (var item in items)
            {
                if (position < item.start)
                {
                    break;
                }
                if (item.tween.isComplete)
                {
                    continue;
                }
                if (position >= item.start + item.tween.FullDuration)
                {
                    item.tween.Finish(true);
                }
                else
                {
                    item.tween.Goto(position - item.start);
                }
            }
        }

        internal override void Rewind()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                Tween t = items[i].tween;
                t.isComplete = false;
                t.elapsed = 0f;
                t.loop = 0;
                if (t.started)
                {
                    t.Render(0f);
                }
            }
        }
    }
}

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public T2 startValue;
        public T2 endValue;
        readonly Func<T2> getter;
        readonly Func<T2, T2, T2> add;
        readonly Action<T2, T2, float> apply;
        internal Action<TweenerCore<T1, T2, TPlugOptions>> onStartup;

        internal TweenerCore(object target, T2 endValue, float duration, Func<T2> getter, Func<T2, T2, T2> add, Action<T2, T2, float> apply)
        {
            this.target = target;
            this.endValue = endValue;
            this.duration = duration;
            this.getter = getter;
            this.add = add;
            this.apply = apply;
            DOTween.tweens.Add(this);
        }

        internal override void Startup()
        {
            startValue = getter();
            if (isRelative)
            {
                endValue = add(startValue, endValue);
            }
            if (onStartup != null)
            {
                onStartup(this);
            }
        }

        internal override void Render(float position)
        {
            apply(startValue, endValue, EasedPosition(position));
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>
    /// These option structs are empty here, while DOTween's carry settings such as axis constraint
    /// and snapping, so such settings cannot be changed on this stub's tweens.
    /// </summary>
    public struct VectorOptions
    {
    }

    public struct FloatOptions
    {
    }

    public struct QuaternionOptions
    {
    }
}
