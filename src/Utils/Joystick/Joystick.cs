/*
 * Screen-space virtual joystick built on a UI Button: a press moves the stick image toward the
 * pointer, and each frame Update converts the stick's offset into Value and publishes it in a
 * static table under m_name. Value holds the direction in x and y and a press flag in z. In return
 * mode the stick springs back to the centre on release and Value scales with distance; otherwise
 * the stick stays on the rim and Value keeps a unit direction. JoystickPanel reads and writes the
 * same static table through GetValue and SetValue.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Utils.Joystick
{
    public class Joystick : Button
    {
        public Image m_stick;
        public string m_name;
        /// <summary>
        /// Return mode: the stick is clamped inside the ring, goes back to the centre on release
        /// and Value scales with distance. Otherwise the stick is pinned to the rim, and Value is a
        /// unit direction that survives release.
        /// </summary>
        public bool m_bReturn;

        /// <summary>
        /// Ratio of distance to m_fSize. Without m_bZBorder, a press closer to the centre than this
        /// sets z to 1 and leaves the stick where it is; with m_bZBorder, z becomes 1 when Value's
        /// length goes past it.
        /// </summary>
        public float m_ZThreshold;
        public bool m_bZBorder;

        private int m_iPointerId;
        private bool m_bDown;

        /// <summary>
        /// Radius of stick travel in local units, set in Start.
        /// </summary>
        private float m_fSize;

        private bool m_bLookUpPointer;

        /// <summary>
        /// Shared by every joystick and panel; the key is the joystick name, and Update writes the
        /// entry every frame.
        /// </summary>
        private static Dictionary<string, Vector4> s_Values =
            new Dictionary<string, Vector4>();

        public bool IsUsing
        {
            get { return m_bDown; }
        }

        /// <summary>
        /// Returns zero for a name that has never been set.
        /// </summary>
        public static Vector4 GetValue(string name)
        {
            Vector4 vec;
            if (s_Values.TryGetValue(name, out vec))
            {
                return vec;
            }

            return Vector4.zero;
        }

        public static void SetValue(string name, Vector4 val)
        {
            if (s_Values.ContainsKey(name))
            {
                s_Values[name] = val;
            }
            else
            {
                s_Values.Add(name, val);
            }
        }

        public Vector3 Value { get; private set; }

        /// <summary>
        /// Pointer id -1 is the left mouse button in Unity's event system; Update uses the stored
        /// id to follow the same mouse or finger.
        /// </summary>
        public override void OnPointerDown(PointerEventData eventData)
        {
            bool bNoAction = false;
            if (!m_bZBorder)
            {
                float length = (transform.position - (Vector3) eventData.position).magnitude / m_fSize;
                if (length < m_ZThreshold)
                {
                    bNoAction = true;
                }
            }

            m_bDown = true;
            if (!bNoAction)
            {
                if (m_bReturn)
                {
                    m_stick.transform.position = eventData.position;
                }
                else
                {
                    m_stick.transform.position = eventData.position;
                    // In rim mode the press snaps the stick onto the rim in the direction of the
                    // touch.
                    m_stick.transform.localPosition = m_stick.transform.localPosition.normalized * m_fSize;
                }
            }

            m_iPointerId = eventData.pointerId;

            m_bLookUpPointer = false;
        }

        /// <summary>
        /// In rim mode, a pointer that slides onto the control takes it over as if it had pressed
        /// there.
        /// </summary>
        public override void OnPointerEnter(PointerEventData eventData)
        {
            if (m_bReturn)
            {
                return;
            }

            OnPointerDown(eventData);

            m_bLookUpPointer = true;
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            if (m_iPointerId == eventData.pointerId)
            {
                OnEndInteract();
            }
        }

        protected override void Start()
        {
            base.Start();

            var parentRt = transform as RectTransform;
            var stickRt = m_stick.transform as RectTransform;

            // Half the control's diagonal minus a quarter of the stick's. For example, a 200x200
            // control with an 80x80 stick gives about 141.4 - 28.3 = 113.1.
            m_fSize = parentRt.sizeDelta.magnitude * 0.5f - stickRt.sizeDelta.magnitude * 0.25f;

            // Registers the name so GetValue returns this joystick's value before its first
            // Update.
            if (!s_Values.ContainsKey(m_name))
            {
                s_Values.Add(m_name, Value);
            }
        }

        protected override void OnEnable()
        {
            // Clears any press left over from before the object was disabled.
            OnEndInteract();
        }

        private void OnEndInteract()
        {
            m_bDown = false;
            if (m_bReturn)
            {
                m_stick.transform.localPosition = new Vector3(0, 0, 0);
            }

            m_bLookUpPointer = false;
        }

        public void Update()
        {
            if (m_bDown)
            {
                Vector3 pointerPos = Vector3.zero;
                // When a touch with the stored finger id is not found this frame, the position
                // stays at the screen origin.
                if (m_iPointerId == -1)
                {
                    pointerPos = Input.mousePosition;
                }
                else
                {
                    foreach (var touch in Input.touches)
                    {
                        if (touch.fingerId == m_iPointerId)
                        {
                            pointerPos = touch.position;
                        }
                    }
                }

                bool bNoAction = false;
                if (!m_bZBorder)
                {
                    float length = (transform.position - pointerPos).magnitude / m_fSize;
                    if (length < m_ZThreshold)
                    {
                        bNoAction = true;
                    }
                }

                if (!bNoAction)
                {
                    m_stick.transform.position = pointerPos;

                    if (m_bReturn)
                    {
                        if (m_stick.transform.localPosition.magnitude > m_fSize)
                        {
                            // Clamping keeps the scaled Value at most 1: at full travel
                            // magnitude/m_fSize equals 1, and halfway it is 0.5.
                            m_stick.transform.localPosition = m_stick.transform.localPosition.normalized * m_fSize;
                        }
                        Value = m_stick.transform.localPosition.normalized *
                            (m_stick.transform.localPosition.magnitude / m_fSize);
                    }
                    else
                    {
                        m_stick.transform.localPosition = m_stick.transform.localPosition.normalized * m_fSize;
                        Value = m_stick.transform.localPosition.normalized;
                    }
                }

                if (m_bZBorder)
                {
                    if (Value.magnitude > m_ZThreshold)
                    {
                        Value = new Vector3(Value.x, Value.y, 1);
                    }
                    else
                    {
                        Value = new Vector3(Value.x, Value.y, 0);
                    }
                }
                else
                {
                    // An inner-zone press keeps last frame's x and y and only raises z.
                    if (bNoAction)
                    {
                        Value = new Vector3(Value.x, Value.y, 1);
                    }
                    else
                    {
                        Value = new Vector3(Value.x, Value.y, 0);
                    }
                }
            }
            else
            {
                if (m_bReturn)
                {
                    Value = Vector3.zero;
                }
                else
                {
                    // Rim mode keeps the last direction after release and only clears the press
                    // flag.
                    Value = new Vector3(Value.x, Value.y, 0);
                }
            }

            s_Values[m_name] = Value;
        }
    }
}
