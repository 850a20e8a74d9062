/*
 * Request whose Result wraps an array of House.PresentData; a subscriber may be given either as an
 * IRequestSubscriber or as a plain Action, and both are passed to the base.
 */
namespace EldeVio.Request
{
    public class PresentData : Request<PresentData.Result>
    {
        public struct Result
        {
            public House.PresentData[] presentData;
        }

        public PresentData() : base()
        {
        }

        public PresentData(IRequestSubscriber<Result> subscriber) : base(subscriber)
        {
        }

        public PresentData(System.Action<Result> subscriber) : base(subscriber)
        {
        }
    }
}
