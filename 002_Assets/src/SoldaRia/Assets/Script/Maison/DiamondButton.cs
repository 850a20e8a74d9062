/*
 * Shows a purchasable item's description and localized price on a button placed at
 * buttonPosition[index]. Index 0 right-aligns the price and hides the discount and bonus; other
 * indices show the discount as, e.g., "20%OFF" for 20. Clicks run the callback from the latest
 * SetData, and Select toggles the check box.
 */
namespace MaisonGUI
{
	using UnityEngine;
	using UnityEngine.Events;
	using UnityEngine.UI;
	using BriteVel;

	[RequireComponent(typeof(Button))]
	public class DiamondButton : MonoCached
	{
		[SerializeField] public Vector2[] buttonPosition;
		[SerializeField] public int[] DiamondValue;

		[SerializeField] private Text m_Amount;
		[SerializeField] private Text m_Price;
		[SerializeField] private Text m_PriceOff;
		[SerializeField] private Image m_BonusImage;
		[SerializeField] private Image m_CheckBox;

		private System.Action callback;

		protected override void Awake()
		{
			base.Awake();

			m_CheckBox.enabled = false;

			// Added once in Awake; SetData only replaces the callback, so listeners don't stack
			// when data is reset.
			GetComponent<Button>().onClick.AddListener(ButtonCallback);
		}

		public void SetData(int index, PurchasableItem diamond, int discount,
			System.Action callback)
		{
			m_Amount.text = diamond.description;
			m_Price.text = diamond.localizedPriceString;

			if(index == 0)
			{
				m_Price.alignment = TextAnchor.MiddleRight;
				m_PriceOff.gameObject.SetActive(false);
				m_BonusImage.gameObject.SetActive(false);
			}else
			{
				m_PriceOff.text = discount+"%OFF";
			}

			// index must lie within buttonPosition, or this lookup throws.
			GetComponent<RectTransform>().anchoredPosition = 
				buttonPosition[index];

			this.callback = callback;
		}

		private void ButtonCallback()
		{
			if(callback != null) callback();
		}

		public void Select(bool value)
		{
			m_CheckBox.enabled = value;
		}
	}
}
