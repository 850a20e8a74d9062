/*
 * Room edit window that lets the player pick a tenant and furniture for one room and saves the
 * result on confirm. ShowToEdit stores static settings and opens the window, and Show reads them
 * to load the room, fill the furniture list and board, and clone the room data. Slot buttons on
 * the board choose the visible panel and the furniture slot being filled. Picks from either panel
 * change the clone and redraw the board. Only the confirm button writes the clone back.
 */
using UnityEngine;
using BriteVel;
using EldeVio;
using UnityEngine.UI;

namespace MaisonGUI
{
	public class WindowRoomEdit : Window
	{
		[SerializeField] WindowRoomEditBoard roomBoard;
		[SerializeField] FurnitureSelectionView furnitureSelectionView;
		[SerializeField] TenantSelectionView tenantSelectionView;
		[SerializeField] Button confirmButton;

		House.UserDataRoom.Data curData;

		int selectedFurnitureSlot;

		private struct ShowSettings
		{
			public int roomIndexToShow;
			public PanelId panelToShow;
			public int furnitureIndex;

			public ShowSettings(int roomIndexToShow, PanelId panelToShow, int furnitureIndex)
			{
				this.roomIndexToShow = roomIndexToShow;
				this.panelToShow = panelToShow;
				this.furnitureIndex = furnitureIndex;
			}
		}

		public enum PanelId
		{
			Tenant,
			Furniture,
		}

		/// <summary>
		/// Static so that ShowToEdit can set it before the window instance runs Show.
		/// </summary>
		static ShowSettings showSettings;

		public static void ShowToEdit(int roomIndex, PanelId defaultPanel, int furnitureSlotIndex)
		{
			showSettings = new ShowSettings(roomIndex, defaultPanel, furnitureSlotIndex);
			SceneSingeltonDic<Window, WindowID>.Get(WindowID.RoomEdit).Show();
		}

		static System.Action vy;

		/// <summary>
		/// Connects the board's slot buttons and both selection lists to this window's callbacks.
		/// Both lists are placed at local zero so they overlap, and SwitchPanel decides which one
		/// is visible.
		/// </summary>
		protected override void Start()
		{
			base.Start();
			roomBoard.SubscribeToTenantButton(CallBackTenantSlotSelection);
			roomBoard.SubscribeToFurnitureButton(CallBackFurnitureSlotSelection);

			tenantSelectionView.transform.localPosition = Vector3.zero;
			furnitureSelectionView.transform.localPosition = Vector3.zero;
			tenantSelectionView.Subscribe(CallBackTenantSelection);
			furnitureSelectionView.Subscribe(CallBackFurnitureSelection);

			confirmButton.onClick.AddListener(CommiteChanges);
		}

		void CommiteChanges()
		{
			// Saves the edited clone for the stored room index, then returns to the previous
			// window once the save calls back.
			House.UserDataRoom.ChangeRoomSettings(
				showSettings.roomIndexToShow, 
				curData, 
				()=>
			{
				Window.ShowPreviousWindow();		
			});
		}

		public override void Show()
		{
			base.Show();

			roomBoard.DeselectAll();
			var roomData = House.UserDataRoom.GetData(showSettings.roomIndexToShow);

			// curData is a clone, so edits leave the stored record unchanged until CommiteChanges.
			furnitureSelectionView.SetFurniture(House.UserDataFurniture.GetAllFurniture());
			roomBoard.SetBaseData(roomData);
			roomBoard.SetRoomData(showSettings.roomIndexToShow, roomData);
			curData = roomData.Clone();

			switch (showSettings.panelToShow)
			{
				case PanelId.Furniture:
					CallBackFurnitureSlotSelection(showSettings.furnitureIndex);
					break;
				case PanelId.Tenant:
					roomBoard.SelectTenanSlot(true);
					SwitchPanel(showSettings.panelToShow);
					// SwitchPanel clears the tenant list's selection first, so only the room's
					// current tenant ends up highlighted.
					tenantSelectionView.Select(House.UserDataTenants.GetTenantIndex(curData.tenant.ally.unit.id), true);
					break;
			}
		}

		void SwitchPanel(PanelId panelId)
		{
			switch (panelId)
			{
				case PanelId.Furniture:
					tenantSelectionView.gameObject.SetActive(false);
					furnitureSelectionView.gameObject.SetActive(true);
					break;
				case PanelId.Tenant:
					tenantSelectionView.gameObject.SetActive(true);
					furnitureSelectionView.gameObject.SetActive(false);
					tenantSelectionView.DeselectAll();
					break;
			}
		}

		void CallBackTenantSlotSelection()
		{
			roomBoard.DeselectFurnitureSlotAll();
			roomBoard.SelectTenanSlot(true);
			SwitchPanel(PanelId.Tenant);

			var selectedTenantId = curData.tenant.ally.unit.id;
			// A room with no tenant id leaves nothing highlighted in the list.
			if (selectedTenantId != null)
			{
				tenantSelectionView.Select(House.UserDataTenants.GetTenantIndex(selectedTenantId), true);
			}
		}

		void CallBackTenantSelection(int tenantIndex)
		{
			{
				// Unhighlights the old tenant before replacing it. A negative index comes from the
				// empty-tenant button and stores a new empty Tenant instead of looking one up.
				tenantSelectionView.Select(House.UserDataTenants.GetTenantIndex(curData.tenant.ally.unit.id), false);

				if (tenantIndex < 0)
				{
					curData.tenant = new EldeVio.House.Tenant();
				}
				else
				{
					var tenant = House.UserDataTenants.GetTenantByIndex(tenantIndex);
					curData.tenant = tenant;
					tenantSelectionView.Select(tenantIndex, true);
				}
				UpdateRoomData();
			}
		}

		void CallBackFurnitureSlotSelection(int furnitureSlotIndex)
		{
			// Remembers which slot the next furniture pick will fill.
			selectedFurnitureSlot = furnitureSlotIndex;
			roomBoard.DeselectFurnitureSlotAll();
			roomBoard.SelectFurnitureSlot(furnitureSlotIndex, true);
			roomBoard.SelectTenanSlot(false);
			SwitchPanel(PanelId.Furniture);
		}

		void CallBackFurnitureSelection(int furnitureIndex)
		{
			// The item that was in this slot becomes selectable again in the list, and the newly
			// placed item is disabled, so one item cannot sit in two slots. Index -1 empties the
			// slot.
			if (curData.furniture[selectedFurnitureSlot] != null)
			{
				furnitureSelectionView.SelectFurniture(House.UserDataFurniture.GetFurnitureIndex(curData.furniture[selectedFurnitureSlot]), false);
			}
			if (furnitureIndex < 0)
			{
				curData.furniture[selectedFurnitureSlot] = null;
			}
			else
			{
				var furniture = House.UserDataFurniture.GetFurniture(furnitureIndex);
				furnitureSelectionView.SelectFurniture(furnitureIndex, true);
				curData.furniture[selectedFurnitureSlot] = furniture.itemId;
			}

			UpdateRoomData();
		}

		void UpdateRoomData()
		{
			// Redraws the board from the working copy after each edit.
			roomBoard.SetRoomData(showSettings.roomIndexToShow, curData);
		}
	}
}
