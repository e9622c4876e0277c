/*
 * Shows a leaderboard panel with the top entries and the player's own position between its
 * neighbours. It subscribes UpdateStats to the shared Top5Info update event. OnEnable requests
 * fresh data when none has loaded or the cached copy is over three minutes old; otherwise it draws
 * the cached data at once. UpdateStats resets every row to dashes, fills rows from the data, and
 * fades the panel in.
 */
using System.Collections;
using MMO.Client.Unity.Reseption;
using MMO.Common.NetData;
using MMO.Common.Operations;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    using Reseption;

    public class TopPlayerView : MonoBehaviour
    {
        public CanvasGroup m_content;

        /// <summary>
        /// Row views. m_itemsTop5 needs at least as many entries as Top5 has, and m_itemsMyPos
        /// needs three: the row above, the player's own row, and the row below.
        /// </summary>
        public TopPlayerViewItem[] m_itemsTop5;
        public TopPlayerViewItem[] m_itemsMyPos;

        private void Start()
        {
            // The panel starts transparent; UpdateStats brings it up once data is drawn.
            m_content.alpha = 0;

            RcClient.Instance.Rc.Top5Info.onUpdateData += UpdateStats;
        }

        private void OnDestroy()
        {
            RcClient.Instance.Rc.Top5Info.onUpdateData -= UpdateStats;
        }

        private void OnEnable()
        {
            if(RcClient.Instance.Rc.Top5Info.Inited == false)
            {
                RcClient.Instance.Rc.Top5Info.TryUpdateData(RcClient.Instance.Rc);
            }
            else
            {
                float timeDiff = Time.time - RcClient.Instance.Rc.Top5Info.DataTime;
                // 3 * 60 = 180 seconds. Older cached data triggers a new request, but the cached
                // rows are still drawn now and redrawn when the update event fires.
                if(timeDiff > 3 * 60)
                {
                    RcClient.Instance.Rc.Top5Info.TryUpdateData(RcClient.Instance.Rc);
                }

                UpdateStats();
            }
        }

        private void UpdateStats()
        {
            // Nothing is drawn until data has loaded at least once.
            if(RcClient.Instance.Rc.Top5Info.Inited == false)
            {
                return;
            }

            // Every row is reset first, so entries missing from this update show dashes instead of
            // earlier values.
            foreach (TopPlayerViewItem item in m_itemsMyPos)
            {
                item.m_name.text = "-";
                item.m_position.text = "-";
                item.m_xp.text = "-";
            }
            foreach (TopPlayerViewItem item in m_itemsTop5)
            {
                item.m_name.text = "-";
                item.m_position.text = "-";
                item.m_xp.text = "-";
            }
            
            // The player's own row fills whenever there is one; the rows above and below only
            // when they have xp, since zero xp marks an empty entry.
            if (RcClient.Instance.Rc.Top5Info.MyPos != null)
            {
                if(RcClient.Instance.Rc.Top5Info.RelativeTop.xp > 0)
                {
                    m_itemsMyPos[0].m_position.text = RcClient.Instance.Rc.Top5Info.RelativeTop.pos.ToString();
                    m_itemsMyPos[0].m_name.text = Core.Game.Instance.LocalizeString(RcClient.Instance.Rc.Top5Info.RelativeTop.name);
                    m_itemsMyPos[0].m_xp.text = RcClient.Instance.Rc.Top5Info.RelativeTop.xp.ToString();
                }

                m_itemsMyPos[1].m_position.text = RcClient.Instance.Rc.Top5Info.MyPos.pos.ToString();
                m_itemsMyPos[1].m_name.text = Core.Game.Instance.LocalizeString(RcClient.Instance.Rc.Top5Info.MyPos.name);
                m_itemsMyPos[1].m_xp.text = RcClient.Instance.Rc.Top5Info.MyPos.xp.ToString();

                if (RcClient.Instance.Rc.Top5Info.RelativeBottom.xp > 0)
                {
                    m_itemsMyPos[2].m_position.text = RcClient.Instance.Rc.Top5Info.RelativeBottom.pos.ToString();
                    m_itemsMyPos[2].m_name.text = Core.Game.Instance.LocalizeString(RcClient.Instance.Rc.Top5Info.RelativeBottom.name);
                    m_itemsMyPos[2].m_xp.text = RcClient.Instance.Rc.Top5Info.RelativeBottom.xp.ToString();
                }
            }

            // Top rows map by index; null entries and entries with zero xp keep their dashes.
            for (int iTopIndex = 0; iTopIndex < RcClient.Instance.Rc.Top5Info.Top5.Length; ++iTopIndex)
            {
                if(RcClient.Instance.Rc.Top5Info.Top5[iTopIndex] != null)
                {                    
                
                    if(RcClient.Instance.Rc.Top5Info.Top5[iTopIndex].xp > 0)
                    {
                        m_itemsTop5[iTopIndex].m_name.text = Core.Game.Instance.LocalizeString(RcClient.Instance.Rc.Top5Info.Top5[iTopIndex].name);
                        m_itemsTop5[iTopIndex].m_position.text = RcClient.Instance.Rc.Top5Info.Top5[iTopIndex].pos.ToString();
                        m_itemsTop5[iTopIndex].m_xp.text = RcClient.Instance.Rc.Top5Info.Top5[iTopIndex].xp.ToString();
                    }
                }
            }

            // A coroutine can't start on an inactive object, so an inactive panel is set fully
            // opaque instead.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(AnimateShow());
            }
            else
            {
                m_content.alpha = 1;
            }
        }

        /// <summary>
        /// Raises alpha by 0.02 every 0.02 s from its current value and stops once it passes 1;
        /// starting from 0, that is about 51 steps, roughly one second.
        /// </summary>
        private IEnumerator AnimateShow()
        {
            float alpha = m_content.alpha;
            while (true)
            {
                yield return new WaitForSeconds(0.02f);

                alpha += 0.02f;

                m_content.alpha = alpha;
                if (alpha > 1)
                {
                    break;
                }
            }
        }
    }
}
