/*
 * Tracks the quantity of each item kind in a cached dictionary keyed by Item.UniqKey. SetData
 * first adds an entry with quantity 0 for every enum value and then overwrites those with server
 * values, so the indexer finds an entry for every key afterwards. Counts change locally through
 * the add, remove and set methods. They also change through nested request classes that send a
 * server request in their constructor and, in the response callback, spend one item and apply the
 * result to tenants, stamina or presents.
 */
namespace House
{
	using BriteVel;
	using EldeVio.Battle;
	using EldeVio.House;
	using EldeVio.Request;
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public static class UserDataItem
	{
		#region static.public

		/// <summary>
		/// Null until SetData runs.
		/// </summary>
		private static DictionaryCached<Item.UniqKey, Item> itemDictinary;
		public static Item[] ItemShtamp
		{
			get
			{
				// Array.Clone returns a shallow copy, so callers can reorder or overwrite the
				// array without touching Values.
				return (Item[])itemDictinary.Values.Clone();
			}
		}

		public static void SetData(Item[] uniqItemArray)
		{
			itemDictinary = new DictionaryCached<Item.UniqKey, Item>();
			var keys = Enum.GetValues(typeof(Item.UniqKey));

			// Set all key to 0, and then set the value we get from the server
			for (int i = 0, imax = keys.GetLength(0); i < imax; ++i)
			{
				// GetValue returns a boxed enum value; unboxing it as int and casting back gives
				// the key.
				Item.UniqKey key = (Item.UniqKey)(int)keys.GetValue(i);
				itemDictinary.Add(key, new Item(key, 0));
			}

			//Init Items will come in with quantiy of 0
			if (uniqItemArray.Length != 0)
			{
				// Each server item replaces the zeroed entry for its key k.
				for (int i = 0, imax = uniqItemArray.Length; i < imax; i++) itemDictinary.Set(uniqItemArray[i].k, uniqItemArray[i]);
			}
		}

		static private void UseItem(Item.UniqKey type)
		{
			var item = itemDictinary[type];
			// Spends exactly one unit; it is called from the request callbacks below.
			item.q = item.q - 1;
			itemDictinary.Set(type, item);
		}

		public static void AddItems(Item.UniqKey[] itemTypes)
		{
			for (int i = 0, imax = itemTypes.Length; i < imax; i++)
			{
				var type = itemTypes[i];
				var item = itemDictinary[type];
				// Each occurrence adds one, so a key listed twice adds two.
				++item.q;
				itemDictinary.Set(itemTypes[i], item);
			}
		}

		public static void RemoveItems(BattleItem[] battleItems)
		{
			var items = new Item[battleItems.Length];
			for (int i = 0, imax = battleItems.Length; i < imax; i++)
			{
				// Battle items become plain Items with the same key and quantity, so both
				// overloads share one removal path.
				items[i] = new Item(battleItems[i].key, battleItems[i].q);
			}
			RemoveItems(items);
		}

		public static void RemoveItems(Item[] items)
		{
			for (int i = 0, imax = items.Length; i < imax; i++)
			{
				var item = items[i];
				if (itemDictinary.ContainsKey(item.k))
				{
					var temp = itemDictinary[item.k];
					// Subtracts and clamps at zero: holding 2 and removing 5 leaves 0. Keys not in
					// the dictionary are skipped.
					temp.q = temp.q - item.q;
					if (temp.q < 0)
						temp.q = 0;

					itemDictinary[item.k] = temp;
				}
			}
		}

		public static void SetItem(Item.UniqKey key, int number)
		{
			// Replaces the quantity outright instead of adding to it.
			itemDictinary.Set(key, new Item(key, number));
		}

		public static void AddItems(Item[] item)
		{
			for (int i = 0, imax = item.Length; i < imax; i++)
			{
				var key = item[i].k;
				// Gold entries are skipped, so they never change item counts here.
				if (key == Item.UniqKey.Gold) //Do not count gold!
					continue;
				var data = itemDictinary[key];
				data.q += item[i].q;
				itemDictinary.Set(key, data);
			}
		}

		public static int GetItemCount(Item.UniqKey type)
		{
			if (itemDictinary.ContainsKey(type))
			{
				return itemDictinary[type].q;
			}
			return 0;
		}

		// Request
		public static void ClaimItems(string[] pIds, Action callback)
		{
			new AcceptReceivedItems(pIds, callback);
		}
		public static void UseItemLevelupTenant(string tenantId, Action callbak)
		{
			// Wraps the callback in an Action<bool> that ignores the success flag.
			new UseTenantLevelUp(tenantId, isUsed => callbak());
		}
		public static void UseItemLevelupTenant(string tenantId, Action<bool> callbak)
		{
			new UseTenantLevelUp(tenantId, callbak);
		}
		public static void UseItemStaminaRefill()
		{
			new UseStaminaRefill();
		}

		public static Item[] GetAllBattleItems()
		{
			List<Item> battleItems = new List<Item>();
			var itemArray = itemDictinary.Values;
			for (int i = 0, imax = itemArray.Length; i < imax; i++)
			{
				// The item's type comes from the DataBase.Item master; zero-quantity entries
				// seeded by SetData are included too.
				if (DataBase.Item.GetItem(itemArray[i].k).type == ItemMaster.Type.Battle)
				{
					battleItems.Add(itemArray[i]);
				}
			}
			return battleItems.ToArray();
		}

		#endregion

		#region Request

		private class UseTenantLevelUp : IRequestSubscriber<UseItemTenantLevelUp.Response>
		{
			private Action<bool> callback;

			public UseTenantLevelUp(string tenantid, Action<bool> callback)
			{
				this.callback = callback;
				Connection.Net.Request(new UseItemTenantLevelUp(tenantid, this));
			}

			void IRequestSubscriber<UseItemTenantLevelUp.Response>.Callback(UseItemTenantLevelUp.Response data)
			{
				// A non-null tenant id in the response means success: one TenantLevelUp item is
				// spent and the tenant is updated.
				if (data.tenant.id != null)
				{
					UserDataItem.UseItem(Item.UniqKey.TenantLevelUp);
					UserDataTenants.LevelUpTenant(data.tenant);
				}
				
				// Runs on failure as well and passes the same success flag.
				callback.Invoke(data.tenant.id != null);
			}
		}

		private class UseStaminaRefill : IRequestSubscriber<UseItemStaminaRefill.Response>
		{
			public UseStaminaRefill()
			{
				Connection.Net.Request(new UseItemStaminaRefill(this));
			}

			void IRequestSubscriber<UseItemStaminaRefill.Response>.Callback(UseItemStaminaRefill.Response data)
			{
				// There is no result check, so every response spends one StaminaRefill and sets
				// stamina from the response.
				UserDataItem.UseItem(Item.UniqKey.StaminaRefill);
				UserDataResources.SetStamina(data.stamina);
			}
		}

		/// <summary>
		/// Accept the items received in a present
		/// </summary>
		private class AcceptReceivedItems : IRequestSubscriber<AcceptPresentItem.Response>
		{
			string[] presentId;
			Action callback;
			public AcceptReceivedItems(string[] presentIds, Action callback)
			{
				Connection.Net.Request(new AcceptPresentItem(presentIds, this));
				this.callback = callback;
				this.presentId = presentIds;
			}
			void IRequestSubscriber<AcceptPresentItem.Response>.Callback(AcceptPresentItem.Response data)
			{
				if (data.result == AcceptPresentItem.Response.Result.Success)
				{
					// Goes through AddItems(Item[]), so any Gold in the response is skipped; the
					// callback runs only on success.
					UserDataItem.AddItems(data.i);
					UserDataPresent.RemovePresent(presentId);
					callback();
				}
			}
		}

		#endregion
	}
}
