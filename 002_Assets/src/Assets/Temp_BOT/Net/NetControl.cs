/*
 * Routes every client request through one server object chosen at startup: either an in-process
 * simulator or a Photon connection. Connection-status changes are broadcast to subscribers.
 * Net.Server<T> holds pending requests in a list keyed by request ID. It sends a request when that
 * request is the sole pending entry, when a matched response frees the way, or when a connection
 * is made. While disconnected with requests pending, it retries the connection on a timer. On
 * connecting, it queues OnConnected under a reserved ID before sending. The handshake listener
 * decides whether the session may continue.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using BriteVel;
using MaisonGUI;
using MGUI;

using EldeVio;
using EldeVio.Request;
using ServerType = Settings.Config.ServerType;

namespace Connection
{
public static class Net
{
    /// <summary>
    /// Passed to the server as the application name on every Connect.
    /// </summary>
    const string PHOTON_APP_NAME = "Maison";
    const int PHOTON_SERVER_MASTER_PORT = 4530;
    /// <summary>
    /// Reserved IDs for the OnConnected and handshake requests. Ordinary requests get IDs from 1
    /// upward, so with keys kept ascending these two sort ahead of anything already waiting.
    /// </summary>
    const int ONCONNECTED_ID = -2;
    const int HANDSHAKE_ID = -1;
	
	static IServer server;
    /// <summary>
    /// Last status published through ChangeStatus. Server.SubmitRequest reads it to decide whether
    /// to send straight away.
    /// </summary>
    static ServerStatus status;
    static PublisherMass<ServerStatus> publisherStatus = new PublisherMass<ServerStatus>();
    /// <summary>
    /// Settings.Config.serverType picks the implementation once, on first use of Net: Local gives
    /// ServerLocal, any other value gives ServerPhoton.
    /// </summary>
    static Net()
    {
        switch (Settings.Config.serverType)
        {
            case ServerType.Local:
                server = Connection.Net.Server<Connection.LocalServer.ServerLocal>.GetInstance();
                break;
            default:
                server = Connection.Net.Server<ServerPhoton>.GetInstance();
                break;
        }
    }
    public static void ConnectToMaster()
    {
        Connect(Settings.Config.PHOTON_MASTER_SERVER_IP, PHOTON_SERVER_MASTER_PORT);
    }
    public static void Connect(string ipAdress, int port)
    {
        // Joins host and port with a colon, so host and 4530 give "host:4530".
        Connect(ipAdress + ":" + port);
    }
    public static void Request(IRequest request)
    {
        server.SubmitRequest(request);
    }
    public static void CancelRequests()
    {
        server.CancelRequests();
    }
    /// <summary>
    /// The field is set before subscribers are notified, so code reading Net.status during the
    /// notification sees the new value.
    /// </summary>
    static void ChangeStatus(ServerStatus newStatus)
    {
        status = newStatus;
        publisherStatus.Send(status);
    }
    public class RequestListener<T> : IRequestSubscriber<T>
    {
        Action<T> callback;
        public RequestListener(Action<T> callback)
        {
            this.callback = callback;
        }

        void IRequestSubscriber<T>.Callback(T data)
        {
            callback(data);
        }
    }
    class ServerStatusListener : ISubscriberDataOnly<ServerStatus>
    {
        Action<bool> callback;
        public ServerStatusListener(Action<bool> callback)
        {
            this.callback = callback;
            publisherStatus.Add(this);
        }

        /// <summary>
        /// Reports true only for Connected, then unsubscribes, so each listener hears exactly one
        /// status change.
        /// </summary>
        void ISubscriberDataOnly<ServerStatus>.Event(ServerStatus eventData)
        {
            switch (eventData)
            {
                case ServerStatus.Connected:
                    callback(true);
                    break;
                default:
                    callback(false);
                    break;
            }
            publisherStatus.Remove(this);
        }
    }
    public static void Connect(string ipAdressAndPort)
    {
		server.Connect(ipAdressAndPort, PHOTON_APP_NAME);
	}
	public static void Disconnect()
    {
        server.Disconnect();
    }
    public static void SubscriberAdd(ISubscriberDataOnly<ServerStatus> subscriber)
    {
        publisherStatus.Add(subscriber);
    }
    public static void SubscriberRemove(ISubscriberDataOnly<ServerStatus> subscriber)
    {
        publisherStatus.Remove(subscriber);
    } 
    /// <summary>
    /// Delegates to the server, which submits the handshake under HANDSHAKE_ID.
    /// </summary>
    public static void RequestHandshake(Action callback)
    {
        server.Handshake(callback);
    }
    class RequestHandShake : IRequestSubscriber<Handshake.Result>
    {
        Action callback;
        public RequestHandShake(Action callback)
        {
            this.callback = callback;
        }
        /// <summary>
        /// The result decides whether the session continues. OK runs the caller's callback.
        /// Maintenance and an outdated client cancel every request, which also disconnects, and
        /// show a popup whose button returns to the welcome scene. Outdated resources cancel all
        /// requests and start a resource update instead. Any other message type does nothing beyond
        /// clearing the callback.
        /// </summary>
        void IRequestSubscriber<Handshake.Result>.Callback(Handshake.Result data)
        {
            string title = String.Empty;
            switch (data.messageType)
            {
                case Handshake.Message.OK:
                    if (callback != null)
                    {
                        callback();
                    }
                    break;
                case Handshake.Message.Maintenance:
                    Net.CancelRequests();
                    PopupOK.Show(title, data.message, () => Welcome.InitWelcome.Load());
                    break;

                case Handshake.Message.ClientOutdated:
                    Net.CancelRequests();
                    // On iPhone and Android the popup button gets the upgrade label and opens the
                    // platform's store page before returning to the welcome scene. Other platforms
                    // only return to the welcome scene.
                    switch (Application.platform)
                    {
                        case RuntimePlatform.IPhonePlayer:
                        case RuntimePlatform.Android:
                            PopupOK.Show(title, data.message, () =>
                            {
                                if (Application.platform == RuntimePlatform.IPhonePlayer)
                                {
                                    Application.OpenURL("https://itunes.apple.com/us/app/id994369919");
                                }
                                else
                                {
                                    Application.OpenURL("https://play.google.com/store/apps/details?id=com.zalmevo.maisondemaou");
                                }
                                Welcome.InitWelcome.Load();
                            }, LocalManager.GetText("code.Popup.btnUpgrade"));
                            break;

                        default:
                            PopupOK.Show(title, data.message, () => Welcome.InitWelcome.Load());
                            break;

                    }
                    break;
                case Handshake.Message.ResourcesOutdated:
                    Net.CancelRequests();
                    Welcome.ResourceManager.UpdateResources();
                    break;
            }
            // Cleared after the first result so the callback cannot run twice.
            callback = null;
        }
    }
    class RequestOnConnected : IRequestSubscriber<OnConnected.Result>
    {
        public RequestOnConnected()
        {
        }
        void IRequestSubscriber<OnConnected.Result>.Callback(OnConnected.Result data)
        {
        }
    }
    /// <summary>
    /// T is the concrete server itself, so GetInstance returns that subclass's single instance.
    /// Subclasses supply the transport: SendRequest puts a serialized request on the wire, and
    /// Connect, ReConnect and Disconnect manage the link. They report back through Response and
    /// ChangeStatus.
    /// </summary>
    public abstract class Server<T> : MonoSingleton<T, MonoProxyUpdateDestroy>, IServer
        where T : Net.Server<T>, new()
    {
        /// <summary>
        /// Interval between reconnect attempts while disconnected: 2 seconds.
        /// </summary>
        TimerSimple timer = new TimerSimple(2.0f, TimerSimple.DeltaTimeType.Unscaled);
        ServerStatus curStatus;
        /// <summary>
        /// Pending requests keyed by ID, including the one in flight. Keys[0] is the entry that is
        /// sent next or is awaiting its reply.
        /// </summary>
        SortedListCached<long, IRequest> sortedListRequest = new SortedListCached<long, IRequest>();

        protected abstract void SendRequest(Dictionary<byte, object> request);
        protected abstract void SendRequest(Dictionary<byte, object> request, bool encrypted);

        void IServer.SubmitRequest(IRequest request)
        {
            SubmitRequest(request, NextRequestID());
        }
        /// <summary>
        /// Hides the busy indicator, drops every pending request without calling its handler, and
        /// disconnects.
        /// </summary>
        void IServer.CancelRequests()
        {
            OnAsyncOperation.Hide(this);
            sortedListRequest.Clear();
            Disconnect();
        }

        /// <summary>
        /// The busy indicator is shown for every submit. When not connected, the request just waits
        /// and ChangeStatus(Connected) sends it later. When connected, it goes out only if it is
        /// the sole entry. Otherwise an earlier request is out and the response path sends the next
        /// one.
        /// </summary>
        void SubmitRequest(IRequest request, long id)
        {
            OnAsyncOperation.Show(this, OnAsyncOperation.Type.Connecting);
            sortedListRequest.Add(id, request);

            if (Net.status != ServerStatus.Connected) return;

            if (sortedListRequest.Count == 1)
            {
                SendNextRequest();
            }
        }

        /// <summary>
        /// Serializes the front entry with its key as the ID. The entry stays in the list until its
        /// reply arrives, which is how Response matches the two.
        /// </summary>
        void SendNextRequest()
        {
            timer.ForceToFinish();

            if (sortedListRequest.Count > 0)
            {
                OnAsyncOperation.Show(this, OnAsyncOperation.Type.Connecting);

                IRequest request = sortedListRequest.Values[0];
                SerializeResult serializeResult = Protocol.Serialize(sortedListRequest.Keys[0], request);

                SendRequest(serializeResult.dictionary);
            }
        }

        /// <summary>
        /// On Error, every pending request is discarded, none of their handlers run, and a server
        /// error popup appears. Otherwise the reply's ID is looked up. An ID no longer pending,
        /// such as one dropped by CancelRequests, is ignored.
        /// </summary>
        protected void Response(Dictionary<byte, object> response, ReturnCode returnCode)
        {
            switch (returnCode)
            {
                case EldeVio.ReturnCode.Error:
                    sortedListRequest = new SortedListCached<long, IRequest>();
                    OnAsyncOperation.Hide(this);
                    MaisonGUI.PopupOK.ShowServerErrorMessage();

                    break;

                default:
                    DeserializeResult deserializeResult = Protocol.Deserialize(response);
                    
                    long id = deserializeResult.id;
                    IRequest request;
                    if (sortedListRequest.TryGetValue(id, out request))
                    {
                        // Removal and the next send happen before HandleResponse, so the next
                        // request is already out while the handler runs. A request the handler
                        // submits is sent at once only if nothing else is pending.
                        sortedListRequest.Remove(id);

                        if (sortedListRequest.Count == 0)
                        {
                            OnAsyncOperation.Hide(this);
                        }
                        else
                        {
                            SendNextRequest();
                        }

                        request.HandleResponse(deserializeResult.data);
                    }
                    break;
            }
        }

        /// <summary>
        /// Incremented before use, so the first ordinary request gets ID 1.
        /// </summary>
        long requestId = 0;
        long NextRequestID()
        {
            requestId++;
            return requestId;
        }

        /// <summary>
        /// Publishes first, then reacts. On Connected it queues OnConnected and sends the front
        /// entry. With ordinary requests 1 and 2 waiting and the handshake at -1, ascending keys
        /// give the order -2, -1, 1, 2. On Disconnected or TimeOut the indicator is hidden only if
        /// nothing is pending, so it stays up while reconnection is still wanted.
        /// </summary>
        protected void ChangeStatus(ServerStatus newStatus)
        {
            Net.ChangeStatus(newStatus);

            curStatus = newStatus;

            switch (newStatus)
            {
                case ServerStatus.Connected:
                    OnAsyncOperation.Hide(this);
                    sortedListRequest.Add(ONCONNECTED_ID, new OnConnected(Root.User.GetUserID(), Root.UserSettings.GetLanguage(), new RequestOnConnected()));
                    SendNextRequest();
                    break;

                case ServerStatus.Disconnected:
                case ServerStatus.TimeOut:
                    if (sortedListRequest.Count == 0)
                    {
                        OnAsyncOperation.Hide(this);
                    }
                    break;
            }
        }

        public override void ProxyEvent(MonoEvent monoEvent)
        {
            base.ProxyEvent(monoEvent);

            switch (monoEvent)
            {
                case MonoEvent.Update:
                    // Only Disconnected leads to retries; TimeOut does not. ReConnect runs each
                    // time the 2-second timer reports elapsed, for as long as something is
                    // pending.
                    if (curStatus == ServerStatus.Disconnected)
                    {
                        if (sortedListRequest.Count > 0)
                        {
                            if (timer.Update())
                            {
                                ReConnect();
                            }
                        }
                    }
                    break;
            }
        }

        public void Handshake(Action callback)
        {
            // The request carries the client and resource versions; its answer is handled by
            // RequestHandShake.
            IRequest handshake = new Handshake(Settings.Config.ClientVersion, Welcome.ResourceManager.Version, new RequestHandShake(callback));
            SubmitRequest(handshake, HANDSHAKE_ID);
        }
        public static T GetInstance()
        {
            return MonoSingleton<T, MonoProxyUpdateDestroy>.Instance;
        }
        public abstract void Connect(string ipAdressAndPort, string appName);
        public abstract void ReConnect();
        public abstract void Disconnect();
    }
}
}
