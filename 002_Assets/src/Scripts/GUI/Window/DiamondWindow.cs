/*
 * Lists in-app diamond packs on six buttons: one scene template plus five clones made in Awake.
 * Clicking a button selects it, switches the selection to it, or toggles it off, and the buy
 * button is enabled only while something is selected. Buying casts the selected index to a pack
 * value and resets the selection when the purchase callback returns, whatever its result.
 */
namespace MaisonGUI
{
	using System.Collections.Generic;

	using UnityEngine;
	using UnityEngine.UI;

	using BriteVel;

	public class DiamondWindow : Window 
	{
		[SerializeField] private DiamondButton m_DiamondButton;
		[SerializeField] private ConfirmButton m_BuyButton;
		[SerializeField] private Button SignageButton;
		private List<DiamondButton> m_DiamondtButtonList = new List<DiamondButton>();

		private PurchasableItem[] m_DiamondPacks;
		
		private int selectedIndex = -1;

		protected override void Awake() 
		{ 
			base.Awake();
			m_DiamondtButtonList.Add(m_DiamondButton);
			Transform parent = m_DiamondButton.transform.parent;
			Vector3 localScale = m_DiamondButton.transform.localScale;
			// The loop starts at 1 because the template already holds slot 0. The list ends with
			// six buttons, and Show indexes the packs and prices arrays 0 to 5.
			for(int i = 1; i < 6; i++)
			{
				DiamondButton b = Object.Instantiate(m_DiamondButton);
				b.SetParent(parent);
				b.selfTransform.localScale = localScale;
				m_DiamondtButtonList.Add(b);
			}

			m_DiamondPacks = Common.InAppShop.AllItems();
			m_BuyButton.Subscribe(()=>
			{
				if(selectedIndex >= 0)
				{
					// The button index doubles as the pack enum value, so button order must match
					// pack order.
					Common.InAppShop.Buy( (Common.InAppShop.Pack)selectedIndex, (isOk)=>
					{
						Reset();
					});
				}
			});
		}

		private void Reset()
		{
			m_BuyButton.SetState(false);
			selectedIndex = -1;
			DeSelectAllButtons();		
		}

		public override void Show() 
		{
			base.Show();		

			Reset();
			int[] prices = new int[] { 0, 33, 41, 44, 47, 51 };
			int count = m_DiamondtButtonList.Count;
			for(int i = 0; i < count; i++)
			{
				int index = i;
				// index copies i so each lambda keeps its own slot rather than the loop's final
				// value.
				m_DiamondtButtonList[i].SetData(i,m_DiamondPacks[i], prices[i], ()=>
				{
					DeSelectAllButtons();
					// Example: with 2 selected, clicking 2 clears the selection to -1 and clicking
					// 4 selects 4; the buy button state follows.
					if(selectedIndex >= 0)
					{
						if(selectedIndex != index)
						{
							m_DiamondtButtonList[index].Select(true);
							selectedIndex = index;
						}
						else
							selectedIndex = -1;
					}
					else
					{
						m_DiamondtButtonList[index].Select(true);
						selectedIndex = index;
					}

					m_BuyButton.SetState(selectedIndex >= 0);
				});
			}
		}

		private void DeSelectAllButtons()
		{
			int count = m_DiamondtButtonList.Count;
			for(int i = 0; i < count; i++)
			{
				m_DiamondtButtonList[i].Select(false);
			}
		}
	}
}
