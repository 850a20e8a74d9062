/*
 * Holds a Battle.Magic array, the selected id, the magic points and a magicPower value set from
 * the power argument.
 */
namespace EldeVio.House
{
    public struct UserMagic
    {
        public UserMagic(Battle.Magic[] magicArray, string selectedId, int magicPts, int power)
        {
            this.magicArray = magicArray;
            this.selectedId = selectedId;
            this.magicPts   = magicPts;
            magicPower      = power;
        }

        public Battle.Magic[] magicArray;
        public string selectedId;
        public int magicPts;
        public int magicPower;
    }
}
