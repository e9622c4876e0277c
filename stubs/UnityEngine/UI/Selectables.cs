// Stands in for Unity UI's selectables: Selectable, Button, Toggle, InputField, Dropdown.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        public bool interactable { get; set; } = true;
        public Transition transition { get; set; } = Transition.ColorTint;

        // Interactable unless switched off here or by a CanvasGroup above it.
        public virtual bool IsInteractable()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.interactable) return false;
            }
            return interactable;
        }

        /// <summary>
        /// Empty handlers: Unity's Selectable tracks press and hover state here and runs its
        /// transition; this stub does neither.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>
        /// Any pointer button clicks here; Unity's Button ignores all but the left one.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        bool m_isOn;

        public bool isOn
        {
            get { return m_isOn; }
            // Only stores the value; Unity's Toggle also raises onValueChanged and updates its
            // group.
            set { m_isOn = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class InputField : Selectable
    {
        [System.Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        public string text { get; set; } = "";
        public SubmitEvent onEndEdit = new SubmitEvent();
    }

    public class Dropdown : Selectable
    {
        [System.Serializable]
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }

        int m_value;
        public List<OptionData> options = new List<OptionData>();

        public int value
        {
            get { return m_value; }
            set
            {
                if (options.Count == 0) return;
                m_value = Mathf.Clamp(value, 0, options.Count - 1);
            }
        }

        public void ClearOptions() { options.Clear(); m_value = 0; }
        public void AddOptions(List<string> list) { foreach (var s in list) options.Add(new OptionData(s)); }
    }
}
