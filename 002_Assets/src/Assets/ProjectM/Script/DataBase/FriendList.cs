/*
 * Keeps the friend list from the server, keyed by userId. Update sends the request through the
 * nested RequestFriendList. Its response handler replaces the whole cache via SetData and then
 * runs the caller's callback. friendDataDic is null until that first response, so UpdateCoolDown
 * and GetFriend with a non-null id depend on it having arrived.
 */
using UnityEngine;
using System;

using BriteVel;
using MaisonGUI;
using Root;
using House;
using EldeVio;
using EldeVio.House;
using EldeVio.Request;
using Connection;
namespace DataBase
{
    public static class FriendList
    {
        /// <summary>
        /// A new instance is built on each response rather than the old one being cleared.
        /// </summary>
        public static DictionaryCached<string, FriendData> friendDataDic;

        public static FriendData[] FriendArray
        {
            get { return friendDataDic.Values; }
        }
        // use this method to fetch friend data
        public static void Update(Action callback)
        {

            new RequestFriendList(callback);
        }
        // set response data
        static void SetData(FriendData[] friendDataArray)
        {
            // Entries without a userId are left out, since they have no key.
            friendDataDic = new DictionaryCached<string, FriendData>();
            for (int i = 0, count = friendDataArray.Length; i < count; i++)
            {
                var friendData = friendDataArray[i];
                if (friendData.userId != null)
                {
                    friendDataDic.Add(friendData.userId, friendData);
                }
            }
        }
        /// <summary>
        /// Stores an absolute expiry on the realtimeSinceStartup clock. Called at 100 s with
        /// coolDown 30, the friend's coolDown becomes 130. Ids not in the cache are ignored.
        /// </summary>
        public static void UpdateCoolDown(string friendId, float coolDown)
        {
            FriendData friendData;
            if (friendId != null && friendDataDic.TryGetValue(friendId, out friendData))
            {
                friendData.coolDown = Time.realtimeSinceStartup + coolDown;
                // Writing the value back keeps the change even when FriendData is a value type and
                // friendData is a copy.
                friendDataDic[friendId] = friendData;
            }
        }
        public static FriendData GetFriend(string friendId)
        {
            if (friendId == null)
            {
                return default(FriendData);
            }
            if (friendDataDic.ContainsKey(friendId))
            {
                return friendDataDic[friendId];
            }
            else
            {
                // Ids not in this list fall back to UserDataFriends.
                return UserDataFriends.GetFriend(friendId);
            }
        }
        class RequestFriendList : IRequestSubscriber<EldeVio.Request.FriendList.Response>
        {
            readonly Action callback;
            public RequestFriendList(Action callback)
            {
                this.callback = callback;
                // The new instance is handed to the request as its subscriber. That is how the
                // response reaches SetData and then the stored callback.
                Net.Request(new EldeVio.Request.FriendList(this));
            }

            void IRequestSubscriber<EldeVio.Request.FriendList.Response>.Callback(EldeVio.Request.FriendList.Response data)
            {
                SetData(data.friendDataArray);
                callback();
            }
        }
    }
}
