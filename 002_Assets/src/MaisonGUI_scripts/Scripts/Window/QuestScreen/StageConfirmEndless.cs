/*
 * Fills the endless-battle confirm window. OnShow shows the ticket cost and best wave for the
 * stored stage id. It then resizes a list of reward rows, cloned from a template, to match the
 * battle's reward array, and fills each row with an icon and text chosen by reward kind.
 */
using BriteVel;
using EldeVio.House;
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI {
	public class StageConfirmEndless : StageConfirm 
	{
		[SerializeField]
		private Sprite rewardIconGold;

		[SerializeField]
		private Sprite rewardIconItem;

		[SerializeField]
		private Sprite rewardIconMonster;

		[SerializeField]
		private Text TicketValueText;

		[SerializeField]
		private Text BestWaveValueText;

		[SerializeField]
		private StageConfirmEndlessReward rewardInfo;

		/// <summary>
		/// Holds only clones; the template in rewardInfo stays outside this list and is hidden
		/// after each fill.
		/// </summary>
		private System.Collections.Generic.List<StageConfirmEndlessReward>rewardInfoList = new System.Collections.Generic.List<StageConfirmEndlessReward>();

		protected override void OnShow () {
			SpecialResource.SetResource(SpecialResource.ResourceType.EndlessTicket);

			var endlessProgress = House.UserDataEndlessProgress.GetProgressByEndlessId(globalStageId);
			var endlessData = DataBase.EndlessBattle.GetEndlessBattleById(globalStageId);

			TicketValueText.text = endlessData.cost.ToString();
			// The stored best wave is shown plus one, so 0 appears as 1.
			BestWaveValueText.text = (endlessProgress.bestWave + 1).ToString();
			var rewardList = endlessData.rArr;
			var rewardInfoStore = rewardInfo.transform.parent;

			// The template is switched on while cloning so that the copies start active, then
			// switched off at the end of OnShow.
			rewardInfo.gameObject.SetActive(true);

			for (int i = rewardInfoList.Count; i < rewardList.Length; i++) 
			{
				StageConfirmEndlessReward rewardClone = GameObject.Instantiate<StageConfirmEndlessReward>(rewardInfo);
				rewardClone.transform.SetParent(rewardInfoStore, false);
				rewardInfoList.Add(rewardClone);
			}

			for (int i = rewardList.Length; i < rewardInfoList.Count; i++) 
			{
				GameObject.Destroy(rewardInfoList[i].gameObject);
			}

			// Example: with 5 rows and 3 rewards, rows 3 and 4 are destroyed and 2 entries are
			// removed. After growth the count already equals the reward count, so nothing is
			// removed.
			rewardInfoList.RemoveRange(rewardList.Length, rewardInfoList.Count - rewardList.Length);


			for (int i = 0; i < rewardList.Length; i++) 
			{
				var rewardEntry = rewardList[i];

				Sprite sprite = null;
				string rewardText = string.Empty;

				// Gold takes priority over a monster, and a monster over an item; a reward with
				// none of the three gets a null sprite and empty text.
				if (rewardEntry.c > 0) 
				{
					sprite = rewardIconGold;
					rewardText = rewardEntry.c.ToString ();
				} 
				else if (!string.IsNullOrEmpty(rewardEntry.msId)) 
				{
					sprite = rewardIconMonster;

					rewardText = "x1";
				} 
				else if (!string.IsNullOrEmpty(rewardEntry.iId)) 
				{
					sprite = rewardIconItem;
					rewardText = rewardEntry.iCount.ToString ();
				}

				rewardInfoList[i].SetInfo (rewardEntry.wIndex, sprite, rewardText);
			}

			rewardInfo.gameObject.SetActive(false);
		}

	}
}
