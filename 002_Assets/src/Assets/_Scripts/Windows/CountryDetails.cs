/*
 * Lists a country's quests as buttons and shows the details of the selected one. The static Show
 * stores the title, quests and callback, then opens the window; the instance Show reads them, so
 * the static call must come first. Confirming passes the selected quest id back, and destroying
 * the window clears the stored values.
 */
using BriteVel;
using LitJson;
using EldeVio.House;
using UnityEngine;
using UnityEngine.UI;
namespace MaisonGUI {
    public class CountryDetails : StageDetail<QuestButton>
    {
        [SerializeField] QuestDesc questDetails;
        [SerializeField] Text title;
        string selectedStage;
        static string staticTitle;
        static House.UserDataQuestProgress.QuestData[] staticQuestList;
        static System.Action<string> staticCallback;

        public static void Show(string title, House.UserDataQuestProgress.QuestData[] questList, System.Action<string> callback) {
            staticTitle = title;
            staticQuestList = questList;
            staticCallback = callback;
            Window.WindowShow(WindowID.QuestView);
        }

        public override void Show() 
        {
            base.Show();
            SpecialResource.SetResource(SpecialResource.ResourceType.Stars);
            var questList = staticQuestList;
            // Reverses the stored array in place, so the caller's array changes order too.
            System.Array.Reverse(questList);
            title.text = staticTitle;
            BuildButtons(questList.Length);
            int total = 0;

            for (int i = 0; i < questList.Length; i++) 
            {
                var questData = questList[i];
                // Negative grades count as zero in the running total.
                total += Mathf.Max(0, questData.progress.grade);
                questButtonList[i].SetData(questData, OnSelection);
            }

            DeselectAll();
            questButtonList[0].Select(true);
        }

        protected void OnSelection(Quest quest) {
            selectedStage = quest.id;
            questDetails.SetData(quest);
        }
        
        private void DeselectAll()
        {
            for (int i = 0, imax = questButtonList.Count; i < imax; i++)
            {
                 questButtonList[i].Select(false);
            }
        }

        protected override void OnConfirm() {
            // Passes the id chosen in OnSelection; it stays null if no quest was selected.
            staticCallback.Invoke(selectedStage);
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            staticCallback = null;
            staticQuestList = null;
            staticTitle = null;
        }
    }
}
