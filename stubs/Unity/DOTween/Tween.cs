// Stand-in for DOTween's tween types: real tweens advanced by the player loop through DOTween.Update.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum LoopType { Restart, Yoyo, Incremental }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool isIndependentUpdate;
        internal TweenCallback onComplete;
        internal bool isActive = true;
        internal bool isPlaying = true;
        internal bool isComplete;
        internal bool isSequenced;
        internal float position;

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        // Moves to an elapsed time (all loops counted) and fires OnComplete once on reaching the end.
        internal void Goto(float to)
        {
            position = Math.Min(Math.Max(to, 0f), FullDuration);
            int loop;
            float time;
            if (position >= FullDuration)
            {
                loop = loops - 1;
                time = duration;
            }
            else
            {
                loop = (int)(position / duration);
                time = position - loop * duration;
            }
            // Incremental loops replay like Restart here; DOTween carries each loop on from where
            // the previous one ended.
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                time = duration - time;
            }
            Apply(time);
            if (position >= FullDuration && !isComplete)
            {
                isComplete = true;
                if (onComplete != null) onComplete();
            }
        }

        internal abstract void Apply(float time);
    }

    public class Tweener : Tween
    {
        private Func<Action<float>> m_startup;
        private Action<float> m_setter;

        internal Tweener(object target, float duration, Func<Action<float>> startup)
        {
            this.target = target;
            this.duration = duration;
            m_startup = startup;
            DOTween.Add(this);
        }

        // The start value is read when the tween first moves, as DOTween does.
        internal override void Apply(float time)
        {
            if (m_setter == null) m_setter = m_startup();
            m_setter(duration > 0f ? EaseManager.Evaluate(ease, time / duration) : 1f);
        }
    }

    public class Sequence : Tween
    {
        private List<KeyValuePair<float, Tween>> m_items = new List<KeyValuePair<float, Tween>>();

        internal Sequence()
        {
            ease = Ease.Linear;
            DOTween.Add(this);
        }

        internal void AddAt(float atPosition, Tween tween)
        {
            DOTween.Remove(tween);
            tween.isSequenced = true;
            m_items.Add(new KeyValuePair<float, Tween>(atPosition, tween));
            duration = Math.Max(duration, atPosition + tween.FullDuration);
        }

        internal override void Apply(float time)
        {
            // The sequence's own ease is ignored here, while DOTween eases the whole sequence
            // timeline.
            foreach (KeyValuePair<float, Tween> item in m_items)
            {
                if (time >= item.Key)
                {
                    item.Value.Goto(time - item.Key);
                }
            }
        }
    }
}
