/*
 * Rate prompt popup that is loaded from Resources on first use and reports the player's choice as
 * a bool. Awake sets isInstantiated and OnDestroy clears it, so ShowUp instantiates the prefab
 * only when no instance exists. Each button closes the popup, then invokes the callback with true
 * for OK and false for cancel. A null callback just closes the popup.
 */
using System;
using UnityEngine;

namespace MaisonGUI
{
	public class PopupRateUs : PopupGeneric<Action<bool>>
	{
		[SerializeField]
		private PopupButton btnCancel;

		[SerializeField]
		private PopupButton btnOK;

		private static bool isInstantiated;

		protected override PopupID Key
		{
			get
			{
				return PopupID.RateUs;
			}
		}

		protected override void Awake()
		{
			base.Awake();
			PopupRateUs.isInstantiated = true;
		}

		public static void ShowUp(Action<bool> callBack)
		{
			if (!PopupRateUs.isInstantiated)
			{
				UnityEngine.Object.Instantiate(Resources.Load(Settings.ResourcePath.Path(Settings.ResourcePath.ResourceFolder.Common) + "popupRateUs"));
			}
			PopupRateUs.Enqueue(PopupID.RateUs, callBack);
		}

		protected override void Show(Action<bool> data)
		{
			if (data != null)
			{
				this.btnOK.SetData(null, delegate
				{
					this.Close();
					data.Invoke(true);
				});
				this.btnCancel.SetData(null, delegate
				{
					this.Close();
					data.Invoke(false);
				});
			}
			else
			{
				this.Close();
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			PopupRateUs.isInstantiated = false;
		}
	}
}
