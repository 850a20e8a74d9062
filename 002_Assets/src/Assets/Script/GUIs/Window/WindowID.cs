namespace MaisonGUI
{
	// The key each Window of the scene registers under; its name is the window's label.
	public enum WindowID
	{
		None,
		Empty,
		Hotel,
		Quest,
		QuestView,
		QuestConfirm,
		EndlessBattle,
		EndlessBattleConfirm,
		SpecialBattleView,
		FriendWindow,
		FriendSelection,
		Mao,
		DiamondShop,
		Gacha,
		RoomEdit,
		Shop,
	}
}
