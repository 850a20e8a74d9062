/*
 * Fills a panel with the player's name, public id, level progress and house stats, plus the
 * selected magic's damage, description and element icon. Show and FromStack both call Refresh
 * after their base call. As a result, the values are read again from House and DataBase each time
 * the panel opens or comes back from the stack. Refresh also re-subscribes the magic button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Domain = EldeVio.House;

namespace MaisonGUI
{
	public class MaouInfoPanel : Panel
	{
		[SerializeField]
		private LevelProgressBar m_LevelProgress;
		[SerializeField]
		private Text m_MaouName;
		[SerializeField]
		private Text m_SummonPoints;
		[SerializeField]
		private Text m_HouseHp;
		[SerializeField]
		private Text m_HouseMagic;
		[SerializeField]
		private Text m_PublicId;
		[SerializeField]
		private Text m_MagicDescription;
		[SerializeField]
		private Text m_MagicDamage;
		[SerializeField]
		private Image m_ImageFire;
		[SerializeField]
		private Image m_ImageWater;
		[SerializeField]
		private Image m_ImageLeaf;
		[SerializeField]
		private MaouMagicButton m_MagicButton;
		[SerializeField]
		private InputField m_PromoInputField;

		public override void Show()
		{
			base.Show();
			Refresh();
		}

		public override void FromStack()
		{
			base.FromStack();
			Refresh();
		}

		private void Refresh()
		{
			// The selected magic is looked up first because its element picks the icon, and its
			// damage and description fill two texts below.
			Domain.Magic magic = DataBase.Magic.GetMagic(House.UserDataMagic.GetSelectedMagicId());
			// All three icons are hidden before the switch, so only the one matching the element
			// stays visible. An element with no case leaves all three hidden.
			m_ImageFire.gameObject.SetActive(false);
			m_ImageWater.gameObject.SetActive(false);
			m_ImageLeaf.gameObject.SetActive(false);
			switch (magic.element)
			{
				case EldeVio.Battle.Property.Element.Fire: m_ImageFire.gameObject.SetActive(true); break;
				case EldeVio.Battle.Property.Element.Water: m_ImageWater.gameObject.SetActive(true); break;
				case EldeVio.Battle.Property.Element.Wood: m_ImageLeaf.gameObject.SetActive(true); break;
			}

			Domain.Maou maou = House.UserDataMaou.Maou;
			m_MaouName.text = House.UserDataUser.Name;
			m_SummonPoints.text = maou.house.sp.ToString();
			m_HouseHp.text = maou.house.defence.h.ToString();
			m_MagicDamage.text = magic.damage.ToString();
			m_HouseMagic.text = House.UserDataMagic.GetMagicPower().ToString();
			m_PublicId.text = House.UserDataUser.Id;
			m_MagicDescription.text = magic.description;
			// The bar receives the level and the previous and next thresholds around the current
			// experience.
			m_LevelProgress.SetInfo(new LevelProgressBar.Data(maou.lvl.lvl, maou.lvl.prev, House.UserDataUser.Experiance, maou.lvl.next));
			// Subscribe keeps a single callback, so calling it on every Refresh replaces the
			// handler rather than stacking it.
			m_MagicButton.Subscribe(() =>
			{
				Debug.Log("Clicked");
			});
		}
	}
}
