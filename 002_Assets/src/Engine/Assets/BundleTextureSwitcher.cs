/*
 * Makes placeholder textures show textures loaded from an asset bundle. A Data entry names the
 * bundle and lists the placeholder textures whose names are looked up in it. The private
 * constructor drops null entries, and for permanent entries also drops textures already handled,
 * then requests the remaining names from the loader. The loaded textures come back through the
 * ISubscriber Event, which points each placeholder at the loaded texture's native pointer and then
 * invokes the caller's callback. Non-permanent switchers free their loaded textures when the proxy
 * reports Destroy. When bundles are disabled in config, the callback gets null at once.
 */
using UnityEngine;
using System.Collections.Generic;
using BriteVel;
using BriteVel.Asset;
using System;

namespace BriteVel
{
    public class BundleTextureSwitcher : IMonoProxyListener, ISubscriber<Texture2D[], bool>
    {
        [System.Serializable]
        public struct Data
        {
            [SerializeField] public bool isPermanent;
            [SerializeField] public Settings.ResourcePath.BundleName bundleId;
            [SerializeField] public Texture2D[] texture;

            public Data(Settings.ResourcePath.BundleName bundleId, Texture2D[] texture)
            {
                this.bundleId = bundleId;
                this.texture = texture;
                this.isPermanent = false;
            }

            public Data(Settings.ResourcePath.BundleName bundleId, Texture2D[] texture, bool isPermanent)
            {
                this.bundleId = bundleId;
                this.texture = texture;
                this.isPermanent = isPermanent;
            }

            /// <summary>
            /// Builds a new array with the current textures followed by tx, so 2 existing plus 3
            /// added gives 5, with the new ones at indices 2 to 4. Because Data is a struct, only
            /// the variable this is called on sees the change.
            /// </summary>
            public void AddTexture(Texture2D[] tx)
            {
                var newtex = new Texture2D[texture.Length + tx.Length];
                System.Array.Copy(texture, newtex, texture.Length);
                System.Array.Copy(tx, 0, newtex, texture.Length, tx.Length);
                texture = newtex;
            }
        }


        System.Action<Texture2D[]> callback;
        /// <summary>
        /// Loaded textures, kept so that Destroy can release them.
        /// </summary>
        Texture2D[] bundleTextures;
        /// <summary>
        /// Placeholders that survived filtering, in the same order as the names sent to the loader.
        /// </summary>
        Texture2D[] texturesToChange;
        Data data;

        private BundleTextureSwitcher(Data data, System.Action<Texture2D[]> callback)
        {
            if (!data.isPermanent)
            {
                // Only non-permanent switchers listen for the destroy event, so only they free
                // their loaded textures through Destroy.
                MonoProxy.Build<MonoProxyDestroy>(this);
            }
            this.callback = callback;
            this.data = data;
            var textures = data.texture;
            List<string> texturesName = new List<string>(textures.Length);
            List<Texture2D> texturesToChangeList = new List<Texture2D>(textures.Length);
            for (int i = 0; i < textures.Length; i++)
            {
                var tex = textures[i];
                // A null entry is logged and skipped, so it takes no slot in the name list or in
                // texturesToChange.
                if (tex == null)
                {
                    Debug.LogError(GetType() + " texture is NULL!!!");
                    continue;
                }
                if (data.isPermanent)
                {
                    // The static set is shared by every switcher, so a texture switched
                    // permanently once is skipped by later permanent requests.
                    if (permanentTexture.Contains(tex))
                    {
                        continue;
                    }
                    else
                    {
                        permanentTexture.Add(tex);
                    }
                }
                texturesName.Add(tex.name);
                texturesToChangeList.Add(tex);
            }
            texturesToChange = texturesToChangeList.ToArray();

            // If nothing is left, for example when every entry is null or already permanent, the
            // callback gets null and no load starts.
            if (texturesToChange.Length == 0)
            {
                callback(null);
            }
            else
            {
                // Passes this instance as the subscriber, so the loaded textures arrive in Event.
                LoaderAssetBundleAndResourceInside<Texture2D>.Load(Settings.ResourcePath.GetBundle(Settings.ResourcePath.AmazonFolders.Textures, data.bundleId.ToString(), Settings.ResourcePath.Tag.tx)
                   , texturesName.ToArray(), this, true);
            }



        }

        static HashSet<Texture2D> permanentTexture = new HashSet<Texture2D>();

        void IMonoProxyListener.ProxyEvent(MonoEvent monoEvent)
        {
            switch (monoEvent)
            {
                case MonoEvent.Destroy: Destroy(); break;
                default: return;
            }
        }


        void ISubscriber<Texture2D[], bool>.Event(Texture2D[] eventData, bool eventId)
        {
            // A new object with a TextureKeeper holds both the loaded textures and the
            // placeholders, and it survives scene loads.
            if (data.isPermanent)
            {
                var sink = new GameObject("LanguageTextureKeeper");
                var list = new List<Texture2D>(eventData);
                list.AddRange(texturesToChange);
                var keeper = sink.AddComponent<TextureKeeper>();
                keeper.SetTexture(list.ToArray());
            }
            bundleTextures = eventData;
            // Pairs the arrays by index, so eventData must come back in the order of the requested
            // names and be no longer than texturesToChange.
            for (int i = 0; i < eventData.Length; i++)
            {
                var texture = eventData[i];

                texturesToChange[i].UpdateExternalTexture(texture.GetNativeTexturePtr());
            }
            callback(eventData);
        }

        public static void SwitchTexture(Data data, System.Action<Texture2D[]> callback)
        {
            if (!IsEditor())
            {
                new BundleTextureSwitcher(data, callback);
            }
            else
            {
                callback(null);
            }

        }

        /// <summary>
        /// Starts one switcher per entry and counts down on each report. Non-null results go into a
        /// shared list, and the callback fires once, when the last report arrives. With 3 entries,
        /// the third report delivers the combined array.
        /// </summary>
        public static void SwitchTexture(Data[] data, System.Action<Texture2D[]> callback)
        {


            if (!IsEditor())
            {
                if (data != null && data.Length > 0)
                {
                    int counter = data.Length;
                    List<Texture2D> list = new List<Texture2D>();
                    for (int i = 0, imax = data.Length; i < imax; i++)
                    {
                        new BundleTextureSwitcher(data[i], delegate (Texture2D[] loadedTexture)
                        {
                            counter--;
                            if (loadedTexture != null)
                            {
                                list.AddRange(loadedTexture);
                            }

                            if (counter == 0)
                            {
                                callback(list.ToArray());
                            }
                        });
                    }
                }
                else
                {
                    callback(null);
                }


            }
            else
            {
                callback(null);
            }
        }


        /// <summary>
        /// True when USE_BUNDLES is off, which is when every switch answers null.
        /// </summary>
        static bool IsEditor()
        {
            return !Settings.Config.USE_BUNDLES;
        }

        void Destroy()
        {
            if (bundleTextures != null)
            {
                for (int i = 0, imax = bundleTextures.Length; i < imax; i++)
                {
                    GameObject.Destroy(bundleTextures[i]);
                }
            }
        }

        /// <summary>
        /// Keeps the texture references in a serialized field on an object that is not destroyed on
        /// scene load.
        /// </summary>
        class TextureKeeper : MonoBehaviour
        {
            [SerializeField]
            Texture2D[] textures;
            void Awake()
            {
                DontDestroyOnLoad(this);
            }

            public void SetTexture(Texture2D[] textures)
            {
                this.textures = textures;
            }
        }
    }
}
