/*
 * Text effect asset that turns a Text about its Z axis to a random angle in the range m_pitch
 * allows, -180 to 180.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Utils.UiAnim {
    [CreateAssetMenu(menuName = "Text Effects/Random rotate")]
    public class TextRotateRandom : TextChangeEffect {
        [MinMaxRange(-180,180)]
        public RangedFloat m_pitch;

        public override void Play(Text source) {
            if (source.gameObject.activeInHierarchy) {
                // Replaces the whole rotation, so X and Y are reset to zero.
                source.transform.rotation = Quaternion.Euler (0.0f, 0.0f, m_pitch.GetRandom());
            }
        }
    }
}
