/*
 * Fills the quest confirm window for normal and daily quests. OnShow resolves the quest from the
 * stored stage id and type, then shows either the star panel or the daily drop panel. It also
 * shows the enemy element counts, the earned stars, the rewards and the stamina cost. The minimap
 * is hidden while the window shows and restored in OnHide.
 */
using EldeVio;
using EldeVio.House;
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI
{
    public class StageConfirmQuest : StageConfirm
    {
        [SerializeField]
        private QuestEnemyInfo questEnemyInfo;

        [SerializeField]
        private GameObject[] GoodStar;

        [SerializeField]
        private GameObject[] BadStar;

        [SerializeField]
        private Image WeekDayImage;

        [SerializeField]
        private Image WeekItemImage;

        [SerializeField]
        private Text GoldCountText;

        [SerializeField]
        private Sprite[] WeekDaysSprite;

        [SerializeField]
        private GameObject StarGold;

        [SerializeField]
        private GameObject StarBrown;

        [SerializeField]
        private GameObject DailyQuest;

        [SerializeField]
        private Text StaminaValueText;

        [SerializeField]
        private Text DiamondValueText;

        [SerializeField]
        private Text CoinValueText;

        [SerializeField]
        private Text ExpValueText;

        protected override void OnShow()
        {
            Minimap.Hide();
            Quest quest;
            if (globalType == Type.Daily)
            {
                // Daily stage ids are looked up in the daily quest table rather than the world
                // table, and they carry a drop item that the panel below shows.
                quest = DataBase.DailyQuest.GetDailyQuestById(globalStageId).quest;

                StarGold.SetActive(false);
                StarBrown.SetActive(false);
                DailyQuest.SetActive(true);

                var dropItem = DataBase.DailyQuest.GetDailyQuestById(globalStageId).dropItem;

                // weekDay indexes WeekDaysSprite directly, so the array needs a sprite for every
                // weekDay value used in the data.
                WeekDayImage.overrideSprite = WeekDaysSprite[dropItem.weekDay];
                WeekItemImage.overrideSprite = DataBase.Item.GetSprite(dropItem.key);
                WeekItemImage.SetNativeSize();

                // A count of 1 shows no number; any other count is shown, for example 3.
                if (dropItem.count != 1)
                {
                    GoldCountText.text = dropItem.count.ToString();
                }
                else 
                {
                    GoldCountText.text = string.Empty;
                }

            }
            else
            {
                quest = DataBase.World.GetQuest(globalStageId);
                StarGold.SetActive(true);
                StarBrown.SetActive(true);
                DailyQuest.SetActive(false);
            }

            questEnemyInfo.SetData(quest);

            QuestProgress questProgress = House.UserDataQuestProgress.GetQuestProgress(quest.id);

            for (int i = 0; i < GoodStar.Length; i++)
            {
                // grade is the number of earned stars. With grade 2 and three slots, slots 0 and 1
                // show GoodStar and slot 2 shows BadStar; BadStar needs at least as many entries
                // as GoodStar.
                if (questProgress.grade > i)
                {
                    GoodStar[i].SetActive(true);
                    BadStar[i].SetActive(false);
                }
                else
                {
                    GoodStar[i].SetActive(false);
                    BadStar[i].SetActive(true);
                }
            }

            // Finished quests show the rc reward values, and unfinished ones show the r values.
            if (House.UserDataQuestProgress.IsQuestFinished(globalStageId))
            {
                DiamondValueText.text = quest.rc.d.ToString();
                CoinValueText.text = quest.rc.c.ToString();
                ExpValueText.text = quest.rc.exp.ToString();

            }
            else
            {
                DiamondValueText.text = quest.r.d.ToString();
                CoinValueText.text = quest.r.c.ToString();
                ExpValueText.text = quest.r.exp.ToString();
            }

            StaminaValueText.text = quest.cost.ToString();
        }

        protected override void OnHide()
        {
            base.OnHide();
            Minimap.ShowUp();
        }

    }
}
