/*
 * Wraps a legacy Animation so that states can be played by index or clip name with completion
 * callbacks, timed events, or hiding at the end. Awake indexes the states. Every Play overload
 * runs through Play(int), which cancels this component's coroutines, and then starts a coroutine
 * that polls the Animation each frame.
 */
namespace BriteVel
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using System;


	public class AnimationWrapper : MonoBehaviour
	{
		public struct SimpleEvent
		{
			public float time;
			public Action callback;

			public SimpleEvent(float time, Action callback)
			{
				this.time = time;
				this.callback = callback;
			}
		}


		/// <summary>
		/// Maps each clip name to its index in states; a repeated clip name makes Awake throw.
		/// </summary>
		private Dictionary<string, int> stateDic;


		private AnimationState[] states;


		/// <summary>
		/// Reads the state that Play last started, so a Play call must come first.
		/// </summary>
		public float NormalizedTime
		{
			get
			{
				return currentState.normalizedTime;
			}
		}


		public bool IsPlaying
		{
			get
			{
				return anim.isPlaying;
			}
		}



		[SerializeField]
		private Animation anim;


		private AnimationState currentState;


		private void Awake()
		{
			stateDic = new Dictionary<string, int>();
			if (anim == null)
			{
				anim = GetComponent<Animation>();
			}
			states = new AnimationState[anim.GetClipCount()];
			int i = 0;
			foreach (AnimationState state in anim)
			{
				states[i] = state;
				stateDic.Add(state.clip.name, i);
				i++;
			}
		}


		public void Play(int stateIndex, SortedList<float, Action> actList, Action onAnimEnd)
		{
			if (actList == null || actList.Count == 0)
			{
				Play(stateIndex, onAnimEnd);
			}
			else
			{
				// Play(int) stops all coroutines, so it must run before the event coroutine
				// starts.
				Play(stateIndex);
				Queue<SimpleEvent> eventQueue = new Queue<SimpleEvent>(actList.Count);
				// SortedList keys are ascending, so the events are queued in time order.
				IList<float> keys = actList.Keys;
				IList<Action> values = actList.Values;
				for (int i = 0, length = actList.Count; i < length; i++)
				{
					eventQueue.Enqueue(new SimpleEvent(keys[i], values[i]));
				}
				StartCoroutine(WaitForEvent(eventQueue, onAnimEnd));
			}
		}


		public void Play(int stateIndex, float eventTime, Action eventAction, Action onAnimEnd)
		{
			if (eventAction == null)
			{
				Play(stateIndex, onAnimEnd);
			}
			else
			{
				Play(stateIndex);
				StartCoroutine(WaitForEvent(new SimpleEvent(eventTime, eventAction), onAnimEnd));
			}
		}


		public void Play(int stateIndex, Action callback)
		{
			Play(stateIndex);
			StartCoroutine(WaitForEnd(callback));
		}


		public void PlayAndHide()
		{
			Play();
			StartCoroutine(HideOnStop());
		}


		public void PlayAndAcquire(PoolItem poolItem)
		{
			Play();
			StartCoroutine(AcquireOnStop(poolItem));
		}


		public void Play(string animName, Action callback)
		{
			Play(animName);
			StartCoroutine(WaitForEnd(callback));
		}


		/// <summary>
		/// Index 0 is the first state enumerated in Awake.
		/// </summary>
		public void Play()
		{
			Play(0);
		}


		public void Play(string clipName)
		{
			Play(stateDic[clipName]);
		}


		/// <summary>
		/// 停止所有之前的携程，并停止播放动画
		/// </summary>
		/// <param name="stateIndex"></param>
		public void Play(int stateIndex)
		{
			// Starting any play drops the callbacks still pending from the previous one.
			StopAllCoroutines();
			anim.Stop();

			currentState = states[stateIndex];
			currentState.time = 0;
			anim.Play(currentState.name);
		}


		IEnumerator WaitForEnd(Action callback)
		{
			while (anim.isPlaying)
			{
				yield return null;
			}
			
			callback();
		}


		IEnumerator WaitForEvent(Queue<SimpleEvent> eventQueue, Action onAnimEnd)
		{
			// If the animation stops early, events not yet reached are dropped, but onAnimEnd
			// still runs.
			while (eventQueue.Count > 0 && anim.isPlaying)
			{
				SimpleEvent sEvent = eventQueue.Peek();
				// Times are in seconds of the state, not normalized. Several due events fire in
				// the same frame: with events at 0.2 and 0.5 and a time of 0.6, both run before
				// the next yield.
				if (sEvent.time < currentState.time)
				{
					sEvent.callback();
					eventQueue.Dequeue();
				}
				else
				{
					yield return null;
				}
			}
			
			while (anim.isPlaying)
			{
				yield return null;
			}
			onAnimEnd();
		}


		IEnumerator WaitForEvent(SimpleEvent simpleEvent, Action onAnimEnd)
		{
			while (anim.isPlaying)
			{
				if (simpleEvent.time < currentState.time)
				{
					simpleEvent.callback();
					break;
				}
				else
				{
					yield return null;
				}
			}

			while (anim.isPlaying)
			{
				yield return null;
			}
			onAnimEnd();
		}


		IEnumerator HideOnStop()
		{
			while (anim.isPlaying)
			{
				yield return null;
			}
			gameObject.SetActive(false);
		}


		IEnumerator AcquireOnStop(PoolItem poolItem)
		{
			while (anim.isPlaying)
			{
				yield return null;
			}
			poolItem.Acquire();
		}
	}
}
