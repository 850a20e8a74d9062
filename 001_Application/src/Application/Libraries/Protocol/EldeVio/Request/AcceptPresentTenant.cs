/*
 * Carries the presentIds to accept, and the Response returns a Result with a Tenant array.
 */
namespace EldeVio.Request
{
    public class AcceptPresentTenant : Request<AcceptPresentTenant.Response>
    {
        public string[] presentIds;

        public AcceptPresentTenant() {}

        public AcceptPresentTenant(string[] presentIds, IRequestSubscriber<AcceptPresentTenant.Response> subscriber) : base(subscriber)
        {
            this.presentIds = presentIds;
        }

        public struct Response
        {
            public enum Result
            {
                Success,
                ErrorOccured
            }

            public Response(Result result, EldeVio.House.Tenant[] tenant)
            {
                this.result = result;
                t = tenant;
            }

            public Result result;
            /// <summary>
            /// Holds the tenant argument of the constructor; it is null in a zeroed Response, while
            /// result reads as Success.
            /// </summary>
            public EldeVio.House.Tenant[] t;
        }
    }
}
