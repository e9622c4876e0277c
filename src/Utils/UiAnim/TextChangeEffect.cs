using UnityEngine;
using UnityEngine.UI;

namespace Utils.UiAnim {
    /// <summary>
    /// An effect asset played on a text each time TextEffectsPlayer changes it.
    /// </summary>
    public abstract class TextChangeEffect : ScriptableObject {
        public abstract void Play(Text source);
    }
}
