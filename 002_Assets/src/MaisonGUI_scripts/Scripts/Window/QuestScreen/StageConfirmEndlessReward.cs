/*
 * Shows one endless reward row: the wave index placed into the localized wave label, plus the
 * reward icon and the value text.
 */
using UnityEngine;
using UnityEngine.UI;
using BriteVel;

namespace MaisonGUI {

	public class StageConfirmEndlessReward :MonoBehaviour
	{
		[SerializeField]
		private Image iconImage;
	
		[SerializeField]
		private Text waveText;

		[SerializeField]
		private Text valueText;

		public void SetInfo ( int waveIndex, Sprite icon, string text)
		{
			// The wave index is inserted as given, with no +1 added.
			waveText.text = LocalManager.GetText("gui.Window_QuestScreen_EndlessBattle.BestWaveNumber").Replace(LocalManager.SeparatorDigit.ToString(), waveIndex.ToString());

			iconImage.sprite = icon;
			valueText.text = text;
		}
	}

}
