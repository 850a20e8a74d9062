/*
 * Holds the player's accepted friends and pending friend requests in one cached dictionary keyed
 * by user id, where the isFriend flag tells the two apart. SetData rebuilds that dictionary from
 * server data and turns each relative cooldown into an absolute Time.realtimeSinceStartup value.
 * UpdateFrendList asks the server again only on every third call and otherwise runs the callback
 * at once. Subscribers get request and friend counts when they subscribe and after each status
 * change. Friend and request ids are also saved to PlayerPrefs as JSON, and PrefData keeps the
 * same ids in memory so HasNewData can report entries that were not yet saved.
 */
namespace House
{
	using BriteVel;
	using LitJson;
	using EldeVio.House;
	using EldeVio.Request;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	/// <summary>
	/// UserDataFriends
	/// </summary>
	public static class UserDataFriends
	{
		#region const

		/// <summary>
		/// PlayerPrefs keys for the JSON lists of saved friend ids and request ids; PrefData reads
		/// both back when it is constructed.
		/// </summary>
		const string PREF_FRIENDS = "userDataFriends.Friends";
		const string PREF_REQUEST = "userDataFriends.Requests";

		#endregion

		#region static.public

		// --- variable ---

		static int friendRequestCounter = 0;
		/// <summary>
		/// Caps the total FriendsToSelect returns, real friends and DataBase.FriendList entries
		/// together.
		/// </summary>
		static int maxFriendsToSelect = 20;  // Display the max 20 friend in select deck
		static int maxUserFriendsInSelectionList = 10;  // Of these maxFriendsToSelect, how many can be from our friend list?

		/// <summary>
		/// Built during type initialization, so the saved ids are loaded from PlayerPrefs the first
		/// time any member of this class is used.
		/// </summary>
		static PrefData prefData = new PrefData();

		/// <summary> Friend list, client will modify this on own request. No server update </summary> 
		static public EldeVio.House.FriendData[] friends { get { return friendsDic.ShtampValues(); } }

		/// <summary>
		/// Null until SetData runs, so SetData must come before any other member that reads the
		/// list.
		/// </summary>
		static private DictionaryCached<string/* userID */, EldeVio.House.FriendData> friendsDic;

		public static int MaxFriendsPossible
		{
			get
			{
				return 30;
			}
		}

		public static bool IsReachedMaximum
		{
			get
			{
				// Counts only accepted friends, not requests: 30 friends plus 5 requests is at the
				// maximum, 29 friends plus 5 requests is not.
				return FriendCount() >= MaxFriendsPossible;
			}
		}

		// --- public method ---

		static public void SetData(EldeVio.House.FriendData[] friends)
		{
			friendsDic = new DictionaryCached<string, FriendData>();
			AddNewFriends(friends);
		}

		static private void AddNewFriends(EldeVio.House.FriendData[] friends)
		{
			if (friends != null)
			{
				// Server cooldowns are treated as remaining seconds and stored as an end time: a
				// cooldown of 60 read at a realtimeSinceStartup of 100 is stored as 160.
				float now = Time.realtimeSinceStartup;
				for (int i = 0, imax = friends.Length; i < imax; i++)
				{
					var friend = friends[i];
					friend.coolDown += now;
					AddFriend(friend);
				}
			}
		}

		/// <summary> Accept a friend request or remove a friend </summary> 
		static public void ChangeFriendStatus(string friendID, bool isFriend)
		{
			// Unknown ids are ignored entirely: nothing changes, no event is sent and nothing is
			// saved.
			if (friendsDic.ContainsKey(friendID))
			{
				if (!isFriend)
				{
					// Declining a request and removing a friend both delete the entry.
					friendsDic.Remove(friendID);
				}
				else
				{
					var data = friendsDic[friendID];
					// Accepting flips the flag and stores the entry back under the same id, which
					// moves it from the request list to the friend list.
					data.isFriend = isFriend;
					friendsDic[friendID] = data;
				}
				// Subscribers get the new counts, then both saved id lists are rewritten, so the
				// changed entry stops being reported as new.
				SendEvent();
				SaveFriendsToPrefs();
				SaveRequestToPrefs();
			}
		}

		static public void AddFriend(FriendData friend)
		{
			friendsDic.Add(friend.userId, friend);
		}

		static public void UpdateFriendCoolDown(string friendId, float coolDown)
		{
			FriendData friend;
			if (friendId != null && friendsDic.TryGetValue(friendId, out friend))
			{
				// Uses the same end-time convention as AddNewFriends.
				friend.coolDown = Time.realtimeSinceStartup + coolDown;

				friendsDic[friendId] = friend;
			}
			else
			{
				// Ids not in the local list, null included, are passed on to DataBase.FriendList
				// instead.
				DataBase.FriendList.UpdateCoolDown(friendId, coolDown);
			}
		}

		static public FriendData GetFriend(string friendID)
		{
			// A null id and an unknown id both give an empty new FriendData rather than throwing.
			if (friendID == null)
			{
				return new FriendData();
			}

			FriendData data;
			if (friendsDic.TryGetValue(friendID, out data))
			{
				return data;
			}
			else
			{
				return new FriendData();
			}
		}

		static public bool IsFriend(string friendID)
		{
			// Checks only the key, so this also returns true for a pending request.
			return friendsDic.ContainsKey(friendID);
		}
		
		static public void UpdateFrendList(Action callBack)
		{
			// The counter starts at 0, so only the 3rd, 6th, 9th and later calls send
			// RequestFriendList, which runs callBack after the response; the other calls run
			// callBack at once on the cached list.
			friendRequestCounter = friendRequestCounter + 1;
			if (friendRequestCounter % 3 == 0)
			{
				new RequestFriendList(callBack);
			}
			else
			{
				callBack.Invoke();
			}
		}

		static private FriendData[] GetFriendDataArray(bool reqests)
		{
			List<FriendData> friendList = new List<FriendData>();
			var temp = friends;
			for (int i = 0; i < temp.Length; i++)
			{
				// With reqests true the filter keeps entries not yet accepted; with false it keeps
				// accepted ones.
				if (reqests && !temp[i].isFriend) friendList.Add(temp[i]);
				else if (!reqests && temp[i].isFriend) friendList.Add(temp[i]);
			}
			return friendList.ToArray();
		}

		static public FriendData[] GetActualFriends()
		{
			return GetFriendDataArray(false);
		}

		static public FriendData[] GetFriendRequests()
		{
			return GetFriendDataArray(true);
		}

		static public int FriendCount()
		{
			return GetActualFriends().Length;
		}

		static public int RequestCount()
		{
			return GetFriendRequests().Length;
		}

		static public FriendData[] FriendsToSelect()
		{
			List<FriendData> friendList = new List<FriendData>();
			var temp = friends;
			for (int i = 0, imax = temp.Length; i < imax; i++)
			{
				var friendData = temp[i];
				// Only accepted friends whose leader monster id is set can be chosen.
				if (friendData.leaderMonster.id != null && friendData.isFriend) friendList.Add(friendData);
			}

			// Shuffle random
			for (int i = 0; i < friendList.Count; i++)
			{
				// Fisher–Yates shuffle: position i swaps with a random index from i to the end,
				// since the integer Random.Range excludes its maximum.
				var reference = friendList[i];
				int rand = UnityEngine.Random.Range(i, friendList.Count);
				var randomItem = friendList[rand];

				friendList[i] = randomItem;
				friendList[rand] = reference;
			}

			if (friendList.Count > maxUserFriendsInSelectionList)
			{
				// Only show the max of { maxUserFriendsInSelectionList }
				for (int i = maxUserFriendsInSelectionList, imax = friendList.Count; i < imax; i++)
				{
					// Removes Count minus the cap random entries: with 14 friends the loop runs
					// for i from 10 to 13, so 4 are removed and 10 remain.
					friendList.RemoveAt(UnityEngine.Random.Range(0, friendList.Count));
				}
			}

			var randomFakeFriend = DataBase.FriendList.FriendArray;
			// Free slots are filled from the start of DataBase.FriendList.FriendArray; an entry
			// with no leader monster is skipped but still uses up a step, so the result can hold
			// fewer than maxFriendsToSelect.
			for (int i = 0, imax = Mathf.Min(maxFriendsToSelect - friendList.Count, randomFakeFriend.Length); i < imax; i++)
			{
				if (randomFakeFriend[i].leaderMonster.id != null)
					friendList.Add(randomFakeFriend[i]);
			}

			return friendList.ToArray();
		}

		static private PublisherMass<FriendDataEvent> publisher = new PublisherMass<FriendDataEvent>();
		static public void Subscribe(ISubscriberDataOnly<FriendDataEvent> subscriber)
		{
			publisher.Add(subscriber);
			// A new subscriber gets the current counts right away, without waiting for a change.
			subscriber.Event(new FriendDataEvent(RequestCount(), FriendCount()));
		}

		static public void UnSubscribe(ISubscriberDataOnly<FriendDataEvent> subscriber)
		{
			publisher.Remove(subscriber);
		}

		static void SendEvent()
		{
			publisher.Send(new FriendDataEvent(RequestCount(), FriendCount()));
		}

		static public void SaveFriendsToPrefs()
		{
			var friends = friendsDic.Values;
			List<string> friendIDs = new List<string>(friends.Length);
			for (int i = 0; i < friends.Length; ++i)
			{
				if (friends[i].isFriend)
				{
					friendIDs.Add(friends[i].userId);
				}
			}
			var array = friendIDs.ToArray();
			// The ids are wrapped in SavedData for JsonMapper, and the same array goes into
			// prefData, so IsNewFriend stops reporting them without PlayerPrefs being read again.
			PlayerPrefs.SetString(PREF_FRIENDS, JsonMapper.ToJson(new SavedData(array)));
			PlayerPrefs.Save();
			prefData.SetFriends(array);
		}

		static public void SaveRequestToPrefs()
		{
			var friends = friendsDic.Values;
			List<string> friendIDs = new List<string>(friends.Length);
			for (int i = 0; i < friends.Length; ++i)
			{
				if (!friends[i].isFriend)
				{
					friendIDs.Add(friends[i].userId);
				}
			}
			var array = friendIDs.ToArray();
			PlayerPrefs.SetString(PREF_REQUEST, JsonMapper.ToJson(new SavedData(array)));
			PlayerPrefs.Save();
			prefData.SetRequest(array);
		}

		static public bool HasNewFriends()
		{
			var friendsTemp = friendsDic.Values;
			for (int i = 0; i < friendsTemp.Length; ++i)
			{
				// A friend counts as new when its id is absent from the last saved friend ids.
				if (friendsTemp[i].isFriend && IsNewFriend(friendsTemp[i].userId))
				{
					return true;
				}
			}
			return false;
		}

		static public bool HasNewRequest()
		{
			var friendsTemp = friendsDic.Values;
			for (int i = 0; i < friendsTemp.Length; ++i)
			{
				if (!friendsTemp[i].isFriend && IsNewRequest(friendsTemp[i].userId))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary> Whether there are unseen friends or friend requests </summary> 
		static public bool HasNewData()
		{
			return HasNewFriends() || HasNewRequest();
		}

		static public bool IsNewFriend(string friendID)
		{
			return prefData.IsNewFriend(friendID);
		}

		static public bool IsNewRequest(string friendID)
		{
			return prefData.IsNewRequest(friendID);
		}

		#endregion

		#region saveData

		private struct SavedData
		{
			public string[] ids;
			public SavedData(string[] ids)
			{
				this.ids = ids;
			}
		}

		private class PrefData
		{
			public HashSet<string> friends = new HashSet<string>();
			public HashSet<string> requests = new HashSet<string>();
			public PrefData()
			{
				var jFriendsStr = PlayerPrefs.GetString(PREF_FRIENDS, string.Empty);
				var jRequestsStr = PlayerPrefs.GetString(PREF_REQUEST, string.Empty);
				if (!string.IsNullOrEmpty(jFriendsStr))
				{
					// Reads the JSON written by SaveFriendsToPrefs; SaveRequestToPrefs writes the
					// matching request list.
					SetFriends(JsonMapper.ToObject<SavedData>(jFriendsStr).ids);
				}
				if (!string.IsNullOrEmpty(jRequestsStr))
				{
					SetRequest(JsonMapper.ToObject<SavedData>(jRequestsStr).ids);
				}
			}
			public void SetFriends(string[] friendIds)
			{
				// Replaces the whole set rather than adding to it.
				friends = new HashSet<string>(friendIds);
			}
			public void SetRequest(string[] requestIds)
			{
				requests = new HashSet<string>(requestIds);
			}
			public bool IsNewFriend(string friendId)
			{
				return !friends.Contains(friendId);
			}
			public bool IsNewRequest(string requestId)
			{
				return !requests.Contains(requestId);
			}
			public void Clear()
			{
				// Deletes only the stored keys; the in-memory sets keep their ids.
				PlayerPrefs.DeleteKey(PREF_FRIENDS);
				PlayerPrefs.DeleteKey(PREF_REQUEST);
			}
		}
		#endregion

		#region Request

		private class RequestFriendList : EldeVio.Request.IRequestSubscriber<EldeVio.Request.FriendUpdate.Response>
		{
			private readonly Action callback;

			public RequestFriendList(Action callback)
			{
				this.callback = callback;
				// Sends the ids of every entry, pending requests included.
				Connection.Net.Request(new EldeVio.Request.FriendUpdate(UserDataFriends.friendsDic.Keys, this));
			}

			void EldeVio.Request.IRequestSubscriber<FriendUpdate.Response>.Callback(FriendUpdate.Response data)
			{
				// The response replaces the whole local list through SetData, which converts
				// cooldowns again; callback runs after that.
				UserDataFriends.SetData(data.friendDataArray);
				callback.Invoke();
			}
		}

		public struct FriendDataEvent
		{
			public int requests;
			public int friends;

			public FriendDataEvent(int requests, int friends)
			{
				this.requests = requests;
				this.friends = friends;
			}
		}

		#endregion

	}
}
