/*
 * Reports a completed tutorial by its id; the Result carries an id back, so the callback can tell
 * which tutorial the reply is for.
 */
using LitJson;

namespace EldeVio.Request
{
	public class TutorialComplete : Request<TutorialComplete.Result>
	{
		public string id;
		public TutorialComplete() : base()
		{}

		public TutorialComplete(string id, IRequestSubscriber<TutorialComplete.Result> subscriber):base(subscriber)
		{
			this.id = id;
		}
		
		public struct Result
        {
			public string	id;
            
            public Result(string id)
            {
                this.id = id;
            }
        }
	}
}
