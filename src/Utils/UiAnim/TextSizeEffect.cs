/*
 * Text effect asset that animates a Text's font size from m_startSize to m_endSize over
 * m_effectTime seconds. The animation runs as a coroutine hosted on the Text itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Utils.UiAnim {
    [CreateAssetMenu(menuName = "Text Effects/Size anim")]
    public class TextSizeEffect : TextChangeEffect {
        public int m_startSize;
        public int m_endSize;
        public float m_effectTime;

        public override void Play(Text source) {
            // StartCoroutine needs an active GameObject, so an inactive Text is left unchanged.
            if (source.gameObject.activeInHierarchy) {
                source.StartCoroutine (EffectAnim (source));
            }
        }

        /// <summary>
        /// The first frame shows m_startSize. Progress is the elapsed share of m_effectTime: with
        /// 0.5 s, sizes 10 to 20 and 0.25 s elapsed, progress is 0.5 and the size is 15. Once the
        /// end time passes, progress goes above 1 and the size snaps to m_endSize.
        /// </summary>
        public IEnumerator EffectAnim(Text source) {
            source.fontSize = m_startSize;
            float endTime = Time.time + m_effectTime;
            float startTime = Time.time;
            yield return null;
            while (true) {
                var effectProgress = 1.0f - (endTime - Time.time) / (endTime - startTime);
                if (effectProgress < 0.0f || effectProgress > 1.0f) {
                    source.fontSize = m_endSize;
                    break;
                }
                source.fontSize = (int)Mathf.Lerp (m_startSize, m_endSize, effectProgress);
                yield return null;
            }
        }
    }
}
