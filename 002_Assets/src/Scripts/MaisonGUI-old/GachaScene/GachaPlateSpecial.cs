/*
 * Runs a gacha plate that draws with a gacha ticket when the user holds one and with diamonds
 * otherwise. SetData picks the mode from the current ticket count, and SetDiamond switches the
 * plate's type, cost, label and icon to diamonds. The confirm handler attached in Awake checks the
 * tenant box first, then the plate's mode, then the ticket count and the diamond balance. It sends
 * the gacha request only after the user accepts a confirmation popup, and it shows the draw result
 * scene when the response arrives. UseGacha offers the same request-and-show path without a plate.
 */
using UnityEngine;

namespace MaisonGUI
{
    public class GachaPlateSpecial : GachaPlate
    {
        [SerializeField] GameObject confirmButton;

        [SerializeField] GameObject diamondImage;
        [SerializeField] GameObject ticketImage;

        protected override void Awake()
        {
            // base.Awake runs before the handler is attached to confirm, which is a member of the
            // base plate.
            base.Awake();

            confirm.Subscribe(()=>{
                // The ticket count is read on each click rather than reused from SetData, so
                // tickets spent or gained since the plate was filled are counted.
                var itemQuantity= House.UserDataItem.GetItemCount(EldeVio.House.Item.UniqKey.GachaTicket);
                // A full tenant box blocks every draw, whatever the mode or balance, and its popup
                // has no callback.
                if (House.UserDataTenants.IsTenantBoxFull())
                {
                    PopupOK.Show(string.Empty,
                                 BriteVel.LocalManager.GetText("code.popup.tenantBoxFull"),
                                 null);
                }
                else if (this.Type == EldeVio.House.Gacha.Type.Diamond)
                {
                    // A plate in diamond mode checks the diamond balance even if tickets are now
                    // held, because Type is tested before the ticket count.
                    if (House.UserDataResources.IsEnougth(resourceType, resourceCost))
                    {
                        PopupCancelOK.Show(string.Empty,
                                           BriteVel.LocalManager.GetText("code.Popup.GachaConfirmation"),
                                           () => {
                                               House.RequestGacha.SendRequest(gachaType, resourceCost, (EldeVio.House.Tenant newTenant) => {
                                                   House.HouseSceneGacha.Show( this.Type, newTenant );
                                               });
                                           },
                                           () => { });
                    }
                    else
                    {
                        // When the balance is too low, the yes button of this popup opens the
                        // diamond shop instead of drawing.
                        PopupCancelOK.Show(string.Empty,
                                           BriteVel.LocalManager.GetText("code.popup.neDiamonds"),
                                           () => {
                                               Window.WindowShow(WindowID.DiamondShop);
                                           },
                                           () => { },
                                           BriteVel.LocalManager.GetText("code.btn.yes"),
                                           BriteVel.LocalManager.GetText("code.btn.no"));
                    }
                }
                else if (itemQuantity> 0)
                {
                    // switchは嫌いなのでべた書き対応.
                    PopupCancelOK.Show(string.Empty,
                                       BriteVel.LocalManager.GetText("code.Popup.GachaConfirmation"),
                                       () => {
                                           // Ticket draws skip the balance check, because the
                                           // ticket count alone gates them.
                                           House.RequestGacha.SendRequest(gachaType, resourceCost, (EldeVio.House.Tenant newTenant) => {
                                               House.HouseSceneGacha.Show( this.Type, newTenant );
    
                                               // This lowers the count captured for this click, so
                                               // 1 ticket becomes 0 after the draw. That switches
                                               // the plate to diamond pricing, so the next click
                                               // takes the diamond path.
                                               itemQuantity --;
                                               if (itemQuantity < 1)
                                               {
                                                   // チケットがなくなったので、ダイヤモンド仕様に切り替え.
                                                   SetDiamond();
                                               }
                                           });
                                       },
                                       () => { });
                }
                else
                {
                    // With no tickets and the plate not in diamond mode, the code falls back to
                    // the same balance check as the diamond branch, using the current resourceType
                    // and resourceCost.
                    if (House.UserDataResources.IsEnougth(resourceType, resourceCost))
                    {
                        PopupCancelOK.Show(string.Empty,
                                           BriteVel.LocalManager.GetText("code.Popup.GachaConfirmation"),
                                           () => {
                                               House.RequestGacha.SendRequest(gachaType, resourceCost, (EldeVio.House.Tenant newTenant) => {
                                                   House.HouseSceneGacha.Show( this.Type, newTenant );
                                               });
                                           },
                                           () => { });
                    }
                    else
                    {
                        PopupCancelOK.Show(string.Empty,
                                           BriteVel.LocalManager.GetText("code.popup.neDiamonds"),
                                           () => {
                                               Window.WindowShow(WindowID.DiamondShop);
                                           },
                                           () => { },
                                           BriteVel.LocalManager.GetText("code.btn.yes"),
                                           BriteVel.LocalManager.GetText("code.btn.no"));
                    }
                }
            });
	    }

        // Draws a tenant with a gacha item from outside the gacha window (the maou's item board).
        public static void UseGacha(EldeVio.House.Gacha.Type gachaType, int cost, System.Action callback)
        {
            // This is a static path that touches no plate, and the caller's callback runs in the
            // response handler after the result scene is shown.
            House.RequestGacha.SendRequest(gachaType, cost, (EldeVio.House.Tenant newTenant) => {
                House.HouseSceneGacha.Show(gachaType, newTenant);
                callback();
            });
        }

        public override void SetData(EldeVio.House.Gacha gacha)
        {
            base.SetData(gacha);

            var itemQuantity= House.UserDataItem.GetItemCount(EldeVio.House.Item.UniqKey.GachaTicket);
            // The ticket icon is hidden up front; only the ticket branch turns it back on, and
            // SetDiamond hides it again.
            ticketImage.gameObject.SetActive(false);

            if (itemQuantity > 0)
            {
                // チケットで出来る.
                gachaType = EldeVio.House.Gacha.Type.GahcaTicket;
                // Both Type and gachaType are set, so the confirm handler's branch and the sent
                // request name the same gacha.
                this.Type = EldeVio.House.Gacha.Type.GahcaTicket;
                resourceCost = DataBase.Gacha.GetGacha(
                    EldeVio.House.Gacha.Type.GahcaTicket).resCost;
                // The label shows the cost with an x prefix, so a resCost of 1 is shown as "x1".
                string costStr = "x" + resourceCost;
                costLabel.text = costStr;
                diamondImage.gameObject.SetActive(false);
                ticketImage.gameObject.SetActive(true);
            }
            else
            {
                SetDiamond();
            }
        }

        // ダイヤモンド仕様.
        private void SetDiamond()
        {
            this.Type = EldeVio.House.Gacha.Type.Diamond;
            gachaType = EldeVio.House.Gacha.Type.Diamond;
            // resourceType is set to diamonds so that IsEnougth checks the diamond balance against
            // the diamond gacha's cost.
            resourceType = EldeVio.House.UserResourceType.Diamond;
            resourceCost = DataBase.Gacha.GetGacha(
                EldeVio.House.Gacha.Type.Diamond).resCost;
            string costStr = "x" + resourceCost;
            costLabel.text = costStr;
            diamondImage.gameObject.SetActive(true);
            ticketImage.gameObject.SetActive(false);
        }
    }
}
