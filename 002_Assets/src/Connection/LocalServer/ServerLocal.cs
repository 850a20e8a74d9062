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
        protected Dictionary<System.Type, Handler> dicTypeToHandler;
        Queue<Dictionary<byte, object>> reqestQueue = new Queue<Dictionary<byte, object>>();
        TimerSimple requestTimer = new TimerSimple(3, TimerSimple.DeltaTimeType.Unscaled);
        public ServerLocal()
        {
            // handler mapping
            dicTypeToHandler = new Dictionary<System.Type, Handler>();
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

            UnityEngine.Object.DontDestroyOnLoad(monoProxy);

        }

        protected override void SendRequest(Dictionary<byte, object> request)
        {
            SendRequest(request, false);
        }

        protected override void SendRequest(Dictionary<byte, object> request, bool encrypted)
        {
            reqestQueue.Enqueue(request);
        }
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
                        if (requestTimer.Update())
                        {
                            HandleRequest(reqestQueue.Dequeue());
                            requestTimer.TimeInteval = UnityEngine.Random.Range(0, 1);
                        }
                    }
                    break;
            }
        }
        void HandleRequest(Dictionary<byte, object> request)
        {
            DeserializeResult deserializeResult = Protocol.Deserialize(request);
            Handler handler = dicTypeToHandler[deserializeResult.type];
            object result = handler.Handle(deserializeResult.data);

            SerializeResult serializeResult = Protocol.Serialize(deserializeResult.id, result);

            Response(serializeResult.dictionary, EldeVio.ReturnCode.Successful);
        }

        public override void Connect(string ipAdressAndPort, string appName)
        {
            ChangeStatus(ServerStatus.Connected);
        }

        public override void ReConnect()
        {
            ChangeStatus(ServerStatus.Connected);
        }

        public override void Disconnect()
        {
            ChangeStatus(ServerStatus.Disconnected);
        }
    }
}
