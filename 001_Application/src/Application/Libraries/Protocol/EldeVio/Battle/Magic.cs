/*
 * Pairs a magic id string with an Attack value, both fixed by the constructor.
 */
using EldeVio.Battle.Property;

namespace EldeVio.Battle
{
    public struct Magic
    {
        public Magic(string id, Attack attack) : this()
        {
            this.id = id;
            this.attack = attack;
        }

        public string id { get; private set; }
        public Attack attack { get; private set; }
    }
}
