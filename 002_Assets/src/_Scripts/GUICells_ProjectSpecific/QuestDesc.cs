/*
 * Shows a quest's description with its finished or unfinished reward text, and passes the quest on
 * to the required enemy info.
 */
using BriteVel;
using EldeVio.House;
using UnityEngine;

namespace MaisonGUI {
    [RequireComponent(typeof(QuestEnemyInfo))]
    public class QuestDesc : StageDesc {
        public void SetData(Quest quest) {
            var rewardText = quest.rTxt;
            if (House.UserDataQuestProgress.IsQuestFinished(quest.id)) {
                rewardText = quest.rcTxt;
            }

            SetData(quest.desc, rewardText);
            GetComponent<QuestEnemyInfo>().SetData(quest);
        }
    }
}
