// Stand-in for DOTween's Ease and its easing equations.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }

    internal static class EaseManager
    {
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
                case Ease.InQuad: return Pow(t, 2);
                case Ease.InCubic: return Pow(t, 3);
                case Ease.InQuart: return Pow(t, 4);
                case Ease.InQuint: return Pow(t, 5);
                case Ease.OutCubic: return 1f - Pow(1f - t, 3);
                case Ease.OutQuart: return 1f - Pow(1f - t, 4);
                case Ease.OutQuint: return 1f - Pow(1f - t, 5);
                case Ease.InOutQuad: return InOut(t, 2);
                case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InExpo: return t <= 0f ? 0f : Pow(2f, 10f * t - 10f);
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - Pow(2f, -10f * t);
                case Ease.InOutExpo: return t <= 0f || t >= 1f ? t : t < 0.5f ? Pow(2f, 20f * t - 10f) / 2f : (2f - Pow(2f, -20f * t + 10f)) / 2f;
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1f - t * t);
                case Ease.OutCirc: return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.InOutCirc: return t < 0.5f ? Evaluate(Ease.InCirc, 2f * t) / 2f : (1f + Evaluate(Ease.OutCirc, 2f * t - 1f)) / 2f;
                case Ease.InElastic: return 1f - Evaluate(Ease.OutElastic, 1f - t);
                case Ease.OutElastic: return t <= 0f || t >= 1f ? t : Pow(2f, -10f * t) * (float)Math.Sin((t * 10f - 0.75f) * (2 * Math.PI / 3)) + 1f;
                case Ease.InOutElastic: return t < 0.5f ? Evaluate(Ease.InElastic, 2f * t) / 2f : (1f + Evaluate(Ease.OutElastic, 2f * t - 1f)) / 2f;
                // The Back and Elastic curves here have fixed shapes, because this stub's SetEase
                // takes no overshoot, amplitude or period. DOTween's SetEase overloads let those
                // values tune these curves.
                case Ease.InBack: return 2.70158f * t * t * t - 1.70158f * t * t;
                case Ease.OutBack: return 1f - Evaluate(Ease.InBack, 1f - t);
                case Ease.InOutBack: return t < 0.5f ? Evaluate(Ease.InBack, 2f * t) / 2f : (1f + Evaluate(Ease.OutBack, 2f * t - 1f)) / 2f;
                case Ease.InBounce: return 1f - Evaluate(Ease.OutBounce, 1f - t);
                case Ease.OutBounce:
                    if (t < 1f / 2.75f) return 7.5625f * t * t;
                    if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                case Ease.InOutBounce: return t < 0.5f ? Evaluate(Ease.InBounce, 2f * t) / 2f : (1f + Evaluate(Ease.OutBounce, 2f * t - 1f)) / 2f;
                default: return 1f - Pow(1f - t, 2);
            }
        }

        private static float Pow(float x, float p)
        {
            return (float)Math.Pow(x, p);
        }

        private static float InOut(float t, int p)
        {
            return t < 0.5f ? Pow(2f, p - 1) * Pow(t, p) : 1f - Pow(-2f * t + 2f, p) / 2f;
        }
    }
}
