/*
 * A WWW loader whose paths are prefixed with LoaderManager.PathFile, so each path is read as an
 * absolute local file through a file URL.
 */
namespace BriteVel.Asset
{
    public abstract class LoaderInternal<T, E> : LoaderManager.LoaderWWW<T, E>
    {
        public LoaderInternal(string[] pathArray, ISubscriber<T, E> subscriber, E subscriberEventID)
            : base(pathArray, subscriber, subscriberEventID, LoaderManager.PathFile)
        {
        }

        public LoaderInternal(string[] pathArray, ISubscriberDataOnly<T> subscriber)
            : base(pathArray, subscriber, LoaderManager.PathFile)
        {
        }
    }
}
