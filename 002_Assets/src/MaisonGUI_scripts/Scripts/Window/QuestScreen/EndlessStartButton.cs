/*
 * Starts an endless battle from a button. A click confirms the first endless battle in the data,
 * asks for a friend and launches the battle with that friend and the chosen items. The button
 * hides itself when there is no endless battle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace MaisonGUI
{
    [RequireComponent(typeof(Button))]
    public class EndlessStartButton : ButtonCommonAction
    {
        protected override void Awake()
        {
            base.Awake();

            var btn = GetComponent<Button>();
            btn.onClick.AddListener(() =>
            {
                pointerDown();

                // Always index 0, so only the first endless battle entry is started from here.
                var battle = DataBase.EndlessBattle.Data[0];
                StageConfirm.Show(StageConfirm.Type.Endless, battle.title, battle.id, null, (EldeVio.House.Item[] items) =>
                {
                    FriendSelectionWindow.Show((friendId) =>
                    {
                        House.InitHouse.GoToEndlessBattle(battle.id, friendId, items);
                    });
                });
            });

            gameObject.SetActive(DataBase.EndlessBattle.Data.Length > 0);
        }
    }
}
