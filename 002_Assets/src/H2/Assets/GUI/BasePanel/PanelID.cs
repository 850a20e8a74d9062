namespace MaisonGUI
{
	// The key each Panel of the scene registers under.
	public enum PanelID
	{
		NONE,
		RoomEdit,
		Friends,
		FriendRequests,
		Lounge,
		Room,
		Sell,
		Fusion,
	}
}
