/*
 * Holds a float Cooldown and an integer coin award, both as public mutable fields.
 */
namespace EldeVio.House
{
    public struct AdClick
    {
        public float Cooldown;
        public int AwardCoins;

        public AdClick(float coolDown, int coins)
        {
            Cooldown = coolDown;
            AwardCoins = coins;
        }
    }
}
