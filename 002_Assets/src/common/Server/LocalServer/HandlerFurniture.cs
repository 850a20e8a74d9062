/*
 * Buys and sells furniture against the player's gold in LocalData. A purchase creates one
 * furniture item per piece, each with a fresh id. A sale refunds each piece's sale cost, removes
 * it from the inventory and clears the room slots that held it.
 */
using System;
using EldeVio.House;
using EldeVio.Request;

namespace Connection.LocalServer
{
	/// <summary>
	/// Buying furniture: its price times the amount comes off the player's gold and the new pieces join the player's furniture.
	/// </summary>
	public class HandlerFurnitureBuy : HandlerGeneric<FurnitureBuy>
	{
		public override object Handle(FurnitureBuy request)
		{
			// An unmatched id leaves a default value whose id is null, and the check below treats
			// that as not found.
			Furniture furniture = Array.Find(LocalData.Master.furniture, f => f.id == request.furnitureId);
			// A cost of 150 and an amount of 3 give a price of 450. A rejected request still
			// answers with the player's current gold.
			int price = furniture.cost * request.amount;
			if (furniture.id == null || request.amount < 1 || price > LocalData.User.resources.gold)
			{
				return request.BuildResponseData(new FurnitureBuy.Response(FurnitureBuy.Response.Result.ErrorOccured, new FurnitureItem[0], LocalData.User.resources.gold));
			}
			FurnitureItem[] bought = new FurnitureItem[request.amount];
			for (int i = 0; i < bought.Length; i++)
			{
				bought[i] = new FurnitureItem("f" + LocalData.NewId(), furniture.id);
			}
			LocalData.User.resources.gold -= price;
			LocalData.User.furniture = LocalData.Add(LocalData.User.furniture, bought);
			return request.BuildResponseData(new FurnitureBuy.Response(FurnitureBuy.Response.Result.Success, bought, LocalData.User.resources.gold));
		}
	}

	/// <summary>
	/// Selling furniture: each piece pays its sale price and leaves the player's furniture and rooms.
	/// </summary>
	public class HandlerFurnitureSell : HandlerGeneric<FurnitureSell>
	{
		public override object Handle(FurnitureSell request)
		{
			ref EldeVio.House.UserData user = ref LocalData.User;
			string[] ids = request.fid ?? new string[0];
			FurnitureItem[] sold = Array.FindAll(user.furniture, f => Array.IndexOf(ids, f.itemId) >= 0);
			// Every requested id must match a piece the player owns: one unknown id makes the
			// counts differ, and nothing is sold.
			if (sold.Length == 0 || sold.Length != ids.Length)
			{
				return request.BuildResponseData(new FurnitureSell.Response(FurnitureSell.Response.Result.ErrorOccured, user.resources.gold));
			}
			foreach (FurnitureItem item in sold)
			{
				user.resources.gold += Array.Find(LocalData.Master.furniture, f => f.id == item.dbId).saleCost;
			}
			user.furniture = Array.FindAll(user.furniture, f => Array.IndexOf(ids, f.itemId) < 0);
			foreach (Room room in user.rooms)
			{
				for (int i = 0; i < room.fIds.Length; i++)
				{
					// Slots are set to null rather than removed, so the other pieces keep their
					// positions in the room.
					if (Array.IndexOf(ids, room.fIds[i]) >= 0) room.fIds[i] = null;
				}
			}
			return request.BuildResponseData(new FurnitureSell.Response(FurnitureSell.Response.Result.Success, user.resources.gold));
		}
	}
}
