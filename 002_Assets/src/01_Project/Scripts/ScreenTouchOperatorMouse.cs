/*
 * Converts mouse buttons and the scroll wheel into touch-style data for IScreenTouchOperator
 * callers, keeping one ScreenTouch slot per mouse button index 0 to 2. InputDataAvalible polls
 * Unity input each frame and rewrites the slots through UpdateTouchArray, and GetInputData then
 * hands out a copy of them. A small state machine spaces the reads: after an ordinary read is
 * fetched, the next poll returns false. A wheel turn with no button held is replayed over three
 * polls as a two-finger gesture in slots 0 and 1 (Began, Moved, Ended), with the fingers spaced by
 * currentFingerDistance.
 */
using UnityEngine;

namespace BriteVel.Input
{
	public class ScreenTouchOperatorMouse : IScreenTouchOperator
	{
		private enum State
		{
			InputRead,
			InputScrollEmulation,
			InputScrollEmulationEnd,
			InputSent
		}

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
		/// <summary>
		/// Parallel to prevScreenTouch: index i times the touch in slot i.
		/// </summary>
		private TouchTimeWatch[] touchTimeWatch;

		private double timer;

		protected float doubleClickTimeOut = 0.5f;
		protected float normalFingerDistance = 0.05f;
		protected float mouseWheelMultipler = 0.1f;

		/// <summary>
		/// Per-index offset added to both coordinates in UpdateTouchArray. The wheel changes it,
		/// and it falls back to normalFingerDistance when the wheel is idle or a scroll gesture
		/// ends.
		/// </summary>
		private float currentFingerDistance = 0.05f;

		public ScreenTouchOperatorMouse()
		{
			this.prevScreenTouch = new ScreenTouch[3];
			this.touchTimeWatch = new TouchTimeWatch[this.prevScreenTouch.Length];

			for (int i = 0, imax = this.touchTimeWatch.Length; i < imax; i++) {
				this.touchTimeWatch[i] = new TouchTimeWatch();
			}

			this.state = State.InputRead;

			this.currentFingerDistance = normalFingerDistance;
		}

		bool IScreenTouchOperator.InputDataAvalible()
		{
			float mouseWheel = UnityEngine.Input.GetAxis("Mouse ScrollWheel");

			var posMouse = (Vector2) UnityEngine.Input.mousePosition;
			// Positions are normalized to 0..1 of the screen, so values outside that range mean
			// the cursor left the window.
			posMouse.x = posMouse.x / UnityEngine.Screen.width;
			posMouse.y = posMouse.y / UnityEngine.Screen.height;

			var deltaTime = Time.deltaTime;

			this.timer += deltaTime;

			switch (this.state) {
				case State.InputSent:
					this.state = State.InputRead;
					return false;

				case State.InputScrollEmulation:
					this.state = State.InputScrollEmulationEnd;
					this.currentFingerDistance += mouseWheel;
					// The timer also advanced above, so it moves by two frame deltas in each
					// emulation step.
					this.timer += deltaTime;
					this.UpdateTouchArray(0, ScreenTouchPhase.Moved, posMouse, this.timer);
					this.UpdateTouchArray(1, ScreenTouchPhase.Moved, posMouse, this.timer);

					return true;

				case State.InputScrollEmulationEnd:
					this.state = State.InputRead;
					this.timer += deltaTime;
					this.UpdateTouchArray(0, ScreenTouchPhase.Ended, posMouse, this.timer);
					this.UpdateTouchArray(1, ScreenTouchPhase.Ended, posMouse, this.timer);
					this.currentFingerDistance = this.normalFingerDistance;
					return true;
			}


			bool mouseButtonPressed = false;

			ScreenTouchPhase touchPhase = ScreenTouchPhase.None;

			// touchPhase and mouseButtonPressed are not reset per index. Once a higher button
			// yields a phase, each lower index is also sent to UpdateTouchArray with the latest
			// phase.
			for (int i = 2; i > -1; i--)
			{
				if (UnityEngine.Input.GetMouseButtonDown(i))
				{
					touchPhase = ScreenTouchPhase.Began;
				}
				else if (UnityEngine.Input.GetMouseButton(i))
				{
					touchPhase = ScreenTouchPhase.Stationary;
				}
				else if (UnityEngine.Input.GetMouseButtonUp(i))
				{
					touchPhase = ScreenTouchPhase.Ended;
				}

				if(!mouseButtonPressed) {
					mouseButtonPressed = touchPhase != ScreenTouchPhase.None;
				}

				if(mouseButtonPressed) {
					UpdateTouchArray(i, touchPhase, posMouse, this.timer);
				}
				else {
					// Slots that ended or were canceled drop to None, so Ended is reported for one
					// read only.
					var prevMouseBtnTouch = prevScreenTouch[i];

					switch (prevMouseBtnTouch.Phase) {
						case ScreenTouchPhase.Ended:
						case ScreenTouchPhase.Canceled:
							prevScreenTouch[i] = new ScreenTouch(prevMouseBtnTouch, ScreenTouchPhase.None);
							break;
					}
				}
			}

			// Example: distance 0.05 and wheel 0.1 give 0.05 + 0.1 * 0.1 = 0.06, so with the
			// cursor at (0.5, 0.5) slot 1 begins at (0.56, 0.56).
			this.currentFingerDistance += mouseWheel * this.mouseWheelMultipler;

			if (!mouseButtonPressed)
			{
				if (mouseWheel != 0)
				{
					if (posMouse.x < 0 || posMouse.x > 1 || posMouse.y < 0 || posMouse.y > 1) { return false; }

					UpdateTouchArray(0, ScreenTouchPhase.Began, posMouse, 0);
					UpdateTouchArray(1, ScreenTouchPhase.Began, posMouse, 0);
					// The timer restarts here, so the emulated Moved and Ended times count from
					// the wheel turn.
					this.timer = 0;
					this.state = State.InputScrollEmulation;

					return true;
				}
				else
				{
					this.currentFingerDistance = this.normalFingerDistance;
				}
			}

			return mouseButtonPressed;
		}

		ScreenTouchData IScreenTouchOperator.GetInputData()
		{
			// Only ordinary reads arm the skipped poll, so the scroll emulation steps run on
			// consecutive polls.
			if (this.state == State.InputRead)
			{
				this.state = State.InputSent;
			}

			return new ScreenTouchData( (ScreenTouch[]) this.prevScreenTouch.Clone() );
		}

		private void UpdateTouchArray(int i, ScreenTouchPhase touchPhase, Vector2 posMouse, double time)
		{
			ScreenTouch prevMouseBtnTouch = this.prevScreenTouch[i];
			int uniqID = prevMouseBtnTouch.UniqID;

			switch (prevMouseBtnTouch.Phase)
			{
				case ScreenTouchPhase.None:
				case ScreenTouchPhase.Ended:
				case ScreenTouchPhase.Canceled:
					// An inactive slot only reacts to Began. Any other phase leaves it unchanged,
					// apart from Canceled, which is cleared to None.
					if (touchPhase != ScreenTouchPhase.Began)
					{
						if(prevMouseBtnTouch.Phase == ScreenTouchPhase.Canceled) {
							this.prevScreenTouch[i] = new ScreenTouch(prevMouseBtnTouch, ScreenTouchPhase.None);
						}
						return;
					}
					break;
			}

			var timeWatch = this.touchTimeWatch[i];

			double timeElapsed = time - timeWatch.timePrevUpdate;
			double timeElapsedStart = time - timeWatch.timeStart;
			int clickCount = prevMouseBtnTouch.TapCount;

			// Slot 0 sits on the cursor. Slots 1 and 2 are offset diagonally by one or two finger
			// distances.
			posMouse.x += i * this.currentFingerDistance;
			posMouse.y += i * this.currentFingerDistance;

			Vector2 delta = posMouse - prevMouseBtnTouch.Position;
			Vector2 posStart = prevMouseBtnTouch.PositionStart;

			switch (touchPhase)
			{
				case ScreenTouchPhase.Began:
					uniqID = ScreenTouch.NextTouchID;
					delta = Vector2.zero;

					// With a timeout of 0.5, a press at time 1.5 after an update at 1.2, at the
					// same position and with a prior TimeElapsed of at most 1.0, raises the tap
					// count. Any failed condition restarts it at 1.
					if (timeWatch.timePrevUpdate + this.doubleClickTimeOut < time || prevMouseBtnTouch.TimeElapsed > this.doubleClickTimeOut * 2f || posMouse != prevMouseBtnTouch.Position)
					{
						clickCount = 1;
					}
					else
					{
						clickCount++;
					}

					timeWatch.timeStart = time;
					timeWatch.timePrevUpdate = time;
					timeElapsedStart = 0;
					timeElapsed = 0;
					posStart = posMouse;
					break;

				case ScreenTouchPhase.Moved:
				case ScreenTouchPhase.Stationary:
					if (prevMouseBtnTouch.Position != posMouse)
					{
						touchPhase = ScreenTouchPhase.Moved;
					}

					// A held touch that leaves the 0..1 range is reported as Ended.
					if (posMouse.x < 0 || posMouse.x > 1 || posMouse.y < 0 || posMouse.y > 1)
					{
						touchPhase = ScreenTouchPhase.Ended;
					}
					break;

				case ScreenTouchPhase.Ended:
					switch (prevMouseBtnTouch.Phase)
					{
						case ScreenTouchPhase.None:
						case ScreenTouchPhase.Canceled:
							touchPhase = ScreenTouchPhase.None;
							break;
					}
					break;
			}

			timeWatch.timePrevUpdate = time;

			var newScreenTouch = new ScreenTouch
				(
					uniqID,
					touchPhase,
					posStart,
					posMouse,
					delta,
					(float) timeElapsedStart,
					(float) timeElapsed,
					clickCount
				);

			this.prevScreenTouch[i] = newScreenTouch;
		}
	}
}
