/*
 * Shows one tenant's details, looked up by ID on each refresh, and lets the player spend a
 * TenantLevelUp item on it. Awake wires the potion button once. Show then replaces the close
 * button's listeners so that closing also runs the caller's callback. After a potion is used, the
 * completion handler reruns UpdateView, so the level, progress and potion count are drawn from
 * fresh data.
 */
using BriteVel;
using EldeVio.House;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI {
	public class PopupMonsterStatus : PopupGeneric<PopupMonsterStatus.Data> {
		public struct Data {
            public string monsterID;
            public Action callback;

            public Data(string _monsterID, Action _callback) {
                this.monsterID = _monsterID;
                this.callback = _callback;
			}
		}

		public enum MODE {
			BaseMonsterSelect, MaterialMonsterSelect, SellMonsterSelect
        }
        [SerializeField] private ConfirmButton PotionButton;
        [SerializeField] Button CloseButton;
        [SerializeField] private FusionTenantButton tenantButton;
        [SerializeField] private ElementColor elementColor;
        [SerializeField] private TenantDetailInfo tenantInfo;
        [SerializeField] private Text monsterName;
        [SerializeField] private LevelProgressBar btnLevelProgress;
        [SerializeField] Text potionNum;
        [SerializeField] Text leaderSkill;
        
        private string monsterID;
        
        protected override PopupID Key {
            get { return PopupID.MonsterStatus; }
        }

        protected override void Awake() {
            base.Awake();
            CloseButton.onClick.AddListener(() => {
                Close();
            });

            PotionButton.Subscribe(() => {
                // The count is checked here as well as in UpdateView's button state, so a tap with
                // no items does nothing.
                if(House.UserDataItem.GetItemCount(Item.UniqKey.TenantLevelUp) > 0) {
                    House.UserDataItem.UseItemLevelupTenant(monsterID, () => { UpdateView(); });
                }
            });
        }

        public static void Show(string monsterID, Action callback) {
            Enqueue(PopupID.MonsterStatus, new Data(monsterID, callback));
        }

        protected override void Show(Data data) {
            monsterID = data.monsterID;
            
            // Drops the Close listener added in Awake and any from earlier showings, so this is
            // the only handler on the button that was added in code.
            CloseButton.onClick.RemoveAllListeners();
            CloseButton.onClick.AddListener(() => {
                Close();
                if (data.callback != null) {
                    data.callback();
                }
            });

            UpdateView();
        }



        private void UpdateView() {
            var tenant = House.UserDataTenants.GetTenantById(monsterID);
            tenantButton.SetTenant(tenant);
            tenantButton.Select(false);
            tenantInfo.SetData(tenant);
            monsterName.text = tenant.name;
            // The interval for the tenant's rarity and experience gives its level and that level's
            // experience bounds. The bar then places the current exp between min and max.
            var interval = DataBase.TenantLevel.GetIntervalByExp(tenant.ally.rare, tenant.exp);
            btnLevelProgress.SetInfo(new LevelProgressBar.Data(interval.level, interval.min, tenant.exp, interval.max));
            elementColor.SetElement(tenant.ally.unit.e);
            leaderSkill.text = tenant.ability;
            potionNum.text = House.UserDataItem.GetItemCount(Item.UniqKey.TenantLevelUp).ToString();

            // The potion button is enabled only when the tenant is below its max level and at
            // least one item is held.
            if(tenant.lvl >= tenant.maxLevel || House.UserDataItem.GetItemCount(Item.UniqKey.TenantLevelUp) < 1) {
                PotionButton.SetState(false);
            }
            else {
                PotionButton.SetState(true);
            }
        }
    }
}
