/*
 * Replaces the player's team with the given Team; the reply is a single success flag.
 */
using EldeVio.House;

namespace EldeVio.Request
{
    public class ChangeTeam : EldeVio.Request.Request<ChangeTeam.Result>
    {
        public Team team;

        public ChangeTeam() { }

        public ChangeTeam(Team team, IRequestSubscriber<ChangeTeam.Result> subscriber) : base(subscriber)
        {
            this.team = team;
        }

        public struct Result
        {
            /// <summary>
            /// logic error, frontend shouldn't allow such attemnt
            /// </summary>
            public bool success;

            /// <summary>
            /// success is filled from the isSeccessful parameter.
            /// </summary>
            public Result(bool isSeccessful)
            {
                success = isSeccessful;
            }
        }
    }
}
