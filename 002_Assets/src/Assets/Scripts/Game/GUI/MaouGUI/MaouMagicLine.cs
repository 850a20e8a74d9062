/*
 * Shows one magic's row: its name, its level out of five, its current damage, and the next level's
 * damage and cost. The upgrade button is enabled only when a next level exists and the player's
 * points cover its cost. SetData also passes the select and upgrade callbacks to the row's
 * buttons, and SetSelected toggles the glow.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Domain = EldeVio.House;

namespace MaisonGUI
{
	public class MaouMagicLine : MonoBehaviour
	{
		[SerializeField]
		private Text m_MagicName;
		[SerializeField]
		private Text m_Level;
		[SerializeField]
		private Text m_Damage;
		[SerializeField]
		private Text m_NxtLvlDamagel;
		[SerializeField]
		private Text m_Cost;
		[SerializeField]
		private Image m_GlowImage;
		[SerializeField]
		private MaouMagicButton m_BtnSelectMagic;
		[SerializeField]
		private ConfirmButton m_BtnUpgrade;

		public void SetData(Domain.Magic magic, int userMagicPoints, System.Action callbackSelected, System.Action callbackUpgrade)
		{
			m_MagicName.text = magic.name;
			m_Level.text = magic.level + "/5";
			m_Damage.text = magic.damage.ToString();
			Domain.Magic nextLevel = DataBase.Magic.GetNextLevel(magic);
			// A next level with a null id means the magic is at its top level, so the row shows
			// "Max" and no cost.
			if (nextLevel.id == null)
			{
				m_BtnUpgrade.SetState(false);
				m_Cost.text = "-- MP";
				m_NxtLvlDamagel.text = "Max";
			}
			else if (nextLevel.cost > userMagicPoints)
			{
				// Reached when the cost exceeds the points, e.g. 30 MP needed with 20 held, so the
				// upgrade stays disabled. Equal points fall through to the enabled branch.
				m_Cost.text = nextLevel.cost + " MP";
				m_NxtLvlDamagel.text = nextLevel.damage.ToString();
				m_BtnUpgrade.SetState(false);
			}
			else
			{
				m_Cost.text = nextLevel.cost + " MP";
				m_NxtLvlDamagel.text = nextLevel.damage.ToString();
				m_BtnUpgrade.SetState(true);
			}
			
			m_BtnSelectMagic.Subscribe(callbackSelected);
			m_BtnUpgrade.Subscribe(callbackUpgrade);
		}

		public void SetSelected(bool value)
		{
			m_GlowImage.gameObject.SetActive(value);
		}
	}
}
