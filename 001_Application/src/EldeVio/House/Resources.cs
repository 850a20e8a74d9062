/*
 * Holds the player's totals for gold, friend and diamonds, plus a Stamina value pairing the
 * stamina count with a milliElapsed counter.
 */
namespace EldeVio.House
{
    public struct Resources
    {
        public int gold;
        public int friend;
        public int diamonds;
        /// <summary>
        /// House recovery time property could effect on this number
        /// </summary>
        public Stamina stamina;

        /// <summary>
        /// Takes stamina as a ready-built Stamina struct rather than its two numbers.
        /// </summary>
        public Resources(int gold, int friend, int diamonds, Stamina stamina)
        {
            this.gold = gold;
            this.friend = friend;
            this.diamonds = diamonds;
            this.stamina = stamina;
        }

        public struct Stamina
        {
            public int stamina;
            public int milliElapsed;
            public Stamina(int stamina, int milliElapsed)
            {
                this.stamina = stamina;
                this.milliElapsed = milliElapsed;
            }
        }
    }
}
