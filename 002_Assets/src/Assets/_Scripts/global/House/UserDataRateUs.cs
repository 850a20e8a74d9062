/*
 * Decides whether to offer the rate prompt after a stage and handles its outcome. The prompt
 * appears only for the three stage ids in stageIds and only while isRated is false. Accepting
 * opens a store page chosen by platform, then a RateUs request grants presents and marks the
 * player as rated. Every path ends by invoking callback, either directly or through the thank-you
 * popup.
 */
using BriteVel;
using MaisonGUI;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace House
{
	public static class UserDataRateUs
	{
		private static HashSet<string> stageIds;

		private static bool isRated;

		static UserDataRateUs()
		{
			UserDataRateUs.stageIds = new HashSet<string>();
			UserDataRateUs.isRated = false;
			UserDataRateUs.stageIds.Add("0105");
			UserDataRateUs.stageIds.Add("0110");
			UserDataRateUs.stageIds.Add("0120");
		}

		/// <summary>
		/// Lets the caller seed the rated flag; true suppresses the prompt on every stage.
		/// </summary>
		public static void SetData(bool isAlreadyRated)
		{
			UserDataRateUs.isRated = isAlreadyRated;
		}

		public static void ShowRateUsPopup(string stageId, Action callback)
		{
			if (!UserDataRateUs.isRated && UserDataRateUs.stageIds.Contains(stageId))
			{
				PopupRateUs.ShowUp(delegate(bool result)
				{
					if (result)
					{
						if (Application.platform == RuntimePlatform.IPhonePlayer)
						{
							Application.OpenURL("https://itunes.apple.com/app/idYOUR_APP_STORE_ID");
						}
						else
						{
							Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_PACKAGE_NAME#details-reviews");
						}
						Connection.Net.Request(new global::EldeVio.Request.RateUs(delegate(global::EldeVio.Request.RateUs.Response response)
						{
							// On failure isRated stays false, so the prompt can appear again at a
							// listed stage.
							if (response.sucess)
							{
								UserDataPresent.AddPresent(response.presentArray);
								UserDataRateUs.isRated = true;
								PopupOK.Show(string.Empty, LocalManager.GetText("code.popupRateUs.Thankyou"), callback);
							}
							else
							{
								callback.Invoke();
							}
						}));
					}
					else
					{
						callback.Invoke();
					}
				});
			}
			else
			{
				callback.Invoke();
			}
		}
	}
}
