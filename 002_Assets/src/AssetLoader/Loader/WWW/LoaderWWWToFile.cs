/*
 * Downloads each URL in turn and writes its bytes to a Downloads folder under the persistent data
 * path, then publishes the local file paths in URL order. The URLs are used as given because the
 * root folder is empty. Progress can be followed through SubscribeToUpdate, and a failed download
 * goes to the onError callback instead of to the subscriber.
 */
namespace BriteVel.Asset
{
    using System;
    using System.IO;
    using UnityEngine;

    /// <summary>
    /// 网络文件直接存到硬盘中
    /// </summary>
    public class LoaderWWWToFile<E> : LoaderManager.LoaderWWW<string[], E>
    {
#pragma warning disable 0414
        private Action<string> onError;
        private Action<float> callbackOnUpdate;
#pragma warning restore 0414

        // [data]
        private readonly string[] filePathArray;

        // [public-sandbox path]
        private static readonly string ppath;

        static LoaderWWWToFile()
        {
            // The folder is created once per generic instantiation, before any file is written.
            ppath = Application.persistentDataPath + "/Downloads/";
            if (!System.IO.Directory.Exists(ppath))
            {
                System.IO.Directory.CreateDirectory(ppath);
            }
        }

        public LoaderWWWToFile(string[] urlArray, ISubscriber<string[], E> subscriber, E subscriberEventID, Action<string> onError) : base(urlArray, subscriber, subscriberEventID, string.Empty)
        {
            this.onError = onError;
            this.filePathArray = new string[urlArray.Length];
        }

        protected override string[] data
        {
            get { return this.filePathArray; }
        }

        public void SubscribeToUpdate(Action<float> onUpdate)
        {
            this.callbackOnUpdate = onUpdate;
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            if (this.callbackOnUpdate != null)
            {
                this.callbackOnUpdate(this.Progress);
            }
        }

        protected override void FetchData()
        {
            var url = this.www.url.Split('?');
            // The query string is dropped and only the last path segment is kept, so a URL ending
            // in /img/b.png?v=3 is saved as Downloads/b.png; FileMode.Create then overwrites any
            // earlier file with that name.
            var filePath = ppath + Path.GetFileName(url[0]);

            using (FileStream fs = new FileStream(filePath, FileMode.Create))
            {
                fs.Write(this.www.bytes, 0, this.www.size);
                fs.Close();
                fs.Dispose();
            }

            this.filePathArray[this.pathIndex] = filePath;
        }

        protected override void Error(string error)
        {
            // The failure skips the remaining URLs, and the subscriber receives no paths.
            this.onError(error);
        }
    }
}
