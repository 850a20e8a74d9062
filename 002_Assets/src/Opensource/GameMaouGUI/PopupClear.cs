/*
 * A popup with one button that closes it. ShowPopup queues it through the shared popup queue, and
 * Show has nothing to fill in.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI
{
	public class PopupClear : Popup
	{
		[SerializeField]
		private Button button;

		protected override PopupID Key { get { return PopupID.Clear; } }

		protected override void Awake()
		{
			base.Awake();
			this.button.onClick.AddListener(this.Close);
		}

		public static void ShowPopup()
		{
			Enqueue(PopupID.Clear);
		}

		protected override void Show()
		{}
	}
}
