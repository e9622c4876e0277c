using UnityEngine;
using UnityEngine.UI;

namespace Utils.UiAnim {
    /// <summary>
    /// Sets the text and plays every effect on it, in list order.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class TextEffectsPlayer : MonoBehaviour {
        public TextChangeEffect[] m_effects;

        public void ChangeText(string text) {
            var source = GetComponent<Text>();
            source.text = text;
            foreach (var effect in m_effects) {
                effect.Play (source);
            }
        }
    }
}
