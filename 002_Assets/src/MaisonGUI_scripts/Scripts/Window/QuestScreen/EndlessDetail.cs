/*
 * Lists every endless battle in a selectable window and returns the chosen id. The static Show
 * stores the caller's callback and opens the window. The instance Show builds one EndlessButton
 * per battle and preselects the first. Each selection records its id, and confirming passes that
 * id to the stored callback.
 */
using EldeVio;
using EldeVio.House;

using UnityEngine;

using BriteVel;
namespace MaisonGUI
{
    public class EndlessDetail : StageDetail<EndlessButton>
    {
        [SerializeField]
        private StageDesc endlessDetails;

        private string selectedStage;

        /// <summary>
        /// Static so that the static Show can reach the instance the window system opens; it is
        /// cleared in OnDestroy.
        /// </summary>
        private static System.Action<string> globalCallback;

        public static void Show(System.Action<string> callback)
        {
            globalCallback = callback;
            Window.WindowShow(WindowID.EndlessBattle);
        }

        public override void Show()
        {
            base.Show();
            endlessDetails.SetData(string.Empty, string.Empty);

            SpecialResource.SetResource(SpecialResource.ResourceType.EndlessTicket);

            var data = DataBase.EndlessBattle.Data;

            // BuildButtons makes the button count match data.Length and rewires each button to
            // deselect all first. SetData then adds the per-battle callback, so colours are reset
            // before the id is recorded.
            BuildButtons(data.Length);

            for (int i = 0, max = questButtonList.Count; i < max; i++)
            {
                questButtonList[i].SetData(data[i], OnSelection);
            }
            // Selecting the first button runs OnSelection, so selectedStage and the description
            // are set before the player touches anything.
            if (questButtonList.Count > 0)
                questButtonList[0].Select(true);
        }

        private void OnSelection(string endlessId)
        {
            selectedStage = endlessId;
            var endlessData = DataBase.EndlessBattle.GetEndlessBattleById(endlessId);

            endlessDetails.SetData(endlessData.desc, endlessData.reward);
        }

        protected override void OnConfirm()
        {
            globalCallback(selectedStage);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            globalCallback = null;
        }
    }
}
