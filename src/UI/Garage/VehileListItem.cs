/*
 * Ties a list entry to one vehicle id. IsActive is true when any entry of Rc.Items has that
 * vehicle_id, and Record reads the vehicle's row from StaticDb.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Garage
{
    public class VehileListItem : MonoBehaviour
    {
        public int m_iDbVhicleId;

        public bool IsActive
        {
            get
            {
                foreach (var item in Reseption.RcClient.Instance.Rc.Items)
                {
                    if (item.vehicle_id.Value == m_iDbVhicleId)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public StaticData.vehicle Record
        {
            get
            {
				return StaticDb.Instance.vehicle[m_iDbVhicleId];
            }
        }
    }
}
