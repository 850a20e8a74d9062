/*
 * Base for a room panel that shows one tenant slot and a row of furniture slot buttons built from
 * a room record. Awake builds the slot buttons once by cloning the serialized template until there
 * is one per furniture entry of room 0. SetRoomData then fills or clears those buttons from a
 * room's data. The select and subscribe helpers all work on that same button array.
 */
using System;
using UnityEngine;
using BriteVel;

namespace MaisonGUI
{
	public abstract class RoomBoard : MonoCached
	{
		[SerializeField] TenantButton tenantFrame;
		[SerializeField] FurnitureButton furnitureButton;
		/// <summary>
		/// Serialized but hidden from the inspector, so a set that was saved with the object skips
		/// the cloning in Awake; entry i is furniture slot i.
		/// </summary>
		[HideInInspector,SerializeField] FurnitureButton[] furnitureButtons;

		protected abstract TenantButton.Info TenantButtonInfo { get; }

		protected override void Awake()
		{
			base.Awake();
			if (furnitureButtons==null || furnitureButtons.Length == 0)
			{
				tenantFrame.SetVisibleInfo(
					TenantButton.Info.Element |
					TenantButton.Info.SummonPoints |
					TenantButton.Info.Type |
					TenantButton.Info.Level |
					TenantButton.Info.Room);
				// The slot count comes from the first room's furniture array. The serialized
				// template becomes slot 0 and each clone shares its parent, so 3 entries give the
				// template plus 2 clones.
				var firstRoom = House.UserDataRoom.GetData(0);
				furnitureButtons = new FurnitureButton[firstRoom.furniture.Length];

				var parent = furnitureButton.transform.parent;
				furnitureButtons[0] = furnitureButton; 

				for (int i=1,endI=furnitureButtons.Length; i<endI; i++)
				{
					var instance = GameObject.Instantiate(furnitureButton);
					instance.SetParent(parent);
					furnitureButtons[i] = instance;
				}
			}
		}

		public virtual void SetRoomData(int index, House.UserDataRoom.Data roomData)
		{
			tenantFrame.SetTenant(index, roomData.tenant, index);

			var furnitureIds = roomData.furniture;

			if (furnitureIds!=null)
			{
				// Fills only as many buttons as both arrays allow, and the next loop clears the
				// buttons past the last id. With 4 buttons and 2 ids, buttons 0 and 1 show
				// furniture and 2 and 3 are cleared.
				for (int i=0,end=Mathf.Min(furnitureButtons.Length, furnitureIds.Length); i<end; i++)
				{
					var furId = furnitureIds[i];
					var fur = House.UserDataFurniture.GetFurniture(furId);
					furnitureButtons[i].SetFurniture(fur);
				}

				for (int i=furnitureIds.Length, end=furnitureButtons.Length; i<end; i++)
				{
					furnitureButtons[i].Clear();
				}
			} else {
				for (int i=0,end=furnitureButtons.Length; i<end; i++)
				{
					furnitureButtons[i].Clear();
				}
			}
		}

		/// <summary>
		/// Adds the furniture bonus to the unit's d, a and p fields and to the ally's tR. The
		/// totals come back as a new FurnitureBonus in constructor order tR, def, atk, performance.
		/// </summary>
		public static EldeVio.House.FurnitureBonus CalculateSummary(EldeVio.Battle.Ally ally, EldeVio.House.FurnitureBonus furniture)
		{
			var unit = ally.unit;

			var def = unit.d + furniture.d;
			var atk = unit.a + furniture.a;
			var performance = unit.p + furniture.p;
			return new EldeVio.House.FurnitureBonus(ally.tR + furniture.tR, def, atk, performance);
		}

		public void DeselectAll()
		{
			DeselectFurnitureSlotAll();
			SelectTenanSlot(false);
		}

		public void SelectTenanSlot(bool value)
		{
			tenantFrame.Select(value);
		}

		public void DeselectFurnitureSlotAll()
		{
			for (int i=0,end=furnitureButtons.Length; i<end; i++)
			{
				SelectFurnitureSlot(i, false);
			}
		}

		public void SelectFurnitureSlot(int index, bool value)
		{
			furnitureButtons[index].Select(value);
		}

		public void SubscribeToTenantButton(System.Action callback)
		{
			// The tenant button's int argument is dropped, so subscribers only learn that the slot
			// was pressed.
			tenantFrame.AddButtonListener((i)=>{callback();});
		}

		public void SubscribeToFurnitureButton(System.Action<int> callback)
		{
			// Each button is subscribed with its own slot index, so the callback receives which
			// furniture slot was pressed.
			for (int i=0,end=furnitureButtons.Length; i<end; i++)
			{
				furnitureButtons[i].Subscribe(i, callback);
			}
		}
	}
}
