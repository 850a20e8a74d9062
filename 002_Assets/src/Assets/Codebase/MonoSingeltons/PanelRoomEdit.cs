/*
 * Room edit panel that shows one room's tenant and furniture slots and saves each change at once.
 * ShowToEdit stores the room index in a static field and shows the panel. Show wires the arrow
 * buttons to the neighbouring rooms, draws the stored room data and keeps an editable clone of it.
 * Slot and selection callbacks, subscribed in Start, change the clone, redraw the board from it
 * and pass it to ChangeRoomSettings.
 */
using System;
using EldeVio.House;
using UnityEngine;
using UnityEngine.UI;

using Tenant = EldeVio.House.Tenant;

namespace MaisonGUI
{
  public class PanelRoomEdit : Panel
  {
    #region Property
    public enum PanelId
    {
      Tenant,
      Furniture,
    }

    [SerializeField]
    private WindowRoomEditBoard roomBoard;

    [SerializeField]
    private TenantSelectionView tenantSelectionView;

    [SerializeField]
    private Button LeftArrowButton;

    [SerializeField]
    private Button RightArrowButton;

    private House.UserDataRoom.Data curData;

    // Local state
    private int selectedFurnitureSlot;

    /// <summary>
    /// Static so that ShowToEdit can set the room before Show reads it; arrow clicks reuse the same
    /// path.
    /// </summary>
    private static int globalRoomIndex = 0;

    /// Button mode
    public static int prevIndex = 0;
    public static int nextIndex = 0;

    #endregion Property

    #region Member Method
    public static void ShowToEdit (int roomIndex)
    {
      globalRoomIndex = roomIndex;
      Get (PanelID.RoomEdit).Show ();
    }

    void Start ()
    {
      roomBoard.SubscribeToTenantButton (CallBackTenantSlotSelection);
      roomBoard.SubscribeToFurnitureButton (CallBackFurnitureSlotSelection);
      tenantSelectionView.Subscribe (CallBackTenantSelection);
    }

    private void CommiteChanges ()
    {
      House.UserDataRoom.ChangeRoomSettings (globalRoomIndex, curData, () => {

      });
    }

    public override void Show ()
    {
      base.Show ();

      // Reset
      roomBoard.DeselectAll ();

      // Listeners are cleared first so that repeated Show calls leave exactly one handler on each
      // arrow.
      LeftArrowButton.onClick.RemoveAllListeners ();
      RightArrowButton.onClick.RemoveAllListeners ();

      var roomLength = House.UserDataRoom.GetAllRooms ().Length;

      // Indices wrap around. With 3 rooms, room 0 gets prev 2 and next 1, and room 2 gets prev 1
      // and next 0.
      prevIndex = globalRoomIndex - 1;
      nextIndex = globalRoomIndex + 1;

      if (prevIndex < 0)
      {
        prevIndex = roomLength - 1;
      }

      if (nextIndex >= roomLength)
      {
        nextIndex = 0;
      }

      // The handlers read the static fields at click time, not values captured here.
      LeftArrowButton.onClick.AddListener (() => {
        ShowToEdit (prevIndex);
      });

      RightArrowButton.onClick.AddListener (() => {
        ShowToEdit (nextIndex);
      });

      House.UserDataRoom.Data beDell = House.UserDataRoom.GetData (globalRoomIndex);

      roomBoard.SetRoomData (globalRoomIndex, beDell);
      // Edits go to this clone; the board shows the stored data until the first change.
      curData = beDell.Clone ();

      tenantSelectionView.DeselectAll ();
      tenantSelectionView.ZeroButtonEnable (true);
    }

    private void CallBackTenantSlotSelection ()
    {
      roomBoard.DeselectFurnitureSlotAll ();
      string tenantId = curData.tenant.ally.unit.id;
      // A tenant is highlighted only when the room's tenant has a non-null id.
      if (tenantId != null)
      {
        tenantSelectionView.Select (House.UserDataTenants.GetTenantIndex (tenantId), true);
      }
    }

    private void CallBackTenantSelection (int tenantIndex)
    {
      // Unhighlights the button of the tenant currently in the room before the new choice is
      // applied.
      tenantSelectionView.Select (House.UserDataTenants.GetTenantIndex (curData.tenant.ally.unit.id), false);

      // A negative index empties the room by assigning a new default Tenant.
      if (tenantIndex < 0)
      {
        // de-select
        curData.tenant = new Tenant ();
      }
      else
      {
        curData.tenant = House.UserDataTenants.GetTenantByIndex (tenantIndex);
        tenantSelectionView.Select (tenantIndex, true);
      }
      UpdateRoomData ();
      CommiteChanges ();
    }

    private void CallBackFurnitureSlotSelection (int furnitureSlotIndex)
    {
      PopupFurnitureSelect.Show (globalRoomIndex, furnitureSlotIndex, CallBackPopupFurnitureSelect);
    }

    public void CallBackPopupFurnitureSelect (int furnitureIndex, string furnitureID)
    {
      curData.furniture [furnitureIndex] = furnitureID;
      UpdateRoomData ();
      CommiteChanges ();
    }

    private void UpdateRoomData ()
    {
      roomBoard.SetRoomData (globalRoomIndex, curData);
    }

    #endregion Member Method
  }
}
