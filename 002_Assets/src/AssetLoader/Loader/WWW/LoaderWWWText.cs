/*
 * Reads text files from local file URLs and publishes their contents as a string array in path
 * order.
 */
namespace BriteVel.Asset
{
    using UnityEngine;

    public class LoaderWWWText<E> : LoaderInternal<string[], E>
    {
        private readonly string[] stringArray;

        public LoaderWWWText(string[] pathArray, ISubscriber<string[], E> subscriber, E subscriberEventID) : base(pathArray, subscriber, subscriberEventID)
        {
            this.stringArray = new string[pathArray.Length];
        }

        protected override string[] data
        {
            get { return this.stringArray; }
        }

        protected override void FetchData()
        {
            // Stored at pathIndex, so each array index matches its path index.
            this.stringArray[this.pathIndex] = this.www.text;
        }

        protected override void Error(string error)
        {
            // A failure is only logged, and nothing is published.
            Debug.LogError(error);
        }
    }
}
