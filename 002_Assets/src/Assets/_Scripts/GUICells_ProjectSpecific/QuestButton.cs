/*
 * Fills a quest button with grade stars, a stamp and its title and cost, and makes its click
 * report the quest to the given callback.
 */
using BriteVel;
using EldeVio.House;
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI {
    [RequireComponent(typeof(Button))]
    public class QuestButton : StageButton {
        [SerializeField] Image[] gradeStars;
        [SerializeField] GameObject stamp;

        public void SetData(House.UserDataQuestProgress.QuestData questData, System.Action<Quest> callback) {
            var quest = questData.quest;
            int grands = questData.progress.grade;
            for (int i = 0, imax = gradeStars.Length; i < imax ; i++) {
                Color color = Color.white;
                // Stars below the grade stay white and the rest turn black; grade 2 with three
                // stars gives white, white, black.
                if (i >= grands)
                    color = Color.black;
                gradeStars[i].color = color;
            }

            stamp.gameObject.SetActive(grands > 0);

            SetInfo(quest.title, quest.cost, () => {
                callback(quest);
            });
        }
    }
}
