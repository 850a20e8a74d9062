/*
 * Loads one asset bundle through the WWW queue, then loads each named asset from it and publishes
 * them all together as an array in the order of the names. The bundle arrives through the
 * string-keyed Event, which queues one sub-asset loader per name and uses the name's index as the
 * event ID. The int-keyed Event fills that slot and counts down, then sends the array and unloads
 * the bundle once every slot has arrived. If the bundle load fails, nothing is published.
 */
namespace BriteVel.Asset
{
    using System;
    using UnityEngine;

    public class LoaderAssetBundleAndResourceInside<T> : ILoader, ISubscriber<AssetBundle[], string>, ISubscriber<T, int> where T : UnityEngine.Object
    {
        // [Queue count]
        private string[] resourcePath;
        /// <summary>
        /// Counts down from the number of names, and the array is sent when it reaches zero; with
        /// no names it is never sent.
        /// </summary>
        private int loaded;

        // [AssetBundle]
        private LoaderWWWAssetBundle<string> loaderAssetBundle;
        private AssetBundle assetBundle;

        // [Output]
        private T[] objectArray;

        // [event]
        private readonly PublisherSingle<T[]> publisher = new PublisherSingle<T[]>();

        private LoaderAssetBundleAndResourceInside(string assetBundlePath, string[] resourcePath)
        {
            // The bundle path is rooted at LoaderManager.PathFile and doubles as the event ID.
            this.loaderAssetBundle = new LoaderWWWAssetBundle<string>(new[] { assetBundlePath }, this, assetBundlePath);
            this.resourcePath = resourcePath;
            this.loaded = resourcePath.Length;
            this.objectArray = new T[resourcePath.Length];
        }

        void ISubscriber<AssetBundle[], string>.Event(AssetBundle[] eventData, string eventId)
        {
            // 1 AssetBundle
            assetBundle = eventData[0];

            // Iterator all res
            for (int i = 0; i < this.resourcePath.Length; i++)
            {
                // Using the index as event ID puts each result in its own slot, whatever order the
                // requests finish in.
                new LoaderAssetBundleSubAssetResource<T, int>(assetBundle, this.resourcePath[i], this, i).Load();
            }
        }

        void ISubscriber<T, int>.Event(T eventData, int eventId)
        {
            this.objectArray[eventId] = eventData;

            // Check end
            this.loaded--;
            if (this.loaded == 0)
            {
                // Unload(false) after sending frees the bundle but keeps the loaded assets usable.
                this.publisher.Send(this.objectArray);

                // Clean: [AssetBundle]
                this.assetBundle.Unload(false);
            }
        }

        bool ILoader.Update()
        {
            // Never happen
            return true;
        }

        public static void Load<E>(string assetBundlePath, string[] resourcePath, ISubscriber<T[], E> subscriber, E subscriberEventID)
        {
            var loader = new LoaderAssetBundleAndResourceInside<T>(assetBundlePath, resourcePath);
            loader.publisher.Add(subscriber, subscriberEventID);
            loader.Load();
        }

        public static void Load(string assetBundlePath, string[] resourcePath, ISubscriberDataOnly<T[]> subscriber)
        {
            var loader = new LoaderAssetBundleAndResourceInside<T>(assetBundlePath, resourcePath);
            loader.publisher.Add(subscriber);
            loader.Load();
        }

        public static void Load(string assetBundlePath, string[] resourcePath, Action<T[]> subscriber)
        {
            var loader = new LoaderAssetBundleAndResourceInside<T>(assetBundlePath, resourcePath);
            loader.publisher.Add(new SubscriberAction<T[]>(subscriber));
            loader.Load();
        }

        /// <summary>
        /// Unlike Load, Build does not start loading; the caller must call Load on the returned
        /// loader.
        /// </summary>
        public static LoaderAssetBundleAndResourceInside<T> Build<E>(string assetBundlePath, string[] resourcePath, ISubscriber<T[], E> subscriber, E subscriberEventID)
        {
            var loader = new LoaderAssetBundleAndResourceInside<T>(assetBundlePath, resourcePath);
            loader.publisher.Add(subscriber, subscriberEventID);
            return loader;
        }

        public void Load()
        {
            this.loaderAssetBundle.Load();
        }
    }
}
