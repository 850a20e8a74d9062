/*
 * Describes one magic entry: id, name, description, an Element, a type string, level, damage, cost
 * and skin id, all public fields. It is a separate type from EldeVio.Battle.Magic, which holds
 * only an id and an Attack. Inside EldeVio.House the bare name Magic means this type, which is why
 * UserMagic writes Battle.Magic explicitly.
 */
namespace EldeVio.House
{
    public struct Magic
    {
        public string      id;
        public string      name;
        public string      description;
        public EldeVio.Battle.Property.Element element;
        public string      type;
        public int         level;
        public float       damage;
        public int         cost;
        public string      skinId;

        public Magic(string id, string name, string description, EldeVio.Battle.Property.Element element, string type,
                     int level, float damage, int cost, string skinId)
        {
            this.id          = id;
            this.name        = name;
            this.description = description;
            this.element     = element;
            this.type        = type;
            this.level       = level;
            this.damage      = damage;
            this.cost        = cost;
            this.skinId      = skinId;
        }
    }
}
