/*
 * Carries the presentIds to accept, and the Response returns a Result with a single Resources
 * value.
 */
namespace EldeVio.Request
{
    public class AcceptPresentResources : Request<AcceptPresentResources.Response>
    {
        public string[] presentIds;

        public AcceptPresentResources() {}

        public AcceptPresentResources(string[] presentIds, IRequestSubscriber<AcceptPresentResources.Response> subscriber) : base(subscriber)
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

            public Response(Result result, EldeVio.House.Resources resources)
            {
                this.result = result;
                r = resources;
            }

            public Result result;
            /// <summary>
            /// Holds the resources argument. As a struct field it is copied into the Response
            /// rather than shared, if Resources is a struct.
            /// </summary>
            public EldeVio.House.Resources r;
        }
    }
}
