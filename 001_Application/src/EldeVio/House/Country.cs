/*
 * Describes a country on a map: id, title, bundleName, map coordinates and its quests, with stars
 * as the unlock requirement.
 */
namespace EldeVio.House
{
    public struct Country
    {
        public int id;
        public int stars;
        public string title;
        public string bundleName;
        public float coordX;
        public float coordY;
        public Quest[] quests;

        /// <summary>
        /// starsToUnlock is the last parameter but fills the stars field.
        /// </summary>
        public Country(int id, string title, string bundleName, float coordX, float coordY, Quest[] quests, int starsToUnlock)
            : this()
        {
            this.id = id;
            this.stars = starsToUnlock;
            this.title = title;
            this.bundleName = bundleName;
            this.coordX = coordX;
            this.coordY = coordY;
            this.quests = quests;
        }
    }
}
