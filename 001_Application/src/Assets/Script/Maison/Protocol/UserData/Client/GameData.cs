/*
 * Holds the client's game tables: maps with their countries and quests, enemies, gacha options,
 * tenant levels, weapons, furniture, tutorials, magic, item masters and tips, plus a few global
 * limits. Request.GameData.GameDataZip turns a whole instance into LitJson text and zips it, so
 * the public field names here are the JSON keys both sides must share.
 */
using EldeVio.Battle;
using EldeVio.House;

using EldeVio.Client;

namespace EldeVio.Client
{
    public struct GameData
    {
        public struct SummonPoint
        {
            /// <summary>
            /// Maximum number of upgrades - shoud be 0 to xx
            /// </summary>
            public int maxUpgradeSteps;
            /// <summary>
            /// Upgrade cost (0-1)
            /// </summary>
            public float upgradeCostProcenatge;
            /// <summary>
            /// Multiplier for SP (multiplicate summons points)
            /// </summary>
            public float maxPointsMultiplier;
            /// <summary>
            /// Multiplicator for SP (multiplicate refill time period)
            /// </summary>
            public float refillTimeMultiplier;

            /// <summary>
            /// Arguments are stored as given; nothing checks the 0 to 1 range or the step bounds
            /// stated on the fields.
            /// </summary>
            public SummonPoint(int maxUpgradeSteps, float upgradeCostProcenatge, float maxPointsMultiplier, float refillTimeMultiplier)
            {
                this.maxUpgradeSteps = maxUpgradeSteps;
                this.upgradeCostProcenatge = upgradeCostProcenatge;
                this.maxPointsMultiplier = maxPointsMultiplier;
                this.refillTimeMultiplier = refillTimeMultiplier;
            }

        }
        /// <summary>
        /// Stamina recover time interval - minutes
        /// </summary>
        public int stmnaRecvryInter;
        public int overallTenantMax;
        public SummonPoint summonPointsSet;

        public Gacha[] gacha;
        public EldeVio.House.Map[] map;
        /// <summary>
        /// A single DataUnits value, unlike the array-typed tables around it.
        /// </summary>
        public DataUnits enemies;
        public TenantLevel[] tenantLevel;
        public Weapon[] weapons;
        public Furniture[] furniture;
        public Tutorial[] tutorals;
        public EldeVio.House.Magic[] magic;
        public ItemMaster[] item;
        public Tips[] tips;

        /// <summary>
        /// Parameter names differ from fields: staminaRecoveryInterval fills stmnaRecvryInter and
        /// itemMaster fills item, and the arguments come in a different order from the field list.
        /// </summary>
        public GameData(House.Map[] map, DataUnits enemies, int staminaRecoveryInterval, int overallTenantMax, SummonPoint summonPointsSet, Gacha[] gacha, Weapon[] weapons, TenantLevel[] tenantLevel, Furniture[] furniture, Tutorial[] tutorals, EldeVio.House.Magic[] magic, ItemMaster[] itemMaster, Tips[] tips)
        {
            this.map = map;
            this.enemies = enemies;
            this.gacha = gacha;
            this.overallTenantMax = overallTenantMax;
            this.stmnaRecvryInter = staminaRecoveryInterval;
            this.summonPointsSet = summonPointsSet;
            this.weapons = weapons;
            this.tenantLevel = tenantLevel;
            this.furniture = furniture;
            this.tutorals = tutorals;
            this.magic = magic;
            this.item = itemMaster;
            this.tips = tips;
        }
    }
}
