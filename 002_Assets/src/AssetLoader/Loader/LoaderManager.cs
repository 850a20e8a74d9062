/*
 * Runs asynchronous loaders one at a time from a static queue that a hidden, persistent
 * MonoBehaviour polls each frame, and also offers synchronous helpers for reading text and TGA
 * files. LoaderWWW is the shared base for WWW-driven loaders. It walks an array of paths in order,
 * one request at a time, lets the subclass store each finished result through FetchData, and
 * publishes the whole result array once the last path succeeds. Loaders join the queue through
 * Load and leave it when their Update returns false. Only the head of the queue is polled, so a
 * loader that keeps returning true holds back every loader behind it.
 */
namespace BriteVel.Asset
{
    using System;
    using UnityEngine;
    using System.IO;
    using System.Collections;
    using System.Collections.Generic;
    
    public static class LoaderManager
    {
        private static readonly Queue<ILoader> loaderQueue = new Queue<ILoader>();

        /// <summary>
        /// Runs on first use of the class, before the first Load can enqueue anything, so the
        /// polling object exists whenever the queue has entries.
        /// </summary>
        static LoaderManager()
        {
            var gameObject = new GameObject(typeof(Mono).ToString());
            gameObject.AddComponent<Mono>();
        }

        private class Mono : MonoBehaviour
        {
            private void Awake()
            {
                // Keeps the polling object alive across scene loads so queued loaders keep
                // advancing.
                DontDestroyOnLoad(this);
            }

            private void Update()
            {
                // Peek leaves the head in place while its Update returns true; the loader is
                // dequeued only when it reports that it has finished.
                if (loaderQueue.Count > 0 && !loaderQueue.Peek().Update())
                    loaderQueue.Dequeue();
            }
        }

        public static string PathFile
        {
            get
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.WindowsPlayer:
                    case RuntimePlatform.WindowsEditor:
                        return "file:///";
                    default:
                        return "file://";
                }
            }
        }

        public static Texture2D LoadTGATexture(string path)
        {
            var assetPath = path;

            // Reads synchronously; a missing file yields a 2x2 placeholder texture with a null
            // name instead of null.
            if (File.Exists(assetPath))
            {
                var tgaByte = File.ReadAllBytes(assetPath);
                return TGABytes2Texture(tgaByte);
            }

            var t2d = new Texture2D(2, 2) {name = null};
            return t2d;
        }
        
        public static string LoadText(string path)
        {
            var assetPath = path;
            if (File.Exists(assetPath))
            {
                return File.ReadAllText(assetPath);
            }

            // A missing file gives null rather than an empty string, so callers can tell the two
            // cases apart.
            return null;
        }

        public static Texture2D TGABytes2Texture(byte[] tgaByte)
        {
            var tga = TGAHandler.Load(tgaByte);
            var header = tga.header;
            var decodePixels = tga.pixels;
            Texture2D texture2D = null;

            // Only 32-bit and 8-bit images are converted; any other depth leaves texture2D null,
            // and null is returned.
            switch (tga.header.bitsPerPixel)
            {
                case 32:
                {
                    texture2D = new Texture2D(header.width, header.height, TextureFormat.ARGB32, false, false)
                    {
                        filterMode = FilterMode.Point
                    };

                    // One Color32 per four decoded bytes, so the pixel count comes from the byte
                    // buffer rather than from the header size.
                    Color32[] pixels = new Color32[decodePixels.Length / 4];

                    for (int i = 0, n = 0; i < pixels.Length; i++, n += 4)
                    {
                        // Decoded bytes are read as blue, green, red, alpha and reordered into
                        // RGBA; for example, bytes 10, 20, 30, 40 become Color32(30, 20, 10, 40).
                        pixels[i] = new Color32(
                            decodePixels[n + 2],
                            decodePixels[n + 1],
                            decodePixels[n + 0],
                            decodePixels[n + 3]
                            );
                    }

                    texture2D.SetPixels32(pixels);
                    texture2D.Apply();
                }
                    break;

                case 8:
                {
                    texture2D = new Texture2D(header.width, header.height, TextureFormat.Alpha8, false, false)
                    {
                        filterMode = FilterMode.Point
                    };

                    Color32[] pixels = new Color32[texture2D.width * texture2D.height];

                    for (int i = 0; i < pixels.Length; i++)
                    {
                        // Each byte becomes the alpha of a white pixel, matching the Alpha8
                        // format.
                        pixels[i] = new Color32(
                            255,
                            255,
                            255,
                            decodePixels[i]
                            );
                    }

                    texture2D.SetPixels32(pixels);
                    texture2D.Apply();
                }
                    break;
            }

            return texture2D;
        }

        /// <summary>
        /// A nice way to create an AssetLoader is [Loader + "static Load"]
        /// </summary>
        public static void Load(ILoader loader)
        {
            // Polling begins only when the loader reaches the head of the queue, but a request
            // created in a loader's constructor may already be running before then.
            loaderQueue.Enqueue(loader);
        }

        /// <summary>
        /// Subclasses supply data, the result array, and FetchData, which stores the finished
        /// request's result at pathIndex; when a request fails, Error is called instead and nothing
        /// is published.
        /// </summary>
        public abstract class LoaderWWW<T, E> : ILoader
        {
            // [www]
            protected WWW www;
            private string urlString;

            // [data]
            private readonly PublisherSingle<T> publisher = new PublisherSingle<T>();

            protected abstract T data { get; }
            protected int pathIndex;

            // [path]
            private string[] pathArray;
            private string rootFolder;

            // [updater]
            private float progress;

            public LoaderWWW(string[] pathArray, ISubscriber<T, E> subscriber, E subscriberEventID, string rootFolder)
            {
                // The subscriber is added before the empty check so that it still receives the
                // immediate send.
                this.publisher.Add(subscriber, subscriberEventID);

                // With no paths, data is sent at once and pathArray stays null, so a later Load
                // does nothing; the shown subclasses assign their arrays in their own constructor
                // bodies, which run after this one, so they send null here.
                if (pathArray.Length == 0)
                {
                    // null case
                    this.publisher.Send(data);
                    return;
                }

                this.Init(pathArray, rootFolder);
            }

            public LoaderWWW(string[] pathArray, ISubscriberDataOnly<T> subscriber, string rootFolder)
            {
                this.publisher.Add(subscriber);

                if (pathArray.Length == 0)
                {
                    // null case
                    this.publisher.Send(data);
                    return;
                }

                this.Init(pathArray, rootFolder);
            }

            bool ILoader.Update()
            {
                // A null request means loading never started or was stopped, so the loader is
                // dropped from the queue.
                if (this.www == null)
                {
                    return false;
                }

                // A fresh iterator is created on every call, and it yields only while the request
                // is still running without error.
                if (this.UpdateWWW().MoveNext())
                {
                    return true;
                }

                var error = this.www.error;
                this.www.Dispose();
                this.www = null;

                // On success the loader moves to the next path; the previous request has already
                // been disposed.
                if (string.IsNullOrEmpty(error))
                {
                    this.pathIndex++;

                    if (this.pathIndex < this.pathArray.Length)
                    {
                        this.www = new WWW(this.rootFolder + this.pathArray[this.pathIndex]);
                        return true;
                    }

                    // Sent once, after the last path, with the results in path order; Clear then
                    // drops the subscribers.
                    this.publisher.Send(this.data);

                    this.publisher.Clear();

                    return false;
                }

                // On failure the remaining paths are skipped and subscribers receive nothing.
                Debug.LogError(this.GetType() + " error on load: " + error + " url: " + urlString);

                Error(error);
                return false;
            }

            public float Progress
            {
                get { return this.progress; }
            }

            private void Init(string[] pathArray, string rootFolder)
            {
                this.pathArray = pathArray;
                this.rootFolder = rootFolder;

                // The first request starts here, during construction, before the loader is queued.
                urlString = rootFolder + pathArray[0];
                this.www = new WWW(urlString);
                this.progress = 0f;
            }

            private IEnumerator UpdateWWW()
            {
                // Each path gets an equal share of the total; with 4 paths at index 2 and the
                // request half done, progress is 0.5 * 0.25 + 0.25 * 2 = 0.625.
                float progressCell = 1f / this.pathArray.Length;
                this.progress = this.www.progress * progressCell + progressCell * this.pathIndex;
                OnUpdate();

                // A request that finished with an error skips FetchData, and Update then reads the
                // error.
                if (this.www.isDone == false && string.IsNullOrEmpty(this.www.error))
                {
                    yield return this.www;
                }
                else if (string.IsNullOrEmpty(this.www.error))
                {
                    FetchData();
                }
            }

            public void Load()
            {
                // pathArray is null only after the empty-path case, which has already published.
                if (this.pathArray != null)
                {
                    LoaderManager.Load(this);
                }
            }

            protected abstract void FetchData();
            protected abstract void Error(string error);

            protected virtual void OnUpdate()
            {
            }
        }
    }
}
