/*
 * Keeps a unit icon (a sprite plus a palette-swap material wrapper) for each of the player's
 * tenants and each friend's leader tenant, keyed by unit id. BuildStorage gathers every tenant
 * into idToTenant and asks UnitTextureLoader for one image and palette texture pair per distinct
 * skin id. When the loader answers, BuildImages cuts each image into a sprite and material and
 * gives an icon to every tenant. UpdateStorage later matches the icon map to a new tenant list,
 * keeping, copying, destroying or loading icons as needed. GetIconInstance reads both maps, so it
 * works only after that tenant's textures have arrived.
 */
using BriteVel;
using Battle;
using MaisonGUI;
using UnityEngine;
using System;
using System.Collections.Generic;
using Common;
using EldeVio.Battle.Property;
using EldeVio.House;

namespace House
{
    public class ImageManagerUnit : MonoSingleton<ImageManagerUnit, MonoProxyDestroy>
    {
        /// <summary>
        /// Icon per unit id. Tenants sharing a skin each hold their own entry: the first holds the
        /// built icon and the others hold copies from Duplicate that share its sprite but not its
        /// material wrapper.
        /// </summary>
        private static Dictionary<string, UnitIcon> idToSprite = new Dictionary<string, UnitIcon>();
        /// <summary>
        /// Tenant per unit id from the last list given to BuildStorage or UpdateStorage.
        /// BuildImages walks it to hand out icons, and UpdateStorage reads the previous map to find
        /// the skin of tenants that are gone.
        /// </summary>
        private static Dictionary<string, Tenant> idToTenant = new Dictionary<string, Tenant>();

        public static void BuildStorage(Action callback)
        {
            Initilize();
            // Skin ids are collected without repeats, so each texture pair is loaded once even
            // when several tenants share a skin.
            HashSetCached<string> skinIDSet = new HashSetCached<string>();
            Tenant[] tenants = GetAllTenants();
            for (int irk = 0; irk < tenants.Length; irk++)
            {
                Tenant tenant = tenants[irk];
                EldeVio.Battle.Unit unit = tenant.ally.unit;
                string skinStrId = unit.idS;
                // When two tenants share a unit id, the first one met keeps the entry.
                if (!idToTenant.ContainsKey(unit.id))
                {
                    idToTenant.Add(unit.id, tenant);
                }
                if (!skinIDSet.Contains(skinStrId))
                {
                    skinIDSet.Add(skinStrId);
                }
            }
            // The callback runs from the loader's event only after BuildImages has filled
            // idToSprite.
            UnitTextureLoader.LoadUnitTexture(skinIDSet.StampArray(), new ImageLoaderListenerWithCallback(callback), false);
        }

        /// <summary>
        /// Returns the user's tenants followed by each friend's leader tenant. The friend list is
        /// the database list plus any entry of UserDataFriends.friends whose userId is not already
        /// in it.
        /// </summary>
        private static Tenant[] GetAllTenants()
        {
            List<Tenant> alltenants = new List<Tenant>();
            var userTenants = UserDataTenants.GetAllTenants();
            if (userTenants != null)
            {
                alltenants.AddRange(userTenants);
            }
            List<FriendData> friends = new List<FriendData>(DataBase.FriendList.FriendArray);
            FriendData[] currentFriends = UserDataFriends.friends;
            for (int irk = 0, crk = currentFriends.Length; irk < crk; irk++)
            {
                string id = currentFriends[irk].userId;
                // Friends are matched by userId, so a friend found in both lists adds one leader.
                if (!friends.Exists(obj => id == obj.userId))
                {
                    friends.Add(currentFriends[irk]);
                }

            }



            if (friends != null)
            {
                for (int irk = 0, crk = friends.Count; irk < crk; irk++)
                {
                    Tenant cur = friends[irk].leaderMonster;
                    // A leader with a null unit id is left out and so gets no icon.
                    if (cur.ally.unit.id != null)
                    {
                        alltenants.Add(cur);
                    }

                }
            }
            return alltenants.ToArray();
        }

        public static MaterialPool.MatWrapperPaletteSprite BuildUnitImageMaterial()
        {
            var paletteSprite = new MaterialPool.MatWrapperPaletteSprite();
            return paletteSprite;
        }

        public static void CleanUnitImageMaterial(Material mat)
        {

        }

        /// <summary>
        /// eventData holds texture pairs in the order image, palette, image, palette, matching
        /// skinIDArray. For example, six textures give three skins, with image i at index 2i and
        /// its palette at 2i+1. A lone last texture is dropped by the integer division.
        /// </summary>
        private static void BuildImages(Texture2D[] eventData, string[] skinIDArray)
        {
            if (eventData != null)
            {
                Texture2D[] texturesArrayImage = new Texture2D[eventData.Length / 2];
                Texture2D[] texturesArrayPallet = new Texture2D[eventData.Length / 2];
                for (int irk = 0, trk = 0, crk = texturesArrayImage.Length; irk < crk; irk++, trk += 2)
                {
                    Texture2D T = eventData[trk];
                    T.filterMode = FilterMode.Point;
                    texturesArrayImage[irk] = T;
                    Texture2D P = eventData[trk + 1];
                    P.filterMode = FilterMode.Point;
                    texturesArrayPallet[irk] = P;
                }

                Dictionary<string, int> counterDict = new Dictionary<string, int>();
                Dictionary<string, UnitIcon> stringToIcon = new Dictionary<string, UnitIcon>();
                for (int irk = 0; irk < texturesArrayImage.Length; irk++)
                {
                    Texture2D unitTexture = texturesArrayImage[irk];
                    Texture2D tempText = unitTexture;
                    // Only the left half of the loaded image is copied, so 128x256 becomes 64x256.
                    // The loaded texture is then destroyed, leaving only the copy.
                    tempText = new Texture2D(unitTexture.width / 2, unitTexture.height, unitTexture.format, false);
                    tempText.SetPixels(unitTexture.GetPixels(0, 0, tempText.width, tempText.height));
                    tempText.Apply();
                    GameObject.Destroy(unitTexture);
                    tempText.filterMode = FilterMode.Point;

                    texturesArrayImage[irk] = tempText;
                    // The sprite rectangle is the bottom quarter of the copy, for example 64x64
                    // for a 64x256 copy. The wrapper's UVOffset starts at 0.75, and
                    // SetRandomWalkSprite later moves it in quarter steps.
                    var unitSprite = Sprite.Create(
                        tempText,
                         new Rect(
                                0f,
                                0f,
                                tempText.width,
                                tempText.height / 4
                            ),
                        new Vector2(0.5f, 0.5f),
                        100
                     );
                   
                    MaterialPool.MatWrapperPaletteSprite paletteSprite = BuildUnitImageMaterial();
                    paletteSprite.UVOffset = new Vector2(0, 0.75f);
                    paletteSprite.TEXTURE = tempText;
                    paletteSprite.PALETTE_TEXTURE = texturesArrayPallet[irk];
                    paletteSprite.PALETTE_Y = 0f;
                    UnitIcon icon = new UnitIcon(unitSprite, paletteSprite);
                    string skinStrId = skinIDArray[irk];
                    stringToIcon.Add(skinIDArray[irk], icon);
                    // counterDict counts how many tenants have already taken this skin's icon.
                    counterDict.Add(skinStrId, 0);



                }

                foreach (var item in idToTenant)
                {
                    // Tenants that already have an icon, such as those kept by UpdateStorage, are
                    // skipped.
                    if (idToSprite.ContainsKey(item.Key)) { continue; }
                    UnitIcon icon;
                    Tenant tenant = item.Value;
                    string unitId = tenant.ally.unit.idS;
                    // The first tenant of a skin takes the icon built above, and each later one
                    // gets a Duplicate with its own material wrapper. For example, three tenants
                    // of one skin get the original plus two copies.
                    if (counterDict[unitId] > 0)
                    {
                        icon = stringToIcon[unitId].Duplicate();
                    }
                    else
                    {
                        icon = stringToIcon[unitId];
                    }
                    counterDict[unitId]++;
                    idToSprite.Add(item.Key, icon);
                }

            }
        }

        public static void UpdateStorage()
        {
            UpdateStorage(GetAllTenants());
        }

        /// <summary>
        /// Matches icons to allTenants. Icons of tenants still present are kept. Icons of tenants
        /// that are gone are destroyed unless a remaining tenant uses the same skin. New tenants
        /// with a known skin get a copy, and only unknown skins are loaded; BuildImages assigns
        /// those when the loader answers.
        /// </summary>
        public static void UpdateStorage(Tenant[] allTenants)
        {
            Initilize();
            // The old map is kept so the icons of removed tenants can still be traced to their
            // skin id below.
            Dictionary<string, Tenant> lastTenants = idToTenant;
            idToTenant = new Dictionary<string, Tenant>();

            Dictionary<string, UnitIcon> stillLiveIcons = new Dictionary<string, UnitIcon>();
            Dictionary<string, UnitIcon> stillLiveSkins = new Dictionary<string, UnitIcon>();
            List<Tenant> newTenants = new List<Tenant>();

            for (int irk = 0, crk = allTenants.Length; irk < crk; irk++)
            {
                Tenant tenant = allTenants[irk];
                string id = tenant.ally.unit.id;
                string skinStrId = tenant.ally.unit.idS;
                idToTenant.Add(id, tenant);

                if (idToSprite.ContainsKey(id))
                {
                    stillLiveIcons.Add(id, idToSprite[id]);


                    if (!(stillLiveSkins.ContainsKey(skinStrId)))
                    {
                        stillLiveSkins.Add(skinStrId, idToSprite[id]);
                    }
                    // Removing kept entries leaves idToSprite holding only the icons of tenants
                    // missing from the new list.
                    idToSprite.Remove(id);
                }
                else
                {
                    newTenants.Add(tenant);
                }
            }
            foreach (var item in idToSprite)
            {
                Tenant tenant = lastTenants[item.Key];
                string skinStrId = tenant.ally.unit.idS;
                // Destroy is skipped while a remaining tenant uses the same skin, since that
                // tenant's icon may share this sprite and its texture.
                if (!stillLiveSkins.ContainsKey(skinStrId))
                {
                    item.Value.Destroy();
                }
            }
            idToSprite = stillLiveIcons;

            List<string> newSkins = new List<string>();
            for (int irk = 0, crk = newTenants.Count; irk < crk; irk++)
            {
                Tenant tenant = newTenants[irk];
                string skinStrId = tenant.ally.unit.idS;

                if (!stillLiveSkins.ContainsKey(skinStrId))
                {
                    newSkins.Add(skinStrId);
                }
                else
                {
                    // A new tenant whose skin is already held by a kept icon gets a copy with its
                    // own material, so no loading is needed.
                    idToSprite.Add(tenant.ally.unit.id, stillLiveSkins[skinStrId].Duplicate());
                }

            }

            if (newSkins.Count > 0)
            {
                // This listener has no callback; it only runs BuildImages, which fills in the
                // entries for these new tenants.
                UnitTextureLoader.LoadUnitTexture(newSkins.ToArray(), new ImageLoaderListener(), true);
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException if the id is unknown or its icon is not built yet. Before
        /// returning, it sets the palette row on the icon's material wrapper from the tenant's
        /// element.
        /// </summary>
        public static UnitIcon GetIconInstance(string tenantId)
        {
            Tenant tenant = idToTenant[tenantId];
            UnitIcon UnitIcon = idToSprite[tenantId];
            SetPaletteYValue(UnitIcon.matWrapper, tenant.ally.unit.e);
            return UnitIcon;
        }

        private class ImageLoaderListener : ISubscriber<Texture2D[], string[]>
        {
            void ISubscriber<Texture2D[], string[]>.Event(Texture2D[] eventData, string[] eventId)
            {

                BuildImages(eventData, eventId);

            }
        }
        private class ImageLoaderListenerWithCallback : ISubscriber<Texture2D[], string[]>
        {
            private Action buildCallback;

            public ImageLoaderListenerWithCallback(Action buildCallback)
            {
                this.buildCallback = buildCallback;

            }

            void ISubscriber<Texture2D[], string[]>.Event(Texture2D[] eventData, string[] eventId)
            {

                BuildImages(eventData, eventId);
                buildCallback();
            }
        }

        /// <summary>
        /// Picks a palette row at the centre of a 0.2-wide step. Fire gives 0.2*2+0.1 = 0.5, Water
        /// gives 0.2*3+0.1 = 0.7, and any other element gives 0.2*1+0.1 = 0.3.
        /// </summary>
        public static float PalleteYValue(Element element)
        {
            float yStep = 0.2f;
            float pelette = yStep / 2f;
            float elementOffset = 1f;
            switch (element)
            {
                case Element.Water:
                    elementOffset = 3f;
                    break;
                case Element.Fire:
                    elementOffset = 2f;
                    break;
            }
            return yStep * elementOffset + pelette;
        }

        public static void SetPaletteYValue(MaterialPool.MatWrapperPaletteSprite material, Element element)
        {
            material.PALETTE_Y = PalleteYValue(element);
        }

        protected override void MonoSingletonClear()
        {
            // Both maps are replaced with empty ones, and the singleton stops listening to
            // UserDataTenants.
            idToSprite = new Dictionary<string, UnitIcon>();
            idToTenant = new Dictionary<string, Tenant>();
            UserDataTenants.UnSubscribeToAllTenants(this);
        }
        public struct InitResult
        {
            public InitResult(bool isSuccsess)
            {
                this.succsess = isSuccsess;
            }
            public bool succsess;
        }

        public struct UnitIcon
        {
            public UnitIcon(Sprite sprite, MaterialPool.MatWrapperPaletteSprite matWrapper)
            {
                this.sprite = sprite;
                this.matWrapper = matWrapper;
            }

            public MaterialPool.MatWrapperPaletteSprite matWrapper { get; private set; }
            public Sprite sprite { get; private set; }

            public Material material
            {
                get { return matWrapper.material; }
            }

            public UnitIcon Duplicate()
            {
                // The copy shares the sprite and gets its own material wrapper from
                // matWrapper.Duplicate.
                return new UnitIcon(sprite, matWrapper.Duplicate());
            }

            /// <summary>
            /// Also destroys the sprite and its texture, which copies made by Duplicate share. A
            /// copy still in use after this holds a destroyed sprite.
            /// </summary>
            public void Destroy()
            {
                matWrapper.Destroy();
                if (sprite != null)
                {
                    GameObject.DestroyImmediate(sprite.texture);
                    GameObject.DestroyImmediate(sprite);
                }
            }
            public int SetRandomWalkSprite()
            {
                // Random.Range with ints excludes the upper bound, so rnd is 1, 2 or 3 and the
                // offset is 0.25, 0.5 or 0.75. The caller gets back which one was chosen.
                int rnd = UnityEngine.Random.Range(1, 4);
                matWrapper.UVOffset = new Vector2(0f, rnd * 0.25f);
                return rnd;
            }
        }
    }
}
