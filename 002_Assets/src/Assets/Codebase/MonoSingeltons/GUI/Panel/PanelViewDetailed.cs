/*
 * Adds a detail pane. SelectTenant with a negative index clears it; otherwise it highlights the
 * tenant button at that index and shows the tenant at the same index.
 */
using EldeVio.House;
using UnityEngine;

namespace MaisonGUI
{
    public abstract class PanelViewDetailed : PanelView
    {
        [SerializeField]
        private TenantDetailInfo tenantDetail;

        protected void SelectTenant (int index)
        {
            if (index < 0)
            {
                tenantDetail.Clear ();
            }
            else
            {
                tenantButtons [index].Select (true);
                tenantDetail.SetData (House.UserDataTenants.GetTenantByIndex (index));
            }
        }
    }
}
