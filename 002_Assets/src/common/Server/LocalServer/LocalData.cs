using System;
using System.Collections.Generic;
using EldeVio.House;

namespace Connection.LocalServer
{
	/// <summary>
	/// The local server's data for the running game: one set of master data and one player, read and changed by every handler.
	/// </summary>
	public static class LocalData
	{
		static int lastId;

		public static EldeVio.Client.GameData Master = HandlerGameData.BuildGameData();

		// The server's own content, handed out by its requests rather than with the master data.
		public static DailyQuest[] DailyQuests = HandlerDailyQuestData.BuildDailyQuests();
		public static EndlessBattle[] EndlessBattles = HandlerEndlessBattle.BuildEndlessBattles();
		public static PresentData[] DailyPresents = HandlerDailyPresent.BuildDailyPresents();
		public static FriendData[] Players = HandlerFriendList.BuildPlayers();

		public static EldeVio.House.UserData User = HandlerUserData.BuildUserData(NewUserId(), "userName");

		// A new player's id: a letter before its number, as the server's ids have (the support link drops it).
		public static string NewUserId()
		{
			return "p" + Guid.NewGuid().ToString("N");
		}

		// The player's record that the UserData answer does not carry.
		public static int DailyDay;
		public static DateTime DailyNext;
		public static DateTime EndlessFree;
		public static DateTime ShareNext;
		public static bool Rated;
		public static HashSet<string> Receipts = new HashSet<string>();

		public static int NewId()
		{
			return ++lastId;
		}

		public static T[] Add<T>(T[] array, IEnumerable<T> items)
		{
			List<T> list = new List<T>(array ?? new T[0]);
			list.AddRange(items);
			return list.ToArray();
		}

		public static int TenantIndex(string unitId)
		{
			return Array.FindIndex(User.tenats, t => t.ally.unit.id == unitId);
		}

		public static int MaxLevel(string rare)
		{
			return Array.FindAll(Master.tenantLevel, l => l.rare == rare).Length;
		}

		// The level that an amount of experience reaches, and the experience a level starts at.
		public static int LevelOf(string rare, int exp)
		{
			return Math.Max(1, Array.FindAll(Master.tenantLevel, l => l.rare == rare && l.exp <= exp).Length);
		}

		public static int ExpOf(string rare, int level)
		{
			return Array.Find(Master.tenantLevel, l => l.rare == rare && l.level == level).exp;
		}

		// The player's experience; the maou goes up a level while it reaches the level's next (no maou level table: each level keeps the span of the one before).
		public static void AddExp(int exp)
		{
			User.exp += exp;
			for (Maou.Level l = User.maou.lvl; User.exp >= l.next; l = User.maou.lvl)
				User.maou.lvl = new Maou.Level(l.lvl + 1, l.next, 2 * l.next - l.prev);
		}

		public static Tenant NewTenant(string rare)
		{
			int id = NewId();
			EldeVio.Battle.Unit unit = HandlerGameData.BuildUnit("u" + id, HandlerGameData.unitAllySkins, HandlerGameData.weaponsID);
			return new Tenant(HandlerGameData.tenantIds[id % HandlerGameData.tenantIds.Length], "monster" + id,
				new EldeVio.Battle.Ally(2, 10, unit, rare), 1, 0, 50 * int.Parse(rare), "Ability description", MaxLevel(rare));
		}

		public static void AddItem(Item.UniqKey key, int quantity)
		{
			int index = Array.FindIndex(User.items, i => i.k == key);
			if (index < 0)
			{
				User.items = Add(User.items, new[] { new Item(key, quantity) });
			}
			else
			{
				User.items[index].q += quantity;
			}
		}

		public static int ItemCount(Item.UniqKey key)
		{
			return Array.Find(User.items, i => i.k == key).q;
		}

		// The items a battle used leave the player; those it collected join.
		public static void UseItems(EldeVio.Battle.ItemStatistics stat)
		{
			Array.ForEach(stat.used ?? new Item[0], i => AddItem(i.k, -Math.Min(i.q, ItemCount(i.k))));
			Array.ForEach(stat.collected ?? new Item[0], i => AddItem(i.k, i.q));
		}

		public static Item.UniqKey ItemKey(PresentData present)
		{
			switch (present.t)
			{
				case PresentData.PresentType.Item: return DataBase.Item.GetItemTypeByID(present.typeId);
				case PresentData.PresentType.EndlessTicket: return Item.UniqKey.EndlessTickets;
				case PresentData.PresentType.SpecialGachTicket: return Item.UniqKey.GachaTicket;
				case PresentData.PresentType.ThunderBolt: return Item.UniqKey.Thunderbolt;
				case PresentData.PresentType.MegaHorn: return Item.UniqKey.Megaphone;
				case PresentData.PresentType.HourGlass: return Item.UniqKey.HourGlass;
				case PresentData.PresentType.Candy: return Item.UniqKey.Candy;
				default: return Item.UniqKey.None;
			}
		}

		/// <summary>
		/// Puts a new present in the player's mailbox and hands it back with its id.
		/// </summary>
		public static PresentData Send(PresentData.PresentType type, string typeId, int quantity, string subject)
		{
			PresentData present = new PresentData(NewId(), type, typeId, quantity, subject, string.Empty);
			User.presentData = Add(User.presentData, new[] { present });
			return present;
		}

		/// <summary>
		/// Takes the named presents of the kinds asked for out of the mailbox: false (and nothing taken) if one is missing or of another kind.
		/// </summary>
		public static bool Take(string[] ids, Predicate<PresentData> kind, out PresentData[] taken)
		{
			PresentData[] found = Array.FindAll(User.presentData, p => ids == null || Array.IndexOf(ids, p.id.ToString()) >= 0);
			taken = found;
			if (ids != null && found.Length != ids.Length || !Array.TrueForAll(found, kind))
			{
				return false;
			}
			User.presentData = Array.FindAll(User.presentData, p => Array.IndexOf(found, p) < 0);
			return true;
		}

		/// <summary>
		/// Gives the player what the presents hold, listing the new furniture, items and tenants.
		/// </summary>
		public static void Give(PresentData[] presents, List<FurnitureItem> furniture, List<Item> items, List<Tenant> tenants)
		{
			foreach (PresentData present in presents)
			{
				for (int n = 0; n < present.q; n++)
				{
					if (present.t == PresentData.PresentType.Furniture) furniture.Add(new FurnitureItem("f" + NewId(), present.typeId));
					if (present.t == PresentData.PresentType.Tenant) tenants.Add(NewTenant(present.typeId));
				}
				switch (present.t)
				{
					case PresentData.PresentType.Coins: User.resources.gold += present.q; break;
					case PresentData.PresentType.Diamonds: User.resources.diamonds += present.q; break;
					case PresentData.PresentType.FriendPts: User.resources.friend += present.q; break;
					case PresentData.PresentType.STAMINA: User.resources.stamina.stamina += present.q; break;
					case PresentData.PresentType.BattleItemSet:
						items.AddRange(new[] { new Item(Item.UniqKey.Thunderbolt, present.q), new Item(Item.UniqKey.Megaphone, present.q),
							new Item(Item.UniqKey.HourGlass, present.q), new Item(Item.UniqKey.Candy, present.q) });
						break;
				}
				if (ItemKey(present) != Item.UniqKey.None)
				{
					items.Add(new Item(ItemKey(present), present.q));
				}
			}
			User.furniture = Add(User.furniture, furniture);
			User.tenats = Add(User.tenats, tenants);
			items.ForEach(item => AddItem(item.k, item.q));
		}

		public static bool IsResource(PresentData present)
		{
			return present.t == PresentData.PresentType.Coins || present.t == PresentData.PresentType.Diamonds
				|| present.t == PresentData.PresentType.FriendPts || present.t == PresentData.PresentType.STAMINA;
		}

		public static bool IsItem(PresentData present)
		{
			return ItemKey(present) != Item.UniqKey.None || present.t == PresentData.PresentType.BattleItemSet;
		}

		/// <summary>
		/// The seconds until the next midnight, when the daily content changes.
		/// </summary>
		public static float SecondsToNextDay()
		{
			return (float)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds;
		}
	}
}
