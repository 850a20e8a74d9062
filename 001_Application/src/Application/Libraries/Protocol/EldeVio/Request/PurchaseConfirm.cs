/*
 * Carries a receipt string, filled from the json argument, and an integer deviceplatform taken
 * from platform, which comes first in the constructor. The Response holds an int diamonds and a
 * message. It uses the plain Action callback constructor.
 */
using System;
namespace EldeVio.Request
{
    public class PurchaseConfirm : Request<PurchaseConfirm.Response>
    {
        public string receipt;
        public int deviceplatform;

        public PurchaseConfirm() {}

        public PurchaseConfirm(int platform, string json, Action<PurchaseConfirm.Response> subscriber) : base(subscriber)
        {
            receipt = json;
            deviceplatform = platform;
        }

        public struct Response
        {
            public Response(int diamonds, string message)
            {
                this.diamonds = diamonds;
                this.message = message;
            }

            public int diamonds;
            public string message;
        }
    }
}
