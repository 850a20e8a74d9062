/*
 * Posts a localized share to Facebook or Twitter and sends success or failure as a bool to the
 * subscribers of the matching manager. Facebook initializes its SDK on the first Share and posts
 * from the init callback, while Twitter posts directly. ShareManager holds the link, title,
 * description and image text that both managers read, filled from localized text when that class
 * is first used.
 */
using UnityEngine;
using BriteVel;
using Root;
/// <summary>
/// Share manager.
/// HOWTO:
/// setup share string.
/// hook FBManager OnComplete share event.
/// call FB.Share at onClick event.
/// </summary>
public static class FacebookManager
{
    private static PublisherMass<bool> publisher = new PublisherMass<bool>();

    public static void Share() 
    {
        // The first call only starts initialization. OnInitComplete then sets the flag and calls
        // Share again, which posts.
        if (initFlg == false)
        {
            Facebook.Unity.FB.Init(OnInitComplete);
        }
        else
        {
            // The link and image strings must parse as absolute URIs here, or the System.Uri
            // constructor throws.
            Facebook.Unity.FB.ShareLink(
                new System.Uri(ShareManager.shareLink),
                ShareManager.shareTitle,
                ShareManager.shareDescription,
                new System.Uri(ShareManager.shareImage),
                ResultCallback);
        }
    }

    static bool initFlg = false;
    private static void OnInitComplete()
    {
        initFlg = true;
        Share();
    }

    private static void ResultCallback(Facebook.Unity.IShareResult result)
    {
        // A cancel or any error text reports false and everything else reports true. The post id
        // is logged in either case.
        if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
        {
            PublishEvent(false);
        }
        else
        {
            Debug.Log("Share succeeded without postID");
            PublishEvent(true);
        }

        Debug.Log("FBPost id :" + result.PostId);
    }

    public static void Subscribe(ISubscriberDataOnly<bool> subscriber)
    {
        publisher.Add(subscriber);
    }

    public static void UnSubscribe(ISubscriberDataOnly<bool> subscriber)
    {
        publisher.Remove(subscriber);
    }

    public static void PublishEvent(bool flg)
    {
        publisher.Send(flg);
    }
}

public static class ShareManager
{
    public static string shareLink = "http://game.example/";
    public static string shareTitle = "Maison de Maou";
    public static string shareDescription = "Maison de Maou";
    public static string shareImage = "http://i.imgur.com/j4M7vCO.jpg";

    /// <summary>
    /// Runs before the first access to any field, so the inline values are replaced by localized
    /// text before either manager reads them.
    /// </summary>
    static ShareManager()
    {
        shareLink = LocalManager.GetText("code.HTMLlink.facebook");
        shareTitle = LocalManager.GetText("code.FBShareTitle.facebook");
        shareDescription = LocalManager.GetText("code.FBShareDescription.facebook");
        shareImage = LocalManager.GetText("code.FBImageURL.facebook");
    }

    class RouletteOpener : ISubscriberDataOnly<bool>
    {
        void ISubscriberDataOnly<bool>.Event(bool flag)
        {
            if (flag == true)
            {
            }
        }
    }
}

public static class TwitterManager
{
    private static PublisherMass<bool> publisher = new PublisherMass<bool>();

    public static void Share() 
    {
        UnityTweetSharer.TweetSharer.Instance.Tweet(ShareManager.shareDescription, 
            ResultCallback, 
            ShareManager.shareLink, 
            ShareManager.shareImage);
    }

    private static void ResultCallback(UnityTweetSharer.TweetResult result)
    {
        // Only Success reports true, and every other result reports false.
        if(result == UnityTweetSharer.TweetResult.Success)
        {
            PublishEvent(true);
        }
        else
        {
            PublishEvent(false);
        }
    }

    public static void Subscribe(ISubscriberDataOnly<bool> subscriber)
    {
        publisher.Add(subscriber);
    }

    public static void UnSubscribe(ISubscriberDataOnly<bool> subscriber)
    {
        publisher.Remove(subscriber);
    }

    public static void PublishEvent(bool flg)
    {
        publisher.Send(flg);
    }

}
