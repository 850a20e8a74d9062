/*
 * Renders one day of the daily present calendar: an icon sized from its sprite, a localized name,
 * the day label and a check mark. SetData picks the icon and text by present type. It first clears
 * any tenant rank decoration so a reused panel does not keep it, and only tenant presents turn the
 * rank badge and gold plate back on. IsCheck shows the check mark without animation, and SetState
 * shows it and plays its animation.
 */
using BriteVel;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI
{
	public class DailyPresentPanelDays : BriteVel.MonoCached
	{
		/// <summary>
		/// Adds a rank badge and a plate swap to the tenant sprite lookup. For rank strings other
		/// than "4" or "5", SetRank still shows the badge and the gold plate but leaves rankIcon
		/// unchanged.
		/// </summary>
		[Serializable]
		private class PresentTenantRank : PresentTenant
		{
			[SerializeField]
			public GameObject rankRoot;

			[SerializeField]
			public Image rankIcon;

			[SerializeField]
			public Sprite rank4;

			[SerializeField]
			public Sprite rank5;

			[SerializeField]
			public Image plateImage;

			[SerializeField]
			public Sprite plateGoldSprite;

			[SerializeField]
			public Sprite plateNormalSprite;

			public void SetRank(string rank)
			{
				this.rankRoot.SetActive(true);
				this.plateImage.sprite = this.plateGoldSprite;
				string text = rank;
				if (text != null)
				{
					if (text == "4")
					{
						this.rankIcon.sprite = this.rank4;
						return;
					}
					if (text == "5")
					{
						this.rankIcon.sprite = this.rank5;
						return;
					}
				}
			}

			public void HideRank()
			{
				this.rankRoot.SetActive(false);
				this.plateImage.sprite = this.plateNormalSprite;
			}
		}

		[SerializeField]
		private DailyPresentPanelDays.PresentTenantRank presentTenant;

		[SerializeField]
		private Image icon;

		[SerializeField]
		private Sprite iconDiamond;

		[SerializeField]
		private Sprite iconCoins;

		[SerializeField]
		private Animation checkMark;

		[SerializeField]
		private Image arrowImage;

		[SerializeField]
		public Text itemName;

		[SerializeField]
		private Text day;

		public void SetData(EldeVio.House.PresentData presentData, int day)
		{
			Sprite sprite = null;
			string text = string.Empty;
			this.presentTenant.HideRank();
			switch (presentData.t)
			{
			case EldeVio.House.PresentData.PresentType.Furniture:
				sprite = House.ImageManagerFurniture.GetSprite(presentData.typeId);
				text = DataBase.Furniture.GetFurniture(presentData.typeId).name;
				break;
			case EldeVio.House.PresentData.PresentType.Coins:
				sprite = this.iconCoins;
				text = LocalManager.GetText("code.itembox.coin");
				break;
			case EldeVio.House.PresentData.PresentType.Diamonds:
				sprite = this.iconDiamond;
				text = LocalManager.GetText("code.itembox.diamond");
				break;
			// For tenants, typeId carries the rank string; it drives the badge, the sprite and the
			// number in the label.
			case EldeVio.House.PresentData.PresentType.Tenant:
				this.presentTenant.SetRank(presentData.typeId);
				sprite = this.presentTenant.GetTenantSprite(presentData.typeId);
				text = LocalManager.GetTextReplaceNumber("code.itembox.tenantRank", presentData.typeId);
				break;
			case EldeVio.House.PresentData.PresentType.Item:
				sprite = DataBase.Item.GetSprite(DataBase.Item.GetItemTypeByID(presentData.typeId));
				text = DataBase.Item.GetItem(presentData.typeId).name;
				break;
			// Unknown types leave the icon empty and the name blank, and the size step below is
			// skipped.
			default:
				sprite = null;
				break;
			}
			this.icon.sprite = sprite;
			if (sprite != null)
			{
				// Sprite bounds are in world units and are scaled by 100 to a pixel size; for
				// example, bounds of 1.28 x 0.64 give a 128 x 64 rect.
				Vector2 size = sprite.bounds.size * 100f;
				this.icon.rectTransform.sizeDelta = new Vector3(size.x, size.y);
			}
			this.day.text = LocalManager.GetTextReplaceNumber("gui.popupDailyBonusDays.days", day);
			this.itemName.text = text;
		}

		public void ShowArrow(bool value)
		{
			this.arrowImage.gameObject.SetActive(value);
		}

		public void IsCheck(bool value)
		{
			this.checkMark.gameObject.SetActive(value);
		}

		/// <summary>
		/// Only true does anything; false leaves the check mark as IsCheck left it.
		/// </summary>
		public void SetState(bool isNew)
		{
			if (isNew)
			{
				this.checkMark.gameObject.SetActive(true);
				this.checkMark.Play();
			}
		}
	}
}
