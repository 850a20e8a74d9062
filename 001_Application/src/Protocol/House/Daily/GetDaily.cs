/*
 * Request for daily present data; it adds no fields to the base request.
 */
using LitJson;

namespace EldeVio.Request
{
	public class DailyPresent : Request<House.DailyPresentData>
	{
		public DailyPresent() : base()
		{}

		public DailyPresent(IRequestSubscriber<House.DailyPresentData> subscriber):base(subscriber)
		{}
	}
}
