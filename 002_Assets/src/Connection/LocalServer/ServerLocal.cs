/*
 * Simulates the server inside the client. Submitted requests are queued instead of sent. On each
 * frame, once the timer has elapsed, the oldest request is deserialized and given to the handler
 * registered for its type. The result is serialized under the same ID and fed to the base Response
 * as if it had come over the network. Connecting and disconnecting only change the published
 * status. Connected is therefore reported immediately, and the base class then queues OnConnected
 * as usual.
 */
using UnityEngine;
using System.Collections;

using BriteVel;
using MaisonGUI;
using System.Collections.Generic;
using EldeVio;

namespace Connection.LocalServer
{
    public class ServerLocal : Net.Server<ServerLocal>
    {
        /// <summary>
        /// One handler per request type; lookups also walk a request's base types. Protected so
        /// subclasses can add or replace entries.
        /// </summary>
        protected Dictionary<System.Type, Handler> dicTypeToHandler;
        /// <summary>
        /// Serialized requests waiting to be handled, oldest first.
        /// </summary>
        Queue<Dictionary<byte, object>> reqestQueue = new Queue<Dictionary<byte, object>>();
        /// <summary>
        /// Delay before the first queued request is handled: 3 seconds.
        /// </summary>
        TimerSimple requestTimer = new TimerSimple(3, TimerSimple.DeltaTimeType.Unscaled);
        public ServerLocal()
        {
            // handler mapping
            dicTypeToHandler = new Dictionary<System.Type, Handler>();
            // Every request type the client sends must appear here or have a registered base type.
            // Otherwise HandleRequest answers with an error, which clears all pending requests.
            dicTypeToHandler.Add(typeof(EldeVio.Request.Login), new HandlerLogin());
            dicTypeToHandler.Add(typeof(EldeVio.Request.QuestBattle), new HandlerQuestBattle());
            dicTypeToHandler.Add(typeof(EldeVio.Request.GameData), new HandlerGameData());
            dicTypeToHandler.Add(typeof(EldeVio.Request.GameServerData), new HandlerGameServerData());
            dicTypeToHandler.Add(typeof(EldeVio.Request.NewUser), new HandlerGameNewUser());
            dicTypeToHandler.Add(typeof(EldeVio.Request.UserData), new HandlerUserData());
            dicTypeToHandler.Add(typeof(EldeVio.Request.Fusion), new HandlerFusion());
            dicTypeToHandler.Add(typeof(EldeVio.Request.SellTenants), new HandlerSellTenants());
            dicTypeToHandler.Add(typeof(EldeVio.Request.QuestFinished), new HandlerQuestFinished());
            dicTypeToHandler.Add(typeof(EldeVio.Request.ChangeTeam), new HandlerChangeTeam());
            dicTypeToHandler.Add(typeof(EldeVio.Request.Gacha), new HandlerGacha());
            dicTypeToHandler.Add(typeof(EldeVio.Request.FriendList), new HandlerFriendList());
            dicTypeToHandler.Add(typeof(EldeVio.Request.PurchaseConfirm), new HandlerPurchaseConfirm());
            dicTypeToHandler.Add(typeof(EldeVio.Request.RoomEdit), new HandlerRoomEdit());
            dicTypeToHandler.Add(typeof(EldeVio.Request.Handshake), new HandlerHandShake());
            dicTypeToHandler.Add(typeof(EldeVio.Request.TutorialComplete), new HandlerTutorialComplete());
            dicTypeToHandler.Add(typeof(EldeVio.Request.UseItemStaminaRefill), new HandlerUseItemStaminaRefil());
            dicTypeToHandler.Add(typeof(EldeVio.Request.UseItemTenantLevelUp), new HandlerUseItemTenantLevelUp());
            dicTypeToHandler.Add(typeof(EldeVio.Request.FriendUpdate), new HandlerFriendUpdate());
            dicTypeToHandler.Add(typeof(EldeVio.Request.EndlessBattleData), new HandlerEndlessBattle());
            dicTypeToHandler.Add(typeof(EldeVio.Request.FacebookShare), new HandlerFacebook());
            dicTypeToHandler.Add(typeof(EldeVio.Request.DailyQuestFinished), new HandlerDailyQuestFinished());
            dicTypeToHandler.Add(typeof(EldeVio.Request.OnConnected), new HandlerOnConnected());
            dicTypeToHandler.Add(typeof(EldeVio.Request.DailyPresent), new HandlerDailyPresent());
            dicTypeToHandler.Add(typeof(EldeVio.Request.DailyUpdate), new HandlerDailyUpdate());
            dicTypeToHandler.Add(typeof(EldeVio.Request.DailyNews), new HandlerDailyNews());
            dicTypeToHandler.Add(typeof(EldeVio.Request.DailyQuestData), new HandlerDailyQuestData());
            dicTypeToHandler.Add(typeof(EldeVio.Request.EndlessBattleStage), new HandlerEndlessBattleStage());
            dicTypeToHandler.Add(typeof(EldeVio.Request.EndlessBattleFinished), new HandlerEndlessBattleFinished());
            dicTypeToHandler.Add(typeof(EldeVio.Request.BattleContinue), new HandlerBattleContinue());
            dicTypeToHandler.Add(typeof(EldeVio.Request.FurnitureBuy), new HandlerFurnitureBuy());
            dicTypeToHandler.Add(typeof(EldeVio.Request.FurnitureSell), new HandlerFurnitureSell());
            dicTypeToHandler.Add(typeof(EldeVio.Request.AcceptPresentFurniture), new HandlerAcceptPresentFurniture());
            dicTypeToHandler.Add(typeof(EldeVio.Request.AcceptPresentItem), new HandlerAcceptPresentItem());
            dicTypeToHandler.Add(typeof(EldeVio.Request.AcceptPresentTenant), new HandlerAcceptPresentTenant());
            dicTypeToHandler.Add(typeof(EldeVio.Request.AcceptPresentResources), new HandlerAcceptPresentResources());
            dicTypeToHandler.Add(typeof(EldeVio.Request.AcceptAllPresents), new HandlerAcceptAllPresents());
            dicTypeToHandler.Add(typeof(EldeVio.Request.FriendRequest), new HandlerFriendRequest());
            dicTypeToHandler.Add(typeof(EldeVio.Request.ManageFriendRequest), new HandlerManageFriendRequest());
            dicTypeToHandler.Add(typeof(EldeVio.Request.MonsterBoxExpand), new HandlerMonsterBoxExpand());
            dicTypeToHandler.Add(typeof(EldeVio.Request.ChangeDefaultMagic), new HandlerChangeDefaultMagic());
            dicTypeToHandler.Add(typeof(EldeVio.Request.UpdateMagic), new HandlerUpdateMagic());
            dicTypeToHandler.Add(typeof(EldeVio.Request.RewardAdBonus), new HandlerRewardAdBonus());
            dicTypeToHandler.Add(typeof(EldeVio.Request.StaminaRefill), new HandlerStaminaRefill());
            dicTypeToHandler.Add(typeof(EldeVio.Request.RateUs), new HandlerRateUs());
            dicTypeToHandler.Add(typeof(EldeVio.Request.DownloadableResources), new HandlerDownloadableResources());

            // Keeps the object that drives Update alive across scene loads, so queued requests are
            // still processed after a scene change.
            UnityEngine.Object.DontDestroyOnLoad(monoProxy);

        }

        protected override void SendRequest(Dictionary<byte, object> request)
        {
            SendRequest(request, false);
        }

        /// <summary>
        /// The encryption flag is ignored; the dictionary is queued as it is.
        /// </summary>
        protected override void SendRequest(Dictionary<byte, object> request, bool encrypted)
        {
            reqestQueue.Enqueue(request);
        }
        /// <summary>
        /// Nothing to release, since there is no real connection.
        /// </summary>
        protected override void MonoSingletonClear()
        {

        }
        public override void ProxyEvent(MonoEvent monoEvent)
        {
            base.ProxyEvent(monoEvent);

            switch (monoEvent)
            {
                case MonoEvent.Update:
                    if (reqestQueue.Count > 0)
                    {
                        // At most one request is handled per elapsed interval, so several queued
                        // requests are answered on separate frames.
                        if (requestTimer.Update())
                        {
                            HandleRequest(reqestQueue.Dequeue());
                            // The integer overload of Random.Range excludes its upper bound, so
                            // this always sets the interval to 0 after the first handled request.
                            requestTimer.TimeInteval = UnityEngine.Random.Range(0, 1);
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// The lookup loop stops at the first type with a handler or once a type has no base type.
        /// handler stays null only when nothing in the chain is registered.
        /// </summary>
        void HandleRequest(Dictionary<byte, object> request)
        {
            DeserializeResult deserializeResult = Protocol.Deserialize(request);
            // a request that derives from another (DailyQuestBattle: a QuestBattle) goes to the nearest handler; none: the server's error
            Handler handler = null;
            for (System.Type type = deserializeResult.type; type != null && !dicTypeToHandler.TryGetValue(type, out handler); type = type.BaseType) ;
            if (handler == null)
            {
                // The base Error branch does not read this dictionary. It clears every pending
                // request and shows the server error popup.
                Response(request, EldeVio.ReturnCode.Error);
                return;
            }
            object result = handler.Handle(deserializeResult.data);

            // The reply reuses the request's ID so the base class can match it to its pending
            // entry.
            SerializeResult serializeResult = Protocol.Serialize(deserializeResult.id, result);

            // Reported as Successful whatever the handler returned.
            Response(serializeResult.dictionary, EldeVio.ReturnCode.Successful);
        }

        /// <summary>
        /// Address and app name are ignored. Connected is reported at once, which makes the base
        /// class queue OnConnected and send the front request.
        /// </summary>
        public override void Connect(string ipAdressAndPort, string appName)
        {
            ChangeStatus(ServerStatus.Connected);
        }

        public override void ReConnect()
        {
            ChangeStatus(ServerStatus.Connected);
        }

        /// <summary>
        /// Only the status changes; requests already in the queue are still answered on later
        /// frames.
        /// </summary>
        public override void Disconnect()
        {
            ChangeStatus(ServerStatus.Disconnected);
        }
    }
}
