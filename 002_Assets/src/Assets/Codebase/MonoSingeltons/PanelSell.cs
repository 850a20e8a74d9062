/*
 * Sell panel where tenants are picked for the material buttons through a selection popup and then
 * sold together. The popup result becomes materialTenantID, and the matching tenant indices become
 * selectionSet. UpdateInfo redraws the buttons, totals the sale costs and enables OK and Clear.
 * Confirming sells the indices in selectionSet and then resets; Show and Clear also reset, which
 * empties both.
 */
using System;
using BriteVel;
using Common;
using UnityEngine;
using UnityEngine.UI;

using Tenant = EldeVio.House.Tenant;

namespace MaisonGUI
{
    public class PanelSell : Panel
    {
        #region SerializeField

        [SerializeField]
        private ConfirmButton OKButton;

        [SerializeField]
        private ConfirmButton ClearButton;

        [SerializeField]
        private FusionTenantButton[] materialTenantButton;

        [SerializeField]
        private Text moneyText;

        [SerializeField]
        private Text priceText;

        #endregion SerializeField

        /// <summary>
        /// Holds one id per material button slot; null marks an empty slot.
        /// </summary>
        private string[] materialTenantID;

        /// <summary>
        /// Tenant indices passed to SellTenants, rebuilt from materialTenantID each time the popup
        /// returns.
        /// </summary>
        private HashSetCached<int> selectionSet;

        #region SoundInstance
        private BriteVel.SoundPlayer.Single btnSound;
        #endregion SoundInstance

        protected override void Awake()
        {
            base.Awake();

            for (int i = 0; i < materialTenantButton.Length; i++)
            {
                materialTenantButton[i].Subscribe(() =>
                        {
                            // The ids of tenants placed in rooms are passed to the popup along
                            // with the current picks.
                            string[] ids = House.UserDataRoom.GetAllRoomTenantIds();

                            PopupMonsterSelect.Show(
                                PopupMonsterSelect.MODE.SellMonsterSelect,
                                materialTenantID, ids,
                                MaterialMonsterSelectCallBack);
                        }
                );
            }

            OKButton.Subscribe(OnConfirmButtonClick);

            ClearButton.Subscribe(Reset);

            btnSound = new SoundPlayer.Single(Sound.GetSound(Sound.File.hKickout));
        }

        public override void Show()
        {
            base.Show();

            Reset();
        }

        private void OnConfirmButtonClick()
        {
            PopupCancelOK.Show(
                string.Empty,
                LocalManager.GetText("code.popup.sellTenant"),
                () =>
                {
                    btnSound.Play();
                    // After the sale, Reset clears the slots, the selection and the shown price.
                    House.UserDataTenants.SellTenants(selectionSet.StampArray());
					Reset();
                },
                () =>
                {

                },
                LocalManager.GetText("code.btn.sell"),
                LocalManager.GetText("code.btn.keep")
            );
        }

        private void Reset()
        {
            materialTenantID = new string[materialTenantButton.Length];
            selectionSet = new HashSetCached<int>();
            UpdateInfo();
        }

        private int priceInt;

        private void UpdateInfo()
        {
            // Returns when no selection array exists yet.
            if (materialTenantID == null)
            {
                return;
            }
            string priceString = "---";

            priceInt = 0;
            bool flagFirstIndex = true;

            for (int i = 0; i < materialTenantID.Length; i++)
            {
                if (materialTenantID[i] != null)
                {
                    Tenant tenant = House.UserDataTenants.GetTenantById(materialTenantID[i]);

                    materialTenantButton[i].SetTenant(tenant);
                    materialTenantButton[i].Select(false);
                    priceInt += tenant.saleCost;
                }
                else
                {
                    materialTenantButton[i].Clear();
                    // Only the first empty slot is highlighted; filled slots and later empty slots
                    // are not.
                    if (flagFirstIndex)
                    {
                        flagFirstIndex = false;
                        materialTenantButton[i].Select(true);
                    }
                    else
                    {
                        materialTenantButton[i].Select(false);
                    }
                }
            }

            // OK and Clear are enabled only when slot 0 is filled.
            OKButton.SetState(materialTenantID[0] != null);
            ClearButton.SetState(materialTenantID[0] != null);

            moneyText.text = House.UserDataResources.GetResource(EldeVio.House.UserResourceType.Gold).ToString();

            // A zero total shows "---"; for example, tenants worth 100 and 250 show "350".
            if (priceInt > 0)
            {
					priceString = priceInt.ToString();
            }

            priceText.text = priceString;
        }

        public void MaterialMonsterSelectCallBack(string[] monsterID)
        {
            selectionSet = new HashSetCached<int>();

            // Null entries are skipped, so empty slots add no index to sell.
            for (int i = 0; i < monsterID.Length; i++)
            {
                if (monsterID[i] != null)
                selectionSet.Add(House.UserDataTenants.GetIndexById(monsterID[i]));
            }

            // The returned array is indexed against materialTenantButton, so it must be no longer
            // than the number of buttons.
            materialTenantID = monsterID;
            UpdateInfo();
        }
    }
}
