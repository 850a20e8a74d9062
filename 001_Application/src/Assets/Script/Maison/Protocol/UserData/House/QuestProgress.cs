/*
 * Records the player's result for one quest, linked to Quest by questId, with its score, grade and
 * time.
 */
namespace EldeVio.House
{
    public struct QuestProgress
    {
        public string questId;
        public int score;
        public int grade;
        public float time;

        public QuestProgress(string questId, int score, int grade, float time)
        {
            this.questId = questId;
            this.score = score;
            this.time = time;
            this.grade = grade;
        }
    }
}
