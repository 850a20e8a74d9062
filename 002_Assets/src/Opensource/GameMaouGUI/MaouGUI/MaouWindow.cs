/*
 * A window with the player's name, level bar, house stats, id and one row per magic. UpdateView
 * runs on every Show, and again after a default-magic change or after the level-up popup finishes,
 * reading values again from House and DataBase. For each row it rewires the set and reinforce
 * buttons to that row's magic. The selected magic's set button is swapped for an indicator, and
 * reinforce is disabled when no next level exists. Awake subscribes to House.InitHouse, whose
 * handler here is empty.
 */
using UnityEngine;
using UnityEngine.UI;
using BriteVel;
using Domain = EldeVio.House;

namespace MaisonGUI
{
	public class MaouWindow : Window, ISubscriberDataOnly<bool>
	{
		[SerializeField]
		private Text userNameText;
		[SerializeField]
		private LevelProgressBar expBar;
		[SerializeField]
		private Text summonPointValue;
		[SerializeField]
		private Text maisonHPValue;
		[SerializeField]
		private Text magicPowerValue;
		[SerializeField]
		private Text userIDText;
		[SerializeField]
		private Text[] magicNameText;
		[SerializeField]
		private Text[] magicLevelText;
		[SerializeField]
		private Text[] magicInfoText;
		[SerializeField]
		private Button[] SettingButton;
		[SerializeField]
		private Button[] ReinforceButton;
		[SerializeField]
		private GameObject[] SettingNowObject;
		[SerializeField]
		private Color textColorDisable;

		protected override void Awake()
		{
			base.Awake();

			House.InitHouse.Subscribe(this);
		}

		void ISubscriberDataOnly<bool>.Event(bool eventData)
		{
		}

		public override void Show ()
		{
			base.Show ();

			UpdateView();
		}

		private void UpdateView()
		{
			Domain.Maou maou = House.UserDataMaou.Maou;
			userNameText.text = House.UserDataUser.Name;
			expBar.SetInfo(new LevelProgressBar.Data(maou.lvl.lvl, maou.lvl.prev, House.UserDataUser.Experiance, maou.lvl.next));
			summonPointValue.text = maou.house.sp.ToString();
			maisonHPValue.text = maou.house.defence.h.ToString();
			magicPowerValue.text = House.UserDataMagic.GetMagicPower().ToString();
			userIDText.text = House.UserDataUser.Id;

			string[] allMagicIds = House.UserDataMagic.GetAllMagicIds();
			// The row count comes from magicNameText, so the id list and the other row arrays must
			// be at least that long.
			for (int i = 0; i < magicNameText.Length; ++i)
			{
				Domain.Magic magic = DataBase.Magic.GetMagic(allMagicIds[i]);
				magicNameText[i].text = magic.name;
				magicLevelText[i].text = "Lv." + magic.level + "/5";
				magicInfoText[i].text = magic.description;

				// Listeners are cleared first because UpdateView runs repeatedly and would
				// otherwise add another handler on every call.
				SettingButton[i].onClick.RemoveAllListeners();
				SettingButton[i].onClick.AddListener(()=> {
					// magic is declared inside the loop, so each listener captures its own row's
					// magic.
					House.UserDataMagic.ChangeDefaultMagic(magic.id, UpdateView);
				});

				ReinforceButton[i].onClick.RemoveAllListeners();
				ReinforceButton[i].onClick.AddListener(()=> {
					PopupMagicLvUp.Show(magic.id, UpdateView);
				});

				// Only the row whose id matches the selected id shows the indicator. Every other
				// row shows the set button.
				if (House.UserDataMagic.GetSelectedMagicId() == magic.id) {
					SettingNowObject[i].SetActive(true);
					SettingButton[i].gameObject.SetActive(false);
				} else {
					SettingNowObject[i].SetActive(false);
					SettingButton[i].gameObject.SetActive(true);
				}

				//強化ボタン制御
				if(DataBase.Magic.GetNextLevel(magic).id == null) {
					// A next level with a null id means the magic cannot be reinforced further.
					ReinforceButton[i].interactable = false;
					ReinforceButton[i].GetComponentInChildren<Text>().color = textColorDisable;
				}
			}
		}


		private int GetMagicIndex(EldeVio.Battle.Property.Element element)
		{
			int magicIndex = 0;
			switch (element)
			{
				case EldeVio.Battle.Property.Element.Wood: magicIndex = 1; break;
				case EldeVio.Battle.Property.Element.Water: magicIndex = 2; break;
			}
			return magicIndex;
		}
	}
}
