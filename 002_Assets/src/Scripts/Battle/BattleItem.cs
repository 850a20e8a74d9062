/*
 * Loads the battle items in play and routes their use to them. SetItems reduces the incoming items
 * to their distinct keys and starts the Loader coroutine on the singleton's proxy. Loader loads
 * one BattleItemMono prefab per key, instantiates it into the static battleItemDic, switches the
 * battle item bundle texture and then calls the caller's callback. UseItem looks a key up in that
 * dictionary, so it only reaches items whose load has finished. The dictionary is emptied when the
 * singleton is cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EldeVio;
using EldeVio.Battle;
using UnityEngine;
using BriteVel;
using UniqKey = EldeVio.House.Item.UniqKey;
using Battle.GUI;

namespace Battle
{
    public class BattleItem : MonoSingleton<BattleItem, MonoProxyDestroy>
    {
        /// <summary>
        /// Static, so it outlives any one instance; it holds one loaded instance per key, is filled
        /// by Loader and is emptied in MonoSingletonClear.
        /// </summary>
        private static readonly Dictionary<UniqKey, BattleItemMono> battleItemDic = new Dictionary<UniqKey, BattleItemMono>();

        public static void SetItems(EldeVio.Battle.BattleItem[] items, Action callback)
        {
            HashSetCached<UniqKey> uniqItemKeys = new HashSetCached<UniqKey>();

            for (int i = 0, iMax = items.Length; i < iMax; i++)
            {
                EldeVio.Battle.BattleItem item = items[i];
                // Several items can share a key, and only the first is kept, so each prefab is
                // loaded and instantiated once; for example, keys A, B, A give two loads.
                if (uniqItemKeys.Contains(item.key) == false)
                {
                    uniqItemKeys.Add(item.key);
                }
            }
            // Loading runs as a coroutine on the singleton's proxy, so SetItems returns before
            // anything is loaded, and UseItem does nothing for a key until callback has run.
            Instance.monoProxy.StartCoroutine(Loader(uniqItemKeys.Cache, callback));
        }

        private static IEnumerator Loader(UniqKey[] uniqItemKeys, Action onFinish)
        {
            HashSetCached<ResourceRequest> resRequestSet = new HashSetCached<ResourceRequest>();
            Dictionary<ResourceRequest, UniqKey> resReq2Key = new Dictionary<ResourceRequest, UniqKey>();
            string itemFolder = Settings.ResourcePath.Path(Settings.ResourcePath.ResourceFolder.Battle_Item);
            foreach (UniqKey itemKey in uniqItemKeys)
            {
                // The prefab path is the battle item folder plus the spriteID that the item
                // database holds for the key; the request is mapped back to its key so the result
                // can be stored under it.
                var resRequest = Resources.LoadAsync<BattleItemMono>(itemFolder + DataBase.Item.GetItem(itemKey).spriteID);
                resRequestSet.Add(resRequest);
                resReq2Key.Add(resRequest, itemKey);
            }
            // Polls once per frame until every request has finished; finished requests are dropped
            // from the set, so the loop ends when the set is empty.
            while (resRequestSet.Count > 0)
            {

                ResourceRequest[] resRequestArr = resRequestSet.Cache;
                for (int i = 0, iMax = resRequestArr.Length; i < iMax; i++)
                {
                    if (resRequestArr[i].isDone)
                    {
                        var resReq = resRequestArr[i];
                        resRequestSet.Remove(resReq);
                        BattleItemMono item = (BattleItemMono)resReq.asset;
                        // A missing prefab leaves asset null, so that key gets no entry and
                        // UseItem ignores it.
                        if (item != null)
                        {
                            // Instantiate makes a scene copy, so the copy's Awake runs here, and
                            // the item's setup happens during loading.
                            battleItemDic.Add(resReq2Key[resReq], UnityEngine.Object.Instantiate(item));
                        }
                        
                    }

                }
                yield return null;
            }

            // Gathers the bundle texture of every entry now in the dictionary, in its enumeration
            // order.
            Texture2D[] itemTextureArr = new Texture2D[battleItemDic.Count];
            int j = 0;
            foreach(var item in battleItemDic)
            {
                var bundleTexture = item.Value.BundleTexture;
                itemTextureArr[j] = bundleTexture;
                j++;
            }

            // With no textures there is nothing to switch, so the callback runs at once; otherwise
            // it runs from SwitchTexture's callback.
            if(itemTextureArr.Length > 0)
            {
                BundleTextureSwitcher.SwitchTexture(new BundleTextureSwitcher.Data(Settings.ResourcePath.BundleName.battleitem, itemTextureArr), (t) =>
                {
                    onFinish();
                });
            }
            else
            {
                onFinish();
            }

        }

        public static void UseItem(EldeVio.Battle.BattleItem item)
        {

            // Keys that never loaded are ignored without error.
            if(battleItemDic.ContainsKey(item.key))
            {
                battleItemDic[item.key].OnUse(item);
            }
        }

        /// <summary>
        /// Clearing the static dictionary here ties its lifetime to the singleton, so a later
        /// SetItems starts from an empty dictionary.
        /// </summary>
        protected override void MonoSingletonClear()
        {
            battleItemDic.Clear();
        }

    }
}
