/*
 * Lets the player pick one, five or ten tenants, depending on the mode, and returns the picks
 * through the callback on OK. Picks are kept as IDs in the array passed to Show. Each tap goes
 * through CallBackMonsterSelection, which edits the slots, and every change ends in UpdateView,
 * which redraws the check marks and sets each button's selected state. That selected state works
 * as a lock: taps on selected buttons are ignored. Check marks get attached to tenant buttons, so
 * CheckMarkParentReset must run before closing.
 */
using EldeVio.House;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI {
	public class PopupMonsterSelect : PopupGeneric<PopupMonsterSelect.Data> {
		public struct Data {
			public MODE mode;
            public string[] monsterID;
            public string[] monsterMaskID;
            public Action<string[]> callback;

            public Data(MODE _mode, string[] _monsterID, string[] _monsterMaskID ,Action<string[]> _callback) {
                this.mode = _mode;
                this.monsterID = _monsterID;
                this.monsterMaskID = _monsterMaskID;
                this.callback = _callback;
			}
		}

		public enum MODE {
			BaseMonsterSelect, MaterialMonsterSelect, SellMonsterSelect
        }

        [SerializeField] Button OKButton;
        [SerializeField] Button CancelButton;
        [SerializeField] Button CloseButton;
        [SerializeField] private TenantSelectionView tenantSelectionView;
        [SerializeField] private GameObject[] checkMark;

        private string[] monsterID;
        private string[] monsterMaskID;

        /// <summary>
        /// Number of slots in use, set by Show from the mode. monsterID and checkMark must each
        /// hold at least this many entries, because every loop indexes them up to it.
        /// </summary>
        int selectMax = 1;

        /// <summary>
        /// Original parent of the check marks, taken from the first mark in Awake, so the marks can
        /// be moved back after they have been attached to tenant buttons.
        /// </summary>
        private Transform checkParent;

        protected override PopupID Key {
            get { return PopupID.MonsterSelect; }
        }

        protected override void Awake() {
            base.Awake();
            tenantSelectionView.Subscribe(CallBackMonsterSelection);
            // Cancel and Close both discard the picks without calling back, but they first pull
            // the check marks off the tenant buttons.
            CancelButton.onClick.AddListener(() => {
                CheckMarkParentReset();
                Close();
            });
            CloseButton.onClick.AddListener(() => {
                CheckMarkParentReset();
                Close();
            });
            checkParent = checkMark[0].transform.parent;
        }

        public static void Show(PopupMonsterSelect.MODE mode, string[] monsterID, string[] monsterMaskID, Action<string[]> callback) {
            Enqueue(PopupID.MonsterSelect, new Data(mode, monsterID, monsterMaskID, callback));
        }

        protected override void Show(Data data) {

            // The array is held by reference, so picks edit the caller's array in place, and that
            // same array is what the callback receives.
            monsterID = data.monsterID;

            monsterMaskID = data.monsterMaskID;

            for (int i = 0; i < checkMark.Length; i++) {
                checkMark[i].SetActive(false);
            }

            switch (data.mode) {
                case MODE.BaseMonsterSelect:
                    selectMax = 1;
                    break;
                case MODE.MaterialMonsterSelect:
                    selectMax = 5;
                    break;
                case MODE.SellMonsterSelect:
                    selectMax = 10;
                    break;
            }

            // Earlier listeners are cleared so that OK fires only the callback of the current
            // showing.
            OKButton.onClick.RemoveAllListeners();
            OKButton.onClick.AddListener(() => {
                CheckMarkParentReset();
                Close();
                if (data.callback != null) {
                    // Moves picks toward the front: each empty slot takes the next filled slot
                    // after it. Example: [null, a, null, b] becomes [a, null, null, b] at i=0,
                    // then [a, b, null, null] at i=1.
                    for (int i = 0; i < monsterID.Length - 1; i++) {
                        if (monsterID[i] == null) {
                            for (int j = (i + 1); j < monsterID.Length; j++) {
                                if (monsterID[j] != null) {
                                    monsterID[i] = monsterID[j];
                                    monsterID[j] = null;
                                    break;
                                }
                            }
                        }
                    }
                    data.callback(monsterID);
                }
            });

            UpdateView();
        }

        /// <summary>
        /// The tapped index is used both as the view's button index and as the tenant list index. A
        /// tap on an existing pick removes it. Otherwise the tenant fills the first empty slot, or
        /// replaces slot 0 in single-pick mode. A tap when all five or ten slots are full does
        /// nothing.
        /// </summary>
        private void CallBackMonsterSelection(int monsterIndex) {
            if (tenantSelectionView.IsSelect(monsterIndex)) {
                return;
            }

            var tenant = House.UserDataTenants.GetTenantByIndex(monsterIndex);
            string monsterID = tenant.ally.unit.id;

            for (int i = 0; i < selectMax; i++) {
                if (this.monsterID[i] == monsterID) {
                    this.monsterID[i] = null;
                    UpdateView();
                    return;
                }
            }

            for (int i = 0; i < selectMax; i++) {
                if (this.monsterID[i] == null) {
                    this.monsterID[i] = monsterID;
                    UpdateView();
                    return;
                }
            }

            if (selectMax == 1) {
                this.monsterID[0] = monsterID;
                UpdateView();
                return;
            }
        }

        /// <summary>
        /// Clears every selection, then marks the button of each filled slot. isMax ends true only
        /// if every slot's ID has a button.
        /// </summary>
        private void UpdateView() {
            tenantSelectionView.DeselectAll();

            bool isMax = true;

            for (int i = 0; i < selectMax; i++) {
                int index = tenantSelectionView.GetTenantButtonIndex(monsterID[i]);
                if (index != -1) {       // 존재함
                    checkMark[i].SetActive(true);
                    checkMark[i].transform.SetParent(tenantSelectionView.GetTenantButtonObject(index).transform);
                    checkMark[i].transform.localPosition = new Vector3(137.5f, -137.5f, 0);
                }
                else {
                    isMax = isMax && false;
                    checkMark[i].SetActive(false);
                }
            }

            // A full multi-pick locks every button except the picked ones, which stay tappable so
            // they can be removed; the mask list is not applied in this branch. Otherwise only IDs
            // in monsterMaskID are locked, so that array must not be null; an empty array locks
            // nothing.
            if (selectMax > 1 && isMax) {
                for (int i = 0; i < tenantSelectionView.GetButtonCount(); i++) {
                    var tenant = House.UserDataTenants.GetTenantByIndex(i);
                    string monsterID = tenant.ally.unit.id;

                    tenantSelectionView.Select(i, true);

                    for (int j = 0; j < selectMax; j++) {
                        if (monsterID == this.monsterID[j]) {
                            tenantSelectionView.Select(i, false);
                        }
                    }
                }
            }
            else {
                for (int i = 0; i < tenantSelectionView.GetButtonCount(); i++) {
                    var tenant = House.UserDataTenants.GetTenantByIndex(i);
                    string monsterID = tenant.ally.unit.id;

                    for (int j = 0; j < monsterMaskID.Length; j++) {
                        if (monsterID == monsterMaskID[j]) {
                            tenantSelectionView.Select(i, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves every mark back to the parent captured in Awake. It runs before each Close so no
        /// mark stays under a tenant button.
        /// </summary>
        public void CheckMarkParentReset() {
            for (int i = 0; i < checkMark.Length; i++) {
                checkMark[i].transform.SetParent(checkParent);
            }
        }
    }
}
