/*
 * Lets the player select one of the magics they hold. It also upgrades a held magic to the master
 * entry of the same element one level up, paying that level's cost from magic points.
 */
using System;
using EldeVio.Request;

namespace Connection.LocalServer
{
	/// <summary>
	/// Choosing the maou's magic: only one the player holds.
	/// </summary>
	public class HandlerChangeDefaultMagic : HandlerGeneric<ChangeDefaultMagic>
	{
		public override object Handle(ChangeDefaultMagic request)
		{
			// An id the player does not hold leaves the selection unchanged and answers false.
			bool held = Array.Exists(LocalData.User.userMagic.magicArray, m => m.id == request.id);
			if (held)
			{
				LocalData.User.userMagic.selectedId = request.id;
			}
			return request.BuildResponseData(new ChangeDefaultMagic.Response(held));
		}
	}

	/// <summary>
	/// Upgrading a magic the player holds to the next level of its element, for that level's cost in magic points.
	/// </summary>
	public class HandlerUpdateMagic : HandlerGeneric<UpdateMagic>
	{
		public override object Handle(UpdateMagic request)
		{
			ref EldeVio.House.UserMagic userMagic = ref LocalData.User.userMagic;
			int index = Array.FindIndex(userMagic.magicArray, m => m.id == request.id);
			EldeVio.House.Magic magic = Array.Find(LocalData.Master.magic, m => m.id == request.id);
			// For a level 2 magic this looks for the level 3 entry of the same element; when none
			// is found, the magic is at its top level.
			EldeVio.House.Magic next = Array.Find(LocalData.Master.magic, m => m.element == magic.element && m.level == magic.level + 1);
			if (index < 0 || next.id == null)
			{
				return request.BuildResponseData(new UpdateMagic.Response(UpdateMagic.Response.Result.ErrorOccured, userMagic.magicPts, default(EldeVio.Battle.Magic)));
			}
			if (userMagic.magicPts < next.cost)
			{
				return request.BuildResponseData(new UpdateMagic.Response(UpdateMagic.Response.Result.NotEnoughtMP, userMagic.magicPts, default(EldeVio.Battle.Magic)));
			}
			// With 120 points and a cost of 50, 70 remain. The held magic is replaced in its slot
			// by the new level's id and damage.
			userMagic.magicPts -= next.cost;
			userMagic.magicArray[index] = new EldeVio.Battle.Magic(next.id, new EldeVio.Battle.Property.Attack(next.damage));
			// The selection follows the upgrade, so the selected id keeps naming a magic the
			// player holds.
			if (userMagic.selectedId == request.id)
			{
				userMagic.selectedId = next.id;
			}
			return request.BuildResponseData(new UpdateMagic.Response(UpdateMagic.Response.Result.Success, userMagic.magicPts, userMagic.magicArray[index]));
		}
	}
}
