// Stand-in for the Photon client library (ExitGames.Client.Photon): only what ServerPhoton calls.
// The game server behind Photon is not rebuilt, so this peer never speaks the Photon protocol:
// it only tries a plain TCP connection to a loopback address and reports how that went.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol { Tcp }

    public enum DebugLevel { Off, Error, Warning, Info, All }

    public enum PeerStateValue { Disconnected, Connecting, Connected, Disconnecting }

    public enum StatusCode
    {
        Connect, Disconnect, ExceptionOnConnect, SecurityExceptionOnConnect, SendError,
        ExceptionOnReceive, DisconnectByServer, DisconnectByServerUserLimit, DisconnectByServerLogic
    }

    public class EventData
    {
    }

    public class OperationResponse
    {
        public Dictionary<byte, object> Parameters;
        public short ReturnCode;
    }

    public interface IPhotonPeerListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnEvent(EventData eventData);
        void OnOperationResponse(OperationResponse operationResponse);
        void OnStatusChanged(StatusCode statusCode);
    }

    public class PhotonPeer
    {
        public const int ConnectTimeoutMilliseconds = 1000;
        static int lastPeerId;

        readonly IPhotonPeerListener listener;
        readonly Queue<StatusCode> pending = new Queue<StatusCode>();
        IPEndPoint target;
        Socket socket;

        /// <summary>
        /// The protocol argument is ignored; Photon picks the transport from it.
        /// </summary>
        public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocol)
        {
            this.listener = listener;
            PeerID = "standin-peer-" + System.Threading.Interlocked.Increment(ref lastPeerId);
            PeerState = PeerStateValue.Disconnected;
        }

        public string PeerID { get; private set; }
        public PeerStateValue PeerState { get; private set; }

        // Accepts "host:port" (or "[::1]:port"); only loopback hosts are ever tried.
        public bool Connect(string serverAddress, string applicationName)
        {
            if (PeerState != PeerStateValue.Disconnected) return false;
            target = LoopbackEndPoint(serverAddress);
            if (target == null)
            {
                pending.Enqueue(StatusCode.ExceptionOnConnect);
                return false;
            }
            PeerState = PeerStateValue.Connecting;
            return true;
        }

        public void Disconnect()
        {
            bool wasConnected = PeerState == PeerStateValue.Connected;
            CloseSocket();
            target = null;
            PeerState = PeerStateValue.Disconnected;
            if (wasConnected) pending.Enqueue(StatusCode.Disconnect);
        }

        /// <summary>
        /// Photon queues the operation and returns true while connected, but here any call while
        /// connected drops the connection instead, and Service later passes SendError to the
        /// listener.
        /// </summary>
        public bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable, byte channelId, bool encrypt)
        {
            if (PeerState != PeerStateValue.Connected) return false;
            // Nothing at the other end speaks Photon, so no operation can be answered.
            CloseSocket();
            PeerState = PeerStateValue.Disconnected;
            pending.Enqueue(StatusCode.SendError);
            return false;
        }

        public void Service()
        {
            // The connection is tried here, so this call blocks for up to
            // ConnectTimeoutMilliseconds, whereas Photon connects in the background and Service
            // only reports the outcome.
            if (PeerState == PeerStateValue.Connecting && target != null)
            {
                IPEndPoint endPoint = target;
                target = null;
                if (TryConnect(endPoint))
                {
                    PeerState = PeerStateValue.Connected;
                    pending.Enqueue(StatusCode.Connect);
                }
                else
                {
                    PeerState = PeerStateValue.Disconnected;
                    pending.Enqueue(StatusCode.ExceptionOnConnect);
                }
            }
            while (pending.Count > 0) listener.OnStatusChanged(pending.Dequeue());
        }

        bool TryConnect(IPEndPoint endPoint)
        {
            Socket s = new Socket(endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                if (s.ConnectAsync(endPoint).Wait(ConnectTimeoutMilliseconds) && s.Connected)
                {
                    socket = s;
                    return true;
                }
            }
            catch (Exception) { }
            s.Dispose();
            return false;
        }

        void CloseSocket()
        {
            if (socket == null) return;
            try { socket.Shutdown(SocketShutdown.Both); } catch (Exception) { }
            socket.Dispose();
            socket = null;
        }

        static IPEndPoint LoopbackEndPoint(string address)
        {
            if (string.IsNullOrEmpty(address)) return null;
            string host, portText;
            if (address.StartsWith("["))
            {
                int close = address.IndexOf("]:", StringComparison.Ordinal);
                if (close < 0) return null;
                host = address.Substring(1, close - 1);
                portText = address.Substring(close + 2);
            }
            else
            {
                int colon = address.LastIndexOf(':');
                if (colon <= 0) return null;
                host = address.Substring(0, colon);
                portText = address.Substring(colon + 1);
            }
            int port;
            if (!int.TryParse(portText, out port) || port <= 0 || port > 65535) return null;
            IPAddress ip;
            if (string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase)) ip = IPAddress.Loopback;
            else if (!IPAddress.TryParse(host, out ip) || !IPAddress.IsLoopback(ip)) return null;
            return new IPEndPoint(ip, port);
        }
    }
}
