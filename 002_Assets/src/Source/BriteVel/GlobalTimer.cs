/*
 * Keeps a deadline in PlayerPrefs so it outlives the session: the constructor reloads it,
 * NextTimeAt stores now plus a delay in UTC, and IsTime compares it with the current UTC time.
 */
using UnityEngine;
using System;

namespace BriteVel
{
	/// <summary>
	/// Глобальный таймер на основе PlayerPrefs, позволяет хранить состояние между сессиями.
	/// </summary>
	public class GlobalTimer
	{
		string key;
		DateTime nextUpdate;

		public GlobalTimer(string key)
		{
			this.key = "globalTimer_" + key;
			this.nextUpdate = new DateTime();
			string strDateTime = PlayerPrefs.GetString(this.key, string.Empty);
			long longDateTime;
			if (string.IsNullOrEmpty(strDateTime) == false && Int64.TryParse(strDateTime, out longDateTime))
			{
				// An absent or unparsable value leaves the default DateTime, so IsTime is true at
				// once.
				nextUpdate = DateTime.FromBinary(longDateTime);
			}
		}

		public bool IsTime()
		{
			return nextUpdate <= DateTime.UtcNow;
		}

		public void NextTimeAt(float seconds)
		{
			nextUpdate = DateTime.UtcNow.AddSeconds(seconds);
			PlayerPrefs.SetString(key, nextUpdate.ToBinary().ToString());
		}

		public void ClearPrefs()
		{
			PlayerPrefs.DeleteKey(key);
		}
	}
}
