/*
 * Fills one endless-battle entry in the list. SetData sets the title, the cost and the selection
 * callback through StageButton.SetInfo. It then shows whether the next run is free, the best wave
 * reached and the battle's end date, taken from user progress and battle data.
 */
using UnityEngine;
using UnityEngine.UI;

using BriteVel;

using EldeVio;
using EldeVio.House;

namespace MaisonGUI
{
    [RequireComponent(typeof(Button))]
    public class EndlessButton : StageButton
    {
        [SerializeField]
        private Text waveNum;

        [SerializeField]
        private Text endInfo;

        [SerializeField]
        private GameObject isFree;

        protected override void Awake()
        {
            base.Awake();
        }

        public void SetData(EndlessBattle endlessBattle, System.Action<string> callback)
        {
            // Copied into a local so that the lambda given to SetInfo passes this battle's id to
            // the callback when the button is selected.
            var id = endlessBattle.id;

            SetInfo(endlessBattle.title, endlessBattle.cost, () => callback(id));
            var progress = House.UserDataEndlessProgress.GetProgressByEndlessId(id);

            isFree.gameObject.SetActive(!House.UserDataEndlessProgress.IsOnCooldown(id));
            // The stored bestWave is shown plus one, so a bestWave of 4 appears as 5; the number
            // replaces the SeparatorDigit placeholder in the localized text.
            waveNum.text = LocalManager.GetText("gui.Window_QuestScreen_EndlessBattle.BestWaveNumber").Replace(LocalManager.SeparatorDigit.ToString(), (progress.bestWave+1).ToString());

            // Japanese uses ja-JP formatting and every other language uses zh-TW; the chosen
            // culture's LongDatePattern formats the end date below.
            var culture =
                LocalManager.CurrentLanguage == LocalFile.Language.jp
                ?
                new System.Globalization.CultureInfo("ja-JP", false)
                :
                new System.Globalization.CultureInfo("zh-TW", false);

            var dateTimeFormat = culture.DateTimeFormat;

            endInfo.text = LocalManager.GetText("gui.Window_QuestScreen_EndlessBattle.EndDate").Replace(LocalManager.SeparatorDigit.ToString(),
                DataBase.EndlessBattle.GetEndDate(id).ToString(dateTimeFormat.LongDatePattern));
        }
    }
}
