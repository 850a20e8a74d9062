/*
 * Keeps the tenant buttons in step with a tenant array. Buttons are reused by position, new ones
 * are made for extra tenants, and surplus ones are destroyed. The unit-id-to-button-index map is
 * then rebuilt.
 */
using System;
using EldeVio.House;
using UnityEngine.UI;

namespace MaisonGUI {
    public abstract partial class TenantOperator<T, L> {

        // One button a tenant, in the layout, in the tenants' order; a tap on one goes to OnMonsterButtonClick.
        protected void UpdateTenantIcon(Tenant[] tenants) {
            int oldCount = tenantButtons.Length;
            // For example, with 5 old buttons and 3 tenants, buttons 3 and 4 are destroyed before
            // the resize drops their slots.
            for (int i = tenants.Length; i < oldCount; i++) {
                Destroy(tenantButtons[i].gameObject);
            }
            Array.Resize(ref tenantButtons, tenants.Length);
            tenantIdToBtnDic.Clear();

            for (int i = 0; i < tenants.Length; i++) {
                if (i >= oldCount) {
                    T button = Instantiate(tenantReferenceButton);
                    button.selfTransform.SetParent(layout.transform, false);
                    button.AddButtonListener(OnMonsterButtonClick);
                    tenantButtons[i] = button;
                }
                Tenant tenant = tenants[i];
                // A tenant with no unit id gets -1, and no room lookup is made for it.
                int roomNumber = tenant.ally.unit.id == null ? -1 : House.UserDataTenants.GetRoomIndexByTenantIndex(House.UserDataTenants.GetIndexById(tenant.ally.unit.id));
                tenantButtons[i].SetTenant(i, tenant, roomNumber);
                // Tenants without an id get a button but no map entry.
                if (tenant.ally.unit.id != null) {
                    tenantIdToBtnDic[tenant.ally.unit.id] = i;
                }
            }
        }
    }
}
