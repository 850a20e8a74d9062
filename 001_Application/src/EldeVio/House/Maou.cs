/*
 * Keeps the maou's level record, stamina cap and Battle.House, with a parameterless constructor
 * and a Clone that builds a new instance from the same three values.
 */
using EldeVio.Battle;

namespace EldeVio.House
{
    public class Maou
    {
        public struct Level
        {
            public int lvl;
            public int prev;
            public int next;

            public Level(int lvl, int prev, int next)
            {
                this.lvl = lvl;
                this.prev = prev;
                this.next = next;
            }
        }

        public Level lvl;
        public int staminaMax;
        public EldeVio.Battle.House house;

        public Maou() { }

        public Maou(Level lvl, EldeVio.Battle.House house, int staminaMax)
        {
            this.lvl = lvl;
            this.house = house;
            this.staminaMax = staminaMax;
        }

        /// <summary>
        /// lvl is a struct and so is copied; house is passed on as it stands.
        /// </summary>
        public Maou Clone()
        {
            var clone = new Maou(lvl, house, staminaMax);
            return clone;
        }
    }
}
