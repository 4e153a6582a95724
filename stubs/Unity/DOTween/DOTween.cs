// Stand-in for DOTween's static entry points; the player loop calls Update once a frame after the Updates.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static List<Tween> s_tweens = new List<Tween>();

        static DOTween()
        {
            UnityEngine.PlayerLoop.TweenPhase += Update;
            EngineHost.Host.Resetting += () => s_tweens.Clear();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new Tweener(null, duration, () =>
            {
                float from = getter();
                return e => setter(from + (endValue - from) * e);
            });
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        internal static void Add(Tween tween)
        {
            s_tweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            s_tweens.Remove(tween);
        }

        internal static void Kill(Tween tween, bool complete)
        {
            if (!tween.isActive || tween.isSequenced) return;
            if (complete && tween.loops >= 0) tween.Goto(tween.FullDuration);
            tween.isActive = false;
            s_tweens.Remove(tween);
        }

        internal static int ForTarget(object target, Action<Tween> action)
        {
            List<Tween> found = s_tweens.FindAll(t => t.target != null && t.target == target);
            foreach (Tween tween in found) action(tween);
            return found.Count;
        }

        // Advances every playing tween: by deltaTime, or by unscaledDeltaTime after SetUpdate(true).
        private static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween tween in s_tweens.ToArray())
            {
                if (!tween.isActive || !tween.isPlaying) continue;
                tween.Goto(tween.position + (tween.isIndependentUpdate ? unscaledDeltaTime : deltaTime));
                if (tween.isComplete) Kill(tween, false);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.AddAt(s.duration, t);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            s.AddAt(atPosition, t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.duration += interval;
            return s;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>
        /// Jumps to the end and fires OnComplete; does nothing once the tween is finished or killed, or loops forever.
        /// </summary>
        public static void Complete(this Tween t)
        {
            if (t.loops >= 0) DOTween.Kill(t, true);
        }

        /// <summary>
        /// The length of one loop.
        /// </summary>
        public static float Duration(this Tween t)
        {
            // This stub's Duration takes no includeLoops flag. DOTween's Duration() counts all
            // loops by default and gives the length of one loop cycle only when passed false.
            return t.duration;
        }
    }
}
