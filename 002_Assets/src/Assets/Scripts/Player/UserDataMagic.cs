/*
 * Keeps the player's magic list, selected magic id, magic points and magic power in static fields,
 * filled wholesale by SetData from a server UserMagic record. Change and upgrade calls each create
 * a small request object that sends its request when constructed. When the response arrives, that
 * object writes the result back into these fields before running the caller's callback. Reads go
 * straight to the cached fields, so they reflect only the last SetData or successful response.
 */
using BriteVel;
using EldeVio.Battle;
using EldeVio.House;
using EldeVio.Request;
using System;
using UnityEngine;
using Magic = EldeVio.Battle.Magic;

namespace House
{
    public static class UserDataMagic
    {
        private static string selectedMagicId;
        private static int magicPts;
        private static int magicPwr;
        private static DictionaryCached<string, Magic> magicDic = new DictionaryCached<string, Magic>();

        /// <summary>
        /// Replaces the dictionary rather than clearing it, so a second call drops every magic from
        /// the previous data set.
        /// </summary>
        public static void SetData(UserMagic userMagic)
        {
            Magic[] magicArray = userMagic.magicArray;
            selectedMagicId = userMagic.selectedId;
            magicPts = userMagic.magicPts;
            magicPwr = userMagic.magicPower;
            magicDic = new DictionaryCached<string, Magic>();
            for (int i = 0, length = magicArray.Length; i < length; i++)
            {
                Magic magic = magicArray[i];
                magicDic.Add(magic.id, magic);
            }
        }

        /// <summary>
        /// Swaps the entry keyed by the old id for the upgraded magic, which may carry a different
        /// id. If the old id was selected, the selection moves to the new id so it does not point
        /// at a removed key. An unknown old id leaves the data untouched, but the callback still
        /// runs.
        /// </summary>
        static void OnUpdate(string oldMagicId, Magic UpdatedMagic, Action callback)
        {
            if (magicDic.ContainsKey(oldMagicId))
            {
                // set selected magic
                if (selectedMagicId == oldMagicId)
                {
                    selectedMagicId = UpdatedMagic.id;
                }
                // update magic
                magicDic.Remove(oldMagicId);
                magicDic.Add(UpdatedMagic.id, UpdatedMagic);
            }
            // call back
            callback();
        }

        public static Magic GetMagic(string magicId)
        {
            return magicDic[magicId];
        }

        public static string[] GetAllMagicIds()
        {
            // Clone hands the caller its own array, so writing into it does not change the cached
            // key array.
            return (string[])magicDic.Keys.Clone();
        }

        public static string GetSelectedMagicId()
        {
            return selectedMagicId;
        }

        public static int GetMagicPts()
        {
            return magicPts;
        }
        public static int GetMagicPower()
        {
            return magicPwr;
        }

        public static void SetMagicPoints(int overallMagicPoints)
        {
            magicPts = overallMagicPoints;
        }


        class RequestChangeMagic : IRequestSubscriber<ChangeDefaultMagic.Response>
        {
            Action callback;
            string magicId;
            public RequestChangeMagic(string magicId, Action callback)
            {
                Connection.Net.Request(new ChangeDefaultMagic(magicId.ToString(), this));
                this.magicId = magicId.ToString();
                this.callback = callback;
            }
            /// <summary>
            /// The selection changes only when the server reports success; the caller's callback
            /// runs in both cases.
            /// </summary>
            void IRequestSubscriber<ChangeDefaultMagic.Response>.Callback(ChangeDefaultMagic.Response data)
            {
                if (data.isSucess)
                {
                    UserDataMagic.selectedMagicId = this.magicId;
                }
                this.callback();
            }

        }

        public static void ChangeDefaultMagic(string magicId, Action callback)
        {
            new RequestChangeMagic(magicId, callback);
        }

        class RequestUpgradeMagic : IRequestSubscriber<UpdateMagic.Response>
        {
            Action callback;
            string id;
            public RequestUpgradeMagic(string magicId, Action callback)
            {
                Connection.Net.Request(new UpdateMagic(magicId, this));
                this.callback = callback;
                this.id = magicId;
            }

            /// <summary>
            /// On Success the server's magic point total replaces the local one, and OnUpdate
            /// replaces the entry and runs the callback. For any other result nothing is changed
            /// and the callback is not called.
            /// </summary>
            void IRequestSubscriber<UpdateMagic.Response>.Callback(UpdateMagic.Response data)
            {
                if (data.result == EldeVio.Request.UpdateMagic.Response.Result.Success)
                {
                    UserDataMagic.magicPts = data.magicPts;
                    UserDataMagic.OnUpdate(this.id, data.magic, this.callback);
                    
                }
            }
        }

        public static void UpdateMagic(string magicId, Action callback)
        {
            new RequestUpgradeMagic(magicId, callback);
        }

    }
}
