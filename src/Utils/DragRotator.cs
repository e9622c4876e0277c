/*
 * Turns m_rotateTarget about its own Y axis while a pointer drags on this element. OnPointerDown
 * stores the start rotation and viewport position. OnPointerUp ends the drag, but only for the
 * same pointer id. Update applies the horizontal offset each frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Utils
{
    public class DragRotator : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public Transform m_rotateTarget;

        bool m_bInGrag;
        int m_pointerId;

        Quaternion m_qStartRotation;
        Vector3 m_startMousePos;
        Vector3 m_vStartPressPos;

        public void OnPointerDown(PointerEventData eventData)
        {
            // A second press during a drag keeps the first pointer's start values.
            if (!m_bInGrag)
            {
                m_pointerId = eventData.pointerId;
                m_startMousePos = eventData.position;
                m_vStartPressPos = Camera.main.ScreenToViewportPoint(m_startMousePos);
                m_qStartRotation = m_rotateTarget.rotation;
            }

            m_bInGrag = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.pointerId == m_pointerId)
            {
                m_bInGrag = false;
            }
        }

        void Update()
        {
            if (!m_bInGrag)
            {
                return;
            }

            Vector2 pressPos = Input.mousePosition;
            Vector3 curMousePos = Camera.main.ScreenToViewportPoint(pressPos);

            // Example: a drag to the right of 0.25 viewport widths gives diff = 100, so the target
            // turns -100 degrees; the position comes from Input.mousePosition, not from the
            // tracked pointer.
            float diff = (curMousePos.x - m_vStartPressPos.x) * 400; //in view units
            m_rotateTarget.rotation = m_qStartRotation * Quaternion.Euler(0, -diff, 0f);
        }
    }
}
