namespace House
{
	using EldeVio.House;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary> Store the currnet progress of the endless battles </summary> 
	public static class UserDataEndlessProgress
	{
		#region const

		#endregion

		#region static.public


		// - var -

		static private Dictionary<string/* questID */, EldeVio.House.EndlessBattleProgress> staticEndlessProgress = new Dictionary<string, EldeVio.House.EndlessBattleProgress>();
		static private Dictionary<string/* endlessID */, float/* UnixTimeStamp */> staticEndlessCoolDown = new Dictionary<string/* endlessID */, float/* UnixTimeStamp */>();

		public static void SetProgress(EndlessBattleProgress[] questProgress)
		{
			staticEndlessProgress.Clear();
			staticEndlessCoolDown.Clear();
			for (int i = 0, imax = questProgress.Length; i < imax; i++)
			{
				AddFinishedQuest(questProgress[i]);
			}
		}

		static private void AddFinishedQuest(EndlessBattleProgress endlessProgress)
		{
			var endlessID = endlessProgress.endlessId;

			if (!staticEndlessProgress.ContainsKey(endlessID))
			{
				staticEndlessProgress.Add(endlessID, endlessProgress);
				UpdateCooldown(endlessID, endlessProgress.coolDown);
			}
		}

		/// <summary>
		/// Update the best score and the best wave for the endless battle
		/// </summary>
		/// <param name="endlessId"></param>
		/// <param name="wave"></param>
		/// <param name="score"></param>
		public static void UpdateProgress(string endlessId, int wave, int score)
		{
			EndlessBattleProgress progress;
			if (staticEndlessProgress.ContainsKey(endlessId))
			{
				progress = staticEndlessProgress[endlessId];
			}
			else
			{
				progress = new EndlessBattleProgress(endlessId, 0, 0, 0);
			}

			if (progress.score < score) progress.score = score;
			if (progress.bestWave < wave) progress.bestWave = wave;
			staticEndlessProgress[endlessId] = progress;
		}
		/// <summary>
		/// Set the time at which the next turn is available
		/// </summary>
		/// <param name="endlessId"></param>
		/// <param name="secondCooldDown"> total coolDown in second to wait next turn </param>
		public static void UpdateCooldown(string endlessId, float secondCooldDown)
		{
			float endTime = Time.time + secondCooldDown;

			if (!staticEndlessCoolDown.ContainsKey(endlessId)) staticEndlessCoolDown.Add(endlessId, endTime);
			else staticEndlessCoolDown[endlessId] = endTime;
		}

		/// <summary>
		/// Return if the player still have to wait for next turn
		/// </summary>
		public static bool IsOnCooldown(string endlessId)
		{
			if (staticEndlessCoolDown.ContainsKey(endlessId))
				return staticEndlessCoolDown[endlessId] > Time.time;

			return false;
		}

		/// <summary>
		/// Return the progress</summary>
		public static EndlessBattleProgress GetProgressByEndlessId(string id)
		{
			EndlessBattleProgress progress;
			if (staticEndlessProgress.TryGetValue(id, out progress))
			{
				return progress;
			}
			return new EndlessBattleProgress(id, 0, 0, 0);
		}

		#endregion
	}
}
