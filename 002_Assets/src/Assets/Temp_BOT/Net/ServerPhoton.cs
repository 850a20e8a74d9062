/*
 * Carries Net.Server requests over a Photon TCP peer. Requests go out as a custom operation, and
 * responses come back through OnOperationResponse into the base Response. Peer status codes are
 * mapped to Connected or Disconnected. The peer only does work when Service is called from Update,
 * so all callbacks run in that frame loop. Disconnect discards the peer and builds a fresh one.
 */
using UnityEngine;

using System.Collections.Generic;

using BriteVel;
using MaisonGUI;

using Root;
using ServerType = Settings.Config.ServerType;


using ExitGames.Client.Photon;
using EldeVio;
namespace Connection
{
    public class ServerPhoton : Net.Server<ServerPhoton>, IPhotonPeerListener
    {
        public ServerPhoton()
        {
            // Keeps the object that delivers Update alive across scene loads, so Service keeps
            // being called.
            UnityEngine.Object.DontDestroyOnLoad(monoProxy);

            CreateNewPeer();
        }

        /// <summary>
        /// Holds the live peer's ID. It is null only inside Disconnect, while the old peer is being
        /// shut down.
        /// </summary>
        string currentPeerId = null;
        void IPhotonPeerListener.DebugReturn(DebugLevel level, string message)
        {
        }
        void IPhotonPeerListener.OnEvent(EventData eventData)
        {
        }
        void IPhotonPeerListener.OnOperationResponse(OperationResponse operationResponse)
        {
            Response(operationResponse.Parameters, (ReturnCode)operationResponse.ReturnCode);
        }
        void IPhotonPeerListener.OnStatusChanged(StatusCode statusCode)
        {
            // Status reports raised while currentPeerId is null, that is during peer.Disconnect,
            // are dropped. Disconnect has already published Disconnected itself.
            if (currentPeerId != peer.PeerID) { return; }

            switch (statusCode)
            {
                // Status codes not listed here leave the published status unchanged.
                case StatusCode.Connect:
                    ChangeStatus(ServerStatus.Connected);
                    break;
                case StatusCode.SecurityExceptionOnConnect:
                case StatusCode.ExceptionOnConnect:
                case StatusCode.Disconnect:
                case StatusCode.SendError:
                case StatusCode.ExceptionOnReceive:
                case StatusCode.DisconnectByServer:
                case StatusCode.DisconnectByServerUserLimit:
                case StatusCode.DisconnectByServerLogic:
                    ChangeStatus(ServerStatus.Disconnected);
                    break;
            }
        }

        #region new peer

        void CreateNewPeer()
        {
            peer = new PhotonPeer(this, ConnectionProtocol.Tcp);
            currentPeerId = peer.PeerID;
        }
        #endregion

        protected override void SendRequest(Dictionary<byte, object> request)
        {
            SendRequest(request, false);
        }
        protected override void SendRequest(Dictionary<byte, object> request, bool encrypted)
        {
            RequestKeeper requestHolder = new RequestKeeper(request, encrypted);
            ApplyRequest(requestHolder);
        }

        void ApplyRequest(RequestKeeper requestHolder)
        {
            // Every request uses custom op code 0 on channel 0. The ID inside the dictionary, not
            // the op code, identifies the request when its reply comes back.
            peer.OpCustom(0, requestHolder.request, false, 0, requestHolder.encrypted);
        }
        #region Implement Server
        string ipAdressAndPort;
        string appName;
        /// <summary>
        /// Remembers the endpoint for later ReConnect calls, then swaps in a fresh peer and starts
        /// connecting.
        /// </summary>
        public override void Connect(string ipAdressAndPort, string appName)
        {
            this.ipAdressAndPort = ipAdressAndPort;
            this.appName = appName;

            Disconnect();
            ReConnect();
        }
        public override void ReConnect()
        {
            // if the current PeerState is 'Disconnected' proceed to Connect
            if (peer.PeerState == PeerStateValue.Disconnected)
            {
                // Also reached from the base class's timed retries. The state check keeps those
                // retries from starting a second attempt while one is under way.
                peer.Connect(ipAdressAndPort, appName);
            }
        }

        public override void Disconnect()
        {
            // Published before teardown, because the old peer's own disconnect report is dropped
            // by the currentPeerId guard.
            ChangeStatus(ServerStatus.Disconnected);

            currentPeerId = null;
            peer.Disconnect();

            CreateNewPeer();
        }

        PhotonPeer peer;


        public override void ProxyEvent(MonoEvent monoEvent)
        {
            base.ProxyEvent(monoEvent);

            switch (monoEvent)
            {
                case MonoEvent.Update:
                    // Sends queued operations and dispatches incoming responses and status changes
                    // on the main thread.
                    peer.Service();
                    break;
            }
        }

        /// <summary>
        /// Disconnects when the singleton is cleared.
        /// </summary>
        protected override void MonoSingletonClear()
        {
            Disconnect();
        }
        #endregion
        /// <summary>
        /// Pairs a serialized request with its encryption flag before it is handed to the peer.
        /// </summary>
        struct RequestKeeper
        {
            public Dictionary<byte, object> request { get; private set; }
            public bool encrypted { get; private set; }
            public RequestKeeper(Dictionary<byte, object> request, bool encrypted) : this()
            {
                this.request = request;
                this.encrypted = encrypted;
            }
        }
    }
}
