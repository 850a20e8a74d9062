/*
 * Groups everything one battle needs: the allies, the stage, a House, a Magic, the drop items and
 * the battle items. All of these are set once through the constructor, because the property
 * setters are private. AllyUnits then pulls the Unit out of each Ally into an array that is built
 * on the first call.
 */
namespace EldeVio.Battle
{
    public struct BattleSettings
    {
        public BattleSettings(Ally[] ally, StageSettings stageSettings, House
                              house, Magic magic, ItemDrop[] dropItemArray, BattleItem[] battleItems) : this()
        {
            this.stageSettings  = stageSettings;
            this.ally           = ally;
            this.house          = house;
            this.magic          = magic;
            dropItems      = dropItemArray;
            this.battleItems = battleItems;
        }

        public House house { get; private set; }
        public Magic magic { get; private set; }
        public Ally[] ally { get; private set; }
        public BattleItem[] battleItems { get; private set; }
        public StageSettings stageSettings { get; private set; }
        public ItemDrop[] dropItems { get; private set; }

        private Unit[] allyUnitSettings;

        /// <summary>
        /// The result is cached in allyUnitSettings. Because this is a struct, the cache lives only
        /// in the copy it was called on. A null ally throws, and an empty ally array gives an empty
        /// result.
        /// </summary>
        public Unit[] AllyUnits()
        {
            if (allyUnitSettings == null)
            {
                allyUnitSettings = new Unit[ally.Length];
                for (int i = 0; i < allyUnitSettings.Length; i++)
                    allyUnitSettings[i] = ally[i].unit;
            }

            return allyUnitSettings;
        }
    }
}
