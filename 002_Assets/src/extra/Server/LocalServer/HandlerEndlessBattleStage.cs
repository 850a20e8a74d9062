/*
 * Handles three local-server requests against LocalData: entering an endless battle, finishing
 * one, and continuing a lost quest. Entry works out what the chosen payment would leave, refuses
 * when that is negative, then charges it and builds the battle. Finishing grants experience, mails
 * the rewards of the waves reached, keeps the best score and uses up the items spent.
 */
using System;
using EldeVio.House;
using EldeVio.Request;
using PresentData = EldeVio.House.PresentData;

namespace Connection.LocalServer
{
    /// <summary>
    /// Entering an endless battle: free once an hour, else for its tickets or a diamond; the answer names what was paid and what is left.
    /// </summary>
    public class HandlerEndlessBattleStage : HandlerGeneric<EndlessBattleStage>
    {
        const float FREE_COOLDOWN = 3600f;

        public override object Handle(EndlessBattleStage request)
        {
            // Held by ref, so the diamond payment below writes to LocalData.User's own storage.
            ref EldeVio.House.UserData user = ref LocalData.User;
            // A stage id that matches nothing gives Array.Find's default, whose null id sends the
            // switch below to None.
            EldeVio.House.EndlessBattle battle = Array.Find(LocalData.EndlessBattles, b => b.id == request.stageID);
            // Starts at -1, so None or any other resource type is refused below.
            int left = -1;
            switch (battle.id == null ? EndlessBattleStage.ResourceType.None : request.resType)
            {
                case EndlessBattleStage.ResourceType.Free:
                    // Free entry leaves 0 once the cooldown time has passed and -1 while it still
                    // runs.
                    left = DateTime.Now < LocalData.EndlessFree ? -1 : 0;
                    break;
                case EndlessBattleStage.ResourceType.Ticket:
                    // For example, 3 tickets and a cost of 2 leave 1, while 1 ticket leaves -1 and
                    // is refused.
                    left = LocalData.ItemCount(Item.UniqKey.EndlessTickets) - battle.cost;
                    break;
                case EndlessBattleStage.ResourceType.Diamond:
                    left = user.resources.diamonds - 1;
                    break;
            }
            if (left < 0)
            {
                // Refused before anything is charged: empty settings, no payment, nothing left and
                // no cooldown.
                return request.BuildResponseData(new EndlessBattleStage.Response(new EldeVio.Battle.BattleSettings(), EndlessBattleStage.ResourceType.None, 0, 0f));
            }
            switch (request.resType)
            {
                case EndlessBattleStage.ResourceType.Free: LocalData.EndlessFree = DateTime.Now.AddSeconds(FREE_COOLDOWN); break;
                case EndlessBattleStage.ResourceType.Ticket: LocalData.AddItem(Item.UniqKey.EndlessTickets, -battle.cost); break;
                case EndlessBattleStage.ResourceType.Diamond: user.resources.diamonds = left; break;
            }
            // Every enemy id of the master data is passed on, with the chosen helper and items.
            EldeVio.Battle.BattleSettings settings = HandlerQuestBattle.BuildBattle(battle.id, Array.ConvertAll(LocalData.Master.enemies.enemy, u => u.id), 10, request.friendUnitId, request.items);
            // The last value is the seconds until the next free entry, never below 0.
            return request.BuildResponseData(new EndlessBattleStage.Response(settings, request.resType, left, (float)Math.Max(0, (LocalData.EndlessFree - DateTime.Now).TotalSeconds)));
        }
    }

    /// <summary>
    /// The end of an endless battle: the score, and the rewards of the waves reached sent to the mailbox.
    /// </summary>
    public class HandlerEndlessBattleFinished : HandlerGeneric<EndlessBattleFinished>
    {
        public override object Handle(EndlessBattleFinished request)
        {
            ref EldeVio.House.UserData user = ref LocalData.User;
            EldeVio.House.EndlessBattle battle = Array.Find(LocalData.EndlessBattles, b => b.id == request.stageId);
            // Wave 4 after 37.8 seconds scores 4 * 100 + 37 = 437, because the cast drops the
            // fraction.
            int score = request.stats.wave * 100 + (int)request.stats.timeElapsed;
            System.Collections.Generic.List<PresentData> presents = new System.Collections.Generic.List<PresentData>();
            foreach (EldeVio.House.EndlessBattle.Reward reward in battle.rArr ?? new EldeVio.House.EndlessBattle.Reward[0])
            {
                if (reward.wIndex > request.stats.wave + 1) continue;   // stats.wave counts from 0: the player is shown one more
                // Experience is granted at once, while coins, diamonds and an item are sent with
                // LocalData.Send and listed in the answer.
                LocalData.AddExp(reward.exp);
                if (reward.c > 0) presents.Add(LocalData.Send(PresentData.PresentType.Coins, "0", reward.c, battle.title));
                if (reward.d > 0) presents.Add(LocalData.Send(PresentData.PresentType.Diamonds, "0", reward.d, battle.title));
                if (reward.iId != null) presents.Add(LocalData.Send(PresentData.PresentType.Item, reward.iId, reward.iCount, battle.title));
            }
            int index = Array.FindIndex(user.endlessProgress, p => p.endlessId == battle.id);
            // Only a higher score replaces the stored best. An unknown stage stores nothing and
            // answers a score of 0.
            if (battle.id != null && (index < 0 || user.endlessProgress[index].score < score))
            {
                EndlessBattleProgress best = new EndlessBattleProgress(battle.id, request.stats.wave, score, 0f);
                if (index < 0) user.endlessProgress = LocalData.Add(user.endlessProgress, new[] { best }); else user.endlessProgress[index] = best;
            }
            // The items spent are used up whether or not the stage was known.
            LocalData.UseItems(request.itemStat);
            return request.BuildResponseData(new EndlessBattleFinished.Response(battle.id == null ? 0 : score, presents.ToArray()));
        }
    }

    /// <summary>
    /// Continuing a lost quest costs a diamond: the answer is the diamonds left, or -1 without one (or for an unknown quest).
    /// </summary>
    public class HandlerBattleContinue : HandlerGeneric<BattleContinue>
    {
        public override object Handle(BattleContinue request)
        {
            if (LocalData.User.resources.diamonds < 1 || HandlerQuestBattle.FindQuest(request.stageId).id == null)
            {
                return request.BuildResponseData(new BattleContinue.Result(-1));
            }
            // The count is lowered before it is read, so 5 diamonds answer 4.
            return request.BuildResponseData(new BattleContinue.Result(--LocalData.User.resources.diamonds));
        }
    }
}
