using System;
using EldeVio.Request;

namespace Connection.LocalServer
{
	public class HandlerTutorialComplete : HandlerGeneric<EldeVio.Request.TutorialComplete>
	{
		// The tutorials handed out with the master data, in the order the player plays them (Resources/LocalServer/tutorials.json).
		public static EldeVio.Client.Tutorial[] Tutorial = Load();

		// The answer names the tutorial that follows the player's completed one (null: none is left but the client's own, UserDataTutorial.LocalTutorial);
		// another id changes nothing.
		public override object Handle(EldeVio.Request.TutorialComplete request)
		{
			int index = Array.FindIndex(Tutorial, t => t.id == request.id);
			if (index >= 0 && request.id == LocalData.User.tutorialId)
			{
				LocalData.User.tutorialId = index + 1 < Tutorial.Length && !Enum.IsDefined(typeof(House.UserDataTutorial.LocalTutorial), Tutorial[index + 1].id) ? Tutorial[index + 1].id : null;
			}
			return request.BuildResponseData(new TutorialComplete.Result(LocalData.User.tutorialId));
		}

		static EldeVio.Client.Tutorial[] Load()
		{
			UnityEngine.TextAsset file = UnityEngine.Resources.Load<UnityEngine.TextAsset>("LocalServer/tutorials");
			return file == null ? new EldeVio.Client.Tutorial[0] : LitJson.JsonMapper.ToObject<EldeVio.Client.Tutorial[]>(file.text);
		}
	}
}
