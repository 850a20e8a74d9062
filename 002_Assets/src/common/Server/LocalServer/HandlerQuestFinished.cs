/*
 * Settles a finished quest, normal or daily: it grades the result, pays the reward, friend points
 * and magic points, saves the best progress and uses up the items spent in battle. It looks the
 * quest up through HandlerQuestBattle.FindQuest, so daily quests are found as well.
 */
using EldeVio;
using EldeVio.Request;
using EldeVio.House;
using EldeVio.Battle;
namespace Connection.LocalServer
{
	public class HandlerQuestFinished : HandlerGeneric<EldeVio.Request.QuestFinished>
    {
		public override object Handle(EldeVio.Request.QuestFinished request)
		{
			return request.BuildResponseData(Finish(request));
		}

		// A won quest pays its reward (the cleared reward once it was won before) and the helper's friend points; a lost or unknown one pays nothing.
		public static EldeVio.Request.QuestFinished.Response Finish(EldeVio.Request.QuestFinished request)
		{
			ref EldeVio.House.UserData user = ref LocalData.User;
			Quest quest = HandlerQuestBattle.FindQuest(request.stageId);
			// 0 means lost or unknown, 1 that the house was destroyed, 2 that the maou was
			// touched, and 3 a win with neither.
			int grade = !request.stats.win || quest.id == null ? 0 : request.stats.houseDestroyed ? 1 : request.stats.maouTouched ? 2 : 3;
			int progress = System.Array.FindIndex(user.questsProgress, p => p.questId == quest.id);
			// A quest already in the progress list pays its rc reward, and a first clear pays r.
			Quest.Reward reward = grade == 0 ? new Quest.Reward() : progress >= 0 ? quest.rc : quest.r;
			// For example, grade 3 with 4 dead monsters scores 340.
			int score = grade * 100 + request.stats.deadMonsters * 10;
			// The helper is searched only among the local players, and only after a win.
			FriendData friend = grade == 0 ? new FriendData() : System.Array.Find(LocalData.Players, f => f.userId == request.friendId);
			LocalData.AddExp(reward.exp);
			user.resources.gold += reward.c;
			user.resources.diamonds += reward.d;
			user.resources.friend += friend.friendPts;
			user.userMagic.magicPts += grade;
			// Progress is saved when the quest is new or the new score beats the stored one.
			if (grade > 0 && (progress < 0 || user.questsProgress[progress].score < score))
			{
				QuestProgress done = new QuestProgress(quest.id, score, grade, request.stats.timeElapsed);
				if (progress < 0) user.questsProgress = LocalData.Add(user.questsProgress, new[] { done }); else user.questsProgress[progress] = done;
			}
			// Items are used up whether the battle was won or lost.
			LocalData.UseItems(request.itemStat);
			return new EldeVio.Request.QuestFinished.Response(grade, score, user.exp, user.resources.friend, friend.coolDown, user.resources.diamonds, user.resources.gold, user.resources.stamina, user.maou, user.userMagic.magicPts);
		}
    }
}
