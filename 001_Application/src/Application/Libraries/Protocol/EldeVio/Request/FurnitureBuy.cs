/*
 * Carries a furniture id and an integer amount. The Response returns a Result, a FurnitureItem
 * array and an int gold.
 */
namespace EldeVio.Request
{
    public class FurnitureBuy : Request<FurnitureBuy.Response>
    {
        public string furnitureId;
        public int amount;

        public FurnitureBuy() {}

        public FurnitureBuy(string furnitureId, int amount, IRequestSubscriber<FurnitureBuy.Response> subscriber) : base(subscriber)
        {
            this.furnitureId = furnitureId;
            this.amount = amount;
        }

        public struct Response
        {
            /// <summary>
            /// Success is 0, so a default Response reads as success with a null furnitureData and
            /// gold 0.
            /// </summary>
            public enum Result
            {
                Success,
                ErrorOccured
            }

            public Response(Result result, EldeVio.House.FurnitureItem[] furnitureData, int gold)
            {
                this.result         = result;
                this.furnitureData  = furnitureData;
                this.gold           = gold;
            }

            public Result result;
            public EldeVio.House.FurnitureItem[] furnitureData;
            public int gold;
        }
    }
}
