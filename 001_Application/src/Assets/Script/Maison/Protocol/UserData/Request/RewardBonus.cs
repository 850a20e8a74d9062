/*
 * Asks for an ad reward bonus on a stage, tagged with where it was triggered. The reply gives the
 * outcome, coins, a cooldown and the ad click records.
 */
using EldeVio.House;

namespace EldeVio.Request
{
    public class RewardAdBonus : Request<RewardAdBonus.Response>
    {
        /// <summary>
        /// Typed by the Type enum nested in Response, the same enum as Response.type.
        /// </summary>
        public Response.Type bonusType;
        public string stageId;

        public RewardAdBonus() { }

        public RewardAdBonus(string questId, Response.Type type, IRequestSubscriber<RewardAdBonus.Response> subscriber) : base(subscriber)
        {
            this.bonusType = type;
            // stageId is filled from the questId parameter.
            this.stageId = questId;
        }

        public struct Response
        {
            public enum Result
            {
                Success,
                ErrorOccured
            }

            public enum Type
            {
                QuestFinished,
                MainMenu,
                BattleContinue
            }

            public Result result;
            public int coins;
            public float coolDown;
            /// <summary>
            /// for updating ad timer and max clicks per day
            /// </summary>
            public AdClick[] adClick;
            public Type type;

            /// <summary>
            /// Chaining to this() zeroes every field first, so coolDown, which this constructor
            /// does not set, stays 0.
            /// </summary>
            public Response(Result result, int coins, Type type, AdClick[] adClick) : this()
            {
                this.result = result;
                this.coins = coins;
                this.type = type;
                this.adClick = adClick;
            }
        }
    }
}
