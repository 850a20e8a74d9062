/*
 * Rewards sharing with a prize sent to the mailbox, at most once for each COOLDOWN of 86400
 * seconds, which LocalData.ShareNext tracks.
 */
using EldeVio;
using EldeVio.Request;
using EldeVio.House;

namespace Connection.LocalServer
{
	public class HandlerFacebook : HandlerGeneric<EldeVio.Request.FacebookShare>
    {
		public override object Handle(EldeVio.Request.FacebookShare request)
		{
			// Sharing sends the prize won on the wheel to the mailbox (100 gold, or one of the rest), once a day.
			const float COOLDOWN = 86400f;
			// While the wait runs, or when no prize type is given, nothing is sent. The answer
			// then carries the seconds left, never below 0.
			if (System.DateTime.Now < LocalData.ShareNext || request.type == EldeVio.House.PresentData.PresentType.None)
			{
				return request.BuildResponseData(new FacebookShare.Response(false, new EldeVio.House.PresentData[]{}, (float)System.Math.Max(0, (LocalData.ShareNext - System.DateTime.Now).TotalSeconds)));
			}
			// The next allowed time and the cooldown shown to the player are both set before the
			// prize is sent.
			LocalData.ShareNext = System.DateTime.Now.AddSeconds(COOLDOWN);
			LocalData.User.socialShare = new EldeVio.House.SocialShare(COOLDOWN);
			int quantity = request.type == EldeVio.House.PresentData.PresentType.Coins ? 100 : 1;
			return request.BuildResponseData(new FacebookShare.Response(true, new EldeVio.House.PresentData[]{ LocalData.Send(request.type, "1", quantity, "Shared") }, COOLDOWN));
		}
    }
}
