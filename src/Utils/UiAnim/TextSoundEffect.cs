/*
 * Text effect asset that plays one clip, picked at random, on the Text's AudioSource, adding that
 * component the first time it is needed. Volume and pitch are drawn at random from their ranges.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Utils.UiAnim {
    [CreateAssetMenu(menuName = "Text Effects/Sound effect")]
    public class TextSoundEffect : TextChangeEffect {
        public AudioClip[] m_clips;
        public RangedFloat m_volume;
        [MinMaxRange(0f,2f)]
        public RangedFloat m_pitch;

        public override void Play(Text source) {
            // An empty clip list returns early, before any AudioSource is added.
            if (m_clips.Length == 0) {
                return;
            }
            var audioSource = source.GetComponent<AudioSource>();
            if (audioSource == null) {
                audioSource = source.gameObject.AddComponent<AudioSource>();
            }
            // Random.Range with int arguments excludes the upper bound, so the index stays within
            // the array.
            audioSource.clip = m_clips [Random.Range (0, m_clips.Length)];
            audioSource.volume = m_volume.GetRandom ();
            audioSource.pitch = m_pitch.GetRandom ();
            audioSource.Play ();
        }
    }
}
