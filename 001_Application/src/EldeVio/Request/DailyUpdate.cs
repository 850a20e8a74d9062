/*
 * Request typed to the DailyData result, optionally passing an IRequestSubscriber to the base
 * Request.
 */
using EldeVio.House;

namespace EldeVio.Request
{
    public class DailyUpdate : Request<DailyData>
    {
        public DailyUpdate() : base()
        {
        }

        public DailyUpdate(IRequestSubscriber<DailyData> subscriber) : base(subscriber)
        {
        }
    }
}
