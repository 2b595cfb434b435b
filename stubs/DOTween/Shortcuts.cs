// Stand-in for DOTween's shortcut extensions (ShortcutExtensions, DOTweenModuleUI, DOTweenModuleAudio):
// each one tweens a property of its target from its value at the tween's start to the end value.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // axis: 0 x, 1 y, 2 z, -1 all.
        internal static TweenerCore<Vector3, Vector3, VectorOptions> ToVector3(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration, int axis, bool snapping)
        {
            return new TweenerCore<Vector3, Vector3, VectorOptions>(target, endValue, duration, getter, (a, b) => a + b, (a, b, k) =>
            {
                Vector3 v = a + (b - a) * k;
                if (snapping)
                {
                    v = new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
                }
                if (axis >= 0)
                {
                    Vector3 c = getter();
                    if (axis == 0)
                    {
                        c.x = v.x;
                    }
                    else if (axis == 1)
                    {
                        c.y = v.y;
                    }
                    else
                    {
                        c.z = v.z;
                    }
                    v = c;
                }
                setter(v);
            });
        }

        internal static TweenerCore<float, float, FloatOptions> ToFloat(object target, Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float, float, FloatOptions>(target, endValue, duration, getter, (a, b) => a + b, (a, b, k) => setter(a + (b - a) * k));
        }

        // Rotation tweened through euler angles; without SetRelative it takes the short way round each axis.
        static TweenerCore<Quaternion, Vector3, QuaternionOptions> ToRotation(Transform target, Func<Vector3> getter, Action<Quaternion> setter, Vector3 endValue, float duration)
        {
            var t = new TweenerCore<Quaternion, Vector3, QuaternionOptions>(target, endValue, duration, getter, (a, b) => a + b, (a, b, k) =>
            {
                Vector3 v = a + (b - a) * k;
                setter(Quaternion.Euler(v.x, v.y, v.z));
            });
            t.onStartup = tc =>
            {
                if (!tc.isRelative)
                {
                    tc.startValue = new Vector3(Near(tc.startValue.x, tc.endValue.x), Near(tc.startValue.y, tc.endValue.y), Near(tc.startValue.z, tc.endValue.z));
                }
            };
            return t;
        }

        static float Near(float from, float to)
        {
            while (to - from > 180f)
            {
                from += 360f;
            }
            while (to - from < -180f)
            {
                from -= 360f;
            }
            return from;
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.KillTarget(target, complete);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return ToVector3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, -1, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return ToVector3(target, () => target.localPosition, v => target.localPosition = v, new Vector3(endValue, 0f, 0f), duration, 0, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return ToVector3(target, () => target.localPosition, v => target.localPosition = v, new Vector3(0f, endValue, 0f), duration, 1, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return ToVector3(target, () => target.localPosition, v => target.localPosition = v, new Vector3(0f, 0f, endValue), duration, 2, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return ToVector3(target, () => target.position, v => target.position = v, new Vector3(endValue, 0f, 0f), duration, 0, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return ToVector3(target, () => target.position, v => target.position = v, new Vector3(0f, endValue, 0f), duration, 1, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return ToVector3(target, () => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue), duration, -1, false);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return ToVector3(target, () => target.localScale, v => target.localScale = v, endValue, duration, -1, false);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration)
        {
            return ToVector3(target, () => target.localScale, v => target.localScale = v, new Vector3(0f, endValue, 0f), duration, 1, false);
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return ToRotation(target, () => target.localEulerAngles, q => target.localRotation = q, endValue, duration);
        }

        // Turns the transform to look at a point; AxisConstraint.Y turns it about the Y axis only.
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLookAt(this Transform target, Vector3 towards, float duration, AxisConstraint axisConstraint = AxisConstraint.None)
        {
            var t = ToRotation(target, () => target.eulerAngles, q => target.rotation = q, towards, duration);
            Action<TweenerCore<Quaternion, Vector3, QuaternionOptions>> shortWay = t.onStartup;
            t.onStartup = tc =>
            {
                Vector3 d = towards - target.position;
                // Only the Y constraint is handled in this stub: AxisConstraint.X or Z leaves the
                // direction whole, as None does, unlike DOTween, which zeroes that component of
                // the direction before it computes the look rotation.
                if (axisConstraint == AxisConstraint.Y)
                {
                    d.y = 0f;
                }
                double yaw = Math.Atan2(d.x, d.z) * 180.0 / Math.PI;
                double pitch = -Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * 180.0 / Math.PI;
                tc.endValue = new Vector3((float)pitch, (float)yaw, 0f);
                shortWay(tc);
            };
            return t;
        }
    }

    public static class DOTweenModuleUI
    {
        static TweenerCore<Vector2, Vector2, VectorOptions> ToAnchorPos(RectTransform target, Vector2 endValue, float duration, int axis, bool snapping)
        {
            return new TweenerCore<Vector2, Vector2, VectorOptions>(target, endValue, duration, () => target.anchoredPosition, (a, b) => a + b, (a, b, k) =>
            {
                Vector2 v = a + (b - a) * k;
                if (snapping)
                {
                    v = new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y));
                }
                if (axis >= 0)
                {
                    Vector2 c = target.anchoredPosition;
                    if (axis == 0)
                    {
                        c.x = v.x;
                    }
                    else
                    {
                        c.y = v.y;
                    }
                    v = c;
                }
                target.anchoredPosition = v;
            });
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return ToAnchorPos(target, endValue, duration, -1, snapping);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return ToAnchorPos(target, new Vector2(endValue, 0f), duration, 0, snapping);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return ToAnchorPos(target, new Vector2(0f, endValue), duration, 1, snapping);
        }

        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return ShortcutExtensions.ToFloat(target, () => target.alpha, v => target.alpha = v, endValue, duration);
        }
    }

    public static class DOTweenModuleAudio
    {
        public static TweenerCore<float, float, FloatOptions> DOFade(this AudioSource target, float endValue, float duration)
        {
            return ShortcutExtensions.ToFloat(target, () => target.volume, v => target.volume = v, endValue, duration);
        }
    }
}
