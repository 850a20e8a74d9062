/*
 * Request whose Response carries a success flag and an array of House.PresentData; a subscriber or
 * a callback may be passed to the base Request.
 */
using EldeVio.House;

namespace EldeVio.Request
{
    public class RateUs : Request<RateUs.Response>
    {
        public RateUs() : base()
        {
        }

        public RateUs(IRequestSubscriber<Response> subscriber) : base(subscriber)
        {
        }

        public RateUs(System.Action<Response> callback) : base(callback)
        {
        }

        public struct Response
        {
            public bool sucess;
            public House.PresentData[] presentArray;
            /// <summary>
            /// The presents parameter fills presentArray, so the argument name and the field name
            /// differ.
            /// </summary>
            public Response(bool sucess, House.PresentData[] presents)
            {
                this.sucess = sucess;
                this.presentArray = presents;
            }
        }
    }
}
