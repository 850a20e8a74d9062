/*
 * Carries the presentIds to accept, and the Response returns a Result with an Item array.
 */
namespace EldeVio.Request
{
    public class AcceptPresentItem : Request<AcceptPresentItem.Response>
    {
        public string[] presentIds;

        public AcceptPresentItem() {}

        public AcceptPresentItem(string[] presentIds, IRequestSubscriber<AcceptPresentItem.Response> subscriber) : base(subscriber)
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

            public Response(Result result, EldeVio.House.Item[] item)
            {
                this.result = result;
                i = item;
            }

            public Result result;
            /// <summary>
            /// Holds the item argument of the constructor; it is null in a zeroed Response, even
            /// though Success is 0.
            /// </summary>
            public EldeVio.House.Item[] i;
        }
    }
}
