/*
 * Room board for the room edit window. On top of the base slot buttons it shows the room number, a
 * leader mark for room 0, the tenant's ability text, and detail widgets for the tenant and the
 * furniture bonus. SetBaseData is given the saved room once. SetRoomData is then called again with
 * each edited copy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using BriteVel;
using MaisonGUI;
using House;

namespace  MaisonGUI
{
	public class WindowRoomEditBoard : RoomBoard
	{
		/// <summary>
		/// Groups the detail widgets. Because it is held as a field, its methods change the stored
		/// struct in place, and UpdateTenant and UpdateFurniture keep the last values they were
		/// given.
		/// </summary>
		[Serializable]
		private struct Details
		{
			[SerializeField] private TenantDetailInfo tenant;
			[SerializeField] private TenantDetailInfoColored furniture;
			[SerializeField] private ElementColor eColor;

			private EldeVio.House.FurnitureBonus lastFurnitureBonus;
			private EldeVio.Battle.Ally lastAlly;

			public void Reset()
			{
				tenant.Reset();
				furniture.Reset();
				eColor.Clear();
			}

			/// <summary>
			/// Gives the furniture widget its base bonus, kept apart from the values that
			/// UpdateFurniture sets later.
			/// </summary>
			public void SetBase(EldeVio.Battle.Ally ally, EldeVio.House.FurnitureBonus furnitureBonus)
			{
				furniture.SetBase(furnitureBonus);
			}

			public void UpdateFurniture(EldeVio.House.FurnitureBonus furnitureBonus)
			{
				lastFurnitureBonus = furnitureBonus;
				furniture.SetData(furnitureBonus);
			}

			public void UpdateTenant(EldeVio.Battle.Ally ally)
			{
				lastAlly = ally;
				tenant.SetData(ally);
				eColor.SetElement(ally.unit.e);
			}
		}

		 [SerializeField] Details details;
		[SerializeField] Text abilityText;
		[SerializeField] string[] roomNumber;
		[SerializeField] GameObject LeaderMark;
		[SerializeField] GameObject[] RoomNumberPanel;
		[SerializeField] Text RoomNumberText;

		public void SetBaseData(House.UserDataRoom.Data roomData)
		{
			details.Reset();
			details.SetBase(roomData.tenant.ally, roomData.GetBonusSummary());
		}

		public override void SetRoomData(int index, House.UserDataRoom.Data roomData)
		{
			base.SetRoomData(index, roomData);

			// index picks the label from roomNumber, so roomNumber needs an entry for every room
			// index passed in. Room 0 also gets the leader mark and the first number panel; every
			// other room gets the second panel.
			RoomNumberText.text = roomNumber[index]; 
			if (index == 0)
			{
				LeaderMark.SetActive(true);
				RoomNumberPanel[0].SetActive(true);
				RoomNumberPanel[1].SetActive(false);
			} else {
				LeaderMark.SetActive(false);
				RoomNumberPanel[0].SetActive(false);
				RoomNumberPanel[1].SetActive(true);

			}

			abilityText.text = roomData.tenant.ability;
			details.UpdateTenant(roomData.tenant.ally);
			details.UpdateFurniture(roomData.GetBonusSummary());
		}

		protected override TenantButton.Info TenantButtonInfo
		{
			get
			{
				// The same flags the base Awake sets, without SummonPoints.
				return TenantButton.Info.Element | TenantButton.Info.Type | TenantButton.Info.Level | TenantButton.Info.Room;
			}
		}
	}
}
