/*
 * Runs a TimerSimple inside a component to fire a callback once: Build makes it disabled on a new
 * GameObject, Restart zeroes the count and enables per-frame Update, and the firing frame disables
 * it.
 */
using System;
using UnityEngine;

namespace BriteVel
{
	public class TimerSimpleMono : MonoBehaviour
	{
		Action callback;
		TimerSimple simpleTimer = new TimerSimple(1f); 

		public TimerSimpleMono()
		{
		}

		/// <summary>
		/// Создание экземпляра. Изначально выключен, нужно вызвать TimerSimpleMono.Restart(), для старта таймера.
		/// </summary>
		/// <param name="interval">Interval.</param>
		/// <param name="callback">Callback.</param>
		public static TimerSimpleMono Build(float interval, Action callback)
		{
			TimerSimpleMono timerMono = new GameObject().AddComponent<TimerSimpleMono>();
			timerMono.SetInterval(interval);
			timerMono.callback = callback;
			timerMono.enabled = false;
			return timerMono;
		}

		public void SetInterval(float interval)
		{
			// Also zeroes elapsed time, via the TimeInteval setter.
			simpleTimer.TimeInteval = interval;
		}

		public void Stop()
		{
			this.enabled = false;
		}

		public void Restart()
		{
			simpleTimer.Reset();
			this.enabled = true;
		}

		void Update()
		{
			if (simpleTimer.Update())
			{
				callback();
				// Runs after the callback, so a Restart made inside the callback is undone.
				this.enabled = false;
			}
		}

		public void Destroy()
		{
			MonoBehaviour.Destroy(this.gameObject);
		}
	}
}
