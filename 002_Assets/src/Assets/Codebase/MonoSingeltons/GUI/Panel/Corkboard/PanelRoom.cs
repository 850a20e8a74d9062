/*
 * Shows one board per house room in a horizontal row. Awake subscribes to the sibling Panel and
 * sizes the layout to fit every room. It then clones the serialized template board for each room
 * after the first, filling the clones with empty room data. Each time the panel is shown or
 * returns from the stack, Event copies the current room list and pushes each room into the board
 * at the same index.
 */
using System;
using BriteVel;
using EldeVio.Battle;
using EldeVio.House;
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI
{
    [RequireComponent(typeof(Panel))]
    public class PanelRoom : MonoCached, ISubscriberDataOnly<Panel.EventType>
    {
        [SerializeField]
        private TenantPanelRoom roomBoard;

        [SerializeField]
        private HorizontalLayoutGroup roomLayout;

        TenantPanelRoom[] roomBoardArray;

        void ISubscriberDataOnly<Panel.EventType>.Event (Panel.EventType eventData)
        {
            switch (eventData)
            {
                case Panel.EventType.Show:
                    case Panel.EventType.FromStack:
                    // Both events refresh all boards; the room count must not exceed the array
                    // length fixed in Awake.
                    House.UserDataRoom.Data[] data = (House.UserDataRoom.Data[])House.UserDataRoom.GetAllRooms ().Clone ();
                    for (int i = 0, length = data.Length; i < length; i++)
                    {
                        roomBoardArray [i].SetRoomData (i, data [i]);
                    }
                    break;
            }
        }

        protected override void Awake ()
        {
            base.Awake ();

            // 서스 추가.
            GetComponent<Panel> ().Subscribe (this);

            House.UserDataRoom.Data[] roomDatas = House.UserDataRoom.GetAllRooms ();
            Debug.Log ("room num : " + roomDatas.Length);
            
			// RoomBoard 배열 생성
            roomBoardArray = new TenantPanelRoom[roomDatas.Length];
            // The template itself serves room 0, so Awake needs at least one room.
            roomBoardArray [0] = roomBoard;
            // Layout 왼쪽여백 + 오른쪽여백 + (레이아웃 간격 + 룸보드의 최소너비) * 룸 수
            float layoutWidth = roomLayout.padding.left + roomLayout.padding.right
                       + (roomLayout.spacing + roomBoard.GetComponent<LayoutElement> ().minWidth) * roomDatas.Length;
            // Width is both paddings plus spacing and minimum board width per room: paddings of 10
            // and 10, spacing 5, width 200 and three rooms give 20 + 205 * 3 = 635.
            roomLayout.GetComponent<RectTransform> ().sizeDelta = new Vector2 (layoutWidth, roomLayout.GetComponent<RectTransform> ().sizeDelta.y);

            Transform parent = roomBoard.transform.parent;

            for (int i = 1, length = roomDatas.Length; i < length; i++)
            {
                TenantPanelRoom board = Instantiate (roomBoard);
                board.SetParent (parent);
                // Placeholder data until the first Show or FromStack event fills in real rooms.
                board.SetRoomData (i, new House.UserDataRoom.Data ());
                roomBoardArray [i] = board;
            }
        }
    }
}
