/*
 * Requests for entering and finishing endless battle stages, and for continuing a battle. Stage<T>
 * holds the stage id, the friend unit and the chosen items, which quest and endless entry requests
 * share; EndlessBattleStage adds how the entry is paid. EndlessBattleFinished passes the endless
 * id and item statistics to StageFinished and adds time and wave stats. The replies carry battle
 * settings, a score with presents, or a diamond total.
 */
using LitJson;
using EldeVio.Battle;
using EldeVio.House;

namespace EldeVio.Request
{
	/// <summary>
	/// T is the response type and passes straight through to Request&lt;T&gt;.
	/// </summary>
	public class Stage<T> : Request<T>
	{
		public string stageID;
		public string friendUnitId;
		public Item[] items;
		
		public Stage() : base()
		{}
		
		public Stage(string stageID, string friendUnitId, Item[] battleItems, IRequestSubscriber<T> subscriber):base(subscriber)
		{
			this.stageID = stageID;
			this.friendUnitId = friendUnitId;
			this.items = battleItems;
		}
	}

	public class EndlessBattleStage : Stage<EndlessBattleStage.Response>
	{
		/// <summary>
		/// The payment kind the client asks to enter with; the response echoes a ResourceType and
		/// puts the overall count of that resource in resNum.
		/// </summary>
		public ResourceType resType;

		public EndlessBattleStage():base()
		{}

		public EndlessBattleStage(string stageID, ResourceType resourceType, string friendUnitId, Item[] battleItems, IRequestSubscriber<Response> subscriber):base(stageID, friendUnitId, battleItems, subscriber)
		{
			this.resType = resourceType;
		}

		/// <summary>
		/// None is 0, so a request built with the parameterless constructor has resType None.
		/// </summary>
		public enum ResourceType
		{
			None,
			Free,
			Ticket,
			Diamond,
		}

		public struct Response
		{
			public BattleSettings battleSettings;
			public ResourceType resType;
			public int resNum;
			/// <summary>
			/// The time until the next entrance is allowed, taken from the constructor parameter of
			/// that name.
			/// </summary>
			public float coolDown;

			public Response(BattleSettings battleSettings, ResourceType resourceType, int overallResourceCount, float coolDownUntilNextEntrance)
			{
				this.battleSettings = battleSettings;
				this.resNum = overallResourceCount;
				this.resType = resourceType;
				this.coolDown = coolDownUntilNextEntrance;
			}
		}
	}

	public class EndlessBattleFinished : StageFinished<EndlessBattleFinished.Response>
	{
		public Statistics stats;

		public EndlessBattleFinished() : base()
		{}

		/// <summary>
		/// The subscriber here is a System.Action delegate rather than an IRequestSubscriber, so
		/// callers can pass a method or a lambda.
		/// </summary>
		public EndlessBattleFinished(string endlessId, ItemStatistics itemStatistics, Statistics stats, System.Action<Response> subscriber):base(endlessId, itemStatistics, subscriber)
		{
			this.stats = stats;
		}

		public struct Response
		{
			public int score;
			public House.PresentData[] presents;
			
			public Response(int score, House.PresentData[] presents)
			{
				this.score = score;
				this.presents = presents;
			}
		}

		public struct Statistics
		{
			public float timeElapsed;
			public int wave;
			
			public Statistics(float timeElapsed, int wave)
			{
				this.timeElapsed = timeElapsed;
				this.wave = wave;
			}
		}
	}

	/// <summary>
	/// Asks to continue the battle on stageId; the reply carries the user's overall diamond count.
	/// </summary>
	public class BattleContinue : Request<BattleContinue.Result>
	{
		public string stageId;

		public BattleContinue() : base()
		{}

		public BattleContinue(string stageId, System.Action<Result> subscriber):base(subscriber)
		{
			this.stageId = stageId;
		}
		
		public struct Result
		{
			public int overallDiamond;
			
			public Result(int userDiamond)
			{
				this.overallDiamond = userDiamond;
			}
		}
	}
}
