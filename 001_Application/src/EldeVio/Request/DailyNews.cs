/*
 * Request typed to the House.DailyNews result, optionally handing a result callback to the base
 * Request.
 */
using System;

using EldeVio.House;

namespace EldeVio.Request
{
    public class DailyNews : Request<House.DailyNews>
    {
        public DailyNews() : base()
        {
        }

        public DailyNews(Action<House.DailyNews> subscriber) : base(subscriber)
        {
        }
    }
}
