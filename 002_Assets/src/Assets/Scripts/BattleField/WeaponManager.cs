/*
 * Loads every weapon sprite into a static name lookup during battle initialization and turns
 * weapon ids into launched projectiles. Awake registers with InitBattle and starts the load, and
 * the registration is released once the lookup is filled. GetWeapon maps a weapon's visual type to
 * a pooled WeaponID, fetches one and sets its sprite. Hit then launches it.
 */
using System.Collections;
using System.Collections.Generic;
using BriteVel;
using Settings;
using UnityEngine;
using WeaponObj = BriteVel.PoolItemDictionary<WeaponID, Battle.WeaponPool>;

namespace Battle
{
    public class WeaponManager : MonoCached
    {
        private static Dictionary<string, Sprite> spriteDic;

        protected override void Awake()
        {
            base.Awake();
            InitBattle.RegisterInitHolder(this);
            StartCoroutine(LoadAllSprites());
        }

        IEnumerator<float> LoadAllSprites()
        {
            spriteDic = new Dictionary<string, Sprite>();
            // Waits on an asynchronous load of the first listed weapon's sprite, yielding its
            // progress each frame. After isDone, the whole folder is loaded synchronously.
            var resReq = Resources.LoadAsync<Sprite>(ResourcePath.Path(ResourcePath.ResourceFolder.Battle_WeaponSprite) + "/" + DataBase.Weapons.GetWeaponVisual(DataBase.Weapons.GetAllWeaponIds()[0]).skinId);
            while (!resReq.isDone)
            {
                yield return resReq.progress;
            }

            var spriteArray = LoadAllWeaponSprites();
            for (int i = 0, l = spriteArray.Length; i < l; i++)
            {
                var sprite = spriteArray[i];
                // Sprite names must be unique in the folder. Dictionary.Add throws on a repeated
                // key, which would end the coroutine before the init holder is released.
                spriteDic.Add(sprite.name, sprite);
            }
            InitBattle.UnRegisterInitHolder(this);
        }

        public static Sprite[] LoadAllWeaponSprites()
        {
            return Resources.LoadAll<Sprite>(ResourcePath.Path(ResourcePath.ResourceFolder.Battle_WeaponSprite));
        }

        public static void Hit(string weaponID, DamageInfo damageInfo, Vector3 from, ObjectDamageable battleObj)
        {
            var weapon = GetWeapon(weaponID);
            weapon.Hit(damageInfo, from, battleObj);
        }

        public static WeaponComp GetWeapon(string weaponID)
        {
            var visual = DataBase.Weapons.GetWeaponVisual(weaponID);
            var weaponType = WeaponID.Throwable;

            switch (visual.type)
            {
                // Visual type "1" selects Shuriken; any other value keeps Throwable.
                case "1":
                    weaponType = WeaponID.Shuriken;
                    break;
            }

            WeaponPool pool = WeaponObj.Fetch(weaponType);
            var weapon = pool.Weapon;
            weapon.SetSprite(GetSprite(visual.skinId));
            return weapon;
        }

        public static Sprite GetSprite(string weaponSpriteId)
        {
            Sprite sprite;
            // A missing id logs a warning and falls back to the first sprite the dictionary
            // enumerates. If no sprites are loaded, this returns null.
            if (!spriteDic.TryGetValue(weaponSpriteId, out sprite))
            {
                Debug.LogWarning("WEAPON SPRITE DOES'N EXIST!!!: " + weaponSpriteId);
                foreach (var item in spriteDic)
                {
                    sprite = item.Value;
                    break;
                }
            }

            return sprite;
        }

        private void OnDestroy()
        {
            // Once cleared, GetSprite has no lookup until another manager's Awake creates a new
            // one.
            spriteDic = null;
        }
    }
}
