/*
 * Loads images from local file URLs as textures and publishes them in path order, with an optional
 * per-frame progress callback. The readable flag chosen at construction decides, for every path,
 * whether the CPU-readable texture or the non-readable one is taken from each request.
 */
namespace BriteVel.Asset
{
    using UnityEngine;

    public class LoaderWWWTexture<E> : LoaderInternal<Texture2D[], E>
    {
        private bool isTextureReadible;
        private Texture2D[] textureArray;

        public LoaderWWWTexture(bool isTextureReadible, string[] pathArray, ISubscriber<Texture2D[], E> subscriber, E subscriberEventID) : base(pathArray, subscriber, subscriberEventID)
        {
            this.isTextureReadible = isTextureReadible;
            textureArray = new Texture2D[pathArray.Length];
        }

        public LoaderWWWTexture(string[] pathArray, ISubscriberDataOnly<Texture2D[]> subscriber, bool isTextureReadible) : base(pathArray, subscriber)
        {
            this.isTextureReadible = isTextureReadible;
            textureArray = new Texture2D[pathArray.Length];
        }
        
        /// <summary>
        /// Only one callback is kept; a second SubscribeToUpdate replaces the first.
        /// </summary>
        private System.Action<float> callbackOnUpdate;

        public void SubscribeToUpdate(System.Action<float> onUpdate)
        {
            this.callbackOnUpdate = onUpdate;
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            if (this.callbackOnUpdate != null)
            {
                // Called on every frame the loader is polled, with the overall progress from 0 to
                // 1 across all paths.
                this.callbackOnUpdate(this.Progress);
            }
        }

        // Stops the load: nothing more is fetched or sent.
        public void Destroy()
        {
            // Once www is null, the next Update returns false and the queue drops the loader.
            if (this.www != null)
            {
                this.www.Dispose();
                this.www = null;
            }
        }

        protected override Texture2D[] data
        {
            get
            {
                return this.textureArray;
            }
        }

        protected override void FetchData()
        {
            Texture2D texture2D;

            if (isTextureReadible)
            {
                texture2D = this.www.texture;
            }
            else
            {
                texture2D = this.www.textureNonReadable;
            }

            this.textureArray[this.pathIndex] = texture2D;
        }

        protected override void Error(string error)
        {
            // Errors are logged at normal level, and subscribers receive nothing.
            Debug.Log(error);
        }
    }
}
