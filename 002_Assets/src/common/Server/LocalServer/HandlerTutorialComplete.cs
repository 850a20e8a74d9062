using System;
using EldeVio.Request;

namespace Connection.LocalServer
{
	public class HandlerTutorialComplete : HandlerGeneric<EldeVio.Request.TutorialComplete>
	{
		// The tutorials handed out with the master data, in the order the player plays them.
		public static EldeVio.Client.Tutorial[] Tutorial = new EldeVio.Client.Tutorial[0];

		// The answer names the tutorial that follows the completed one (null: none is left).
		public override object Handle(EldeVio.Request.TutorialComplete request)
		{
			int index = Array.FindIndex(Tutorial, t => t.id == request.id);
			string next = index >= 0 && index + 1 < Tutorial.Length ? Tutorial[index + 1].id : null;
			return request.BuildResponseData(new TutorialComplete.Result(next));
		}
	}
}
