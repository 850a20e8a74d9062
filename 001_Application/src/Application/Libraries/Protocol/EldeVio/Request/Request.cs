/*
 * Base for the request classes. It stores one Action<T> callback, either given directly or taken
 * from an IRequestSubscriber<T>'s Callback. When a response reaches IRequest.HandleResponse,
 * Protocol.DeserializeData<T> turns it into T and then the callback is invoked with it.
 */
using System;

namespace EldeVio.Request
{
    public abstract class Request<T> : IRequest
    {
        private Action<T> subscriber;

        public Request() { }

        public Request(IRequestSubscriber<T> subscriber)
        {
            SetSubscriber(subscriber);
        }

        public Request(Action<T> callback)
        {
            SetSubscriber(callback);
        }

        /// <summary>
        /// A callback has to be set first; the parameterless constructor sets none.
        /// </summary>
        void IRequest.HandleResponse(object response)
        {
            var data = Protocol.DeserializeData<T>(response);
            subscriber.Invoke(data);
        }

        /// <summary>
        /// Returns the data boxed as an object, with no change made to it.
        /// </summary>
        public object BuildResponseData(T data)
        {
            return data;
        }

        /// <summary>
        /// Stores the Callback method as a delegate, so a later SetSubscriber call replaces it
        /// rather than adding a second one.
        /// </summary>
        public void SetSubscriber(IRequestSubscriber<T> subscriber)
        {
            this.subscriber = subscriber.Callback;
        }

        public void SetSubscriber(Action<T> callback)
        {
            subscriber = callback;
        }
    }
}
