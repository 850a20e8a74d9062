/*
 * Loads asset bundles from local file URLs, one per path, and publishes them as an array in path
 * order.
 */
namespace BriteVel.Asset
{
    using UnityEngine;
    public class LoaderWWWAssetBundle<E> : LoaderInternal<AssetBundle[], E>
    {
        private readonly AssetBundle[] bundleArray;

        public LoaderWWWAssetBundle(string[] pathArray, ISubscriber<AssetBundle[], E> subscriber, E subscriberEventID) : base(pathArray, subscriber, subscriberEventID)
        {
            this.bundleArray = new AssetBundle[pathArray.Length];
        }

        protected override AssetBundle[] data
        {
            get { return this.bundleArray; }
        }

        protected override void FetchData()
        {
            // Each bundle goes into the slot of the path it came from.
            this.bundleArray[this.pathIndex] = this.www.assetBundle;
        }

        protected override void Error(string error)
        {
            // A failure is only logged, and subscribers receive nothing.
            Debug.LogError(error);
        }
    }
}
