/*
 * Prepares a battle: it sends a quest, daily or endless request, applies the server's battle
 * settings, loads the battle scene, then packs unit textures into shared atlases, fills object
 * pools and builds the stage field. A ServerRequest subclass instance, held in a static field,
 * drives each step as a subscriber to the request, scene, texture, pool and loader callbacks.
 * Pending steps are bits in the IniFlags field: each finished step clears its bit and calls Start.
 * Start runs the battle only once no bits remain and no init holders are registered.
 */
using UnityEngine;
using System.Collections.Generic;
using EldeVio.Request;
using BriteVel;
using BriteVel.Asset;
using EldeVio.Battle;
using Settings;
using Common;
using Root;
using House;
using Background = Battle.Background;
using EldeVio.House;
using Battle.GUI;
using Resources = UnityEngine.Resources;

namespace Battle
{
    /// <summary>
    /// Static entry point and shared state for one battle start; only one ServerRequest instance is
    /// tracked at a time.
    /// </summary>
    public static class InitBattle
    {
        /// <summary>
        /// Bit values of the load steps; All is zero and is sent once every bit has cleared, while
        /// NONE is a placeholder bit that holds initialisation open while steps are still being
        /// queued.
        /// </summary>
        [System.Flags]
        public enum IniFlags
        {
            All = 0,
            Units = 2,
            Weapons = 4,
            BattleObjects = 8,
            BattleItems = 16,
            GUI = 32,
            Textures = 64,
            BattleField = 128,
            NONE = 256,
        }

        /// <summary>
        /// Stored by each Start method and later handed to the battle master objects created in
        /// StartBattle.
        /// </summary>
        public static string globalFriendId;

        /// <summary>
        /// Any object held here blocks Start, so the battle cannot begin until every holder has
        /// unregistered.
        /// </summary>
        public static HashSet<object> startBattleHolders = new HashSet<object>();
        /// <summary>
        /// Receives each step's flag as it finishes, then All when the battle starts, after which
        /// its subscribers are cleared.
        /// </summary>
        static readonly PublisherMass<InitBattle.IniFlags> pablisher = new PublisherMass<InitBattle.IniFlags>();

        /// <summary>
        /// The setters are private; the values come from SetBattleSettings, called from the server
        /// response callbacks.
        /// </summary>
        public static BattleSettings BattleSettings { get; private set; }
        public static int EnemyNumber { get; private set; }
        public static float EnemyNumberAvrgPerWave { get; private set; }

        /// <summary>
        /// Builds the request from the chosen friend's leader unit id and attaches a new
        /// ServerRequestQuest, whose constructor makes it the current instance, so its callback
        /// carries on the flow.
        /// </summary>
        public static void StartQuest(string stageId, string friendId, Item[] items)
        { 
            globalFriendId = friendId;          

            Connection.Net.Request(new QuestBattle(stageId, DataBase.FriendList.GetFriend(friendId).leaderMonster.ally.unit.id, items, new ServerRequestQuest()));
			// Recorded as soon as the request is sent, before any response arrives.
			UserDataQuestProgress.SetLastPlayedQuest(stageId);
        }

        public static void StartDailyQuest(string stageId, string friendId, Item[] items)
        {
			globalFriendId = friendId;
			Connection.Net.Request(new DailyQuestBattle(stageId, DataBase.FriendList.GetFriend(friendId).leaderMonster.ally.unit.id, items, new ServerRequestDaily()));
        }

        /// <summary>
        /// The chosen resource type is sent with the request; a response of ResourceType.None stops
        /// the flow in the endless callback.
        /// </summary>
        public static void StartEndless(string stageId, string friendId, EndlessBattleStage.ResourceType resType, Item[] items)
        {
			globalFriendId = friendId;
			Connection.Net.Request(new EndlessBattleStage(stageId, resType, DataBase.FriendList.GetFriend(friendId).leaderMonster.ally.unit.id, items, new ServerRequestEndless()));
		}

        /// <summary>
        /// Subscribers get each IniFlags value as its step completes and All at the start of
        /// battle.
        /// </summary>
        public static void SubscriberAdd(ISubscriberDataOnly<InitBattle.IniFlags> subscriber)
        {
            pablisher.Add(subscriber);
        }
        public static void RegisterInitHolder(object holder)
        {
            startBattleHolders.Add(holder);
        }

        /// <summary>
        /// Removing a holder calls Start again, because a holder that was still registered may have
        /// been the only thing stopping it.
        /// </summary>
        public static void UnRegisterInitHolder(object holder)
        {
            startBattleHolders.Remove(holder);
			ServerRequest.instance.Start();
        }

        /// <summary>
        /// Base driver of the load sequence, shared by the quest, daily and endless variants, which
        /// differ only in the response they handle and the battle master they create. It owns the
        /// pending step flags and the enemy units found in InitPool.
        /// </summary>
        abstract class ServerRequest : ISubscriber<Texture2D[], string[]>, ISubscriberDataOnly<bool>, ISubscriber<PoolManager.InstantiateResult, InitBattle.IniFlags>
        {
            public static ServerRequest instance;
            /// <summary>
            /// Starts at NONE so the bit stays set until the texture handler has queued every step
            /// and clears it itself.
            /// </summary>
            private InitBattle.IniFlags iniFlags = InitBattle.IniFlags.NONE;
			private Unit[] enemy;
            /// <summary>
            /// Set by the subclass callback before the scene loads; ObjectInitilizer uses it to
            /// name the stage asset bundle.
            /// </summary>
            protected string bundleId;

            public ServerRequest()
            {
                // Each new request replaces the static instance that UnRegisterInitHolder uses.
                instance = this;
            }

            /// <summary>
            /// The bool event is where setup starts once this object has been passed to the scene
            /// load.
            /// </summary>
            void ISubscriberDataOnly<bool>.Event(bool eventData)
            {
                Viewport<ViewGame>.SetCameraPosInstantly(Vector3.zero);
                // Resetting to zero first means ViewportToWorld measures the (1,1) corner at depth
                // 4 from the origin, and the camera then moves by the negation of that point.
                Viewport<ViewGame>.SetCameraPosInstantly(-(Viewport<ViewGame>.ViewportToWorld(new Vector3(1, 1, 0), 4)));

                InitPool();
            }

            /// <summary>
            /// A pool group has finished instantiating; eventId is the IniFlags key it was queued
            /// with, so that bit clears.
            /// </summary>
            void ISubscriber<PoolManager.InstantiateResult, IniFlags>.Event(PoolManager.InstantiateResult eventData, IniFlags eventId)
            {
                RegisterFlag(eventId);
            }

            /// <summary>
            /// Receives the loaded textures in pairs, gray then palette, one pair per skin id: for
            /// skins A and B, eventData is [grayA, palA, grayB, palB]. It builds one gray atlas and
            /// one palette atlas, shares one material between them, sizes pools per skin, and
            /// queues every remaining load step.
            /// </summary>
            void ISubscriber<Texture2D[], string[]>.Event(Texture2D[] eventData, string[] unitsSkinId)
            {
                UnitVisualData[] visualData = new UnitVisualData[unitsSkinId.Length];//corespondent to unit id
                // Half the texture count, one slot for each gray and palette pair.
                Texture2D[] gray = new Texture2D[eventData.Length / 2];
                Texture2D[] palette = new Texture2D[eventData.Length / 2];

                // dataIndex walks skins while textureIndex steps by two over the paired textures.
                for (int dataIndex = 0, textureIndex = 0; dataIndex < gray.Length; dataIndex++, textureIndex += 2)
                {
                    // Point filtering keeps pixel values exact, as palette lookups need; the gray
                    // texture is named after its skin id.
                    Texture2D g = eventData[textureIndex]; g.name = unitsSkinId[dataIndex]; g.filterMode = FilterMode.Point;
                    gray[dataIndex] = g;
                    Texture2D p = eventData[textureIndex + 1]; p.filterMode = FilterMode.Point;
                    palette[dataIndex] = p;

                    visualData[dataIndex] = new UnitVisualData(g, p, unitsSkinId[dataIndex]);
                }

                // Sorts by pixel area, smallest first, so later steps work in this order rather
                // than load order.
                System.Array.Sort(visualData);

                {
                    Texture2D grayPacked;
                    Rect[] uvs = new Rect[gray.Length];

                    // Maps each gray texture to its index after sorting.
                    Dictionary<Texture2D, int> sourseOrder = new Dictionary<Texture2D, int>();
                    for (int i = 0; i < visualData.Length; i++)
                    {
                        sourseOrder.Add(visualData[i].gray, i);
                    }

                    // Shelf packing: each texture goes right of the last one, and when the row
                    // would pass maxSize it wraps to x 0 at the tallest height reached so far.
                    float currentY = 0;
                    float newY = 0;
                    float currentLineX = 0;
                    Vector2 maxUV = Vector2.zero;

                    int maxSize = SystemInfo.maxTextureSize;

                    for (int i = 0; i < visualData.Length; i++)
                    {
                        Texture2D g = visualData[i].gray;

                        // With maxSize 100 and two 64x64 textures, the second would end at 128, so
                        // it wraps to (0, 64).
                        if (currentLineX + g.width > maxSize)
                        {
                            currentLineX = 0;
                            newY = currentY;
                        }

                        Rect u = new Rect(currentLineX, newY, g.width, g.height);
                        uvs[i] = u;
                        currentLineX = u.max.x;
                        // currentY keeps the tallest bottom edge seen, which becomes the next
                        // row's y; newY changes only when a row wraps.
                        currentY = Mathf.Max(currentY, u.max.y);

                        maxUV = Vector2.Max(u.max, maxUV);
                    }

                    // The atlas is just big enough for the furthest corner of any placed rect.
                    int maxTextureSizeX = (int)maxUV.x;
                    int maxTextureSizeY = (int)maxUV.y;

                    // Alpha8 stores one channel, which is enough for the gray data.
                    grayPacked = new Texture2D(maxTextureSizeX, maxTextureSizeY, TextureFormat.Alpha8, false, false);
                    grayPacked.name = "unitAtlas";
                    grayPacked.filterMode = FilterMode.Point;

                    float maxTextureSizeXF = (float)maxTextureSizeX;
                    float maxTextureSizeYF = (float)maxTextureSizeY;

                    for (int i = 0; i < visualData.Length; i++)
                    {
                        Texture2D g = visualData[i].gray;
                        Rect r = uvs[i];
                        // Pixels are copied at pixel coordinates first; the rect is then turned
                        // into 0 to 1 UVs, so (64, 0, 64, 64) in a 128x64 atlas becomes (0.5, 0,
                        // 0.5, 1).
                        grayPacked.SetPixels32((int)r.x, (int)r.y, g.width, g.height, g.GetPixels32());
                        r.x /= maxTextureSizeXF;
                        r.y /= maxTextureSizeYF;
                        r.width /= maxTextureSizeXF;
                        r.height /= maxTextureSizeYF;
                        uvs[i] = r;
                    }
                    // Picks, for each sorted entry, the UV at the index sourseOrder recorded for
                    // its gray texture.
                    Rect[] newUV = new Rect[uvs.Length];
                    for (int i = 0; i < visualData.Length; i++)
                    {
                        int orderS = sourseOrder[visualData[i].gray];
                        newUV[i] = uvs[orderS];
                    }
                    uvs = newUV;

                    grayPacked.Apply();

                    // 256 wide, with five rows reserved per palette, stacked one above the next;
                    // the format is copied from the first palette texture.
                    Texture2D palettePacked = new Texture2D(256, palette.Length * 5, eventData[1].format, false, false);
                    palettePacked.name = "unitPaletteAtlas";
                    palettePacked.filterMode = FilterMode.Point;
                    Rect[] paletteUV = new Rect[palette.Length];
                    int lineY = 0;
                    for (int i = 0, l = palette.Length; i < l; i++)
                    {
                        Texture2D p = visualData[i].pallete;
                        palettePacked.SetPixels32(0, lineY, p.width, p.height, p.GetPixels32());

                        // Records the palette's vertical range as a fraction: with three palettes
                        // of height 5, the second starts at row 5 of 15, so yMin is about 0.333.
                        paletteUV[i] = new Rect(0, (float)lineY / (float)palettePacked.height, (float)p.width / (float)palettePacked.width, (float)p.height / (float)palettePacked.height);
                        lineY += p.height;
                    }
                    palettePacked.Apply();

                    Dictionary<string, UnitAnim.MaterialData> matData = new Dictionary<string, UnitAnim.MaterialData>();

                    // One palette material holds both atlases; every skin's MaterialData shares it
                    // and differs only in its UV rects.
                    Material m = MaterialPool.BuildMaterial(MaterialPool.Type.Palette);
                    m.mainTexture = grayPacked;
                    m.SetTexture("_Palette", palettePacked);

                    for (int i = 0; i < gray.Length; i++)
                    {
                        // The source textures go once their pixels are in the atlases.
                        Object.DestroyImmediate(gray[i]);
                        Object.DestroyImmediate(palette[i]);

                        Rect paletteUVrect = paletteUV[i];
                        // Only the palette's vertical range is passed, as yMin and yMax.
                        UnitAnim.MaterialData mD = new UnitAnim.MaterialData(uvs[i], 
                            new Vector2(paletteUVrect.yMin, paletteUVrect.yMax), 
                            m);
                        matData.Add(visualData[i].id, mD);
                    }

                    {
                        // Counts how many times each enemy skin appears across all waves; if waves
                        // list [a, a, b] and [a], skin a gets 3 and skin b gets 1. These counts
                        // set the pool sizes.
                        Dictionary<string, UnitSkinData> enemyUnitsInstanceCount = new Dictionary<string, UnitSkinData>();
                        {//calc service number
                            Wave[] waves = BattleSettings.stageSettings.GetAllWaves();

                            for (int i = 0; i < waves.Length; i++)
                            {
                                foreach (string id in waves[i].enemyID)
                                {
                                    if (id != null)
                                    {
                                        // matData has an entry for this skin because InitPool
                                        // asked the loader for textures of the same enemy units.
                                        Unit u = DataBase.Units<ConflictSideEnemy>.GetUnit(id);
                                        string skinId = u.idS;
                                        UnitSkinData unitSkinData;
                                        if (!enemyUnitsInstanceCount.TryGetValue(skinId, out unitSkinData))//get
                                        {
                                            unitSkinData = new UnitSkinData(matData[skinId], 0);
                                            enemyUnitsInstanceCount.Add(skinId, unitSkinData);
                                        }

                                        // The entry is read, incremented and written back so the
                                        // dictionary keeps the new count even when the entry is a
                                        // copy.
                                        unitSkinData = enemyUnitsInstanceCount[skinId];
                                        unitSkinData.bufferSize++;
                                        enemyUnitsInstanceCount[skinId] = unitSkinData;
                                    }
                                }
                            }
                        }

                        Dictionary<string, UnitSkinData> allyUnitsInstanceCount = new Dictionary<string, UnitSkinData>();
                        {//calc service number
                            Unit[] allies = BattleSettings.AllyUnits();

                            for (int i = 0; i < allies.Length; i++)
                            {
                                string skinId = allies[i].idS;
                                // Allies without a skin id have no textures loaded and get no pool
                                // entry.
                                if (skinId != null)
                                {
                                    UnitSkinData unitSkinData;
                                    if (!allyUnitsInstanceCount.TryGetValue(skinId, out unitSkinData))//get
                                    {
                                        unitSkinData = new UnitSkinData(matData[skinId], 0);
                                        allyUnitsInstanceCount.Add(skinId, unitSkinData);
                                    }

                                    unitSkinData = allyUnitsInstanceCount[skinId];
                                    unitSkinData.bufferSize++;
                                    allyUnitsInstanceCount[skinId] = unitSkinData;                                    
                                }
                            }
                        }

                        List<PoolItem> units = new List<PoolItem>();
                        // Pool items are built for both sides from their skin counts, then grouped
                        // with the GUI, object and weapon resources under their flags.
                        units.AddRange(ConflictSideGeneric<ConflictSideAlly, UnitAlly>.BuildUnitSet(BattleSettings.AllyUnits(), allyUnitsInstanceCount));

                        PoolItem[] enemyPoolUnits = ConflictSideGeneric<ConflictSideEnemy, UnitEnemy>.BuildUnitSet(this.enemy, enemyUnitsInstanceCount);
                        units.AddRange(enemyPoolUnits);

                        Dictionary<IniFlags, PoolItem[]> poolItems = new Dictionary<IniFlags,PoolItem[]>();

                        poolItems.Add(IniFlags.Units, units.ToArray());
                        poolItems.Add(IniFlags.GUI, Resources.LoadAll<PoolItem>(ResourcePath.Path( ResourcePath.ResourceFolder.Battle_GUI )));
                        poolItems.Add(IniFlags.BattleObjects, Resources.LoadAll<PoolItem>(ResourcePath.Path(ResourcePath.ResourceFolder.Battle_Object)));
                        poolItems.Add(IniFlags.Weapons, Resources.LoadAll<WeaponPool>(ResourcePath.Path(ResourcePath.ResourceFolder.Battle_Weapon)));

                        // All group bits are set before any instantiation starts, so a group that
                        // reports back at once cannot leave the flags looking finished early.
                        foreach (KeyValuePair<IniFlags, PoolItem[]> i in poolItems)
                        {
                            iniFlags |= i.Key;
                        }
                        // Set here because ObjectInitilizer clears this bit once the stage field
                        // is built.
                        iniFlags |= IniFlags.BattleField;

                        foreach (KeyValuePair<IniFlags, PoolItem[]> i in poolItems)
                        {
                            PoolManager.InstantiateAll(i.Value, this, i.Key);
                        }

                        {//load background fields                        
                            // The loaders start in the constructor and report back to this
                            // instance through RegisterFlag.
                            new ObjectInitilizer(this, BattleSettings);
                        }

                        // Set before SetItems, so a callback that runs straight away clears the
                        // bit instead of being undone by a later set.
                        iniFlags |= IniFlags.BattleItems;
                        ItemPanel.SetItems(BattleSettings.battleItems);

                        BattleItem.SetItems(BattleSettings.battleItems, () => { RegisterFlag( IniFlags.BattleItems); } );

                        // Clears the initial placeholder bit; from now on only the queued steps
                        // keep Start waiting.
                        RegisterFlag( IniFlags.NONE);
                    }
                }
            }

            /// <summary>
            /// Loads the stage objects and textures from the stage bundle, waits for both, then
            /// builds the stage, background, houses and battle field, and clears the BattleField
            /// flag on its owner.
            /// </summary>
            private class ObjectInitilizer : BriteVel.ISubscriber<UnityEngine.Object[], ObjectInitilizer.IniFlagObjects>, BriteVel.ISubscriber<Texture2D[], ObjectInitilizer.IniFlagObjects>
            {
                /// <summary>
                /// The object load list uses the names from background onward through ToString, so
                /// they must match the asset names in the bundle.
                /// </summary>
                private enum BundlePrefab
                {
                    stage,
                    stageMeta,
                    background,
                    house,
                    housed,
                    housenight,
                    housenightd,
                }

                /// <summary>
                /// Pending loader bits, cleared as each loader returns; zero means both have
                /// finished.
                /// </summary>
                [System.Flags]
                public enum IniFlagObjects
                {
                    None = 0,
                    StageObjects = 2,
                    StageTextures = 4,
                }

                IniFlagObjects iniFlagObject;
                readonly ServerRequest initilizer;
                UnityEngine.Object[] stageObjects;
                Texture2D[] stageTextures;
                BattleSettings battleSettings;

                public ObjectInitilizer(ServerRequest initilizer, BattleSettings battleSettings)
                {
                    this.initilizer = initilizer;
                    this.battleSettings = battleSettings;

                    Dictionary<IniFlagObjects, ILoader> objLoaders = new Dictionary<IniFlagObjects, ILoader>();
                    StageSettings stageSettings = battleSettings.stageSettings;
                    string bundleId = initilizer.bundleId;
                    // For example, a bundleId of 3 gives stage_ followed by 3.
                    string bundle = ResourcePath.BundleName.stage_ + bundleId;

                    string header = stageSettings.skinID;
                    string pathPref = header + ".prefab";
                    string pathMeta = header + ".json";
                    // Background asset names carry the atlas type number, so type 1 asks for
                    // atlas1 and background1.
                    string pathBg = "atlas" + battleSettings.stageSettings.atlasType;
                    string pathBgMeta = "background" + battleSettings.stageSettings.atlasType;
                    // Order matters: the build step reads entries by index, with 0 the stage
                    // prefab, 1 the metadata json, 3 and 4 the day houses, and 5 and 6 the night
                    // houses.
                    string[] objectPath = new string[] { 
                pathPref, 
                pathMeta, 
                BundlePrefab.background.ToString(), 
                BundlePrefab.house.ToString(),
                BundlePrefab.housed.ToString(),
                BundlePrefab.housenight.ToString(),
                BundlePrefab.housenightd.ToString(),
            };

                    // Objects and textures come from separate bundle folders but both report with
                    // a flag naming their own part.
                    LoaderAssetBundleAndResourceInside<UnityEngine.Object> loadObjects = LoaderAssetBundleAndResourceInside<UnityEngine.Object>.Build(ResourcePath.GetBundle(ResourcePath.AmazonFolders.MapObject, bundle, ResourcePath.Tag.msh), objectPath, this, IniFlagObjects.StageObjects);
                    LoaderAssetBundleAndResourceInside<Texture2D> loadTextures = LoaderAssetBundleAndResourceInside<Texture2D>.Build(ResourcePath.GetBundle(ResourcePath.AmazonFolders.MapTextures, bundle, ResourcePath.Tag.tx), new string[] { pathBg, pathBgMeta }, this, IniFlagObjects.StageTextures);

                    objLoaders.Add(ObjectInitilizer.IniFlagObjects.StageObjects, loadObjects);
                    objLoaders.Add(ObjectInitilizer.IniFlagObjects.StageTextures, loadTextures);

                    // Both bits are set before either load starts, so a loader that completes at
                    // once cannot trigger the build alone.
                    foreach (KeyValuePair<IniFlagObjects, ILoader> i in objLoaders)
                    {
                        iniFlagObject |= i.Key;
                    }

                    foreach (KeyValuePair<IniFlagObjects, ILoader> i in objLoaders)
                    {
                        i.Value.Load();
                    }
                }

                void ISubscriber<UnityEngine.Object[], ObjectInitilizer.IniFlagObjects>.Event(UnityEngine.Object[] eventData, ObjectInitilizer.IniFlagObjects eventId)
                {
                    stageObjects = eventData;
                    InitFlagObjectRegister(eventId);
                }

                void ISubscriber<Texture2D[], ObjectInitilizer.IniFlagObjects>.Event(Texture2D[] eventData, ObjectInitilizer.IniFlagObjects eventId)
                {
                    stageTextures = eventData;
                    InitFlagObjectRegister(eventId);
                }

                private void InitFlagObjectRegister(ObjectInitilizer.IniFlagObjects initFlag)
                {
                    // Clears the bit of the loader that reported; the build runs only in the call
                    // that leaves no bits set.
                    iniFlagObject = iniFlagObject & ~initFlag;

                    if (iniFlagObject == 0)
                    {
                        // Instantiates the stage prefab; its child objects have their shaders
                        // swapped below.
                        GameObject a = BuildInstance(stageObjects[0]);
                        int stType = battleSettings.stageSettings.atlasType;

                        GameObject housePref1 = (GameObject)stageObjects[3];        
                        GameObject housePref2 = (GameObject)stageObjects[4];

                        switch(stType)
                        {
                            // Night stages use the night house prefabs when the bundle contains
                            // them, and keep the day houses otherwise.
                            case (int)StageSettings.AtlasType.Night:
                                if ((UnityEngine.Object)stageObjects[5] != null)
                                {
                                    housePref1 = (GameObject)stageObjects[5];
                                    housePref2 = (GameObject)stageObjects[6];
                                }

                                break;
                        }



                        housePref1 = BuildInstance(housePref1);
                        housePref2 = BuildInstance(housePref2);

                        // The metadata TextAsset is parsed into the Field, whose BoundsMax also
                        // sizes the background.
                        string stringMeta = ((TextAsset)stageObjects[1]).text;

                        FieldMetadata fieldMeta = new FieldMetadata();
                        fieldMeta.boundaries = Vector2.zero;

                        Field field = Field.Build(stringMeta);

                        Transform lightStage = a.transform.FindChild("light");
                        Transform shadowStage = a.transform.FindChild("shadow");

                        // The light and shadow children are optional; when present their sprite
                        // materials get additive and multiply shaders.
                        if(lightStage != null)
                        lightStage.GetComponentInChildren<SpriteRenderer>().sharedMaterial.shader = MaterialPool.GetShader(MaterialPool.Type.Add);
                        if (shadowStage != null)
                        shadowStage.GetComponentInChildren<SpriteRenderer>().sharedMaterial.shader = MaterialPool.GetShader(MaterialPool.Type.Multiply);

                        // The stage mesh gets the first loaded texture; the second one is used for
                        // the background.
                        Material m = a.GetComponentInChildren<MeshRenderer>().sharedMaterial;
                        m.shader = MaterialPool.GetShader(MaterialPool.Type.Texture);
                        m.mainTexture = stageTextures[0];

                        //background
                        Battle.Background.Build(stageTextures[1], field.BoundsMax);

                        // The field is loaded before the flag clears, so Start cannot begin the
                        // battle before the field exists.
                        BattleField.Load(battleSettings.house, BattleHouse.Build(housePref1, housePref2), field);
                        initilizer.RegisterFlag(InitBattle.IniFlags.BattleField);

                        {//fix shader
                            // Includes inactive children and swaps any sprite using the mobile
                            // alpha blended particle shader, matched by name, for the pool's
                            // replacement.
                            SpriteRenderer[] sprendF = a.GetComponentsInChildren<SpriteRenderer>(true);
                            for (int i = 0; i < sprendF.Length; i++)
                            {
                                Material mat = sprendF[i].sharedMaterial;
                                if (mat.shader.name == "Mobile/Particles/Alpha Blended")
                                {
                                    mat.shader = MaterialPool.GetShader(MaterialPool.Type.MobileParticleAlpha);
                                }
                            }
                        }
                    }
                }

                /// <summary>
                /// Casts the loaded object to GameObject and returns a new instance, leaving the
                /// loaded prefab unchanged.
                /// </summary>
                private GameObject BuildInstance(UnityEngine.Object obj)
                {
                    GameObject g = (GameObject)obj;
                    GameObject i = GameObject.Instantiate(g) as GameObject;

                    return i;
                }               

            }

            /// <summary>
            /// Collects the distinct enemy ids in every wave of every group, skipping null wave
            /// arrays and null ids, resolves them to units, then asks the texture loader for ally
            /// and enemy skins; the loader reports back to the texture handler above.
            /// </summary>
            private void InitPool()
            {
                StageSettings.WaveGroup[] waves = InitBattle.BattleSettings.stageSettings.waveGroups;
                HashSetCached<string> enemyUnitId = new HashSetCached<string>();
                for (int i = 0, wL = waves.Length; i < wL; i++)
                {
                    EldeVio.Battle.Wave[] w = waves[i].waves;
                    if (w != null)
                    {
                        for (int q = 0; q < w.Length; q++)
                        {
                            EldeVio.Battle.Wave g = w[q];
                            for (int u = 0; u < g.enemyID.Length; u++)
                            {
                                string eId = g.enemyID[u];
                                // Each enemy id appears once, however many waves use it.
                                if (eId != null &&  !enemyUnitId.Contains(eId))//small list
                                {
                                    enemyUnitId.Add(eId);
                                }
                            }
                        }
                    }
                }
                string[] units = enemyUnitId.StampArray();
                this.enemy = new Unit[units.Length];
                for (int i = 0; i < this.enemy.Length; i++)
                {
                    this.enemy[i] = DataBase.Units<ConflictSideEnemy>.GetUnit(units[i]);
                }

                // Allies first, then enemies; units without a skin id are left out of the request.
                List<EldeVio.Battle.Unit> allUnits = new List<Unit>();
                allUnits.AddRange(InitBattle.BattleSettings.AllyUnits());
                allUnits.AddRange(this.enemy);//load textures for both sides
                List<string> unitsSkinId = new List<string>(allUnits.Count);
                {
                    for(int i = 0; i < allUnits.Count; i++)
                    {
                        string glyphId = allUnits[i].idS;
                        if(glyphId != null)
                        {
                            unitsSkinId.Add(glyphId);
                        }
                    }
                }

                //load textures

                UnitTextureLoader.LoadUnitTexture(unitsSkinId.ToArray(), this, false);//cost depend on units number in the scene        
            }

            /// <summary>
            /// Clears one step, tells subscribers which step finished, then checks whether the
            /// battle can start.
            /// </summary>
            private void RegisterFlag(IniFlags flag)
            {
                iniFlags = iniFlags & ~flag;
                pablisher.Send(flag);
				Start();
            }

            public void Start()
            {
                // Both checks are needed: every step bit cleared and no registered holders;
                // otherwise this returns and a later RegisterFlag or UnRegisterInitHolder calls it
                // again.
                if (iniFlags == 0 && startBattleHolders.Count == 0)
                {
                    // Subscribers get All and are then removed, and the static instance is
                    // cleared.
                    pablisher.Send(InitBattle.IniFlags.All);
					pablisher.Clear();
                    instance = null;

                    BattleSettings bS = InitBattle.BattleSettings;

                    {//default stage bg music
                        StageSettings st = bS.stageSettings;
                        // Night stages play the night battle theme; every other atlas type plays
                        // the main theme.
                        switch(st.atlasType)
                        {
                            default:
                                Music.Play(Music.File.bMain);
                                break;

                            case (int)StageSettings.AtlasType.Night:
                                Music.Play(Music.File.bMainNight);
                                break;
                        }
                    }

                    Sound.WarmupBattle();

                    StartBattle();

                    {
                        SceneManager.HideLoadingScreen();
                    }
                }
            }

            /// <summary>
            /// The base removes the battle items from the user's stock; subclasses call it first,
            /// then create their battle master.
            /// </summary>
            protected virtual void StartBattle()
            {
                UserDataItem.RemoveItems(InitBattle.BattleSettings.battleItems);
            }
        }

        /// <summary>
        /// Pairs a skin's gray and palette textures with its id; sorting orders by gray pixel area.
        /// </summary>
        private struct UnitVisualData : System.IComparable<UnitVisualData>
        {
            public Texture2D gray;
            public Texture2D pallete;
            public string id;
            int sqrSize;
           
            public UnitVisualData(Texture2D gray, Texture2D pallete, string id)
            {
                this.gray = gray;
                this.pallete = pallete;
                this.id = id;
                // The area is cached for comparison, so a 32x64 texture sorts before a 64x64 one.
                this.sqrSize = gray.width * gray.height;
            }

            int System.IComparable<UnitVisualData>.CompareTo(UnitVisualData other)
            {
                if(sqrSize > other.sqrSize)
                {
                    return 1;
                }
                else if(sqrSize < other.sqrSize)
                {
                    return -1;
                }

                return 0;
            }
        }

        /// <summary>
        /// Stores the settings and derives the enemy totals over every wave of every group. With
        /// one group holding waves of 3 and 5 ids and a second holding one wave of 4, EnemyNumber
        /// is 12 over 3 waves, an average of 4.
        /// </summary>
        private static void SetBattleSettings(BattleSettings battleSettings)
        {
            InitBattle.BattleSettings = battleSettings;
			int enemiesM = 0;
			int wavesM = 0;
			StageSettings.WaveGroup[] waveG = BattleSettings.stageSettings.waveGroups;
			for (int i = 0, l = waveG.Length; i < l; i++)
			{
				EldeVio.Battle.Wave[] waves = waveG[i].waves;
				// Counts come from enemyID.Length, so null slots, which InitPool skips, are
				// included in these totals.
				wavesM += waves.Length;
				for (int j = 0, w = waves.Length; j < w; j++)
				{
					enemiesM += waves[j].enemyID.Length;
				}
			}
			EnemyNumber = enemiesM;
			EnemyNumberAvrgPerWave = (float)enemiesM / (float)wavesM;
        }

        /// <summary>
        /// Quest flavour: handles the quest response and starts a regular quest battle.
        /// </summary>
        private class ServerRequestQuest : ServerRequest, IRequestSubscriber<QuestBattle.Response>
        {
            void IRequestSubscriber<EldeVio.Request.QuestBattle.Response>.Callback(QuestBattle.Response data)
            {
                // A negative stamina value stops the flow here: no settings are stored and no
                // scene loads.
                if (data.stamina.stamina < 0)
                {
                    return;
                }

                InitBattle.SetBattleSettings(data.battleSettings);
                // The stage bundle is looked up from the country for this stage id.
                this.bundleId = DataBase.World.GetCountry(InitBattle.BattleSettings.stageSettings.stageID).bundleName;

                UserDataResources.SetStamina(data.stamina);
                // Passes this instance to the scene load, which leads to its bool event and the
                // pool setup.
                SceneManager.LoadScene(SceneManager.Scene.BattleQuest, this);
            }

            protected override void StartBattle()
            {
                base.StartBattle();
                new BattleMasterQuest(InitBattle.BattleSettings, globalFriendId, BattleMasterQuest.Type.Regular).Start();
            }
        }

        /// <summary>
        /// Daily flavour: takes the same response type as quests, looks up the bundle from the
        /// daily quest entry and starts a daily battle.
        /// </summary>
        private class ServerRequestDaily : ServerRequest, IRequestSubscriber<QuestBattle.Response>
        {
            void IRequestSubscriber<EldeVio.Request.QuestBattle.Response>.Callback(QuestBattle.Response data)
            {
				if (data.stamina.stamina < 0)
				{
					return;
				}
				// Unlike the quest callback, stamina is stored before the battle settings.
				UserDataResources.SetStamina(data.stamina);

                InitBattle.SetBattleSettings(data.battleSettings);
                this.bundleId = DataBase.DailyQuest.GetDailyQuestById(InitBattle.BattleSettings.stageSettings.stageID).bundleId;

                Debug.Log(bundleId );

                SceneManager.LoadScene(SceneManager.Scene.BattleQuest, this);
            }

            protected override void StartBattle()
            {
                base.StartBattle();
                new BattleMasterQuest(InitBattle.BattleSettings, globalFriendId, BattleMasterQuest.Type.Daily).Start();
            }
        }

        /// <summary>
        /// Endless flavour: checks the returned resource type, updates cooldown and resources, then
        /// loads the endless battle scene.
        /// </summary>
        private class ServerRequestEndless : ServerRequest, IRequestSubscriber<EndlessBattleStage.Response>
        {
            void IRequestSubscriber<EldeVio.Request.EndlessBattleStage.Response>.Callback(EndlessBattleStage.Response data)
            {
				// None means the stage cannot start, so the flow ends before any settings are
				// stored.
				if (data.resType == EndlessBattleStage.ResourceType.None)
				{
					return;
				}

				InitBattle.SetBattleSettings(data.battleSettings);
				this.bundleId = DataBase.EndlessBattle.GetEndlessBattleById(InitBattle.BattleSettings.stageSettings.stageID).bundleName;

                UserDataEndlessProgress.UpdateCooldown(InitBattle.BattleSettings.stageSettings.stageID, data.coolDown);

                // Updates the resource the run was paid with, diamonds or endless tickets, to the
                // value the server returned.
                switch (data.resType)
                {
                    case EndlessBattleStage.ResourceType.Diamond:
                        UserDataResources.UpdateResource(EldeVio.House.UserResourceType.Diamond, data.resNum);
                        break;

                    case EndlessBattleStage.ResourceType.Ticket:
                        UserDataItem.SetItem(EldeVio.House.Item.UniqKey.EndlessTickets, data.resNum);
                        break;
                }

                SceneManager.LoadScene(SceneManager.Scene.BattleEndless, this);
            }

            /// <summary>
            /// Runs after the base has removed the battle items from the user's stock.
            /// </summary>
            protected override void StartBattle()
            {
                base.StartBattle();
                new BattleMasterEndless(InitBattle.BattleSettings, globalFriendId).Start();
            }
        }
    }
}
