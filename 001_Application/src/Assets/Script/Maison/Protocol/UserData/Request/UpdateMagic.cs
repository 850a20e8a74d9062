/*
 * Names one magic by id; the reply gives a Result, a magicPts value and a Magic record.
 */
using EldeVio.Battle;

namespace EldeVio.Request
{
    public class UpdateMagic : Request<UpdateMagic.Response>
    {
        public string id;
        public UpdateMagic() { }

        public UpdateMagic(string id, IRequestSubscriber<UpdateMagic.Response> subscriber) : base(subscriber)
        {
            this.id = id;
        }

        public struct Response
        {
            public enum Result
            {
                Success,
                NotEnoughtMP,
                ErrorOccured
            }

            public Result result;
            public int magicPts;
            public Magic magic;

            public Response(Result result, int magicPts, Magic magic) : this()
            {
                this.result = result;
                this.magicPts = magicPts;
                this.magic = magic;
            }
        }
    }
}
