/*
 * Request to start a quest stage. It takes the stage id, the friend unit and the items from Stage,
 * and expects battle settings plus a Stamina value in reply.
 */
using LitJson;
using EldeVio.Battle;

namespace EldeVio.Request
{
	public class QuestBattle : Stage<QuestBattle.Response>
	{
		public QuestBattle() : base()
		{}
		
		/// <summary>
		/// Adds nothing to Stage; all four arguments go straight to it.
		/// </summary>
		public QuestBattle(string stageID, string friendUnitId, House.Item[] battleItems, IRequestSubscriber<Response> subscriber):base(stageID, friendUnitId, battleItems, subscriber)
		{}
		
		public struct Response
		{
			public BattleSettings battleSettings;
			public House.Resources.Stamina stamina;
			
			public Response(BattleSettings battleSettings, House.Resources.Stamina stamina)
			{
				this.battleSettings = battleSettings;
				this.stamina = stamina;
			}
		}
	}
}
