namespace MaisonGUI
{
	// The key each Background of the scene registers under.
	public enum BackgroundID
	{
		None,
	}
}
