/*
 * Accumulates scaled or unscaled frame time toward an interval; Update must be called every frame
 * and reports true once per interval reached, keeping any overshoot for the next cycle.
 */
using UnityEngine;

namespace BriteVel
{
	/// <summary>
	/// Простой таймер
	/// </summary>
	public class TimerSimple
	{
		private float timeInteval;
		private float timerElapsed;
		private DeltaTimeType deltaType;

		public enum DeltaTimeType
		{
			Normal,
			Unscaled
		}

		public float ElapsedProcentage
		{
			// A zero interval makes this NaN or infinity.
			get { return timerElapsed / timeInteval; }
		}

		/// <summary>
		/// Интервал таймера. Установка нового интервала сбрасывает таймер.
		/// </summary>
		public float TimeInteval
		{
			get
			{
				return timeInteval;
			}
			set
			{
				timerElapsed = 0;
				timeInteval = value;
			}
		}

		public TimerSimple(float interval) : this(interval, DeltaTimeType.Normal)
		{
		}

		public TimerSimple(float interval, DeltaTimeType deltaType)
		{
			timeInteval = interval;
			this.deltaType = deltaType;
		}

		/// <summary>
		/// Обновление таймера.
		/// </summary>
		/// <returns><c>true</c>, если таймер предыдущий интервал прошел<c>false</c> иначе.</returns>
		public bool Update()
		{
			float delta = 0;
			switch (deltaType)
			{
				case DeltaTimeType.Normal:
					delta = Time.deltaTime;
					break;
				case DeltaTimeType.Unscaled:
					delta = Time.unscaledDeltaTime;
					break;
			
			}
			timerElapsed += delta;
			if (timerElapsed >= timeInteval)
			{
				// Subtracting keeps overshoot: interval 1, elapsed 0.9, delta 0.3 gives 1.2,
				// returns true and leaves 0.2. Only one interval is removed per call, even when
				// delta covers several.
				timerElapsed = timerElapsed - timeInteval;
				return true;
			}
			return false;
		}

		public void ForceToFinish()
		{
			// Makes the next Update return true.
			timerElapsed = timeInteval;
		}

		public void Reset()
		{
			timerElapsed = 0;
		}
	}

}
