/*
 * Lounge panel with a tenant capacity label and a box-expand button. When House.InitHouse raises
 * its event, the expand button gets a handler that compares the current tenant limit with the
 * overall limit. Below that limit, a yes/no popup leads to a one-diamond check and then either
 * expansion or the diamond shop. At the limit, an OK popup reports that the box is full. Showing
 * the panel refreshes the capacity label, and clicking a tenant opens its status popup.
 */
using BriteVel;
using EldeVio.House;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using EldeVio.Battle;

namespace MaisonGUI
{
    public class PanelLounge : PanelViewDetailed, ISubscriberDataOnly<bool>
    {
        [SerializeField]
        private ConfirmButton expandButton;

        [SerializeField]
        private Text labelMonsterLoungeCapacity;

        [SerializeField]
        private Text labelMonsterLevelupItemCount;

        void ISubscriberDataOnly<bool>.Event (bool eventData)
        {
            // Both limits are captured by the click handler below and refreshed after each
            // expansion, so later clicks check against the current limits.
            var maxTenant = House.UserDataTenants.GetMaxTenant ();
            var overallMaxTenant = House.UserDataTenants.GetOverallMaxTenant ();

            expandButton.Subscribe (() => 
            {

                if (maxTenant < overallMaxTenant)
                { 
                    PopupCancelOK.YesNo (LocalManager.GetText ("code.popup.increaseBoxSize")
                        , (bool obj) =>
                        {
                            if (obj)
                            {
                                if (House.UserDataResources.IsEnougth (EldeVio.House.UserResourceType.Diamond, 1))
                                { 
                                    // Once expansion completes, the callback re-reads both limits
                                    // and redraws the capacity label.
                                    House.UserDataTenants.MonsterBoxExpan (() => {
                                        maxTenant = House.UserDataTenants.GetMaxTenant ();
                                        overallMaxTenant = House.UserDataTenants.GetOverallMaxTenant ();
                                        UpdateInfo ();
                                    });
                                }
                                else
                                {
                                    Window.WindowShow (WindowID.DiamondShop);
                                }
                            }
                        });
                }
                else
                {
                  PopupOK.Show(string.Empty, LocalManager.GetText ("code.popup.tenantBoxMax"), null);
                }
            });
        }

        protected override void Awake ()
        {
            base.Awake ();
            House.InitHouse.Subscribe (this);
        }

        protected override void OnPanelEvent (Panel.EventType eventData)
        {
            switch (eventData)
            {
                case Panel.EventType.Hide:
                    break;
                case Panel.EventType.Show:
                    UpdateInfo ();
                    break;
            }
        }

        protected override void OnMonsterButtonClick (int btnIndex)
        {
            Tenant tenant = House.UserDataTenants.GetTenantByIndex (btnIndex);
            // The lookup uses the button index, so button order must match the tenant list order.
            string monsterId = tenant.ally.unit.id;

            PopupMonsterStatus.Show (monsterId, null);
        }

        private void UpdateInfo ()
        {

            // Reads as count / limit; for example, 12 tenants with a limit of 20 shows "12 / 20".
            labelMonsterLoungeCapacity.text = House.UserDataTenants.GetAllTenants ().Length
                                                             + " / "
                                                             + House.UserDataTenants.GetMaxTenant ();
        }
    }
}
