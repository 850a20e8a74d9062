/*
 * Describes one quest as stored under Country.quests: its unlock and stamina requirements, its
 * enemy list and two rewards, each reward paired with a display text.
 */
using EldeVio.Battle;

namespace EldeVio.House
{
    public struct Quest
    {
        public string parentQuestId;
        public int stars;
        public string[] enemyIDs;
        public int cost;
        public int grade;
        public string id;
        public string title;
        public string desc;
        public string rTxt;
        public string rcTxt;
        public Reward r;
        public Reward rc;

        /// <summary>
        /// The short field names take their meaning from the parameters: stars from starsToUnlock,
        /// cost from staminaCost, rTxt and r from rewardText and reward, rcTxt and rc from
        /// rewardClearedText and rewardCleared.
        /// </summary>
        public Quest(string id, string parentQuestId, int starsToUnlock, string[] enemyIDs, int staminaCost, int grade,
                     string title, string desc, string rewardText, string rewardClearedText, Reward reward, Reward rewardCleared)
        {
            this.id = id;
            this.parentQuestId = parentQuestId;
            this.stars = starsToUnlock;
            this.enemyIDs = enemyIDs;
            this.cost = staminaCost;
            this.grade = grade;
            this.title = title;
            this.desc = desc;
            this.rTxt = rewardText;
            this.rcTxt = rewardClearedText;
            this.r = reward;
            this.rc = rewardCleared;
        }

        public struct Reward
        {
            public int d;
            public int c;
            public int exp;

            /// <summary>
            /// d holds diamonds, c coins and exp experience.
            /// </summary>
            public Reward(int diamonds, int coins, int experiance)
            {
                this.d = diamonds;
                this.c = coins;
                this.exp = experiance;
            }
        }
    }
}
