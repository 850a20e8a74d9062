/*
 * Requests an ad reward bonus for a quest. On a successful response it stores the ad click data
 * and passes the coin amount to the caller; other results never invoke the callback.
 */
using UnityEngine;
using System;
using EldeVio.Request;

public class RewardBonusRequest : IRequestSubscriber<RewardAdBonus.Response>
{
    private Action<int> callBack;

    RewardBonusRequest(Action<int> callback)
    {
        callBack = callback;
    }

    void IRequestSubscriber<RewardAdBonus.Response>.Callback(RewardAdBonus.Response data)
    {
        if (data.result == RewardAdBonus.Response.Result.Success)
        {
            DataBase.Advertiestment.SetData(data.adClick);
           
            callBack.Invoke(data.coins);
        }

    }

    public static void SendRewardRequest(string questId,
                                         RewardAdBonus.Response.Type requestType,
                                         Action<int> callBack)
    {
        // The constructor is private, so this call is the only way an instance is created to
        // receive the response.
        Connection.Net.Request(new RewardAdBonus(questId, requestType, new RewardBonusRequest(callBack)));
    }
}
