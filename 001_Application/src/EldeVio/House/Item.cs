namespace EldeVio.House
{
    public struct Item
    {
        public enum UniqKey : int
        {
            None = 0,

            //system items
            StaminaRefill = 1,
            TenantLevelUp = 2,
            EndlessTickets = 3,
            Gold = 4,

            /// <summary>
            /// Winning with a random bonus
            /// </summary>
            Thunderbolt = 100,
            /// <summary>
            /// Not used for now
            /// </summary>
            Megaphone = 101,
            /// <summary>
            /// Not used for now
            /// </summary>
            HourGlass = 102,
            /// <summary>
            /// Add bonus experience after battle
            /// </summary>
            Candy = 103,
            /// <summary>
            /// Gacha tickets used for summoning units
            /// </summary>
            GachaTicket = 104,

            Racktile = 105,
            WeaponMasterLic = 106,
            CoopWeaponLic = 107,
            CoupleUnLockLic = 108,
            FriendsUnLockLic = 109,
            Tamago = 110,
            AVATAR_DIRECTOR = 111,
        }

        public enum Value
        {
            Normal,
            Good
        }

        /// <summary>
        /// Unique Identifier Key
        /// </summary>
        public UniqKey k;
        /// <summary>
        /// Count amount per item
        /// </summary>
        public int q;

        public Item(UniqKey key, int quantity)
        {
            this.k = key;
            this.q = quantity;
        }
    }
}
