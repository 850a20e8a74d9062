/*
 * One tip: an integer id, its text, and a sprite code taken from the sprite argument.
 */
namespace EldeVio.House
{
    public struct Tips
    {
        public Tips(int id, string tip, string sprite)
        {
            this.id = id;
            this.tip = tip;
            this.spriteCode = sprite;
        }

        public int id;
        public string tip;
        public string spriteCode;
    }
}
