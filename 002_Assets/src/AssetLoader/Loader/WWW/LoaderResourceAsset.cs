/*
 * Loads one asset from Resources asynchronously and publishes it, cast to T, to a single
 * subscriber when the queue sees the request done.
 */
namespace BriteVel.Asset
{
    using UnityEngine;

    public class LoaderResourceAsset<T, E> : ILoader where T : UnityEngine.Object
    {
        private ResourceRequest resourceRequest;
        private PublisherSingle<T> publisher = new PublisherSingle<T>();

        public LoaderResourceAsset(string assetPath, ISubscriber<T, E> subscriber, E subscriberEventID)
        {
            this.publisher.Add(subscriber, subscriberEventID);
            // The load begins at construction; the queue only polls it for completion.
            this.resourceRequest = Resources.LoadAsync<T>(assetPath);
        }

        bool ILoader.Update()
        {
            if (resourceRequest.isDone)
            {
                this.publisher.Send((T)resourceRequest.asset);
                return false;
            }

            return true;
        }

        public void Load()
        {
            LoaderManager.Load(this);
        }
    }
}
