/*
 * Describes one battle unit: three id strings, a Type, a Rank, a Performance, an Attack, a Defense
 * and an Element. The shorter constructor forwards to the full one with Rank.Normal. Only p, a and
 * d have public setters, so stats can change after creation while the rest stay fixed.
 * GetBattleProperty packs the current a, d, e and p into a BattleProperty.
 */
using EldeVio.Battle.Property;

namespace EldeVio.Battle
{
    public struct Unit
    {
        /// <summary>
        /// None is -1, outside the zero-based values, so a zeroed Type reads as Meele rather than
        /// None.
        /// </summary>
        public enum Type
        {
            None        = -1,
            Meele       = 0,
            LongRange   = 1,
            Defender    = 2,
        }

        /// <summary>
        /// Ordered from 0 to 2, so a default Rank is Normal and a larger value means a higher rank.
        /// </summary>
        public enum Rank
        {
            Normal = 0,
            Boss   = 1,
            BigBoss     = 2
        }

        /// <summary>
        /// Holds three floats set from timeAttack, speedWalk and rangeAttack. Each operator works
        /// field by field, so (1, 2, 3) + (1, 1, 1) gives (2, 3, 4).
        /// </summary>
        public struct Performance
        {
            public float tA;
            public float sW;
            public float rA;

            public Performance(float timeAttack, float speedWalk, float rangeAttack)
            {
                tA = timeAttack;
                sW = speedWalk;
                rA = rangeAttack;
            }

            public static Performance operator +(Performance a, Performance b)
            {
                return new Performance(a.tA + b.tA, a.sW + b.sW, a.rA + b.rA);
            }

            public static Performance operator *(Performance a, Performance b)
            {
                return new Performance(a.tA * b.tA, a.sW * b.sW, a.rA * b.rA);
            }

            public static Performance operator /(Performance a, Performance b)
            {
                return new Performance(a.tA / b.tA, a.sW / b.sW, a.rA / b.rA);
            }

            public static Performance operator -(Performance a, Performance b)
            {
                return new Performance(a.tA - b.tA, a.sW - b.sW, a.rA - b.rA);
            }
        }

        /// <summary>
        /// Passes every argument through unchanged and adds Rank.Normal.
        /// </summary>
        public Unit(string unitUniqID, string unitSkinID, string unitWeaponID, Type type, Performance performance, Attack attack, Defense defense,
                    Property.Element element): this(unitUniqID, unitSkinID, unitWeaponID, type, performance, attack, defense, element, Rank.Normal)
        {
        }

        /// <summary>
        /// The call to this() zeroes the struct first, so every auto-property is definitely
        /// assigned before the body sets it.
        /// </summary>
        public Unit(string unitUniqID, string unitSkinID, string unitWeaponID, Type type, Performance performance, Attack attack, Defense defense, Property.Element element, Rank rank) : this()
        {
            t   = type;
            p   = performance;
            a   = attack;
            d   = defense;
            e   = element;
            id  = unitUniqID;
            idS = unitSkinID;
            idW = unitWeaponID;
            this.rank = rank;
        }

        public string id { get; private set; }
        public string idS { get; private set; }
        public string idW { get; private set; }
        public Rank rank { get; private set; }
        /// <summary>
        /// A setter changes only the Unit value it is called on, so copies such as those returned
        /// by BattleSettings.AllyUnits stay separate.
        /// </summary>
        public Performance p { get; set; }
        public Attack a { get; set; }
        public Defense d { get; set; }
        public Property.Element e { get; private set; }
        public Type t { get; private set; }

        /// <summary>
        /// Reads the current values, so it reflects any earlier change made to p, a or d.
        /// </summary>
        public BattleProperty GetBattleProperty()
        {
            return new BattleProperty(a, d, e, p);
        }
    }
}
