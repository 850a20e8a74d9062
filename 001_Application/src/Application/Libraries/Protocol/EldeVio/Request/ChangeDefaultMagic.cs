/*
 * Carries the id of the magic to select, and gets back one bool, isSucess, which is false in a
 * zeroed Response.
 */
namespace EldeVio.Request
{
    public class ChangeDefaultMagic : Request<ChangeDefaultMagic.Response>
    {
        public string id;

        public ChangeDefaultMagic() {}

        public ChangeDefaultMagic(string id, IRequestSubscriber<ChangeDefaultMagic.Response> subscriber) : base(subscriber)
        {
            this.id = id;
        }

        public struct Response
        {
            public Response(bool isSucess)
            {
                this.isSucess = isSucess;
            }

            public bool isSucess;
        }
    }
}
