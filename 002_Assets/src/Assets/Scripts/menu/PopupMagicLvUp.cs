/*
 * Confirms a magic level-up by showing the next level's cost and the player's current magic
 * points. Awake binds the buttons once. They read magicID and callback, which each Show
 * overwrites, so OK always acts on the latest data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using House;
using EldeVio.House;

namespace MaisonGUI
{		
	public class PopupMagicLvUp : PopupGeneric<PopupMagicLvUp.Data>
	{
		[SerializeField] Button OKButton;
		[SerializeField] Button CancelButton;
		[SerializeField] Button CloseButton;

		[SerializeField] Text UseMPText;
		[SerializeField] Text MaouMPText;
		private string magicID;
		private Action callback;

		protected override PopupID Key 
		{
			get { return PopupID.MagicLvUp; }
		}

		protected override void Awake()
		{
			base.Awake();

			CloseButton.onClick.AddListener(() => 
				{
					Close();
				});

			CancelButton.onClick.AddListener(() => 
				{
					Close();
				});

			OKButton.onClick.AddListener(() =>
			{
				// Close and the caller's callback run only when UpdateMagic completes.
				House.UserDataMagic.UpdateMagic(magicID, () =>
                    {
						Close();
						if (callback != null)
						{
							callback();
						}
					});
			});
		}

		public static void Show(string magicID, Action callback)
		{
			Enqueue(PopupID.MagicLvUp, new Data(magicID, callback));
		}

		protected override void Show(Data data)
		{
			magicID = data.magicID;
			callback = data.callback;
			UpdateView();
		}

		private void UpdateView()
		{
			var currentMagic = DataBase.Magic.GetMagic(magicID);
			// The cost shown is the next level's cost, not the current one.
			var nextLevelMagic = DataBase.Magic.GetNextLevel(currentMagic);

			UseMPText.text = nextLevelMagic.cost.ToString();
			MaouMPText.text = UserDataMagic.GetMagicPts().ToString();
		}

		public struct Data
		{
			public string magicID;
			public Action callback;

			public Data(string _magicID, Action _callback)
			{
				magicID = _magicID;
				callback = _callback;
			}
		}

    }
}
