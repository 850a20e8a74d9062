/*
 * Loads unit textures in pairs from the Units folder: for each skin id, a gray image and a palette
 * image. LoadUnitTexture removes duplicate ids and delivers the textures with the id array to a
 * subscriber, either at once or through LoaderWWWTGA. LoadUnitCardTexture loads gray card images
 * with their palettes at once and returns them.
 */
using BriteVel;
using BriteVel.Asset;
using Settings;
using System;
using UnityEngine;

namespace Common
{
    public static class UnitTextureLoader
    {
        /// <summary>
        /// Adapts a plain delegate to the ISubscriber interface; being a struct, it is boxed when
        /// passed as that interface.
        /// </summary>
        struct CallbackMediator : ISubscriber<Texture2D[], string[]>
        {
            Action<Texture2D[], string[]> callback;
            public CallbackMediator(Action<Texture2D[], string[]> callback)
            {
                this.callback = callback;
            }
            void ISubscriber<Texture2D[], string[]>.Event(Texture2D[] eventData, string[] eventId)
            {
                callback(eventData, eventId);
            }
        }
        //Texture2D팔레트(_map.tga),회색이미지(_gray.tga)

        const string EXT = ".tga";
        const string GRAY = "_gray";
        const string CARD = "_card";
        const string PALETTE = "_map.tga";
        const string GRAY_CARD = "_gray_card.tga";
        const string GRAY_EXT = "_gray.tga";

        static string UnitPath;

        static UnitTextureLoader()
        {
            UnitPath = ResourcePath.GetDirectory(ResourcePath.AmazonFolders.Units);
        }

        public static void LoadUnitTexture(string[] unitSkinIds, Action<Texture2D[], string[]> callback, bool instantly)
        {
            LoadUnitTexture(unitSkinIds, new CallbackMediator(callback), instantly);
        }
        /// <summary>
        /// The texture array has twice as many entries as there are unique ids, with the gray image
        /// at even indices and the palette after it. Two unique ids give four paths: gray, palette,
        /// gray, palette.
        /// </summary>
        public static void LoadUnitTexture(string[] unitSkinIds, ISubscriber<Texture2D[], string[]> subscriber, bool instantly)
        {
            // Duplicate ids are dropped here, so each texture is loaded only once.
            HashSetCached<string> cache = new HashSetCached<string>();
            for (int i = 0; i < unitSkinIds.Length; i++)
            {
                string key = unitSkinIds[i];
                if (!cache.Contains(key)) cache.Add(key);
            }

            string[] ids = cache.StampArray();

            string[] filePathsSpcial = new string[cache.Cache.Length * 2];
            for (int i = 0, j = 0; i < cache.Cache.Length; i++, j += 2)
            {
                string cache_i = UnitPath + cache.Cache[i];
                filePathsSpcial[j] = cache_i + GRAY_EXT;
                filePathsSpcial[j + 1] = cache_i + PALETTE;
            }
            // In instant mode every file loads synchronously and the subscriber is called before
            // this method returns. Otherwise the loader delivers the textures later.
            if (instantly)
            {
                Texture2D[] resTextures = new Texture2D[filePathsSpcial.Length];
                for (int i = 0, count = resTextures.Length; i < count; i++)
                {
                    resTextures[i] = LoaderManager.LoadTGATexture(filePathsSpcial[i]);
                }

                subscriber.Event(resTextures, ids);
            }
            else new LoaderWWWTGA<string[]>(filePathsSpcial, subscriber, ids).Load();


        }

        /// <summary>
        /// Loads synchronously and does not remove duplicates, so each input id yields its own gray
        /// card and palette, at indices 2k and 2k+1.
        /// </summary>
        public static Texture2D[] LoadUnitCardTexture(string[] uniqSkinIds)
        {
            string[] paths = new string[uniqSkinIds.Length * 2];

            for (int i = 0, j = 0; i < uniqSkinIds.Length; i++, j += 2)
            {
                string cache_i = UnitPath + uniqSkinIds[i];
                paths[j] = cache_i + GRAY_CARD;
                paths[j + 1] = cache_i + PALETTE;
            }
            Texture2D[] resTextures = new Texture2D[paths.Length];
            for (int i = 0, count = resTextures.Length; i < count; i++)
            {
                resTextures[i] = LoaderManager.LoadTGATexture(paths[i]);
            }

            return resTextures;
        }
    }
}
