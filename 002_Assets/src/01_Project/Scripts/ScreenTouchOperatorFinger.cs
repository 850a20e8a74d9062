/*
 * Converts Unity's touch list into ScreenTouch records, one slot per finger id, with
 * screen-normalized positions, per-finger timing and a unique id assigned on Began. The consumer
 * must alternate calls. InputDataAvalible fills the slots and returns true, and GetInputData hands
 * out a copy and marks the data Sent. The next InputDataAvalible call then only clears the slots
 * whose touch ended or was cancelled, and returns false.
 */
using UnityEngine;

namespace BriteVel.Input
{
	public class ScreenTouchOperatorFinger : IScreenTouchOperator
	{
		private enum State
		{
			Read,
			Sent
		}

		/// <summary>
		/// Per-finger times measured against timeCounter: when the touch began and when its slot
		/// was last updated.
		/// </summary>
		private class TouchTimeWatch
		{
			public double timeStart;
			public double timePrevUpdate;

			public void Reset()
			{
				this.timeStart = 0;
				this.timePrevUpdate = 0;
			}
		}

		private State state;

		private ScreenTouch[] prevScreenTouch;
		private TouchTimeWatch[] screenTimeWatch;

		/// <summary>
		/// Frame time accumulated while any touch is down; it is reset to 0 once no touches remain.
		/// </summary>
		private double timeCounter;

		public ScreenTouchOperatorFinger()
		{
			this.prevScreenTouch = new ScreenTouch[ScreenTouchData.MaxFingerCount];
			this.screenTimeWatch = new TouchTimeWatch[this.prevScreenTouch.Length];

			for (int i = 0, imax = this.screenTimeWatch.Length; i < imax; i++) {
				this.screenTimeWatch[i] = new TouchTimeWatch();
			}

			this.state = State.Read;
		}

		bool IScreenTouchOperator.InputDataAvalible()
		{
			switch (this.state) {
				case State.Sent:
					for (int i = 0, imax = this.prevScreenTouch.Length; i < imax; i++)
					{
						switch (this.prevScreenTouch[i].Phase) {
							case ScreenTouchPhase.Ended:
							case ScreenTouchPhase.Canceled:
								this.prevScreenTouch[i] = new ScreenTouch();
								break;
						}
					}

					this.state = State.Read;
					return false;
			}

			var touches = UnityEngine.Input.touches;

			if (touches.Length > 0)
			{
				for (int i = 0, imax = touches.Length; i < imax; i++) {
					var touch = touches[i];
					int touchIndex = touch.fingerId;
					// Finger ids beyond the slot count are dropped.
					if (touchIndex >= this.prevScreenTouch.Length) { continue; }

					var prevScreenTouch = this.prevScreenTouch[touchIndex];
					int touchUniqID = prevScreenTouch.UniqID;
					var timeWatch = this.screenTimeWatch[touchIndex];

					double timeElapsed = this.timeCounter - timeWatch.timePrevUpdate;
					double timeElapsedStart = this.timeCounter - timeWatch.timeStart;

					timeWatch.timePrevUpdate = this.timeCounter;

					ScreenTouchPhase touchPhase = ScreenTouchPhase.None;

					Vector2 posStart = prevScreenTouch.PositionStart;
					Vector2 pos = touch.position;
					// Positions and deltas become fractions of the screen size: x = 540 on a
					// 1080-pixel-wide screen gives 0.5.
					pos.x = pos.x / UnityEngine.Screen.width;
					pos.y = pos.y / UnityEngine.Screen.height;

					Vector2 delta = touch.deltaPosition;
					delta.x = delta.x / UnityEngine.Screen.width;
					delta.y = delta.y / UnityEngine.Screen.height;

					switch (touch.phase)
					{
						case UnityEngine.TouchPhase.Began:
							// A new press gets a fresh unique id, zeroed timers and delta, and the
							// current position as its start position. All other phases keep the id
							// and start position already stored in the slot.
							touchUniqID = ScreenTouch.NextTouchID;
							timeElapsed = 0;
							timeElapsedStart = 0;

							timeWatch.timeStart = this.timeCounter;

							posStart = pos;
							delta.x = 0;
							delta.y = 0;
							touchPhase = ScreenTouchPhase.Began;
							break;

						case UnityEngine.TouchPhase.Canceled:
							touchPhase = ScreenTouchPhase.Canceled;
							break;

						case UnityEngine.TouchPhase.Ended:
							touchPhase = ScreenTouchPhase.Ended;
							break;

						case UnityEngine.TouchPhase.Moved:
							touchPhase = ScreenTouchPhase.Moved;
							break;

						case UnityEngine.TouchPhase.Stationary:
							touchPhase = ScreenTouchPhase.Stationary;
							break;
					}

					var newScreenTouch = new ScreenTouch(
						touchUniqID,
						touchPhase,
						posStart,
						pos,
						delta,
						(float) timeElapsedStart,
						(float) timeElapsed,
						touch.tapCount
					);

					this.prevScreenTouch[touchIndex] = newScreenTouch;
				}

				// Advanced only after the touches are stamped, so this frame's times use the
				// counter value from before this frame's delta.
				this.timeCounter += Time.deltaTime;

				return true;
			}

			this.timeCounter = 0;
			return false;
		}

		ScreenTouchData IScreenTouchOperator.GetInputData()
		{
			this.state = State.Sent;
			// The returned array is a separate copy, so later slot replacements do not show up in
			// data already handed out.
			return new ScreenTouchData((ScreenTouch[]) this.prevScreenTouch.Clone());
		}
	}
}
