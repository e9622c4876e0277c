/*
 * Orbits the camera by drag. While pressed, horizontal movement turns the yaw pivot and vertical
 * movement tilts the pitch pivot, both measured from their rotations at press time. Once the
 * pointer has been released for more than two seconds, the yaw pivot spins slowly on its own.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI
{
    public class CameraController : MonoBehaviour
    {
        public Transform m_cameraPivont;
        public Transform m_cameraPivontH;

        bool m_bPress;
        Vector3 m_vStartPressPos;
        Quaternion m_qStartRotation;
        Quaternion m_qStartRotationH;
        Vector2 m_startMousePos;
        float m_fChangeViewTime;

        void Start()
        {
        }

        public void OnPointerDown()
        {
            // Reference rotations are taken only on a fresh press, so a repeated down call keeps
            // the original start.
            if (m_bPress == false)
            {
                m_startMousePos = Input.mousePosition;
                m_vStartPressPos = Camera.main.ScreenToViewportPoint(m_startMousePos);
                m_qStartRotation = m_cameraPivont.rotation;
                m_qStartRotationH = m_cameraPivontH.localRotation;
            }

            m_bPress = true;
        }

        public void OnPointerUp()
        {
            m_bPress = false;
        }

        // Update is called once per frame
        void Update()
        {
            if (m_bPress)
            {
                var mousePos = Input.mousePosition;
                var viewPos = Camera.main.ScreenToViewportPoint(mousePos);
                // Viewport units run from 0 to 1, so a drag across the full width turns 200
                // degrees. Dragging down a quarter of the height adds 50 degrees of tilt, clamped
                // to the range 25 to 85.
                float delta = (viewPos.x - m_vStartPressPos.x) * 200.0f;
                float deltaH = (m_vStartPressPos.y - viewPos.y) * 200.0f;
                m_cameraPivont.rotation = m_qStartRotation * Quaternion.Euler(0, delta, 0);
                m_cameraPivontH.localRotation = Quaternion.Euler(Mathf.Clamp(m_qStartRotationH.eulerAngles.x + deltaH, 25.0f, 85.0f), 0, 0);

                // Every drag frame restarts the idle clock for the auto spin.
                m_fChangeViewTime = Time.time;
            }
            else
            {
                if (Time.time-m_fChangeViewTime > 2.0f)
                {
                    // Turns at 3 degrees per second in the negative yaw direction.
                    m_cameraPivont.rotation *= Quaternion.Euler(0, -Time.deltaTime * 3.0f, 0);
                }
            }
        }
    }
}
