/*
 * Shows one slot of the weekly present row. The popup supplies the icon and quantity and writes
 * itemName directly. SetState only plays the animation, so the mark must already be active through
 * IsCheck.
 */
using BriteVel;
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI
{
	public class DailyPresentPanelWeekly : BriteVel.MonoCached
	{
		[SerializeField]
		private Animation checkMark;

		[SerializeField]
		private Image iconImage;

		[SerializeField]
		public Text itemName;

		[SerializeField]
		private Text quantity;

		public void SetData(Sprite icon, int quantity)
		{
			this.iconImage.sprite = icon;
			this.quantity.text = "x" + quantity;
		}

		public void IsCheck(bool value)
		{
			this.checkMark.gameObject.SetActive(value);
		}

		public void SetState(bool isNew)
		{
			if (isNew)
			{
				this.checkMark.Play();
			}
		}
	}
}
