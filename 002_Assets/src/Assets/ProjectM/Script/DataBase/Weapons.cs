/*
 * Keeps weapon records keyed by id and replaced as a whole by SetData, and exposes lookups of a
 * weapon, its visual data and the list of ids.
 */
using EldeVio.Battle;
using UnityEngine;
using BriteVel;

namespace DataBase
{
    public static class Weapons
    {
        /// <summary>
        /// Created at declaration so the getters have a table before SetData runs.
        /// </summary>
        static DictionaryCached<string,EldeVio.Battle.Weapon> weaponDic = new DictionaryCached<string,EldeVio.Battle.Weapon>();
        public static void SetData(EldeVio.Battle.Weapon[] weapons)
        {
            weaponDic=new DictionaryCached<string,EldeVio.Battle.Weapon>();
            for (int i = 0, iMax = weapons.Length; i < iMax; ++i)
            {
                var weapon = weapons[i];
                weaponDic.Add(weapon.id, weapon);
            }
        }
        public static EldeVio.Battle.Weapon GetWeapon(string weaponId)
        {
            return weaponDic[weaponId];
        }
        public static EldeVio.Battle.Weapon.Visual GetWeaponVisual(string weaponId)
        {
            // Goes through GetWeapon, so a missing id behaves exactly as it does there.
            return GetWeapon(weaponId).visual;
        }
        public static string[] GetAllWeaponIds()
        {
            // Returns a clone of the key collection, cast to a string array.
            return (string[])weaponDic.Keys.Clone();
        }
        
    }
}
