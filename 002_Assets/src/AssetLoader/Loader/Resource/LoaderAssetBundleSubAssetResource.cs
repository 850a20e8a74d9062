/*
 * Loads one named asset from an already loaded bundle asynchronously and publishes it to a single
 * subscriber once the queue sees the request finished.
 */
namespace BriteVel.Asset
{
    using UnityEngine;

    public class LoaderAssetBundleSubAssetResource<T, E> : ILoader where T : UnityEngine.Object
    {
        // [resource]
        private readonly AssetBundleRequest resourceRequest;
        
        // [event]
        private PublisherSingle<T> publisher = new PublisherSingle<T>();
        
        public LoaderAssetBundleSubAssetResource(AssetBundle assetBundle, string resourceName, ISubscriber<T,E> subscriber, E subscriberEventID)
        {
            // The request starts here, before the loader is queued; Update only polls it.
            this.resourceRequest = assetBundle.LoadAssetWithSubAssetsAsync<T>(resourceName);
            this.publisher.Add(subscriber, subscriberEventID);
        }

        bool ILoader.Update()
        {
            if (resourceRequest.isDone)
            {
                // Sends the request's main asset, cast to T.
                this.publisher.Send((T)resourceRequest.asset);
                return false;
            }

            return true;
        }

        public void Load ()
        {
            LoaderManager.Load (this);
        }
    }
}
