/*
 * Defines a weapon for the client game tables: an id and a name, plus a Visual that pairs a type
 * string with a skinId.
 */
namespace EldeVio.Battle
{
    public struct Weapon
    {
        public string id;
        public string name;
        public Visual visual;

        public Weapon(string id, string name, Visual visual) : this()
        {
            this.id = id;
            this.name = name;
            this.visual = visual;
        }

        public struct Visual
        {
            public string type;
            public string skinId;

            public Visual(string type, string skinId)
                : this()
            {
                this.type = type;
                this.skinId = skinId;
            }
        }
    }
}
