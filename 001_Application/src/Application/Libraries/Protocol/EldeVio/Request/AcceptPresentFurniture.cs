/*
 * Carries the presentIds to accept and receives a Result with a FurnitureItem array. The
 * parameterless constructor sets neither the ids nor the callback, so both must be assigned before
 * use.
 */
namespace EldeVio.Request
{
    public class AcceptPresentFurniture : Request<AcceptPresentFurniture.Response>
    {
        public string[] presentIds;

        public AcceptPresentFurniture() {}

        public AcceptPresentFurniture(string[] presentIds, IRequestSubscriber<AcceptPresentFurniture.Response> subscriber) : base(subscriber)
        {
            this.presentIds = presentIds;
        }

        public struct Response
        {
            /// <summary>
            /// Success is 0, so a zeroed Response reports Success with a null furnitureData.
            /// </summary>
            public enum Result
            {
                Success,
                ErrorOccured
            }

            public Response(Result result, EldeVio.House.FurnitureItem[] furnitureData)
            {
                this.result = result;
                this.furnitureData = furnitureData;
            }

            public Result result;
            public EldeVio.House.FurnitureItem[] furnitureData;
        }
    }
}
