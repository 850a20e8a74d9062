/*
 * Carries one promoCode string. The Response gives a Result and the PresentData entries that come
 * with it.
 */
namespace EldeVio.Request
{
    public class AcceptPromoCode : Request<AcceptPromoCode.Response>
    {
        public string promoCode;

        public AcceptPromoCode() {}

        public AcceptPromoCode(string promoCode, IRequestSubscriber<AcceptPromoCode.Response> subscriber) : base(subscriber)
        {
            this.promoCode = promoCode;
        }

        public struct Response
        {
            /// <summary>
            /// ErrorOccured is 3, not the last value. CodeAlreadyUsed (2) and AlreadyUsed (4) are
            /// distinct values, so a switch on Result has to handle each of them on its own.
            /// </summary>
            public enum Result
            {
                Success,
                WrongCode,
                CodeAlreadyUsed,
                ErrorOccured,
                AlreadyUsed,
            }

            public Response(Result result, EldeVio.House.PresentData[] present)
            {
                this.result     = result;
                this.present    = present;
            }

            public Result result;
            public EldeVio.House.PresentData[] present;
        }
    }
}
