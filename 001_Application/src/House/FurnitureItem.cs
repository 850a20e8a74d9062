/*
 * Pairs a furniture itemId with a dbId for one piece in UserData.furniture.
 */
namespace EldeVio.House
{
    public struct FurnitureItem
    {
        public string itemId;
        public string dbId;

        public FurnitureItem(string itemId, string dbId)
        {
            this.itemId = itemId;
            this.dbId = dbId;
        }
    }
}
