/*
 * Data for endless battle events and a player's progress in one. EndlessBattle describes an event
 * with its ticket cost, its texts, the seconds left and a Reward array; EndlessBattleProgress
 * records the best wave, the score and a cool-down in seconds for one endless id.
 */
namespace EldeVio.House
{
	public struct EndlessBattle
	{
		public string id;
		public string title;
		public string bundleName;
		public int cost;
		public string desc;
		public string reward;
		public Reward[] rArr;
		public float secLeft;

		/// <summary>
		/// The call to this() zero-initialises every field first; the body then assigns all eight
		/// fields anyway.
		/// </summary>
		public EndlessBattle(string id, string title, string bundleName, int costTickets, string description, string rewardDescription, Reward[] rewardArray, float secondsLeftUntilEnd) : this()
		{
			this.id = id;
			this.title = title;
			this.bundleName = bundleName;
			this.cost = costTickets;
			this.desc = description;
			this.reward = rewardDescription;
			this.secLeft = secondsLeftUntilEnd;
			this.rArr = rewardArray;
		}

		/// <summary>
		/// One reward tied to a wave index: d, c and exp take diamonds, coins and experience, iId
		/// and iCount give an item and its count, and msId a monster skin id.
		/// </summary>
		public struct Reward
		{
			public int wIndex;
			public int d;
			public int c;
			public int exp;
			public string iId;
			public int iCount;
			public string msId;

			public Reward(int waveIndex, int diamonds, int coins, int experiance, string itemId, int itemCount, string monsterSkinId)
			{
				this.d = diamonds;
				this.c = coins;
				this.exp = experiance;
				this.wIndex = waveIndex;
				this.iId = itemId;
				this.iCount = itemCount;
				this.msId = monsterSkinId;
			}
		}
	}

	public struct EndlessBattleProgress
	{
		public string endlessId;
		public int bestWave;
		public int score;
		public float coolDown;

		public EndlessBattleProgress(string endlessId, int bestWave, int score, float coolDownInSeconds)
		{
			this.endlessId = endlessId;
			this.bestWave = bestWave;
			this.score = score;
			this.coolDown = coolDownInSeconds;
		}
	}
}
