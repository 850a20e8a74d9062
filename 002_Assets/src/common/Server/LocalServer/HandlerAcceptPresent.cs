/*
 * Each accept handler takes the requested presents out of the mailbox with LocalData.Take, limited
 * to the kind its request covers, then passes them to LocalData.Give. Give credits gold, diamonds
 * and the like, and fills the lists it is handed. A failed Take removes nothing, and the handler
 * then gives an empty array, so nothing is credited and only the result code differs. Accepting
 * all takes every present regardless of kind.
 */
using System.Collections.Generic;
using EldeVio.House;
using EldeVio.Request;
using PresentData = EldeVio.House.PresentData;

namespace Connection.LocalServer
{
	/// <summary>
	/// Accepting presents moves them from the mailbox to the player: each kind of present has its own request.
	/// A present id that is not in the mailbox, or a present of another kind, fails the whole request.
	/// </summary>
	public class HandlerAcceptPresentFurniture : HandlerGeneric<AcceptPresentFurniture>
	{
		public override object Handle(AcceptPresentFurniture request)
		{
			PresentData[] taken;
			List<FurnitureItem> furniture = new List<FurnitureItem>();
			// A null id list becomes empty. Take with no ids finds nothing, matches the expected
			// count of zero and succeeds, so the answer is Success with no furniture.
			bool ok = LocalData.Take(request.presentIds ?? new string[0], p => p.t == PresentData.PresentType.Furniture, out taken);
			// On failure Take still fills taken with what it found, so this empty array is what
			// keeps a rejected request from giving anything.
			LocalData.Give(ok ? taken : new PresentData[0], furniture, new List<Item>(), new List<Tenant>());
			return request.BuildResponseData(new AcceptPresentFurniture.Response(ok ? AcceptPresentFurniture.Response.Result.Success : AcceptPresentFurniture.Response.Result.ErrorOccured, furniture.ToArray()));
		}
	}

	public class HandlerAcceptPresentItem : HandlerGeneric<AcceptPresentItem>
	{
		public override object Handle(AcceptPresentItem request)
		{
			PresentData[] taken;
			List<Item> items = new List<Item>();
			// IsItem accepts plain items, the ticket and battle-item kinds that ItemKey maps, and
			// BattleItemSet, which Give splits into four items of the same quantity.
			bool ok = LocalData.Take(request.presentIds ?? new string[0], LocalData.IsItem, out taken);
			LocalData.Give(ok ? taken : new PresentData[0], new List<FurnitureItem>(), items, new List<Tenant>());
			return request.BuildResponseData(new AcceptPresentItem.Response(ok ? AcceptPresentItem.Response.Result.Success : AcceptPresentItem.Response.Result.ErrorOccured, items.ToArray()));
		}
	}

	public class HandlerAcceptPresentTenant : HandlerGeneric<AcceptPresentTenant>
	{
		public override object Handle(AcceptPresentTenant request)
		{
			PresentData[] taken;
			List<Tenant> tenants = new List<Tenant>();
			bool ok = LocalData.Take(request.presentIds ?? new string[0], p => p.t == PresentData.PresentType.Tenant, out taken);
			// A tenant present of quantity 2 adds two new tenants, each built by NewTenant with
			// the present's typeId as its rarity.
			LocalData.Give(ok ? taken : new PresentData[0], new List<FurnitureItem>(), new List<Item>(), tenants);
			return request.BuildResponseData(new AcceptPresentTenant.Response(ok ? AcceptPresentTenant.Response.Result.Success : AcceptPresentTenant.Response.Result.ErrorOccured, tenants.ToArray()));
		}
	}

	public class HandlerAcceptPresentResources : HandlerGeneric<AcceptPresentResources>
	{
		public override object Handle(AcceptPresentResources request)
		{
			PresentData[] taken;
			bool ok = LocalData.Take(request.presentIds ?? new string[0], LocalData.IsResource, out taken);
			LocalData.Give(ok ? taken : new PresentData[0], new List<FurnitureItem>(), new List<Item>(), new List<Tenant>());
			// No list is returned here; the answer carries the player's resources after Give has
			// added the coins, diamonds, friend points or stamina.
			return request.BuildResponseData(new AcceptPresentResources.Response(ok ? AcceptPresentResources.Response.Result.Success : AcceptPresentResources.Response.Result.ErrorOccured, LocalData.User.resources));
		}
	}

	public class HandlerAcceptAllPresents : HandlerGeneric<AcceptAllPresents>
	{
		public override object Handle(AcceptAllPresents request)
		{
			PresentData[] taken;
			List<FurnitureItem> furniture = new List<FurnitureItem>();
			List<Item> items = new List<Item>();
			List<Tenant> tenants = new List<Tenant>();
			// A null id list makes Take match every present, and the always-true kind means it
			// cannot fail, so its result is ignored and the answer is always Success.
			LocalData.Take(null, p => true, out taken);
			LocalData.Give(taken, furniture, items, tenants);
			return request.BuildResponseData(new AcceptAllPresents.Response(AcceptAllPresents.Response.Result.Success, furniture.ToArray(), LocalData.User.resources, items.ToArray(), tenants.ToArray()));
		}
	}
}
