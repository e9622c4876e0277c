/*
 * Runs a pick-a-box vehicle purchase. OnStartBuy sends the buy request and starts the mix
 * animation. MixAnimation waits at least two seconds, then polls each frame until
 * OpBuyVehicleResult has stored the vehicle id and set MIXED_SUCCESS, after which it idles the
 * boxes and allows WAIT_SELECT. OnSelect accepts one 1-based box index, reveals the received
 * vehicle on that box's pivot and later shows the play button. OnEnable resets state, animator and
 * buttons and destroys any leftover effect and vehicle view, while Update spins the shown vehicle.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using MMO.Common;

namespace UI
{
    public class BuyVehicleDlg : MonoBehaviour
    {
        /// <summary>
        /// Moves forward only: START on enable, MIXED after the request, MIXED_SUCCESS on a
        /// successful answer, WAIT_SELECT once the animation settles, and SELECTED after one pick.
        /// </summary>
        public enum EState
        {
            START,
            MIXED,
            MIXED_SUCCESS,
            WAIT_SELECT,
            SELECTED
        }

        public SelectCharacterScreen m_root;
        public Button m_buyBtn;
        public Transform m_playBtn;
        public Animator m_boxAnimator;
        public Transform[] m_pivots;
        public Transform[] m_thimble;
        public Transform m_selectionEffect;
        private EState m_state;
        private LevelObjects.TankView m_view;
        private int m_vehicleId;
        private Transform m_effect;

        public void OnStartBuy()
        {
            m_buyBtn.gameObject.SetActive(false);
            m_playBtn.gameObject.SetActive(false);
            m_state = EState.MIXED;

            // The request carries -1 and three empty strings; its result comes back through
            // OpBuyVehicleResult.
            Reseption.RcClient.Instance.Rc.TryBuyVehicle(
                -1, 
                String.Empty, 
                String.Empty, 
                String.Empty, 
                OpBuyVehicleResult);
            m_boxAnimator.SetTrigger("mix");
            StartCoroutine(MixAnimation());
        }

        public void OnSelect(int iId)
        {
            // Presses before the answer has arrived and settled, or after a box has been picked,
            // are ignored, so only one vehicle is spawned.
            if (m_state != EState.WAIT_SELECT)
                return;

            m_state = EState.SELECTED;

            m_boxAnimator.SetInteger("select", iId);

            StartCoroutine(AnimateSelection(iId));
        }

        IEnumerator AnimateSelection(int iId)
        {
            // iId is 1-based: box 1 uses m_thimble[0] and m_pivots[0].
            Transform thimble = m_thimble[iId - 1];
            if (m_selectionEffect != null)
            {
                m_effect = UnityEngine.Object.Instantiate(m_selectionEffect, thimble.position, thimble.rotation);
                m_effect.localScale = new Vector3(6f, 6f, 6f);
                m_effect.parent = transform;
                // The effect is destroyed after 40 seconds unless OnEnable removes it sooner.
                EntryPoint.AppEntry.DestroyGameObject(m_effect.gameObject, 40f);
            }

            yield return new WaitForSeconds(0.1f);

            Transform parent = m_pivots[iId - 1];
            // The vehicle comes from m_vehicleId, which OpBuyVehicleResult takes from the answer.
            m_view = LevelObjects.Factory.Instance.InstanceTankView(m_vehicleId, parent);
            m_view.transform.localScale = Vector3.one;
            m_view.EnableParticles(false);

            yield return new WaitForSeconds(1);
            m_playBtn.gameObject.SetActive(true);
        }

        IEnumerator MixAnimation()
        {
            yield return new WaitForSeconds(2);

            while (true)
            {
                yield return null;

                if (m_state == EState.MIXED_SUCCESS)
                {
                    m_boxAnimator.SetTrigger("idle");
                    // One frame passes after the idle trigger before selection is allowed.
                    yield return null;
                    m_state = EState.WAIT_SELECT;

                    break;
                }
            }
        }

        public void OpBuyVehicleResult(IOperationHandler handler, EOpRet retCode)
        {
            var op = handler as MMO.Client.Unity.Operations.TryBuyVehicle.Handler;
            if (op.Response.m_bSuccess)
            {
                m_vehicleId = op.Response.m_iVehicleId;
                m_state = EState.MIXED_SUCCESS;
            }
        }

        void OnEnable()
        {
            m_state = EState.START;

            m_boxAnimator.ResetTrigger("idle");
            m_boxAnimator.ResetTrigger("mix");
            m_boxAnimator.SetTrigger("idle");
            m_boxAnimator.SetInteger("select", 0);

            m_playBtn.gameObject.SetActive(false);
            m_buyBtn.gameObject.SetActive(true);

            if (m_effect != null)
            {
                EntryPoint.AppEntry.DestroyGameObject(m_effect.gameObject, 0);
            }
            m_effect = null;

            if (m_view != null)
            {
                EntryPoint.AppEntry.DestroyGameObject(m_view.gameObject, 0);
            }
            m_view = null;
        }

        void Update()
        {
            if (m_view != null)
            {
                // Adds 40 degrees per second around the local Y axis, independent of frame rate.
                m_view.transform.localRotation = m_view.transform.localRotation * Quaternion.Euler(0, 40 * Time.deltaTime, 0);
            }
        }
    }
}
