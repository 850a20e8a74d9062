/*
 * Keeps a static lookup of item master records by item key, plus a second map from item key to its
 * sprite. SetData rebuilds both from the master array and from the sprites in the common item
 * resource folder. SetData must run before any getter, because both lookups are only created
 * there. An item is linked to a sprite when the item's spriteID matches the sprite's name, so
 * several items can share one sprite. String codes go through GetItemTypeByID into the key-based
 * getters, and unknown codes fall back to the None key.
 */
using System.Collections.Generic;
using System.Linq;
using BriteVel;
using EldeVio.House;
using UnityEngine;

namespace DataBase
{
    public class Item
    {
        static DictionaryCached<EldeVio.House.Item.UniqKey, ItemMaster> itemDic;
        static Dictionary<EldeVio.House.Item.UniqKey, Sprite> item2Sprite;
        static readonly Dictionary<string, int> pp;

        public static void SetData(ItemMaster[] items)
        {       
            itemDic = new DictionaryCached<EldeVio.House.Item.UniqKey, ItemMaster>();
            // None is mapped to an empty ItemMaster before the loop, so a lookup of None returns
            // that placeholder, including unknown string codes. An input item whose id is None is
            // also skipped by the duplicate check below.
            itemDic.Add(EldeVio.House.Item.UniqKey.None, new ItemMaster());
            Dictionary<string, List<EldeVio.House.Item.UniqKey>> sprite2Items = new Dictionary<string, List<EldeVio.House.Item.UniqKey>>();
            for (int i = 0, cacheCount = items.Length; i < cacheCount; ++i)
            {
                var item = items[i];
                // When two input items share an id, the first one wins; later ones are neither
                // stored nor linked to a sprite.
                if (!itemDic.ContainsKey(item.id))
                {
                    itemDic.Add(item.id, item);
                    List<EldeVio.House.Item.UniqKey> uniqKeys;
                    // Groups item keys by sprite name: two items with the same spriteID land in
                    // one list and later receive the same Sprite.
                    if (!sprite2Items.TryGetValue(item.spriteID, out uniqKeys))
                    {
                        uniqKeys = new List<EldeVio.House.Item.UniqKey>();
                        sprite2Items.Add(item.spriteID, uniqKeys);
                    }
                    uniqKeys.Add(item.id);
                }
            }

            // Sprites whose names match no item's spriteID are ignored. Items whose spriteID has
            // no sprite get no entry, and GetSprite returns null for them, as it always does for
            // None.
            Sprite[] sprites = UnityEngine.Resources.LoadAll<Sprite>(Settings.ResourcePath.Path(Settings.ResourcePath.ResourceFolder.Common_Item));
            item2Sprite = new Dictionary<EldeVio.House.Item.UniqKey, Sprite>();
            for (int i = 0, cacheCount = sprites.Length; i < cacheCount; ++i)
            {
                var sprite = sprites[i];
                List<EldeVio.House.Item.UniqKey> uniqKeys;
                if (sprite2Items.TryGetValue(sprite.name, out uniqKeys))
                {
                    for (int j = 0, countJ = uniqKeys.Count; j < countJ; ++j)
                    {
                        // Dictionary.Add throws on a repeated key, so sprite names in the folder
                        // must be unique among those matched by an item.
                        item2Sprite.Add(uniqKeys[j], sprite);
                    }
                }
            }
        }
        //アイテムイメージを取得する——なければnull
        public static Sprite GetSprite(EldeVio.House.Item.UniqKey key)
        {
            Sprite sprite;
            if (item2Sprite.TryGetValue(key, out sprite))
            {
                return sprite;
            }
            else
            {
                return null;
            }
        }
        //アイテムを取得する
        public static ItemMaster GetItem(EldeVio.House.Item.UniqKey itemId)
        {
            return itemDic[itemId];
        }
        public static ItemMaster GetItem(string id)
        {
            // Translates the code into a key first: "002" reads Gold's record, while an unknown
            // code becomes None and returns the placeholder from SetData.
            var key = GetItemTypeByID(id);
            return itemDic[key];
        }
        //アイテムをすべて取得する
        public static string[] GetAllItem()
        {
            // The result always includes the None placeholder's key, because SetData adds it to
            // every fresh dictionary.
            return itemDic.Keys.Select(k => k.ToString()).ToArray();
        }
        //アイテムの効果を取得する
        public static EldeVio.House.Item.Value GetValue(EldeVio.House.Item.UniqKey itemKey)
        {
            return itemDic[itemKey].value;
        }
     
        public static EldeVio.House.Item.UniqKey GetItemTypeByID(string id)
        {
            // Starts as None, and the switch has no default, so any code not listed below, null
            // included, returns None.
            var uniq = EldeVio.House.Item.UniqKey.None;
            switch (id)
            {
                case "001":
                    uniq = EldeVio.House.Item.UniqKey.Candy;
                    break;
                case "002":
                    uniq = EldeVio.House.Item.UniqKey.Gold;
                    break;
                case "003":
                    uniq = EldeVio.House.Item.UniqKey.Racktile;
                    break;
                case "004":
                    uniq = EldeVio.House.Item.UniqKey.WeaponMasterLic;
                    break;
                case "005":
                    uniq = EldeVio.House.Item.UniqKey.CoopWeaponLic;
                    break;
                case "006":
                    uniq = EldeVio.House.Item.UniqKey.CoupleUnLockLic;
                    break;
                case "007":
                    uniq = EldeVio.House.Item.UniqKey.FriendsUnLockLic;
                    break;
                case "100":
                    uniq = EldeVio.House.Item.UniqKey.Tamago;
                    break;
    
            }
   
            return uniq;
        }
    }
}
