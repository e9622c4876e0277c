// Stands in for Unity UI's graphics (Graphic, Text, Image, RawImage) and UnityEngine.CanvasGroup.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Values here are only stored, so changing color, text or sprite marks nothing for a redraw,
    /// while Unity's Graphic rebuilds the changed element.
    /// </summary>
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        float m_fillAmount = 1;
        public Type type { get; set; }
        public Sprite sprite { get; set; }
        public float fillAmount { get { return m_fillAmount; } set { m_fillAmount = Mathf.Clamp01(value); } }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        float m_alpha = 1;
        /// <summary>Kept in 0..1, as Unity does.</summary>
        public float alpha { get { return m_alpha; } set { m_alpha = Mathf.Clamp01(value); } }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}
