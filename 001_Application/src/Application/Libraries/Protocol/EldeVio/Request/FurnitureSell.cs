/*
 * Carries an array of furniture ids in fid and gets back a Result and an integer gold.
 */
namespace EldeVio.Request
{
    public class FurnitureSell : Request<FurnitureSell.Response>
    {
        public string[] fid;

        public FurnitureSell() {}

        public FurnitureSell(string[] fid, IRequestSubscriber<FurnitureSell.Response> subscriber) : base(subscriber)
        {
            this.fid = fid;
        }

        public struct Response
        {
            public enum Result
            {
                Success,
                ErrorOccured
            }

            public Response(Result result, int gold)
            {
                this.result     = result;
                this.gold       = gold;
            }

            public Result result;
            public int gold;
        }
    }
}
