// Stand-in for DOTween's shortcut extensions on Unity objects; the tween's target is the extended object.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOVector(target, duration, () => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue));
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOVector(target, duration, () => target.position, v => target.position = v, endValue);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOVector(target, duration, () => target.localPosition, v => target.localPosition = v, endValue);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.localPosition.y;
                return e =>
                {
                    Vector3 p = target.localPosition;
                    p.y = from + (endValue - from) * e;
                    target.localPosition = p;
                };
            });
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Quaternion from = target.localRotation;
                Quaternion to = Quaternion.Euler(endValue);
                return e => target.localRotation = Slerp(from, to, e);
            });
        }

        public static Tweener DOFieldOfView(this Camera target, float endValue, float duration)
        {
            return DOFloat(target, duration, () => target.fieldOfView, v => target.fieldOfView = v, endValue);
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration)
        {
            return DOFloat(target, duration, () => target.value, v => target.value = v, endValue);
        }

        /// <summary>
        /// With complete, each tween first jumps to its end and fires OnComplete.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.ForTarget(target, t => DOTween.Kill(t, complete));
        }

        public static int DOPause(this Component target)
        {
            // This counts every tween on the target, including ones already paused, while DOTween
            // counts only the tweens this call actually paused.
            return DOTween.ForTarget(target, t => t.isPlaying = false);
        }

        private static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            if (dot < 0f)
            {
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
                dot = -dot;
            }
            float wa = 1f - t, wb = t;
            if (dot < 0.9995f)
            {
                double angle = System.Math.Acos(dot), sin = System.Math.Sin(angle);
                wa = (float)(System.Math.Sin((1f - t) * angle) / sin);
                wb = (float)(System.Math.Sin(t * angle) / sin);
            }
            return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
        }

        internal static Tweener DOVector(object target, float duration, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = getter();
                return e => setter(from + (endValue - from) * e);
            });
        }

        private static Tweener DOFloat(object target, float duration, DOGetter<float> getter, DOSetter<float> setter, float endValue)
        {
            return new Tweener(target, duration, () =>
            {
                float from = getter();
                return e => setter(from + (endValue - from) * e);
            });
        }
    }
}
