/*
 * Starts a daily-quest battle from a button. A click opens the stage confirm window for the
 * current daily quest. Its confirm callback opens friend selection, and the chosen friend and the
 * confirmed items then start the battle.
 */
using EldeVio.House;
using BriteVel;
using UnityEngine.UI;
using UnityEngine.Events;

namespace MaisonGUI
{
    [UnityEngine.RequireComponent(typeof(Button))]
    public class DailyQuestButton : ButtonCommonAction
    {
        protected override void Awake()
        {
            base.Awake();
            //If the weekday does not have a daily quest, deactivate it
            gameObject.SetActive(DataBase.DailyQuest.Data.Length > 0);

            //Subscribe callback for battle button
            var thisButton = GetComponent<UnityEngine.UI.Button>();
            // Drops listeners already added in code, such as any from base.Awake, so a click runs
            // only the chain below.
            thisButton.onClick.RemoveAllListeners();

            thisButton.onClick.AddListener(() =>
            {
                pointerDown();
                // Looked up on each click rather than in Awake, so the quest matches the time of
                // the click.
                var daily = DataBase.DailyQuest.GetCurrentQuest();
                // A null friend id makes the confirm window show an empty friend frame; the friend
                // is picked afterwards in FriendSelectionWindow.
                StageConfirm.Show(StageConfirm.Type.Daily, daily.quest.title, daily.quest.id, null, (Item[] items) =>
                {
                    FriendSelectionWindow.Show((friendId) =>
                    {
                        House.InitHouse.GoToBattle(daily.quest, friendId, items, true);
                    });
                });
            });
        }
    }
}
