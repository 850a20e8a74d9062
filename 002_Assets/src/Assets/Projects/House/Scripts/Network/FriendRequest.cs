/*
 * Sends a friend request for a monster id through Net; a fresh subscriber for each request holds
 * the caller's callback.
 */
using System;
using Connection;
using EldeVio.Request;

public class FriendRequest : IRequestSubscriber<EldeVio.Request.FriendRequest.Response>
{
    private Action callBack;
    private FriendRequest(Action callback)
    {
        this.callBack = callback;
    }

    void IRequestSubscriber<EldeVio.Request.FriendRequest.Response>.Callback(EldeVio.Request.FriendRequest.Response data)
    {
        // Runs whatever the response holds, because the response data is not read.
        callBack();
    }

    public static void SendFriendRequest(string monsterId, Action callBack)
    {
        Net.Request(new EldeVio.Request.FriendRequest(monsterId, new FriendRequest(callBack)));
    }
}
