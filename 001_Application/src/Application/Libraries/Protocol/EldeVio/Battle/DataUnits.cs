/*
 * Wraps an array of enemy Units, set only through the constructor.
 */
namespace EldeVio.Battle
{
    public struct DataUnits
    {
        public Unit[] enemy { get; private set; }

        public DataUnits(Unit[] dataEnemy) : this()
        {
            enemy = dataEnemy;
        }
    }
}
