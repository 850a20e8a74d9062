using System;
using EldeVio.Request;

namespace Connection
{
	public enum ServerStatus
	{
		Disconnected,
		Connected,
		TimeOut,
	}

	// The transport Net hands its requests to (Net.Server<T>: the local server or Photon).
	public interface IServer
	{
		void SubmitRequest(IRequest request);
		void CancelRequests();
		void Connect(string ipAdressAndPort, string appName);
		void Disconnect();
		void Handshake(Action callback);
	}
}
