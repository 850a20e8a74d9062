/*
 * Describes one wave: an integer entrance, a delay and a gap in seconds, and an array of enemy id
 * strings. All of them are fixed when the wave is built, because the setters are private.
 */
namespace EldeVio.Battle
{
    public struct Wave
    {
        public Wave(int entrance, float seconds_delay, float seconds_between, string[] enemyID) : this()
        {
            this.entrance           = entrance;
            this.seconds_delay      = seconds_delay;
            this.seconds_between    = seconds_between;
            this.enemyID            = enemyID;
        }

        public int entrance { get; private set; }
        public float seconds_delay { get; private set; }
        public float seconds_between { get; private set; }
        public string[] enemyID { get; private set; }
    }
}
