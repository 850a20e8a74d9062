/*
 * Drives a normalized progress value each frame and hands it to a subclass. Update turns frame
 * time into a fraction of the duration and advances a time publisher, which subscribers register
 * with at given times. UpdateValue then reshapes the result for the play mode and passes it to
 * EvaluateFunction. Play resets the timer, activates the component, then lets OnPlay set the start
 * state; Pause and Unpause only toggle activity.
 */
using UnityEngine;

namespace BriteVel
{
	abstract public class Interpolator : MonoCachedGeneric<Interpolator>
	{
		public enum PlayMode
		{
			Once,
			Loop,
			PingPongLoop,
			PingPong
		}

		[SerializeField]
		public float time = 1f;

		[SerializeField]
		private PlayMode playMode;

		[SerializeField]
		public bool unscaledDeltaTime;

		[SerializeField]
		public bool invertDirection;

		[SerializeField]
		private bool playOnAwake;

		private PublisherTimeEvent timePublisher = new PublisherTimeEvent(1);
		private bool isActive;

		abstract protected void OnPlay();

		abstract protected void EvaluateFunction(float t);

		public PlayMode Mode
		{
			get
			{
				return this.playMode;
			}

			set
			{
				this.playMode = value;

				// Only Loop and PingPongLoop make the timer wrap; Once and PingPong run it without
				// looping.
				switch (this.playMode) {
					case PlayMode.Loop:
					case PlayMode.PingPongLoop:
						this.timePublisher.Loop = true;
						break;

					default:
						this.timePublisher.Loop = false;
						break;
				}
			}
		}

		private bool IsActive
		{
			get
			{
				return this.isActive;
			}

			// Also sets enabled, so Unity stops calling Update while the interpolator is inactive.
			set
			{
				this.isActive = value;
				this.enabled = this.isActive;
			}
		}

		private void Update()
		{
			if (this.isActive)
			{
				float deltaTime;

				if (this.unscaledDeltaTime)
				{
					deltaTime = UnityEngine.Time.unscaledDeltaTime;
				}
				else
				{
					deltaTime = UnityEngine.Time.deltaTime;
				}

				// Turns seconds into a fraction of the duration: with time 2 and a 0.016 s frame,
				// the timer advances 0.008. A zero duration freezes progress instead of dividing
				// by zero.
				deltaTime = this.time != 0 ? deltaTime / this.time : 0;

				this.UpdateValue(this.timePublisher.UpdateTimer(deltaTime));
			}
		}

		public void Play()
		{
			this.timePublisher.ResetTimer();
			this.IsActive = true;
			this.OnPlay();
		}

		public void Unpause()
		{
			this.IsActive = true;
		}

		public void Pause()
		{
			this.IsActive = false;
		}

		public void ForceToEnd()
		{
			this.UpdateValue(this.timePublisher.ForceToEnd());
		}

		public void Unsubscribe(float t, object subscriber)
		{
			this.timePublisher.Unsubscribe(t, subscriber);
		}

		public void Subscribe<E>(float t, ISubscriber<float, E> subscriber, E eventID)
		{
			this.timePublisher.Subscribe<E>(t, subscriber, eventID);
		}

		public void SubscribeDataOnly(float t, ISubscriberDataOnly<float> subscriber)
		{
			this.timePublisher.SubscribeDataOnly(t, subscriber);
		}

		public void Unsubscribe(object subscriber)
		{
			this.timePublisher.Unsubscribe(subscriber);
		}

		public void ClearSubscrubers()
		{
			this.timePublisher.ClearSubscrubers();
		}

		protected override void Awake()
		{
			base.Awake();

			this.IsActive = this.playOnAwake;
			// Runs the Mode setter so the publisher's loop flag matches the serialized mode.
			this.Mode = this.playMode;
		}

		private void UpdateValue(float t)
		{
			switch (this.playMode) {
				case PlayMode.PingPongLoop:
				case PlayMode.PingPong:
					// Folds one pass into an out-and-back: t 0.25 gives 0.5, t 0.5 gives 1, and t
					// 0.75 gives 1 - 0.25 * 2 = 0.5.
					if (t > 0.5f) {
						t = 1 - (t - 0.5f) * 2f;
					}
					else {
						t *= 2;
					}
					break;

				default:
					// Clamps the last frame to exactly 1 and disables the component so that Update
					// stops.
					if (t >= 1) {
						t = 1;
						this.enabled = false;
					}
					break;
			}

			this.EvaluateFunction(t);
		}
	}
}
