namespace BriteVel.Input
{
	public enum ScreenTouchPhase
	{
		None,
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled,
	}

	// A source of screen touches (fingers or the mouse) that ScreenTouchManager reads each frame.
	public interface IScreenTouchOperator
	{
		bool InputDataAvalible();

		ScreenTouchData GetInputData();
	}
}
