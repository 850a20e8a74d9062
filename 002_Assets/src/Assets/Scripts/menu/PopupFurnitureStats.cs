/*
 * Shows a shop furniture's price, sale price, owned counts, image and bonus values, with buy, sell
 * and cancel buttons. Show enables buy only when gold covers the cost, and sell only when an
 * unused piece exists. Buy reports true to the caller, then buys one piece; on completion it
 * updates the shop item, closes and shows purchase feedback. Sell closes the popup, asks for
 * confirmation and sells if the player confirms.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using BriteVel;
using House;
using EldeVio.House;


namespace MaisonGUI
{
	public class PopupFurnitureStats : PopupGeneric<PopupFurnitureStats.Data>
	{
		[SerializeField] Button btnPurchase;
		[SerializeField] Button btnSell;
		[SerializeField] Button btnCancel;
		[SerializeField] Text name;
		[SerializeField] Text cost;
		[SerializeField] Text saleCost;
		[SerializeField] Text freeCount;
		[SerializeField] Text inUseCount;

		[SerializeField] Text hp;
		[SerializeField] Text attackDelay;
		[SerializeField] Text speed;
		[SerializeField] Text strength;
		[SerializeField] Text recoveryUp;
		[SerializeField] Text rangeUp;
		[SerializeField] Text defence;
		[SerializeField] Image image;

		/// <summary>
		/// Shop row that raised this popup, taken from the data and told about buys and sales.
		/// </summary>
		ShopItem m_ShopItem;
		protected override void Show(Data data)
		{
			var furnitureData = data.furnitureData.furniture;
            m_ShopItem = data.shopitem;
			name.text = furnitureData.name;
			cost.text = furnitureData.cost.ToString ();
			saleCost.text = furnitureData.saleCost.ToString ();
			freeCount.text = data.furnitureData.unUsedCount.ToString ();
			inUseCount.text = data.furnitureData.usedCount.ToString ();
			image.sprite = ImageManagerFurniture.GetSprite (furnitureData.id);
			// Each label shows one bonus sub-field as its number.
			hp.text = furnitureData.bonus.d.h.ToString();
			attackDelay.text = furnitureData.bonus.p.tA.ToString();
			speed.text = furnitureData.bonus.p.sW.ToString();
			strength.text = furnitureData.bonus.a.p.ToString();
			recoveryUp.text = furnitureData.bonus.tR.ToString();
			rangeUp.text = furnitureData.bonus.p.rA.ToString();
			defence.text = furnitureData.bonus.d.s.ToString();

			// Cleared because listeners are added again on every Show.
			btnPurchase.onClick.RemoveAllListeners();
			btnSell.onClick.RemoveAllListeners();
			btnCancel.onClick.RemoveAllListeners();

			if(UserDataResources.IsEnougth(UserResourceType.Gold, furnitureData.cost))
			{
				btnPurchase.interactable = true;
			}
			else
			{
				btnPurchase.interactable = false;
			}

			// Sell is disabled when unUsedCount is below 1, so only unused pieces can be offered
			// for sale.
			if(data.furnitureData.unUsedCount < 1)
			{
				btnSell.interactable = false;
			}
			else
			{
				btnSell.interactable = true;
			}

			btnPurchase.onClick.AddListener(() =>
			                                {
				// The caller hears true before the purchase request is sent, not after it
				// completes.
				data.callback(true);
				UserDataFurniture.BuyFurniture(furnitureData.id, 1, ()=> 
				                               {
					m_ShopItem.OnBuy();
					Close();
					PopupPurchaseFeedBack.Show(furnitureData);
				});
			});

			btnCancel.onClick.AddListener (() => 
			                               {
				data.callback(false);
				Close();
			});

			btnSell.onClick.AddListener(() =>
			{
				// Closes first so the confirmation popup follows; choosing cancel there does
				// nothing more.
				Close();
				PopupCancelOK.Show(string.Empty, LocalManager.GetText("code.Popup.furniturePurchaseConfirm"), () => 
				                   {
					// Sells this one furniture id and, on completion, tells the shop row.
					UserDataFurniture.SellFurniture(new string[] {data.furnitureData.id}, ()=>
					                                {
						m_ShopItem.OnSale(data.furnitureData.id);
					});
				}, () => 
				{
					//do nothing. just close.
				});
			});
		}

		protected override PopupID Key
		{
			get { return PopupID.FurnitureStats; }
		}

		public static void Show(ShopFurniture selectedFurniture, ShopItem shopitem, System.Action<bool> callback)
		{
			Enqueue(PopupID.FurnitureStats, new Data(selectedFurniture, shopitem, callback));
		}

		public struct Data
		{
            public ShopItem shopitem;
            public ShopFurniture furnitureData;
			public System.Action<bool> callback;
            public Data(ShopFurniture furniture, ShopItem shopItem, System.Action<bool> callback)
			{
				furnitureData = furniture;
                shopitem = shopItem;
				this.callback = callback;
			}

		}
	}
}
