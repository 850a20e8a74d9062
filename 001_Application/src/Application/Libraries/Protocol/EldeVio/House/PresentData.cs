/*
 * Describes one present: an int id, a PresentType in t, a typeId string, a quantity in q, and the
 * subject and description texts.
 */
namespace EldeVio.House
{
    public struct PresentData
    {
        /// <summary>
        /// The values are explicit and skip 3, so an integer 3 cast to PresentType has no name.
        /// None is 0 and is the default value.
        /// </summary>
        public enum PresentType
        {
            None = 0,
            Item = 1,
            Furniture = 2,
            Coins = 4,
            Diamonds = 5,
            FriendPts = 6,
            Tenant = 7,
            EndlessTicket = 8,
            BattleItemSet = 9,
            SpecialGachTicket = 10,
            ThunderBolt = 11,
            MegaHorn = 12,
            HourGlass = 13,
            Candy = 14,
            STAMINA = 15,
        }

        /// <summary>
        /// The arguments come in as subject and then description, but they are stored in sub and
        /// desc.
        /// </summary>
        public PresentData(int id, PresentType presentType, string typeId, int quantity, string subject, string description)
        {
            this.id = id;
            t = presentType;
            this.typeId = typeId;
            q = quantity;
            desc = description;
            sub = subject;
        }

        public int     id;
        public PresentType      t;
        public string  typeId;
        public int     q;
        public string  sub; //Title page
        public string  desc; //Description page
    }
}
