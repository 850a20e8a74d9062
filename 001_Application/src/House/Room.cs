/*
 * A room's furniture as fIds, filled from furnitureIds.
 */
namespace EldeVio.House
{
    public struct Room
    {
        public string[] fIds;

        public Room(string[] furnitureIds)
        {
            this.fIds = furnitureIds;
        }
    }
}
