using UnityEngine;

namespace MaisonGUI
{
    /// <summary>
    /// ホテルの全景.
    /// </summary>
    public class PanelContainerHotel : PanelContainer
    {
        protected override void Awake()
        {
            base.Awake();

            GetPanel(PanelID.RoomEdit).Hide();
        }

        /// <summary>
        /// Shows the room edit panel.
        /// </summary>
        public static void ShowRoomEdit(int roomIndex)
        {
            Window.WindowShow(WindowID.Hotel);
            PanelRoomEdit.ShowToEdit(roomIndex);
        }
    }
}
