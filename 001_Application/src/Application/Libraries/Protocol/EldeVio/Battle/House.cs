/*
 * Holds a Defense with an integer sp and a float spTime, taken from summonPoints and
 * summonPointsRecoveryTime. The properties are read-only outside the constructor.
 */
using EldeVio.Battle.Property;

namespace EldeVio.Battle
{
    public struct House
    {
        public House(Defense defence, int summonPoints, float summonPointsRecoveryTime) : this()
        {
            this.defence = defence;
            sp = summonPoints;
            spTime = summonPointsRecoveryTime;
        }

        public Defense defence { get; private set; }
        public float spTime { get; private set; }
        public int sp { get; private set; }
    }
}
