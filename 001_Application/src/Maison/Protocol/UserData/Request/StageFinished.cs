/*
 * Defines the requests sent when a stage ends. StageFinished is a generic base that stores the
 * stageId and ItemStatistics and hands an Action<T> callback to the Request base. QuestFinished
 * adds a friendId and battle Statistics and fixes T to its own Response.
 */
using System;
using EldeVio.Battle;
using EldeVio.House;

namespace EldeVio.Request
{
    public class StageFinished<T> : EldeVio.Request.Request<T>
    {
        public string stageId;
        /// <summary>
        /// itemStat is set from the itemStatistics parameter.
        /// </summary>
        public ItemStatistics itemStat;

        public StageFinished() { }

        /// <summary>
        /// Takes the subscriber as an Action&lt;T&gt; delegate rather than an IRequestSubscriber.
        /// </summary>
        public StageFinished(string stageId, ItemStatistics itemStatistics, Action<T> subscriber) : base(subscriber)
        {
            this.stageId = stageId;
            this.itemStat = itemStatistics;
        }
    }

    public class QuestFinished : StageFinished<QuestFinished.Response>
    {
        public string friendId;
        public Statistics stats;

        public QuestFinished() { }

        /// <summary>
        /// The questId parameter becomes stageId through the base constructor.
        /// </summary>
        public QuestFinished(string questId, string friendId, Statistics stats, ItemStatistics itemStatistics, Action<QuestFinished.Response> subscriber) : base(questId, itemStatistics, subscriber)
        {
            this.stats = stats;
            this.friendId = friendId;
        }

        public struct Response
        {
            public int grade;
            public int score;
            public int exp;
            public int frndPoint;
            public int diamonds;
            public int gold;
            public int mp;
            public Resources.Stamina stamina;
            public Maou maouData;
            public float friendCoolDown;

            /// <summary>
            /// frndPoint comes from friendPoints, mp from magicPoints and stamina from
            /// currentStamina; diamonds and gold come from parameters named overallDiamonds and
            /// overallGold.
            /// </summary>
            public Response(int grade, int score, int exp, int friendPoints, float friendCoolDown, int overallDiamonds, int overallGold, Resources.Stamina currentStamina, Maou maouData, int magicPoints) : this()
            {
                this.score = score;
                this.grade = grade;
                this.exp = exp;
                this.frndPoint = friendPoints;
                this.maouData = maouData;
                this.diamonds = overallDiamonds;
                this.gold = overallGold;
                this.friendCoolDown = friendCoolDown;
                this.mp = magicPoints;
                this.stamina = currentStamina;
            }
        }

        /// <summary>
        /// Battle outcome sent with the request: a win flag, the deadMonsters count, the
        /// houseDestroyed and maouTouched flags, and timeElapsed.
        /// </summary>
        public struct Statistics
        {
            public bool win;
            public int deadMonsters;
            public bool houseDestroyed;
            public bool maouTouched;
            public float timeElapsed;

            public Statistics(bool win, int deadMonsters, bool houseDestroyed, bool maouTouched, float timeElapsed)
            {
                this.win = win;
                this.deadMonsters = deadMonsters;
                this.houseDestroyed = houseDestroyed;
                this.maouTouched = maouTouched;
                this.timeElapsed = timeElapsed;
            }
        }

    }
}
