/*
 * Carries no payload; the reply gives a Result, with NoDiamonds and ErrorOccured as failure cases,
 * and a diamond value.
 */
namespace EldeVio.Request
{
    public class StaminaRefill : Request<StaminaRefill.Response>
    {
        public StaminaRefill() { }

        public StaminaRefill(IRequestSubscriber<StaminaRefill.Response> subscriber) : base(subscriber)
        {
        }

        public struct Response
        {
            public enum Result
            {
                Success,
                NoDiamonds,
                ErrorOccured
            }

            public Result result;
            public int diamond;

            public Response(Result result, int diamond) : this()
            {
                this.result = result;
                this.diamond = diamond;
            }
        }
    }
}
