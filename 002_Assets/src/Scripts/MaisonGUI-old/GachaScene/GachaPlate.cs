/*
 * One purchasable gacha entry. SetData stores the gacha's type, resource and cost and shows the
 * cost. The confirm callback registered in Awake checks the tenant box and the player's resources,
 * asks for confirmation and sends the gacha request. When the reply delivers the new tenant, the
 * gacha scene opens for this plate's inspector type.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace MaisonGUI
{
    public class GachaPlate : BriteVel.MonoCached
    {
        #region インスペクタ設定項目
        [SerializeField] private EldeVio.House.Gacha.Type type;
        [SerializeField] public Text costLabel;
        [SerializeField] public ConfirmButton confirm;
        #endregion //インスペクタ設定項目

        /// <summary>
        /// These three fields are filled by SetData and read when the confirm button fires; before
        /// SetData runs they keep their defaults, such as a cost of 0.
        /// </summary>
        public EldeVio.House.UserResourceType resourceType;
        public EldeVio.House.Gacha.Type gachaType;
        public int resourceCost;

        public EldeVio.House.Gacha.Type Type
        {
            get { return type; }
            set { type = value; }
        }

        protected override void Awake()
        {
            base.Awake();
            confirm.Subscribe(()=>{
                // A full tenant box is checked first and blocks the draw whatever resources the
                // player has.
                if (House.UserDataTenants.IsTenantBoxFull())
                {
                    PopupOK.Show(string.Empty,
                                 BriteVel.LocalManager.GetText("code.popup.tenantBoxFull"),
                                 null);
                }
                else if (House.UserDataResources.IsEnougth(resourceType, resourceCost))
                {
                    PopupCancelOK.Show(string.Empty,
                                       BriteVel.LocalManager.GetText("code.Popup.GachaConfirmation"),
                                       () => {
                                           // The request uses gachaType from SetData, while the
                                           // scene is opened with the inspector Type. GachaMain
                                           // gives each plate the gacha matching its Type, so the
                                           // two agree there.
                                           House.RequestGacha.SendRequest(gachaType, resourceCost, (EldeVio.House.Tenant newTenant) => {
                                               House.HouseSceneGacha.Show( this.Type, newTenant );
                                           });
                                       },
                                       () => { });
                }
                else
                {
                    // A shortage message is shown only for Diamond, which offers the diamond shop,
                    // and for Friend; any other type gets no popup.
                    switch(gachaType){
                        case EldeVio.House.Gacha.Type.Diamond : // ダイヤが足りない.
                            PopupCancelOK.Show(string.Empty,
                                               BriteVel.LocalManager.GetText("code.popup.neDiamonds"),
                                               () => {
                                                   Window.WindowShow(WindowID.DiamondShop);
                                               },
                                               () => { },
                                               BriteVel.LocalManager.GetText("code.btn.yes"),
                                               BriteVel.LocalManager.GetText("code.btn.no"));
                            break;
                        case EldeVio.House.Gacha.Type.Friend : // Friend.
                            PopupOK.Show(string.Empty,
                                         BriteVel.LocalManager.GetText("code.popup.neFrndPnt"),
                                         () => { });
                            break;
                        default : break;
                    }
                }
            });
	    }

        /// <summary>
        /// Sets the data.
        /// </summary>
        public virtual void SetData(EldeVio.House.Gacha gacha)
        {
            this.gachaType = gacha.type;
            this.resourceType = gacha.resType;
            this.resourceCost = gacha.resCost;
            // The label shows the cost with an x prefix, so 300 becomes x300.
            var costStr = "x" + resourceCost;
            costLabel.text = costStr;
        }
    }
}
