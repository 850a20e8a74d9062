/*
 * Carries a PresentType in type. The Response gives isOk, set from isReadyToGo, a float cooldown
 * and a PresentData array.
 */
namespace EldeVio.Request
{
    public class FacebookShare : Request<FacebookShare.Response>
    {
        public House.PresentData.PresentType type;

        public FacebookShare() {}

        public FacebookShare(House.PresentData.PresentType presentType, IRequestSubscriber<FacebookShare.Response> subscriber) : base(subscriber)
        {
            type = presentType;
        }

        public struct Response
        {
            public Response(bool isReadyToGo, House.PresentData[] presents, float cooldown)
            {
                isOk = isReadyToGo;
                presentArray = presents;
                this.cooldown = cooldown;
            }

            public bool isOk;
            public float cooldown;
            public House.PresentData[] presentArray;
        }
    }
}
