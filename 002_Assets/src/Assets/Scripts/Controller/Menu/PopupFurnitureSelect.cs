/*
 * Lets the player pick furniture for one slot of a room. Show reads the slot's current furniture,
 * shows its panel and bonus, and places a check mark on its button. The selection view calls
 * CallBackFurnitureSelection on each pick, which updates furnitureID and the same displays. OK
 * closes the popup and passes the slot index and the final furnitureID to the caller.
 */
using System;
using EldeVio.House;
using UnityEngine;
using UnityEngine.UI;
using House;

namespace MaisonGUI
{		
	public class PopupFurnitureSelect : PopupGeneric<PopupFurnitureSelect.Data>
	{
		[SerializeField] Button OKButton;
		[SerializeField] Button CancelButton;
		[SerializeField] Button CloseButton;
		[SerializeField] WindowRoomFurnitureSlot furniturePanel;
		[SerializeField] FurnitureSelectionView furnitureSelectionView;
		[SerializeField] TenantDetailInfo tenantDetailInfo;
		[SerializeField] GameObject checkMark;
		/// <summary>
		/// Item id of the current choice. It is null after the player deselects, and OK passes that
		/// null on to the caller.
		/// </summary>
		private string furnitureID;

		protected override PopupID Key {
			get {
				return PopupID.FurnitureSelect;
			}
		}

		protected override void Awake()
		{
			base.Awake();

			// Subscribed once here, so each pick in the view goes to CallBackFurnitureSelection.
			furnitureSelectionView.Subscribe(CallBackFurnitureSelection);
			CancelButton.onClick.AddListener(Close);
			CloseButton.onClick.AddListener(Close);
		}

		public static void Show(int roomIndex, int furnitureIndex, Action<int, string> callback)
		{
			Enqueue(PopupID.FurnitureSelect, new Data(roomIndex, furnitureIndex, callback));
		}

		protected override void Show(Data data)
		{
			// Detaches the check mark from the button it sat on during the previous show, before
			// the list is refilled.
			checkMark.transform.parent = null;
			furnitureSelectionView.SetFurniture(UserDataFurniture.GetAllFurniture());
			var dataRoom = UserDataRoom.GetData(data.roomIndex);
			furnitureID = dataRoom.furniture [data.furnitureIndex];
			furniturePanel.SetFurniture (UserDataFurniture.GetFurniture(furnitureID));
			tenantDetailInfo.SetData (DataBase.Furniture.GetFurniture(UserDataFurniture.GetFurniture (furnitureID).dbId).bonus);

			// Position of the current furniture in the list, or -1 when it is absent, in which
			// case no mark is shown.
			int furnitureIndexInRender = furnitureSelectionView.GetFurnitureIndex(UserDataFurniture.GetFurniture(furnitureID).itemId);
			if (furnitureIndexInRender == -1)
			{
				checkMark.SetActive(false);
			}
			else
			{
				furnitureSelectionView.SelectFurniture (furnitureIndexInRender, false);
				checkMark.SetActive (true);
				checkMark.transform.SetParent (furnitureSelectionView.GetFurnitureButtonObject (furnitureIndexInRender).transform);
				checkMark.transform.localPosition = new Vector3 (0f, 0f, 0f);
			}

			// Cleared first because each Show binds a closure over its own data.
			OKButton.onClick.RemoveAllListeners();
			OKButton.onClick.AddListener (() =>
			                              {
				Close();
				if (data.callback != null)
				{
					// 設置した家具のIDを返す
					data.callback (data.furnitureIndex, furnitureID);
				}
			});
		}

		private void CallBackFurnitureSelection(int furnitureIndex)
		{
			// Negative indices are ignored and change nothing.
			if (furnitureIndex < 0)
			{
				return;
			}
            var furnitureData = UserDataFurniture.GetFurniture(furnitureIndex);
			// Picking the already chosen item again deselects it. The id becomes null and the
			// index -1, which clears the panels and hides the mark.
			if (furnitureID == furnitureData.itemId) {
                furnitureID = null;
				furnitureIndex = -1;
			} else {
				furnitureID = furnitureData.itemId;
			}

			if(furnitureIndex == -1)
			{
				tenantDetailInfo.Clear ();
				furniturePanel.Clear ();
				checkMark.SetActive (false);

			}
			else
			{
                tenantDetailInfo.SetData(DataBase.Furniture.GetFurniture(furnitureData.dbId).bonus);
                furniturePanel.SetFurniture(furnitureData);
				checkMark.SetActive (true);
				// Moves the mark onto the picked button and centres it at local zero.
				checkMark.transform.SetParent (furnitureSelectionView.GetFurnitureButtonObject (furnitureIndex).transform);
				checkMark.transform.localPosition = new Vector3 (0f, 0f, 0f);
			}
		}

		public struct Data
		{
			public int roomIndex;
			public int furnitureIndex;
			public Action<int, string> callback;

			public Data (int _roomIndex, int _furnitureIndex, Action<int, string> _callback)
			{
				roomIndex = _roomIndex;
				furnitureIndex = _furnitureIndex;
				callback = _callback;
			}
		}
    }
}
