/*
 * Holds the furniture catalogue keyed by id; each SetData call replaces the whole table.
 */
using UnityEngine;
using EldeVio.House;
using Root;
using BriteVel;
namespace DataBase
{
    public static class Furniture
    {

        /// <summary>
        /// Initialized here so the field is never null before SetData runs.
        /// </summary>
        static DictionaryCached<string, EldeVio.House.Furniture> furnitureDic = new DictionaryCached<string, EldeVio.House.Furniture>();

        public static void SetData(EldeVio.House.Furniture[] furniture)
        {
            furnitureDic = new DictionaryCached<string, EldeVio.House.Furniture>();

            for (int i = 0, count = furniture.Length; i < count; i++)
            {
                var item = furniture[i];
                furnitureDic.Add(item.id, item);
            }
        }
        public static EldeVio.House.Furniture GetFurniture(string furnitureId)
        {
            if (furnitureId == null)
            {
                // A null id yields the default value instead of a lookup.
                return default(EldeVio.House.Furniture);
            }
            return furnitureDic[furnitureId];
        }

        public static string[] GetAllFurniture()
        {
            // Returns a copy of the key array, so callers can change it without touching the
            // table.
            return (string[])furnitureDic.Keys.Clone();
        }
    }
}
