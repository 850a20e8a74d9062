/*
 * Holds the bonus values attached to a furniture piece: tR from recoveryTime, plus defense, attack
 * and performance, all of which add and subtract field by field.
 */
using EldeVio.Battle;
using Property = EldeVio.Battle.Property;
namespace EldeVio.House
{
    public struct FurnitureBonus
    {

        public float tR;
        public Property.Defense d;
        public Property.Attack a;
        public Unit.Performance p;

        public FurnitureBonus(float recoveryTime, Property.Defense defense, Property.Attack attack, Unit.Performance performace)
        {
            tR = recoveryTime;
            d = defense;
            a = attack;
            p = performace;
        }

        /// <summary>
        /// Each component uses its own + operator, so summing bonuses with tR 0.5 and 0.25 gives tR
        /// 0.75 alongside the combined d, a and p.
        /// </summary>
        public static FurnitureBonus operator +(FurnitureBonus a, FurnitureBonus b)
        {
            return new FurnitureBonus(a.tR + b.tR, a.d + b.d, a.a + b.a, a.p + b.p);
        }

        public static FurnitureBonus operator -(FurnitureBonus a, FurnitureBonus b)
        {
            return new FurnitureBonus(a.tR - b.tR, a.d - b.d, a.a - b.a, a.p - b.p);
        }
    }
}
