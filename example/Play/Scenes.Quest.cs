// The house scene's part for the way to the battles: the map, stage confirmation, helper selection, daily and endless battles.
using BriteVel;
using MaisonGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
    public static partial class Scenes
    {
        static partial void HouseQuest()
        {
            // The hall's button to the map, at the bottom right (in this screen's pixels: where the first tutorial's last
            // hotel message points), and the map's window (the map itself is the core's Minimap).
            PlayerLoop.Spawn<MainMenuButton>("QuestButton", button =>
            {
                Set(button, "windowId", WindowID.Quest);
                button.transform.position = new Vector3(1180f, 100f);
                ((RectTransform)button.transform).sizeDelta = new Vector2(150f, 150f);
            });
            PlayerLoop.Spawn<WindowMap>("WindowMap", window => Set(window, "id", WindowID.Quest));
            // The special battles, which the map's special button and the item board's survival ticket open: today's daily
            // quest and the endless battle.
            WindowSpecialstages special = PlayerLoop.Spawn<WindowSpecialstages>("WindowSpecialstages", window => Set(window, "id", WindowID.SpecialBattleView));
            PlayerLoop.Spawn<DailyQuestButton>("DailyQuestButton", null, special.transform);
            PlayerLoop.Spawn<EndlessStartButton>("EndlessStartButton", null, special.transform);

            // A stage's confirmation: its rewards, cost and enemies, the team, the battle items; then the helper.
            PlayerLoop.Spawn<StageConfirmQuest>("StageConfirmQuest", window =>
            {
                Set(window.GetComponent<Window>(), "id", WindowID.QuestConfirm);
                Items<GameObject>(window, "GoodStar", 3);
                Items<GameObject>(window, "BadStar", 3);
                Items<Sprite>(window, "WeekDaysSprite", 7);
                QuestEnemyInfo enemies = Child<QuestEnemyInfo>(window, "questEnemyInfo");
                Items<Sprite>(enemies, "NumberMesh", 10);
                foreach (string element in new[] { "FireNumberObject", "WaterNumberObject", "WoodNumberObject" })
                    Items<GameObject>(enemies, element, 2, typeof(RectTransform), typeof(Image));
            });
            PlayerLoop.Spawn<StageConfirmEndless>("StageConfirmEndless", window => Set(window.GetComponent<Window>(), "id", WindowID.EndlessBattleConfirm));
            PlayerLoop.Spawn<FriendSelectionWindow>("FriendSelectionWindow", window =>
            {
                Set(window, "id", WindowID.FriendSelection);
                Child<Transform>(window, "BattleStartButton").gameObject.AddComponent<Button>();
                Add<HorizontalLayoutGroup>(window, "m_FriendScrollGroup");
                Add<LayoutElement>(window, "m_FriendPanel");
                FriendSelectionPanel panel = Child<FriendSelectionPanel>(window, "m_FriendPanel");
                Refer(panel, "m_FriendSelectWindow", window);
                Items<GameObject>(panel, "FriendGoldIcons", 2);
            });
        }

        // A serialized field that refers to another object of the scene, or to none (not to a blank object of its own).
        static void Refer(Component owner, string field, Object target)
        {
            Object.DestroyImmediate(owner.transform.Find(field).gameObject);
            Set(owner, field, target);
        }
    }
}
