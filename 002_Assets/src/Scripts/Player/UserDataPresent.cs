/*
 * Holds the mailbox's presents by string id and tells subscribers whether new ones arrived.
 * SetData replaces all presents, AddPresent adds and raises the flag, and SetNortificationsOff
 * lowers it. Each claim is a small object that sends its request when constructed. Only on a
 * success response does it apply the granted goods to the other user data stores, drop the claimed
 * presents and run the callback. On any other result nothing changes and the callback never runs.
 */
using System;
using BriteVel;
using EldeVio.House;
using EldeVio.Request;
using PresentData = EldeVio.House.PresentData;
using Resources = EldeVio.House.Resources;

namespace House
{
    // The player's mailbox: the presents the server handed out, and claiming them.
    public static class UserDataPresent
    {
        static DictionaryCached<string, PresentData> presents = new DictionaryCached<string, PresentData>();
        static PublisherMass<bool> publisher = new PublisherMass<bool>();
        static bool hasNew;

        public static void SetData(PresentData[] presentData)
        {
            presents.Clear();
            // The flag is cleared before adding, so an empty or null list leaves it false and
            // sends nothing.
            hasNew = false;
            AddPresent(presentData);
        }

        public static void AddPresent(PresentData[] presentData)
        {
            if (presentData == null || presentData.Length == 0)
            {
                return;
            }
            for (int i = 0; i < presentData.Length; i++)
            {
                presents.Add(presentData[i].id.ToString(), presentData[i]);
            }
            hasNew = true;
            // One notification goes out for each non-empty batch, even if the flag was already
            // true.
            publisher.Send(hasNew);
        }

        public static void RemovePresent(string[] presentIds)
        {
            for (int i = 0; i < presentIds.Length; i++)
            {
                // Removal sends no notification and leaves the flag as it was.
                presents.Remove(presentIds[i]);
            }
        }

        public static PresentData[] GetAllPresents()
        {
            return presents.ShtampValues();
        }

        public static void SetNortificationsOff()
        {
            hasNew = false;
            publisher.Send(hasNew);
        }

        public static void Subscribe(ISubscriberDataOnly<bool> subscriber)
        {
            publisher.Add(subscriber);
            // The new subscriber gets the current flag at once instead of waiting for the next
            // change.
            subscriber.Event(hasNew);
        }

        public static void UnSubscribe(object subscriber)
        {
            publisher.Remove(subscriber);
        }

        public static void ClaimAllPresents(Action callback)
        {
            // The object passes itself to the request as its subscriber, so nothing here keeps a
            // reference to it.
            new RequestAcceptAll(callback);
        }

        public static void ClaimReceivedResources(string[] presentIds, Action callback)
        {
            new RequestAcceptResources(presentIds, callback);
        }

        class RequestAcceptAll : IRequestSubscriber<AcceptAllPresents.Response>
        {
            Action callback;

            public RequestAcceptAll(Action callback)
            {
                this.callback = callback;
                Connection.Net.Request(new AcceptAllPresents(this));
            }

            void IRequestSubscriber<AcceptAllPresents.Response>.Callback(AcceptAllPresents.Response data)
            {
                if (data.result == AcceptAllPresents.Response.Result.Success)
                {
                    for (int i = 0; i < data.furnitureData.Length; i++)
                    {
                        UserDataFurniture.AddNewFurnitures(data.furnitureData[i]);
                    }
                    UserDataItem.AddItems(data.item);
                    for (int i = 0; i < data.tenants.Length; i++)
                    {
                        UserDataTenants.AddTenant(data.tenants[i]);
                    }
                    UserDataResources.InitResources(data.resources);
                    // The whole mailbox is emptied. The flag is left unchanged and no notification
                    // is sent.
                    presents.Clear();
                    callback();
                }
            }
        }

        class RequestAcceptResources : IRequestSubscriber<AcceptPresentResources.Response>
        {
            string[] presentIds;
            Action callback;

            public RequestAcceptResources(string[] presentIds, Action callback)
            {
                this.presentIds = presentIds;
                this.callback = callback;
                Connection.Net.Request(new AcceptPresentResources(presentIds, this));
            }

            void IRequestSubscriber<AcceptPresentResources.Response>.Callback(AcceptPresentResources.Response data)
            {
                if (data.result == AcceptPresentResources.Response.Result.Success)
                {
                    UserDataResources.InitResources(data.r);
                    // Only the ids sent are removed, and only after the server reports success.
                    RemovePresent(presentIds);
                    callback();
                }
            }
        }
    }
}
