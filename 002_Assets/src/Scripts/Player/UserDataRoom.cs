/*
 * Keeps the player's rooms in a static array and returns them as Data values, each pairing the
 * tenant at the same team index with a copy of that room's furniture ids. SetData must be called
 * before any read, because the array is otherwise null. ChangeRoomSettings sends a RoomEdit
 * request. Only when the response is ok are the local room, the tenant team and the local team
 * commit updated. The caller's callback runs after every response, ok or not.
 */
using EldeVio.House;
using EldeVio.Request;
using System;
using System.Linq;
using BriteVel;

namespace House
{
    public static class UserDataRoom
    {
        /// <summary>
        /// A room's index here is also the team index passed to UserDataTenants.
        /// </summary>
        static Room[] rooms;

        public struct Data
        {
            public Tenant tenant;
            public string[] furniture;
            public Data(Tenant tenant, string[] furniture)
            {
                this.tenant = tenant;
                // Cloning means later edits to the caller's array don't change this Data. Passing
                // a null array throws here.
                this.furniture = (string[])furniture.Clone();
            }
            public Furniture[] GetFurniture()
            {
                // Null ids leave null slots, so each result keeps the length and positions of
                // furniture. For ids {"a", null}, the result is {entry for "a", null}.
                Furniture[] furnitures = new Furniture[furniture.Length];
                for (int i = 0, length = furnitures.Length; i < length; i++)
                {
                    var item = furniture[i];
                    if (item != null)
                    {
                        furnitures[i] = DataBase.Furniture.GetFurniture(item);
                    }
                }
                return furnitures;
            }
            public FurnitureBonus GetBonusSummary()
            {
                FurnitureBonus ret;
                ret = new FurnitureBonus();
                {
                    if (this.furniture != null)
                    {
                        for (int i = 0, iLength = this.furniture.Length; i < iLength; i++)
                        {
                            // Each id is resolved to its user furniture, then to the database
                            // entry for its dbId. The bonus of that entry is added into the
                            // running total.
                            FurnitureBonus bonus = DataBase.Furniture.GetFurniture(UserDataFurniture.GetFurniture(this.furniture[i]).dbId).bonus;
                            ret += bonus;
                        }
                    }
                }
                return ret;
            }

            /// <summary>
            /// These keep the default struct behaviour, while == and != below compare only the
            /// tenant unit id and the furniture ids.
            /// </summary>
            public override bool Equals(object obj)
            {
                return base.Equals(obj);
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            public Data Clone()
            {
                return new Data(tenant, furniture);
            }
            public static bool operator ==(Data a, Data b)
            {
                bool isSameTenant = a.tenant.ally.unit.id == b.tenant.ally.unit.id;
                if (isSameTenant)
                {
                    // This is true when both refer to the same array, or when both are non-null
                    // with equal ids in the same order. If only one side is null, it is false.
                    bool isSameFurniture = a.furniture == b.furniture || (a.furniture != null && b.furniture != null && a.furniture.SequenceEqual(b.furniture));
                    return isSameFurniture;
                }
                return false;
            }
            public static bool operator !=(Data a, Data b)
            {
                return !(a == b);
            }
        }

        public static void SetData(Room[] userRooms)
        {
            rooms = userRooms;
        }

        public static Data[] GetAllRooms()
        {
            Data[] datas = new Data[rooms.Length];
            for (int i = 0, iLength = datas.Length; i < iLength; i++)
            {
                datas[i] = GetData(i);
            }
            return datas;
        }

        public static string[] GetAllRoomTenantIds()
        {
            string[] rest = new string[rooms.Length];
            for (int i = 0, iLength = rest.Length; i < iLength; i++)
            {
                rest[i] = GetData(i).tenant.ally.unit.id;
            }
            return rest;
        }

        /// <summary>
        /// Each call builds a new Data, so every caller gets its own copy of the room's furniture.
        /// </summary>
        public static Data GetData(int roomIndex)
        {
            return new Data(
                UserDataTenants.GetTenantByTeamIndex(roomIndex),
                rooms[roomIndex].fIds);
        }

        class RequestRoomEdit : IRequestSubscriber<RoomEdit.Response>
        {
            int index;
            Data roomData;
            Action callback;
            public RequestRoomEdit(int index, Data data, Action callback)
            {
                string tenantId = data.tenant.ally.unit.id;
                // A tenant without an id is sent as the string "0".
                if (tenantId == null) { tenantId = 0.ToString(); }
                Connection.Net.Request(new RoomEdit(index, tenantId, data.furniture, this));
                this.index = index;
                // A clone is stored so that changes the caller makes after this call can't alter
                // what the callback applies.
                this.roomData = data.Clone();
                this.callback = callback;
            }

            void IRequestSubscriber<RoomEdit.Response>.Callback(RoomEdit.Response data)
            {
                if (data.isOk)
                {
                    // The stored Room is replaced with a new one, and UserDataTenants is updated
                    // only on success.
                    rooms[index] = new Room(roomData.furniture);
                    UserDataTenants.ChangeTeam(index, roomData.tenant.ally.unit.id);
                    UserDataTenants.CommitTeamLocal();
                }
                callback();
            }
        }

        public static void ChangeRoomSettings(int index, Data data, Action callBack)
        {
            // Nothing keeps the instance here; it is passed to the request as its subscriber.
            new RequestRoomEdit(index, data, callBack);
        }
    }
}
