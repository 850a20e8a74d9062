/*
 * Lists the local server's endless battles, each with the seconds left until the next day, which
 * BuildEndlessBattles provides.
 */
using EldeVio;
using EldeVio.Request;
using EldeVio.Battle;
using EldeVio.House;

namespace Connection.LocalServer
{
    public class HandlerEndlessBattle : HandlerGeneric<EldeVio.Request.EndlessBattleData>
    {
        public override object Handle(EldeVio.Request.EndlessBattleData request)
        {
            EldeVio.House.EndlessBattle[] battles = (EldeVio.House.EndlessBattle[])LocalData.EndlessBattles.Clone();
            for (int i = 0; i < battles.Length; i++)
            {
                // Every battle gets the same countdown, taken anew on each request.
                battles[i].secLeft = LocalData.SecondsToNextDay();
            }
            return request.BuildResponseData(new EldeVio.Request.EndlessBattleData.Response(battles));
        }

        // The endless battles of the local server: on every day, a ticket to enter once the free entry is used.
        public static EldeVio.House.EndlessBattle[] BuildEndlessBattles()
        {
            // A single battle with two reward steps.
            return new EldeVio.House.EndlessBattle[] {
                new EldeVio.House.EndlessBattle("e01", "Endless tower", "japan", 1, "Hold out as long as you can", "Gold and items every 5 waves", new EldeVio.House.EndlessBattle.Reward[] {
                    new EldeVio.House.EndlessBattle.Reward(5, 0, 100, 50, "001", 1, null),
                    new EldeVio.House.EndlessBattle.Reward(10, 1, 300, 100, null, 0, null) }, 0f)
            };
        }
    }
}
