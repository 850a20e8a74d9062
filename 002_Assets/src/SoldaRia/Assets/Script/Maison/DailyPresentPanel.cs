/*
 * Displays one present entry: icon and an "x" plus quantity label, a check mark shown or hidden by
 * IsCheck, and its animation played only for new entries.
 */
namespace MaisonGUI
{
	using UnityEngine;
	using UnityEngine.UI;

	using BriteVel;

	public class DailyPresentPanel : MonoCached
	{
		[SerializeField]public Text itemName;
		[SerializeField]private Animation checkMark;
		[SerializeField]private Image iconImage;
		[SerializeField]private Text quantity;

		public void SetData(Sprite icon, int quantity)
		{
			iconImage.sprite = icon;
			this.quantity.text = "x" + quantity;
		}

		public void IsCheck(bool value)
		{
			checkMark.gameObject.SetActive(value);
		}

		public void SetState(bool isNew)
		{
			if(isNew)
				checkMark.Play();
		}
	}
}
