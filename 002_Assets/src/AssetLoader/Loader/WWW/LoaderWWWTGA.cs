/*
 * Reads TGA files from local file URLs and publishes them as textures in path order, converting
 * each file's bytes with LoaderManager.TGABytes2Texture.
 */
namespace BriteVel.Asset
{
    using UnityEngine;

    public class LoaderWWWTGA<E> : LoaderInternal<Texture2D[], E>
    {
        private readonly Texture2D[] textureArray;

        public LoaderWWWTGA(string[] pathArray, ISubscriber<Texture2D[], E> subscriber, E subscriberEventID) : base(pathArray, subscriber, subscriberEventID)
        {
            this.textureArray = new Texture2D[pathArray.Length];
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
            var bytes = this.www.bytes;

            // An empty file yields a 2x2 placeholder, so the array slot is still filled and
            // loading continues.
            if (bytes.Length == 0)
            {
                Debug.Log("!!!!TextureMissing: " + this.www.url);

                var texture2D = new Texture2D(2, 2);
                this.textureArray[this.pathIndex] = texture2D;
            }
            else
            {
                // An image that is neither 32-bit nor 8-bit leaves a null in this slot.
                this.textureArray[this.pathIndex] = LoaderManager.TGABytes2Texture(bytes);
            }
        }

        protected override void Error(string error)
        {
            Debug.LogError(error);
        }
    }
}
