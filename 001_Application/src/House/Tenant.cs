using EldeVio.Battle;

namespace EldeVio.House
{
    public struct Tenant
    {
        public string id;
        public string name;
        public int exp;
        public int lvl;
        public int saleCost;
        public Ally ally;
        public string ability;
        /// <summary>
        /// it is only for showing max level and cannot be used for setting the value. For changing max level, use client game data (ClientGameData.cs).
        /// </summary>
        public int maxLevel;

        public Tenant(string id, string name, Ally allyBattleProperty, int level, int currentExp, int saleCost, string ability, int maxLevel)
            : this()
        {
            this.id = id;
            this.name = name;
            this.exp = currentExp;
            this.lvl = level;
            this.ally = allyBattleProperty;
            this.saleCost = saleCost;
            this.ability = ability;
            this.maxLevel = maxLevel;
        }
    }
}
