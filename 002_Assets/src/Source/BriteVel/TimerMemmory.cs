using UnityEngine;

namespace BriteVel
{
	/// <summary>
	/// Таймер в памяти, работает съвместно с game-loop, не сохраняет состояние между сессиями.
	/// </summary>
	public class TimerMemmory
	{
		float nextUpdate;

		public TimerMemmory()
		{

		}

		public bool IsTime()
		{
			return nextUpdate <= Time.time;
		}

		public void NextTimeAt(float seconds)
		{
			nextUpdate = Time.time + seconds;
		}
	}
}
