/*
 * A Button that gives itself an AudioSource loaded with the factory's button clip. When its
 * transition is sprite swap, it also moves its direct RectTransform children 9 units down while
 * pressed. m_bPressed tracks whether the pointer is held, and m_bInAnim tracks whether the
 * children are currently shifted. A press shifts them down, leaving while held lifts them,
 * re-entering while held shifts them again, and release lifts them if they are still down. Each
 * shift down is matched by one lift, so the children end at their layout positions.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LevelObjects;

namespace UI
{
    public class ButtonContentAnimator : UnityEngine.UI.Button
    {
        bool m_bPressed = false;
        bool m_bInAnim = false;

        AudioSource m_audio;

        protected override void Awake()
        {
            base.Awake();

            // Reuses an existing AudioSource or adds one; playOnAwake is turned off so the clip
            // doesn't sound when the button loads.
            m_audio = gameObject.GetComponent<AudioSource>();
            if (m_audio == null)
                m_audio = gameObject.AddComponent<AudioSource>();

            m_audio.playOnAwake = false;
            m_audio.clip = Factory.Instance.m_audioButton;
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            m_bPressed = true;
            m_bInAnim = true;

            // Only direct children move, and deeper descendants follow their parent. With other
            // transition modes nothing moves, though the flags still change.
            var i = 0;
            while (i < transform.childCount)
            {
                var t = transform.GetChild(i);
                var rch = t as RectTransform;
                if (rch != null)
                {
                    if (transition == Transition.SpriteSwap)
                    {
                        rch.localPosition = rch.localPosition + new Vector3(0, -9.0f, 0);
                    }
                }

                ++i;
            }

            base.OnPointerDown(eventData);
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            // Shifts down again only if the exit had lifted the children, so they are never
            // shifted twice.
            if (m_bPressed && m_bInAnim == false)
            {
                m_bInAnim = true;
                var i = 0;
                while (i < transform.childCount)
                {
                    var t = transform.GetChild(i);
                    var rch = t as RectTransform;
                    if (rch != null)
                    {
                        if (transition == Transition.SpriteSwap)
                        {
                            rch.localPosition = rch.localPosition + new Vector3(0, -9.0f, 0);
                        }
                    }

                    ++i;
                }
            }

            base.OnPointerEnter(eventData);
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            if (m_bPressed && m_bInAnim == true)
            {
                m_bInAnim = false;
                var i = 0;
                while (i < transform.childCount)
                {
                    var t = transform.GetChild(i);
                    var rch = t as RectTransform;
                    if (rch != null)
                    {
                        if (transition == Transition.SpriteSwap)
                        {
                            rch.localPosition = rch.localPosition + new Vector3(0, 9.0f, 0);
                        }
                    }

                    ++i;
                }
            }

            base.OnPointerExit(eventData);
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            m_bPressed = false;

            // After a release outside the button the exit has already lifted the children, so
            // nothing moves here.
            if (m_bInAnim)
            {
                m_bInAnim = false;
                var i = 0;
                while (i < transform.childCount)
                {
                    var t = transform.GetChild(i);
                    var rch = t as RectTransform;
                    if (rch != null)
                    {
                        if (transition == Transition.SpriteSwap)
                        {
                            rch.localPosition = rch.localPosition + new Vector3(0, 9.0f, 0);
                        }
                    }

                    ++i;
                }
            }

            base.OnPointerUp(eventData);
        }
    }
}
