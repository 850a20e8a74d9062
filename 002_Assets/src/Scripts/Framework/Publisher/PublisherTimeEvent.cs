/*
 * Fires subscribers that are registered at time points within a cycle of length TimeInterval,
 * driven by elapsed time passed to UpdateTimer. Each time point has one TimeEventPublisher, and
 * its fired flag stops it from sending twice in a cycle. nextEventIndex and nextEventTime cache
 * the earliest unfired point and are recomputed once subscription changes set isModified.
 * CheckEvent maps a time into the cycle and resets fired flags when that time moves backwards. It
 * then collects every due point and sends them in index order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 時間事件系統。這個系統將會註冊特定時間的todoList，並且針對註冊的時間按順序抽查本系統用的計時器。
/// 舉例來說:
/// publisher.Subscribe(10f,   ISubscriber<timer, int>,   1);
/// publisher.Subscribe(62.3f, ISubscriber<timer, int>,   2);
/// publisher.Subscribe(30f,   ISubscriber<timer, int>,   3);
/// publisher.Subscribe(30f,   ISubscriber<timer, string>, "A");
/// publisher.Subscribe(50f,   ISubscriber<timer, bool>,  true);
/// publisher.Subscribe(70f,   ISubscriber<timer, int>,   4);
/// 將會依照秒數與登錄順序造成以下的情形:
/// t=10, event:  [ISubscriber<timer, int>, id=1]
/// t=30, event:  [ISubscriber<timer, int>, id=3], [ISubscriber<timer, string>, id=A]
/// t=50, event:  [ISubscriber<timer, bool>, id=true]
/// t=70, event:  [ISubscriber<timer, int>, id=4]
/// 秒數的事件觸發之後，該時間點的訂閱事件將不會繼續跑，
/// 若要繼續跑，必須透過 publisher.ResetTimer() 或是 publisher.UpdateTimer(-TotalTime) 重置計時器。
/// 另外，若是在同一時間點的事件(像是t=30處)決定撈掉，只要在該事件組中使用publisher.Unsubscribe()，前提是該事件尚未觸發。
/// </summary>
namespace BriteVel
{
	public class PublisherTimeEvent
	{
		/// <summary>
		/// Keyed by exact float time, so 30f and 30.0001f are separate entries; FindNextTime stops
		/// at its first match, so it finds the earliest time only if Keys are ascending.
		/// </summary>
		private SortedListCached<float, TimeEventPublisher<float>> eventOp =
			new SortedListCached<float, TimeEventPublisher<float>>();

		private bool isModified;
		private int nextEventIndex;
		private float nextEventTime;
		private float timeElapsed;
		private List<int> eventIndexList = new List<int>(0); // 有時候不只一個事件要觸發

		public PublisherTimeEvent() : this(1f)
		{
		}

		public PublisherTimeEvent(float timeInterval)
		{
			isModified = true;
			// Starting at the maximum makes the first CheckEvent take the reset branch, which
			// clears fired flags and locates the first event.
			prevT = float.MaxValue;
			timeElapsed = 0f;
			TimeInterval = timeInterval;
            TimeMultiplier = 1f;
		}

		public float TimeInterval { get; set; }

        public float TimeMultiplier { get; set; }

		public bool Loop { get; set; }

		public float UpdateTimer()
		{
			return UpdateTimer( Time.deltaTime );
		}

		public float UpdateTimerUnScaled()
		{
		    return UpdateTimer(Time.unscaledDeltaTime);
		}

		public float UpdateTimer(float timeDelta)
		{
			timeElapsed += timeDelta * TimeMultiplier;

			// 該秒數達到喊停，之後該清空就清空，否則就卡著。
			if ( timeElapsed >= TimeInterval ) {
				if ( Loop ) {
					// Example: with interval 60, elapsed 75 wraps to 15; points up to 60 in the
					// ending cycle fire first, then CheckEvent(15) starts the next cycle.
					timeElapsed = timeElapsed % TimeInterval;
					float loopTime = timeElapsed; // 剩餘的餘數
					CheckEvent( TimeInterval ); // 查詢最後一個區間
					// Restored because CheckEvent may call ResetTimer, which zeroes timeElapsed.
					timeElapsed = loopTime;
				} else {
					// Without Loop the timer stays pinned at the end, so later calls fire nothing
					// new until a reset.
					timeElapsed = TimeInterval;
				}
			}
			CheckEvent( timeElapsed );

			return timeElapsed;
		}

		/// <summary>
		/// Last in-cycle time seen; a smaller one marks a new cycle.
		/// </summary>
		private float prevT;

		public void CheckEvent( float t )
		{
			float tT = t % TimeInterval;
			// An exact nonzero multiple maps to TimeInterval instead of 0, so t=120 with interval
			// 60 still fires the points at 60.
			if ( tT == 0 && t != 0 ) {
				tT = TimeInterval;    // 若執行檢查時間和事件時間相同，就直接發送
			}

			if ( tT < prevT ) {
				ResetTimer();
			} else {
				prevT = tT;
			}

			// 如果有異動事件，則需要更新下一個事件時間
			if ( isModified ) {
				FindNextTime( tT );
			}

			// 時間到了，開始跑循環尋找事件
			if ( tT >= nextEventTime ) {
				// Every due index is gathered before any Send, so subscription changes made by
				// handlers only affect the next check.
				eventIndexList.Clear();
				CheckEventRecursively( tT );

				// 依序送出事件
				TimeEventPublisher<float>[] publisher = eventOp.Values;
				float[] keys = eventOp.Keys;
				for ( int i = 0, count = eventIndexList.Count; i < count; i++ ) {
					publisher[eventIndexList[i]].Send( keys[eventIndexList[i]] );
				}
			}
		}

		/// <summary>
		/// Each call takes the cached next point if it is due, marks it fired, advances the cache
		/// to the following key and recurses. Example: with keys 10, 30, 50 and t=35, points 10 and
		/// 30 are collected and nextEventTime becomes 50.
		/// </summary>
		private void CheckEventRecursively( float t )
		{
			// 如果有異動事件，則需要更新下一個事件時間
			if ( isModified ) {
				FindNextTime( t );
			}

			// 時間到了，開始跑循環尋找事件
			if ( t >= nextEventTime ) {
				int currEventIndex = nextEventIndex;
				float[] keys = eventOp.Keys;

				TimeEventPublisher<float>[] publisher = eventOp.Values;
				publisher[currEventIndex].fired = true;

				nextEventIndex++;
				if ( nextEventIndex >= keys.Length ) {
					// Past the last key nothing more can fire until FindNextTime runs again.
					nextEventIndex = -1;
					nextEventTime = float.MaxValue;
				} else {
					nextEventTime = keys[nextEventIndex];
				}
					
						
				eventIndexList.Add( currEventIndex );

				CheckEventRecursively( t );
			}
		}

		// 由該時間點開始尋找下一個存活事件
		private void FindNextTime( float t )
		{
			TimeEventPublisher<float>[] publisher = eventOp.Values;
			float[] keys = eventOp.Keys;

			nextEventIndex = -1; // 找不到就等於-1
			nextEventTime = float.MaxValue;
			for ( int i = 0, count = keys.Length; i < count; i++ ) {
				// Fired points are skipped, so rescanning after a subscription change does not
				// find an already sent point again.
				if ( keys[i] >= t && !publisher[i].fired ) {
					nextEventTime = keys[i];
					nextEventIndex = i;
					break;
				}
			}

			isModified = false;
		}

		public float ForceToEnd()
		{
			// Jumps to the end of the cycle so all remaining points up to TimeInterval fire at
			// once.
			timeElapsed = TimeInterval;
			CheckEvent( timeElapsed );

			return TimeInterval;
		}

		#region Subscriber
		public void Subscribe<E>( float t, ISubscriber<float, E> subscriber, E eventID )
		{
			TimeEventPublisher<float> timeEvent = GetTimeEvent( t );

			timeEvent.Add( subscriber, eventID );

			isModified = true;
		}

		public void SubscribeDataOnly( float t, ISubscriberDataOnly<float> subscriber )
		{
			TimeEventPublisher<float> timeEvent = GetTimeEvent( t );

			timeEvent.Add( subscriber );

			isModified = true;
		}

		/// <summary>
		/// Subscribers at the same time share one publisher and fire in one Send.
		/// </summary>
		private TimeEventPublisher<float> GetTimeEvent( float t )
		{
			TimeEventPublisher<float> timeEvent;
			if ( eventOp.ContainsKey( t ) ) {
				timeEvent = eventOp[t];
			} else {
				timeEvent = new TimeEventPublisher<float>();
				eventOp.Add( t, timeEvent );
			}
			return timeEvent;
		}


		public void Unsubscribe( float t, object subscriber )
		{
			if ( eventOp.ContainsKey( t ) ) {
				eventOp[t].Remove( subscriber );
				isModified = true;
			}
		}

		/// <summary>
		/// Unlike the timed overload, this leaves isModified unchanged and removes no time key from
		/// eventOp.
		/// </summary>
		public void Unsubscribe( object subscriber )
		{
			TimeEventPublisher<float>[] publisher = eventOp.Values;
			for ( int i = 0, count = publisher.Length; i < count; i++ ) {
				publisher[i].Remove( subscriber );
			}
		}

		public void ClearSubscrubers()
		{
			eventOp.Clear();
			isModified = true;
		}

		#endregion

		public void ResetTimer()
		{
			TimeEventPublisher<float>[] publisher = eventOp.Values;
			for ( int i = 0, count = publisher.Length; i < count; i++ ) {
				publisher[i].fired = false;
			}

			// Searching from -1 lets a point at time 0 be found.
			FindNextTime( -1f );
			// MinValue keeps the next CheckEvent from resetting again.
			prevT = float.MinValue;
			timeElapsed = 0f;
		}

		private class TimeEventPublisher<T> : PublisherMass<T>
		{
			public bool fired;

			public override void Send(T eventData)
			{
				// Set before delivery, so the point counts as sent even if base.Send throws.
				fired = true;
				base.Send( eventData );
			}
		}
	}
}
