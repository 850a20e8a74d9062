/*
 * Bundles one ally Unit with a float tR, set from the constructor's recoveryTime, an integer cost
 * and a rarity string in rare.
 */
namespace EldeVio.Battle
{
    public struct Ally
    {
        public EldeVio.Battle.Unit unit;
        public float tR;
        public int cost;
        public string rare;

        public Ally(float recoveryTime, int cost, Unit unitProperty, string rarety)
        {
            tR          = recoveryTime;
            this.cost   = cost;
            unit        = unitProperty;
            rare = rarety;
        }
    }
}
