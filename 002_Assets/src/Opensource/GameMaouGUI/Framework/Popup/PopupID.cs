namespace MaisonGUI
{
	// The key each Popup of the scene registers under.
	public enum PopupID
	{
		Ok,
		CancelOK,
		TermOfUse,
		NamePromt,
		LanguageSelection,
		Download,
		GameSettings,
		MonsterSelect,
		MonsterStatus,
		FurnitureSelect,
		FurnitureStats,
		PurchaseConfirm,
		StaminaRefill,
		MagicLvUp,
		MailBox,
		DailyPresent,
		DailyPresentWeekly,
		DailyPresentMonthly,
		NewsList,
		RateUs,
		FBReward,
		FriendRequest,
		Clear,
		Reward,
		QuestClear,
		QuestClear_Endless,
		BattleContinue,
	}

	// The title and message every message popup shows.
	public class PopupMsgData
	{
		public string title;
		public string message;

		public PopupMsgData(string title, string message)
		{
			this.title = title;
			this.message = message;
		}
	}
}
