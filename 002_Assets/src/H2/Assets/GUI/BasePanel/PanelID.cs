namespace MaisonGUI
{
	// The key each Panel of the scene registers under.
	public enum PanelID
	{
		NONE,
		RoomEdit,
		Lounge,
		Room,
		Sell,
		Fusion,
	}
}
