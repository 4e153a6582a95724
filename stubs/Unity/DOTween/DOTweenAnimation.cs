// Stand-in for DOTween Pro's DOTweenAnimation component, here a scale animation set up in the Inspector.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        private static List<DOTweenAnimation> s_animations = new List<DOTweenAnimation>();

        public string id;
        public float duration = 1f;
        public Ease easeType = Ease.OutQuad;
        public Vector3 endValueV3;
        public bool isFrom;
        public bool isIndependentUpdate;

        [System.NonSerialized] private bool m_hasStartValue;
        [System.NonSerialized] private Vector3 m_startValue;
        [System.NonSerialized] private Tween m_tween;

        static DOTweenAnimation()
        {
            EngineHost.Host.Resetting += () => s_animations.Clear();
        }

        /// <summary>
        /// Awake only registers the component, and this stub builds no tween until DORestartById is
        /// called. DOTween Pro's DOTweenAnimation creates its tween by itself and, by default,
        /// plays it automatically.
        /// </summary>
        private void Awake()
        {
            s_animations.Add(this);
        }

        private void OnDestroy()
        {
            s_animations.Remove(this);
        }

        /// <summary>
        /// Rewinds and replays every animation whose id matches.
        /// </summary>
        public void DORestartById(string id)
        {
            if (!s_animations.Contains(this)) s_animations.Add(this);
            foreach (DOTweenAnimation animation in s_animations.ToArray())
            {
                if (animation.id == id) animation.Restart();
            }
        }

        private void Restart()
        {
            if (!m_hasStartValue)
            {
                m_startValue = transform.localScale;
                m_hasStartValue = true;
            }
            if (m_tween != null) DOTween.Kill(m_tween, false);
            transform.localScale = isFrom ? endValueV3 : m_startValue;
            Vector3 to = isFrom ? m_startValue : endValueV3;
            Transform target = transform;
            m_tween = ShortcutExtensions.DOVector(target, duration, () => target.localScale, v => target.localScale = v, to)
                .SetEase(easeType).SetUpdate(isIndependentUpdate);
        }
    }
}
