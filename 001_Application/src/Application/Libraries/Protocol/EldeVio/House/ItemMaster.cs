/*
 * Master record for one item: its Item.UniqKey id, name, description, a Type, an Item.Value and a
 * sprite id. All are public fields assigned by the constructor.
 */
using EldeVio.Battle.Property;

namespace EldeVio.House
{
    public struct ItemMaster
    {
        /// <summary>
        /// House is 0 and Battle is 1, so a default ItemMaster has the type House.
        /// </summary>
        public enum Type
        {
            House,
            Battle,
        }

        public ItemMaster(Item.UniqKey itemId, string itemName, string description,
                          Type type, Item.Value value, string spriteId)
        {
            id          = itemId;
            name        = itemName;
            this.description = description;
            this.type   = type;
            this.value  = value;
            spriteID    = spriteId;
        }

        public Item.UniqKey id;
        public string name;
        public string description;
        public Type type;
        public Item.Value value;
        public string spriteID;
    }
}
