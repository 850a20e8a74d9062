/*
 * Generic base for tenant button lists: it holds the buttons and a map from tenant id to button
 * index.
 */
using System;
using EldeVio.House;
using UnityEngine.UI;
using System.Collections.Generic;
using BriteVel;

namespace MaisonGUI {
    public abstract partial class TenantOperator<T, L> : MonoCached where T : TenantButtonBase where L : LayoutGroup {

        /// <summary>
        /// Starts empty, so GetButtonCount returns 0 until buttons are created.
        /// </summary>
        protected T[] tenantButtons = new T[0];
        private Dictionary<String, Int32> tenantIdToBtnDic = new System.Collections.Generic.Dictionary<string, int>();

        protected abstract T tenantReferenceButton {
            get;
        }

		[UnityEngine.SerializeField]
		protected L layout;

        protected abstract void OnMonsterButtonClick(Int32 btnIndex);

        /// <summary>
        /// Throws KeyNotFoundException when the id is not in the map.
        /// </summary>
        protected T GetButtonByTenantId(String tenantId) {
            return tenantButtons[tenantIdToBtnDic[tenantId]];
        }

        public Int32 GetButtonCount() {
            return tenantButtons.Length;
        }
    }
}
