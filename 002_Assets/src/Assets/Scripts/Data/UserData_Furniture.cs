/*
 * Keeps the player's owned furniture in a cached dictionary keyed by item id, which SetData
 * rebuilds. Buying, selling and claiming furniture from presents go through nested request
 * classes: each sends a server request in its constructor and changes local data only in the
 * response callback, by passing the response gold to UserDataResources and by adding or removing
 * furniture. GetFurnitureInuse gathers the furniture that rooms from UserDataRoom refer to by id.
 * SetData must run first, because the dictionary is null until then.
 */
namespace House
{
	using BriteVel;
	using EldeVio.House;
	using EldeVio.Request;
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public static class UserDataFurniture
	{
		#region static.public

		/// <summary>
		/// Keyed by itemId; null until SetData runs.
		/// </summary>
		static DictionaryCached<string, EldeVio.House.FurnitureItem> furnitureHashSet;

		static public void SetData(EldeVio.House.FurnitureItem[] furnitureItems)
		{
			furnitureHashSet = new DictionaryCached<string, FurnitureItem>();
			for (int i = 0, imax = furnitureItems.Length; i < imax; i++)
			{
				Add(furnitureItems[i]);
			}
		}

		#region Rquest

		static public void BuyFurniture(string furnitureID, int amount, Action callBack)
		{
			new RequestFurnitureBuy(furnitureID, amount, callBack);
		}

		static public void SellFurniture(string[] furnitureIds, Action callback)
		{
			new RequestFurnitureSell(furnitureIds, callback);
		}

		static public void AcceptFurniture(string[] furnitureIds, Action callbak)
		{
			new AcceptReceivedFurniture(furnitureIds, callbak);
		}
		#endregion

		/// <summary>
		/// Add a new furniture from a Present box
		/// </summary>
		/// <param name="furnitureItem"> Furniture to add </param>
		static public void AddNewFurnitures(FurnitureItem furnitureItem)
		{
			Add(furnitureItem);
		}

		static private void Add(FurnitureItem furnitureItem)
		{
			furnitureHashSet.Add(furnitureItem.itemId, furnitureItem);
		}

		static private void Remove(string[] furnitureIds)
		{
			for (int i = 0, imax = furnitureIds.Length; i < imax; i++)
			{
				furnitureHashSet.Remove(furnitureIds[i]);
			}
		}

		/// <summary> Get all furnitures </summary>
		static public FurnitureItem[] GetAllFurniture()
		{
			return furnitureHashSet.ShtampValues();
		}

		/// <summary> Get furniture index by id </summary> 
		static public int GetFurnitureIndex(string id)
		{
			// Returns a position in furnitureHashSet.Values, which GetFurniture(int) accepts, or
			// -1 from Array.FindIndex when no item matches.
			return Array.FindIndex(furnitureHashSet.Values, (obj) => obj.itemId == id);
		}

		/// <summary> Get furniture by arrayIndex </summary>
		static public FurnitureItem GetFurniture(int index)
		{
			return furnitureHashSet.Values[index];
		}

		/// <summary> Get furniture by id </summary> 
		static public FurnitureItem GetFurniture(string id)
		{
			if (id == null)
			{
				// A null id gives an empty FurnitureItem; a non-null id goes straight to the
				// dictionary indexer.
				return new FurnitureItem();
			}
			return furnitureHashSet[id];
		}

		/// <summary>
		/// Return the list of furniture currently in use in a room
		/// </summary>
		static public FurnitureItem[] GetFurnitureInuse()
		{
			var roomArray = UserDataRoom.GetAllRooms();
			var inUseFurnitureList = new List<FurnitureItem>();

			for (int i = 0, imax = roomArray.Length; i < imax; i++)
			{
				var furnitureArray = roomArray[i].furniture;
				for (int j = 0, jmax = furnitureArray.Length; j < jmax; j++)
				{
					// Empty room slots are null and skipped; an id that appears in two slots is
					// listed twice.
					if (furnitureArray[j] != null)
					{
						inUseFurnitureList.Add(GetFurniture(furnitureArray[j]));
					}
				}
			}
			return inUseFurnitureList.ToArray();
		}

		#endregion

		#region rquest

		private class RequestFurnitureSell : IRequestSubscriber<FurnitureSell.Response>
		{
			Action callback;
			string[] furnitureIds;

			public RequestFurnitureSell(string[] furnitureIds, Action callback)
			{
				Connection.Net.Request(new FurnitureSell(furnitureIds, this));
				this.callback = callback;
				this.furnitureIds = furnitureIds;
			}

			void IRequestSubscriber<FurnitureSell.Response>.Callback(FurnitureSell.Response data)
			{
				// On failure nothing changes and the callback is not run.
				if (data.result == FurnitureSell.Response.Result.Success)
				{
					UserDataResources.UpdateResource(UserResourceType.Gold, data.gold);
					// The ids sent with the request are the ones removed locally once the sale
					// succeeds.
					UserDataFurniture.Remove(furnitureIds);
					callback.Invoke();
				}
			}
		}

		private class RequestFurnitureBuy : IRequestSubscriber<FurnitureBuy.Response>
		{
			Action callback;
			public RequestFurnitureBuy(string furnitureID, int amount, Action callback)
			{
				Connection.Net.Request(new FurnitureBuy(furnitureID, amount, this));
				this.callback = callback;
			}

			void IRequestSubscriber<FurnitureBuy.Response>.Callback(FurnitureBuy.Response data)
			{
				if (data.result == FurnitureBuy.Response.Result.Success)
				{
					UserDataResources.UpdateResource(UserResourceType.Gold, data.gold);
					for (int i = 0; i < data.furnitureData.Length; i++)
					{
						Add(data.furnitureData[i]);
					}
				}
				// Runs whether or not the purchase succeeded, unlike the sell and accept
				// callbacks.
				callback();
			}
		}

		/// <summary>
		/// Accept the furniture received in a present
		/// </summary>

		private class AcceptReceivedFurniture : IRequestSubscriber<AcceptPresentFurniture.Response>
		{
			string[] presentId;
			Action callback;
			public AcceptReceivedFurniture(string[] fIds, Action callback)
			{
				Connection.Net.Request(new AcceptPresentFurniture(fIds, this));
				this.callback = callback;
				// The ids sent with the request are kept so they can be passed to
				// UserDataPresent.RemovePresent after success.
				presentId = fIds;
			}

			void IRequestSubscriber<AcceptPresentFurniture.Response>.Callback(AcceptPresentFurniture.Response data)
			{
				if (data.result == AcceptPresentFurniture.Response.Result.Success)
				{
					for (int i = 0; i < data.furnitureData.Length; i++)
					{
						Add(data.furnitureData[i]);
					}
					UserDataPresent.RemovePresent(presentId);
					// Runs only on success; on failure neither furniture nor presents change.
					callback.Invoke();
				}
			}
		}
		#endregion
	}

}
