/*
 * A Button that reports through m_onHold rather than onClick. The event fires on enable, on press,
 * on release, twice per click and, when m_tickSend is set, once per frame while pressed.
 * m_onHoldActive is true between press and release.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Events = UnityEngine.Events;

namespace UI.Buttons
{
    public class HoldButton : UnityEngine.UI.Button
    {
        public Events.UnityEvent m_onHold;
        public bool m_tickSend;

        bool m_onHoldActive;



        protected override void OnEnable()
        {
            m_onHoldActive = false;
            m_onHold.Invoke();
            base.OnEnable();
        }

        /// <summary>
        /// Base is not called, so the Button's own onClick never fires.
        /// </summary>
        public override void OnPointerClick(PointerEventData eventData)
        {
            m_onHold.Invoke();
            m_onHold.Invoke();
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            m_onHoldActive = true;
            base.OnPointerDown(eventData);
            m_onHold.Invoke();
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            m_onHoldActive = false;
            base.OnPointerUp(eventData);
            m_onHold.Invoke();
        }

        void Update()
        {
            if (m_tickSend && m_onHoldActive)
            {
                m_onHold.Invoke();
            }
        }
    }
}
