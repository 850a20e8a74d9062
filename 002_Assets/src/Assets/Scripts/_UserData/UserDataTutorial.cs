using UnityEngine;
using EldeVio.Request;

namespace House
{
	// The player's tutorial progress: the server's tutorial still to play, and the local tutorials already seen.
	public static class UserDataTutorial
	{
		public enum LocalTutorial
		{
			Maou,
		}

		const string PREF_KEY_LOCAL = "UserDataTutorial.Local.";

		static string tutorialId;
		static string firstTutorialId;

		// True while the player has not finished the first tutorial.
		public static bool IsFirstTutorial
		{
			get { return tutorialId != null && tutorialId == firstTutorialId; }
		}

		// The tutorial still to play starts once the house is ready.
		public static void SetData(string tutorialId)
		{
			UserDataTutorial.tutorialId = tutorialId;
			string[] ids = DataBase.Tutorial.GetAllIds();
			firstTutorialId = ids.Length > 0 ? ids[0] : null;
			if (tutorialId != null)
			{
				InitHouse.Subscribe(new HouseReady());
			}
		}

		class HouseReady : BriteVel.ISubscriberDataOnly<bool>
		{
			void BriteVel.ISubscriberDataOnly<bool>.Event(bool eventData)
			{
				if (tutorialId != null)
				{
					Common.TutorialOperator.StartTutorial(DataBase.Tutorial.GetTutorial(tutorialId), true);
				}
			}
		}

		// The next tutorial starts once the house is ready again (now, if it is).
		public static void CommiteTutorialFinished(string id)
		{
			tutorialId = null;
			Connection.Net.Request(new TutorialComplete(id, new Connection.Net.RequestListener<TutorialComplete.Result>(data => SetData(data.id))));
		}

		// Plays a tutorial of the client's own the first time the player reaches its place.
		public static void PlayLocalTutorial(LocalTutorial localTutorial)
		{
			string key = PREF_KEY_LOCAL + localTutorial;
			if (PlayerPrefs.HasKey(key) || !System.Array.Exists(DataBase.Tutorial.GetAllIds(), id => id == localTutorial.ToString()))
			{
				return;
			}
			PlayerPrefs.SetInt(key, 1);
			Common.TutorialOperator.StartTutorial(DataBase.Tutorial.GetTutorial(localTutorial.ToString()), false);
		}

		public static void DeletePlayerPrefRecord()
		{
			foreach (LocalTutorial localTutorial in System.Enum.GetValues(typeof(LocalTutorial)))
			{
				PlayerPrefs.DeleteKey(PREF_KEY_LOCAL + localTutorial);
			}
		}
	}
}
