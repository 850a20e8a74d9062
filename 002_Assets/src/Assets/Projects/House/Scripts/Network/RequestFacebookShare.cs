/*
 * Sends a share request for a present type. On success it adds the returned presents and stores
 * the new share cooldown; the caller's callback runs whether or not the server accepted.
 */
using System;
using House;
using EldeVio.Request;
using EldeVio.House;
using Connection;

public class RequestFacebookShare : IRequestSubscriber<FacebookShare.Response>
{
    private Action callBack;
    /// <summary>
    /// The constructor is private, so instances come only from SendFBShareRequest.
    /// </summary>
    private RequestFacebookShare(Action callback)
    {
        this.callBack = callback;
    }

    void IRequestSubscriber<FacebookShare.Response>.Callback(FacebookShare.Response data)
    {
        if (data.isOk)
        {

            House.UserDataPresent.AddPresent(data.presentArray);
            DataBase.SocialShare.SetData(new SocialShare(data.cooldown));
        }
        callBack();
    }

    public static void SendFBShareRequest(EldeVio.House.PresentData.PresentType presentType, Action callBack)
    {
        Net.Request(new FacebookShare(presentType, new RequestFacebookShare(callBack)));
    }
}
