/*
 * A map with its id and the countries on it; id comes from the mapId parameter.
 */
namespace EldeVio.House
{
    public struct Map
    {
        public string id;
        public Country[] countries;

        public Map(string mapId, Country[] countries)
            : this()
        {
            this.countries = countries;
            this.id = mapId;
        }
    }
}
