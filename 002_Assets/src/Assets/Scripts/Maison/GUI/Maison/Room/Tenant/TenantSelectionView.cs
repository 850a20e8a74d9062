/*
 * Tenant grid that forwards each button's index to one subscriber. When emptyTenantEnable is set,
 * Awake adds an extra button with an empty tenant and index -1, which the edit window treats as
 * clearing the tenant. ZeroButtonEnable depends on that button having been created.
 */
using System;
using UnityEngine;
using BriteVel;
using EldeVio;

namespace MaisonGUI
{
    public class TenantSelectionView : TenantOperatorGrid
    {
        System.Action<int> callback;
        TenantButton zeroButton;

		protected override void Awake()
		{
			base.Awake();

			if (emptyTenantEnable)
			{
				zeroButton = GameObject.Instantiate(tenantReferenceButton);
				zeroButton.SetParent(layout.transform);
				zeroButton.SetTenant(-1, new EldeVio.House.Tenant(), -1);
				zeroButton.AddButtonListener(OnMonsterButtonClick);
			}
		}

        public void Subscribe(System.Action<int> callback)
        {
            this.callback = callback;
        }

        public void ZeroButtonEnable(bool flag)
		{
            zeroButton.gameObject.SetActive(flag);
		}

        protected override void OnMonsterButtonClick(int btnIndex)
        {
            callback(btnIndex);
        }
    }
}
