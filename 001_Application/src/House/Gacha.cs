/*
 * A gacha option with its type and resCost.
 */
namespace EldeVio.House
{
    public struct Gacha
    {
        public enum Type { Friend, Diamond, GahcaTicket, GACHA_PICKUP2 }
        public Type type;
        public int resCost;

        /// <summary>
        /// Friend gacha costs Gold; Diamond and every other type, GahcaTicket and GACHA_PICKUP2
        /// included, fall to the default case and report Diamond.
        /// </summary>
        public UserResourceType resType
        {
            get
            {
                switch (type)
                {
                    case Type.Friend:
                        return UserResourceType.Gold;
                    case Type.Diamond: default:
                        return UserResourceType.Diamond;
                }
            }
        }

        public Gacha(Type type, int resourceCost)
        {
            this.type = type;
            resCost = resourceCost;
        }
    }
}
