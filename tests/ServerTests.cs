/*
 * Every test goes through Send. It connects once, sets the request's callback and hands the
 * request to Net.Request, then steps Program.Run frame by frame until the callback fires. Through
 * User, a ref to LocalData.User, a test sets gold, stamina, diamonds or lists on the server's
 * player before a request. LocalData gives the master data, items, mail, other players and the
 * daily dates. A test that needs a limit, such as exact stamina or a full box, sets it first
 * instead of trusting what earlier tests left.
 */
using Play;
using System.IO;
using System;
using System.Linq;
using Connection;
using Connection.LocalServer;
using EldeVio.House;
using EldeVio.Request;
using Xunit;
using PresentData = EldeVio.House.PresentData;
using Gacha = EldeVio.Request.Gacha;

namespace Tests
{
    // Each request kind the game sends goes through Net and the frame loop to the local server and back to its callback.
    // The server's data is shared by all tests: each expectation is computed from the state before its request.
    public class ServerTests
    {
        /// <summary>
        /// Static, so Net.ConnectToMaster is called once for the whole class, before the first
        /// request.
        /// </summary>
        static bool connected;

        /// <summary>
        /// A ref return: assignments such as User.resources.gold = 1000 write into LocalData.User
        /// itself, not into a copy, even when UserData is a struct.
        /// </summary>
        static ref EldeVio.House.UserData User { get { return ref LocalData.User; } }

        static T Send<T>(Request<T> request)
        {
            if (!connected)
            {
                Net.ConnectToMaster();
                connected = true;
            }
            // answer stays default until the callback runs. If 300 frames of Program.FrameTime
            // pass without it, the test fails, naming the request type.
            bool answered = false;
            T answer = default(T);
            request.SetSubscriber((T data) => { answer = data; answered = true; });
            Net.Request(request);
            for (int i = 0; i < 300 && !answered; i++) Program.Run(Program.FrameTime);
            Assert.True(answered, request.GetType().Name + " got no answer");
            return answer;
        }

        static PresentData Mail(PresentData.PresentType type, string typeId, int quantity)
        {
            // Puts a present straight into the player's mailbox, with "test" as the last argument,
            // and returns it so a test can accept it by its id.
            return LocalData.Send(type, typeId, quantity, "test");
        }

        static int Items(Item.UniqKey key) { return LocalData.ItemCount(key); }

        /// <summary>
        /// A known stage for the battle tests: the first quest of the first country of the first
        /// map.
        /// </summary>
        static Quest WorldQuest { get { return LocalData.Master.map[0].countries[0].quests[0]; } }

        // --- connection, master data, player ---

        [Fact]
        public void HandshakeAcceptsThisClientAndRefusesAnOlderOneOrOlderResources()
        {
            int resources = HandlerDownloadableResources.VERSION;
            // The current client and resource versions get OK. One client version lower gets
            // ClientOutdated, and one resource version lower gets ResourcesOutdated.
            Assert.Equal(Handshake.Message.OK, Send(new Handshake { vClient = Settings.Config.ClientVersion, vResource = resources }).messageType);
            Assert.Equal(Handshake.Message.ClientOutdated, Send(new Handshake { vClient = Settings.Config.ClientVersion - 1, vResource = resources }).messageType);
            Assert.Equal(Handshake.Message.ResourcesOutdated, Send(new Handshake { vClient = Settings.Config.ClientVersion, vResource = resources - 1 }).messageType);
        }

        [Fact]
        public void GameDataIsConsistentMasterData()
        {
            // The master data sent must hold together. Every quest's enemy ids are among the
            // enemies, each gacha type has a gacha with a positive cost, and each item key has an
            // item. Every furniture costs more than it sells for, and the tutorials match
            // LocalData's, in order.
            EldeVio.Client.GameData data = Send(new GameData()).DecompressGameData();
            string[] enemies = data.enemies.enemy.Select(u => u.id).ToArray();
            Assert.All(data.map.SelectMany(m => m.countries).SelectMany(c => c.quests), q => Assert.Subset(enemies.ToHashSet(), q.enemyIDs.ToHashSet()));
            Assert.All(Enum.GetValues(typeof(EldeVio.House.Gacha.Type)).Cast<EldeVio.House.Gacha.Type>(), t => Assert.Contains(data.gacha, g => g.type == t && g.resCost > 0));
            Assert.All(Enum.GetValues(typeof(Item.UniqKey)).Cast<Item.UniqKey>(), k => Assert.Contains(data.item, i => i.id == k));
            Assert.All(data.furniture, f => Assert.True(f.cost > f.saleCost));
            Assert.Equal(LocalData.Master.tutorals.Select(t => t.id), data.tutorals.Select(t => t.id));
        }

        [Fact]
        public void UserDataIsThePlayerTheHandlersChanged()
        {
            // Gold is set to 1000 so the bought piece's cost can be subtracted. The UserData
            // answer must then show the player as the FurnitureBuy handler left it: same id, gold
            // and furniture.
            User.resources.gold = 1000;
            Send(new FurnitureBuy { furnitureId = LocalData.Master.furniture[0].id, amount = 1 });
            EldeVio.House.UserData data = Send(new EldeVio.Request.UserData());
            Assert.Equal(User.id, data.id);
            Assert.Equal(1000 - LocalData.Master.furniture[0].cost, data.resources.gold);
            Assert.Equal(User.furniture.Select(f => f.itemId), data.furniture.Select(f => f.itemId));
        }

        [Fact]
        public void DownloadableResourcesListsTheFilesOfTheResourceServer()
        {
            EldeVio.Client.Resources resources = Send(new DownloadableResources());
            Assert.Equal(HandlerDownloadableResources.VERSION, resources.version);
            // The size and md5 listed for json/userAgreement.json must match the file under
            // RESOURCE_FOLDER, hashed with Welcome.ResourceManager.Md5.
            EldeVio.Client.Resources.Data terms = resources.resources.Single(r => r.path == "json/userAgreement.json");
            byte[] file = File.ReadAllBytes(Settings.Config.RESOURCE_FOLDER + terms.path);
            Assert.Equal(file.Length, terms.size);
            Assert.Equal(Welcome.ResourceManager.Md5(file), terms.md5);
        }

        [Fact]
        public void NewUserReplacesThePlayer()
        {
            // The old id is kept to check that NewUser makes a new one, and that the server's
            // player now carries it and the name.
            string old = User.id;
            NewUser.Response answer = Send(new NewUser { name = "Ann" });
            Assert.NotEqual(old, answer.userId);
            Assert.Equal(answer.userId, User.id);
            Assert.Equal("Ann", User.name);
        }

        [Fact]
        public void TutorialCompleteMovesToTheNextTutorialOnlyForTheCurrentOne()
        {
            EldeVio.Client.Tutorial[] tutorials = HandlerTutorialComplete.Tutorial;
            // The player is put at tutorial 0. Completing tutorial 1 while at 0 changes nothing,
            // so the answer is still 0; completing 0 then moves the player to 1.
            User.tutorialId = tutorials[0].id;
            Assert.Equal(tutorials[0].id, Send(new TutorialComplete { id = tutorials[1].id }).id);
            Assert.Equal(tutorials[1].id, Send(new TutorialComplete { id = tutorials[0].id }).id);
            Assert.Equal(tutorials[1].id, User.tutorialId);
        }

        // --- daily content ---

        [Fact]
        public void DailyPresentSendsTodaysPresentOnce()
        {
            // Whether today's present is due is read before the request. If it is, the mail grows
            // by exactly one, and a second DailyPresent adds nothing. The received flags count
            // LocalData.DailyDay days either way.
            bool due = DateTime.Now >= LocalData.DailyNext;
            int mail = User.presentData.Length;
            DailyPresentData first = Send(new DailyPresent());
            Assert.Equal(mail + (due ? 1 : 0), User.presentData.Length);
            Assert.Equal(LocalData.DailyDay, first.recieved.Count(r => r));
            Send(new DailyPresent());
            Assert.Equal(mail + (due ? 1 : 0), User.presentData.Length);
        }

        [Fact]
        public void DailyUpdateNamesWhatItSent()
        {
            // DailyNext at MinValue makes the update due, so exactly one present is sent and is in
            // the mail. The next DailyUpdate is no longer due and sends none.
            LocalData.DailyNext = DateTime.MinValue;
            DailyData data = Send(new DailyUpdate());
            PresentData sent = Assert.Single(data.presents.newPresents);
            Assert.Contains(User.presentData, p => p.id == sent.id);
            Assert.Equal(LocalData.DailyDay, data.presents.weekly.Count(d => d.recieved));
            Assert.Empty(Send(new DailyUpdate()).presents.newPresents);
        }

        [Fact]
        public void DailyNewsTellsTodaysQuestsAndTheEndlessBattles()
        {
            EldeVio.House.DailyNews news = Send(new EldeVio.Request.DailyNews());
            // The news is today's daily quest titles followed by the endless battle titles, in
            // that order.
            Assert.Equal(HandlerDailyQuestData.Today().Select(q => q.quest.title).Concat(LocalData.EndlessBattles.Select(e => e.title)), news.newsList.Select(n => n.title));
        }

        [Fact]
        public void DailyQuestDataIsTodaysQuest()
        {
            // Exactly one daily quest, whose drop matches today's weekday as an int (Sunday 0 in
            // .NET), and seconds left within one day of 86400.
            DailyQuestData.Response data = Send(new DailyQuestData());
            DailyQuest quest = Assert.Single(data.dQuest);
            Assert.Equal((int)DateTime.Today.DayOfWeek, quest.dropItem.weekDay);
            Assert.InRange(data.secLeft, 0f, 86400f);
        }

        // --- battles ---

        [Fact]
        public void QuestBattleCostsStaminaAndSendsTheQuestsEnemies()
        {
            // Stamina is set one above the quest's cost, so 1 must be left.
            User.resources.stamina.stamina = WorldQuest.cost + 1;
            // The friend is the first other player's leader monster. It must come last in the
            // allies, after the team's tenants, so there are team length + 1 allies.
            QuestBattle.Response answer = Send(new QuestBattle { stageID = WorldQuest.id, friendUnitId = LocalData.Players[0].leaderMonster.ally.unit.id });
            Assert.Equal(1, answer.stamina.stamina);
            Assert.Equal(WorldQuest.id, answer.battleSettings.stageSettings.stageID);
            Assert.Subset(WorldQuest.enemyIDs.ToHashSet(), answer.battleSettings.stageSettings.GetAllWaves().SelectMany(w => w.enemyID).ToHashSet());
            Assert.Equal(LocalData.Players[0].leaderMonster.ally.unit.id, answer.battleSettings.ally.Last().unit.id);
            Assert.Equal(User.team.tenants.Length + 1, answer.battleSettings.ally.Length);
        }

        [Fact]
        public void QuestBattleRefusesTooLittleStaminaOrAnUnknownQuest()
        {
            // A stamina of -1 in the answer marks a refusal. One short of the cost is refused.
            User.resources.stamina.stamina = WorldQuest.cost - 1;
            Assert.Equal(-1, Send(new QuestBattle { stageID = WorldQuest.id }).stamina.stamina);
            User.resources.stamina.stamina = 10;
            // An unknown stage is refused even with 10 stamina, and the player's stamina stays at
            // 10.
            Assert.Equal(-1, Send(new QuestBattle { stageID = "nowhere" }).stamina.stamina);
            Assert.Equal(10, User.resources.stamina.stamina);
        }

        [Fact]
        public void DailyQuestBattleFightsTodaysDailyQuest()
        {
            Quest quest = HandlerDailyQuestData.Today()[0].quest;
            // Stamina exactly the daily quest's cost must leave 0.
            User.resources.stamina.stamina = quest.cost;
            QuestBattle.Response answer = Send(new DailyQuestBattle { stageID = quest.id });
            Assert.Equal(0, answer.stamina.stamina);
            Assert.Subset(quest.enemyIDs.ToHashSet(), answer.battleSettings.stageSettings.GetAllWaves().SelectMany(w => w.enemyID).ToHashSet());
        }

        [Fact]
        public void QuestFinishedPaysTheRewardAndKeepsTheStamina()
        {
            // A quest already in questsProgress pays rc and a first clear pays r; the reward's c
            // is added to the gold held before.
            bool cleared = User.questsProgress.Any(p => p.questId == WorldQuest.id);
            Quest.Reward reward = cleared ? WorldQuest.rc : WorldQuest.r;
            int gold = User.resources.gold, stamina = User.resources.stamina.stamina;
            // First statistic true is a win, here with grade 3. Finishing charges no stamina, and
            // the quest must be in questsProgress afterwards.
            QuestFinished.Response answer = Send(new QuestFinished { stageId = WorldQuest.id, stats = new QuestFinished.Statistics(true, 3, false, false, 20f) });
            Assert.Equal(3, answer.grade);
            Assert.Equal(gold + reward.c, answer.gold);
            Assert.Equal(stamina, answer.stamina.stamina);
            Assert.True(answer.maouData.staminaMax > 0);
            Assert.Contains(User.questsProgress, p => p.questId == WorldQuest.id);
        }

        [Fact]
        public void AWonQuestThatReachesTheNextLevelTakesTheMaouUpALevel()
        {
            Maou.Level level = User.maou.lvl;
            // Experience one short of the next threshold, so the win crosses it. The expected
            // level is one higher, and its bounds keep the same step: the old next is one bound
            // and 2 × next − prev the other. With prev 0 and next 100, the new bounds are 100 and
            // 200.
            User.exp = level.next - 1;
            QuestFinished.Response answer = Send(new QuestFinished { stageId = WorldQuest.id, stats = new QuestFinished.Statistics(true, 3, false, false, 20f) });
            Assert.Equal(new Maou.Level(level.lvl + 1, level.next, 2 * level.next - level.prev), answer.maouData.lvl);
        }

        [Fact]
        public void QuestFinishedLostPaysNothing()
        {
            int gold = User.resources.gold, diamonds = User.resources.diamonds;
            // First statistic false is a loss: grade 0, and gold and diamonds unchanged.
            QuestFinished.Response answer = Send(new QuestFinished { stageId = WorldQuest.id, stats = new QuestFinished.Statistics(false, 0, true, true, 5f) });
            Assert.Equal(0, answer.grade);
            Assert.Equal(gold, answer.gold);
            Assert.Equal(diamonds, answer.diamonds);
        }

        [Fact]
        public void DailyQuestFinishedPaysTheDailyReward()
        {
            Quest quest = HandlerDailyQuestData.Today()[0].quest;
            // Daily quests follow the same rule: rc once cleared, r before. Both the reward's gold
            // and its diamonds are added.
            Quest.Reward reward = User.questsProgress.Any(p => p.questId == quest.id) ? quest.rc : quest.r;
            int gold = User.resources.gold, diamonds = User.resources.diamonds;
            QuestFinished.Response answer = Send(new DailyQuestFinished { stageId = quest.id, stats = new QuestFinished.Statistics(true, 1, true, false, 9f) });
            Assert.Equal(gold + reward.c, answer.gold);
            Assert.Equal(diamonds + reward.d, answer.diamonds);
            Assert.Equal(1, answer.grade);
        }

        [Fact]
        public void EndlessBattleDataListsTheEndlessBattles()
        {
            EldeVio.House.EndlessBattle[] battles = Send(new EndlessBattleData()).endlessBattle;
            // Same ids, in the same order, as LocalData.EndlessBattles, each with time left.
            Assert.Equal(LocalData.EndlessBattles.Select(b => b.id), battles.Select(b => b.id));
            Assert.All(battles, b => Assert.True(b.secLeft > 0));
        }

        [Fact]
        public void EndlessBattleStageIsFreeOnceThenCostsTickets()
        {
            EldeVio.House.EndlessBattle battle = LocalData.EndlessBattles[0];
            // EndlessFree at MinValue makes the free play available; the free stage has 10 wave
            // groups.
            LocalData.EndlessFree = DateTime.MinValue;
            EndlessBattleStage.Response free = Send(new EndlessBattleStage { stageID = battle.id, resType = EndlessBattleStage.ResourceType.Free });
            Assert.Equal(EndlessBattleStage.ResourceType.Free, free.resType);
            Assert.Equal(10, free.battleSettings.stageSettings.waveGroups.Length);
            // Asked for free a second time, the stage answers resType None.
            Assert.Equal(EndlessBattleStage.ResourceType.None, Send(new EndlessBattleStage { stageID = battle.id, resType = EndlessBattleStage.ResourceType.Free }).resType);
            // Exactly battle.cost tickets are added on top of what was held, so the Ticket request
            // takes cost of them, both in the answer and in LocalData.
            LocalData.AddItem(Item.UniqKey.EndlessTickets, battle.cost);
            int tickets = Items(Item.UniqKey.EndlessTickets);
            EndlessBattleStage.Response paid = Send(new EndlessBattleStage { stageID = battle.id, resType = EndlessBattleStage.ResourceType.Ticket });
            Assert.Equal(tickets - battle.cost, paid.resNum);
            Assert.Equal(tickets - battle.cost, Items(Item.UniqKey.EndlessTickets));
        }

        [Fact]
        public void EndlessBattleFinishedSendsTheRewardsOfTheWavesReached()
        {
            EldeVio.House.EndlessBattle battle = LocalData.EndlessBattles[0];
            int wave = battle.rArr[0].wIndex - 1;   // the client's wave index counts from 0: the reward's wave is shown
            // Score is the wave times 100 plus the first statistic. With wave 4 and 30, that is
            // 430. The rewards come as coins then an item, each placed in the player's mail.
            EndlessBattleFinished.Response answer = Send(new EndlessBattleFinished { stageId = battle.id, stats = new EndlessBattleFinished.Statistics(30f, wave) });
            Assert.Equal(wave * 100 + 30, answer.score);
            Assert.Equal(new[] { PresentData.PresentType.Coins, PresentData.PresentType.Item }, answer.presents.Select(p => p.t));
            Assert.All(answer.presents, p => Assert.Contains(User.presentData, m => m.id == p.id));
        }

        [Fact]
        public void BattleContinueCostsADiamondOrFails()
        {
            // With 1 diamond, the first continue leaves 0; the second, with none left, answers -1.
            User.resources.diamonds = 1;
            Assert.Equal(0, Send(new BattleContinue { stageId = WorldQuest.id }).overallDiamond);
            Assert.Equal(-1, Send(new BattleContinue { stageId = WorldQuest.id }).overallDiamond);
        }

        // --- house ---

        [Fact]
        public void FurnitureBuyTakesThePriceOfEachPiece()
        {
            Furniture furniture = LocalData.Master.furniture[1];
            // The chained assignment sets the player's gold and keeps the same value in gold. That
            // is 5 more than two pieces cost, so 5 must be left, with two new pieces held.
            int gold = User.resources.gold = 2 * furniture.cost + 5, held = User.furniture.Count(f => f.dbId == furniture.id);
            FurnitureBuy.Response answer = Send(new FurnitureBuy { furnitureId = furniture.id, amount = 2 });
            Assert.Equal(FurnitureBuy.Response.Result.Success, answer.result);
            Assert.Equal(gold - 2 * furniture.cost, answer.gold);
            Assert.Equal(2, answer.furnitureData.Length);
            Assert.Equal(held + 2, User.furniture.Count(f => f.dbId == furniture.id));
        }

        [Fact]
        public void FurnitureBuyFailsWithTooLittleGold()
        {
            Furniture furniture = LocalData.Master.furniture[0];
            // One gold short of two pieces: the whole purchase fails, gold is unchanged and no
            // piece is added.
            User.resources.gold = furniture.cost * 2 - 1;
            int held = User.furniture.Length;
            FurnitureBuy.Response answer = Send(new FurnitureBuy { furnitureId = furniture.id, amount = 2 });
            Assert.Equal(FurnitureBuy.Response.Result.ErrorOccured, answer.result);
            Assert.Equal(furniture.cost * 2 - 1, answer.gold);
            Assert.Equal(held, User.furniture.Length);
        }

        [Fact]
        public void FurnitureSellPaysTheSalePriceOrFailsForAnUnknownPiece()
        {
            // The player's first piece is sold for its furniture's saleCost; selling the same
            // itemId again fails, as it is gone.
            FurnitureItem piece = User.furniture[0];
            int gold = User.resources.gold;
            FurnitureSell.Response answer = Send(new FurnitureSell { fid = new[] { piece.itemId } });
            Assert.Equal(gold + LocalData.Master.furniture.First(f => f.id == piece.dbId).saleCost, answer.gold);
            Assert.DoesNotContain(User.furniture, f => f.itemId == piece.itemId);
            Assert.Equal(FurnitureSell.Response.Result.ErrorOccured, Send(new FurnitureSell { fid = new[] { piece.itemId } }).result);
        }

        [Fact]
        public void RoomEditFurnishesARoomOrFails()
        {
            // Room 1 takes the first piece, with null for an empty slot, and the first tenant,
            // which is recorded at index 1 of team.tenants too. A roomIndex equal to the number of
            // rooms is past the end and fails.
            string piece = User.furniture[0].itemId, tenant = User.tenats[0].ally.unit.id;
            Assert.True(Send(new RoomEdit { roomIndex = 1, tenantId = tenant, fIds = new[] { piece, null } }).isOk);
            Assert.Equal(piece, User.rooms[1].fIds[0]);
            Assert.Equal(tenant, User.team.tenants[1]);
            Assert.False(Send(new RoomEdit { roomIndex = User.rooms.Length, tenantId = tenant, fIds = new string[0] }).isOk);
        }

        [Fact]
        public void ChangeTeamTakesOnlyThePlayersTenants()
        {
            // A team of the last tenant, "0" and null is accepted and stored as given. A team
            // naming a unit the player does not hold is refused, and the stored team stays.
            string[] team = { User.tenats.Last().ally.unit.id, "0", null };
            Assert.True(Send(new ChangeTeam { team = new Team(team) }).success);
            Assert.Equal(team, User.team.tenants);
            Assert.False(Send(new ChangeTeam { team = new Team(new[] { "stranger" }) }).success);
            Assert.Equal(team, User.team.tenants);
        }

        // --- mailbox ---

        [Fact]
        public void AcceptPresentFurnitureMovesItToThePlayer()
        {
            // The furniture present comes back as one new piece of that furniture id, now held by
            // the player, and the present leaves the mailbox.
            PresentData present = Mail(PresentData.PresentType.Furniture, LocalData.Master.furniture[2].id, 1);
            AcceptPresentFurniture.Response answer = Send(new AcceptPresentFurniture { presentIds = new[] { present.id.ToString() } });
            FurnitureItem piece = Assert.Single(answer.furnitureData);
            Assert.Equal(present.typeId, piece.dbId);
            Assert.Contains(User.furniture, f => f.itemId == piece.itemId);
            Assert.DoesNotContain(User.presentData, p => p.id == present.id);
        }

        [Fact]
        public void AcceptPresentFailsForAnotherKindOrAnUnknownId()
        {
            // A coin present sent to the furniture accept fails and stays in the mail; id -5,
            // which is not a present, fails for items too.
            PresentData coins = Mail(PresentData.PresentType.Coins, "0", 10);
            Assert.Equal(AcceptPresentFurniture.Response.Result.ErrorOccured, Send(new AcceptPresentFurniture { presentIds = new[] { coins.id.ToString() } }).result);
            Assert.Equal(AcceptPresentItem.Response.Result.ErrorOccured, Send(new AcceptPresentItem { presentIds = new[] { "-5" } }).result);
            Assert.Contains(User.presentData, p => p.id == coins.id);
        }

        [Fact]
        public void AcceptPresentItemAddsTheItems()
        {
            PresentData present = Mail(PresentData.PresentType.Item, "001", 2);
            int candy = Items(Item.UniqKey.Candy);
            // The item present of quantity 2 comes back as two Candy, and the Candy count rises by
            // 2.
            AcceptPresentItem.Response answer = Send(new AcceptPresentItem { presentIds = new[] { present.id.ToString() } });
            Assert.Equal(new Item(Item.UniqKey.Candy, 2), Assert.Single(answer.i));
            Assert.Equal(candy + 2, Items(Item.UniqKey.Candy));
        }

        [Fact]
        public void AcceptPresentTenantAddsATenantOfTheRarity()
        {
            PresentData present = Mail(PresentData.PresentType.Tenant, "2", 1);
            // A tenant present's type id is the rarity: "2" gives one tenant with rare "2", added
            // to the player's tenants.
            Tenant tenant = Assert.Single(Send(new AcceptPresentTenant { presentIds = new[] { present.id.ToString() } }).t);
            Assert.Equal("2", tenant.ally.rare);
            Assert.Contains(User.tenats, t => t.ally.unit.id == tenant.ally.unit.id);
        }

        [Fact]
        public void AcceptPresentResourcesAddsThem()
        {
            PresentData coins = Mail(PresentData.PresentType.Coins, "0", 500), diamonds = Mail(PresentData.PresentType.Diamonds, "0", 3);
            int gold = User.resources.gold, diamond = User.resources.diamonds;
            // Two presents in one request: the 500 coins and the 3 diamonds are both added.
            EldeVio.House.Resources answer = Send(new AcceptPresentResources { presentIds = new[] { coins.id.ToString(), diamonds.id.ToString() } }).r;
            Assert.Equal(gold + 500, answer.gold);
            Assert.Equal(diamond + 3, answer.diamonds);
        }

        [Fact]
        public void AcceptAllPresentsEmptiesTheMailbox()
        {
            // Four kinds of mail are added to whatever is already there.
            Mail(PresentData.PresentType.Furniture, LocalData.Master.furniture[0].id, 1);
            Mail(PresentData.PresentType.BattleItemSet, "1", 1);
            Mail(PresentData.PresentType.Tenant, "1", 2);
            Mail(PresentData.PresentType.FriendPts, "0", 7);
            PresentData[] mail = User.presentData;
            // Expectations are summed over the whole mailbox taken before the request: tenants and
            // furniture by quantity, and friend points added to the friend total. The battle item
            // set's items must include Thunderbolt.
            int friend = User.resources.friend + mail.Where(p => p.t == PresentData.PresentType.FriendPts).Sum(p => p.q);
            AcceptAllPresents.Response answer = Send(new AcceptAllPresents());
            Assert.Empty(User.presentData);
            Assert.Equal(mail.Where(p => p.t == PresentData.PresentType.Tenant).Sum(p => p.q), answer.tenants.Length);
            Assert.Equal(mail.Where(p => p.t == PresentData.PresentType.Furniture).Sum(p => p.q), answer.furnitureData.Length);
            Assert.Contains(answer.item, i => i.k == Item.UniqKey.Thunderbolt);
            Assert.Equal(friend, answer.resources.friend);
        }

        // --- friends ---

        [Fact]
        public void FriendListIsTheOtherPlayersMarkedFriendOrNot()
        {
            FriendData[] helpers = Send(new FriendList()).friendDataArray;
            // One helper per other player, in the same order. isFriend is true only where the
            // player's friends list has that user marked as a friend.
            Assert.Equal(LocalData.Players.Select(p => p.userId), helpers.Select(h => h.userId));
            Assert.All(helpers, h => Assert.Equal(User.friends.Any(f => f.userId == h.userId && f.isFriend), h.isFriend));
        }

        [Fact]
        public void FriendUpdateAnswersThePlayersFriends()
        {
            // The answer lists the same users as the friend ids sent, in the same order.
            FriendData[] friends = Send(new FriendUpdate { friends = User.friends.Select(f => f.userId).ToArray() }).friendDataArray;
            Assert.Equal(User.friends.Select(f => f.userId), friends.Select(f => f.userId));
        }

        [Fact]
        public void FriendRequestBefriendsTheHelperOrFails()
        {
            FriendData player = LocalData.Players[2];
            // Player 2 is first taken out of the friends list so the request starts afresh.
            User.friends = User.friends.Where(f => f.userId != player.userId).ToArray();
            // The request names the helper by its leader monster's unit id. A second request for a
            // friend already made fails.
            Assert.True(Send(new EldeVio.Request.FriendRequest { MonsterId = player.leaderMonster.ally.unit.id }).sucess);
            Assert.Contains(User.friends, f => f.userId == player.userId && f.isFriend);
            Assert.False(Send(new EldeVio.Request.FriendRequest { MonsterId = player.leaderMonster.ally.unit.id }).sucess);
        }

        [Fact]
        public void ManageFriendRequestAcceptsAndRemoves()
        {
            FriendData player = LocalData.Players[1];
            // Player 1's entry is put into the list as LocalData holds it. Accepting marks it a
            // friend, declining removes it, and accepting after removal fails.
            User.friends = User.friends.Where(f => f.userId != player.userId).Append(player).ToArray();
            Assert.True(Send(new ManageFriendRequest { FriendId = player.userId, IsFriend = true }).sucess);
            Assert.Contains(User.friends, f => f.userId == player.userId && f.isFriend);
            Assert.True(Send(new ManageFriendRequest { FriendId = player.userId, IsFriend = false }).sucess);
            Assert.DoesNotContain(User.friends, f => f.userId == player.userId);
            Assert.False(Send(new ManageFriendRequest { FriendId = player.userId, IsFriend = true }).sucess);
        }

        // --- tenants ---

        [Fact]
        public void GachaBuysATenantWithTheGachasResource()
        {
            EldeVio.House.Gacha gacha = LocalData.Master.gacha.First(g => g.type == EldeVio.House.Gacha.Type.Diamond);
            // Room for exactly one more tenant and exactly the diamond gacha's cost in diamonds.
            // The draw must succeed, resValue 0 is the diamonds left, and the new tenant is last
            // in the list.
            User.maxTenant = User.tenats.Length + 1;
            User.resources.diamonds = gacha.resCost;
            Gacha.Response answer = Send(new Gacha { type = gacha.type });
            Assert.Equal(Gacha.Response.Result.Success, answer.result);
            Assert.Equal(0, answer.resValue);
            Assert.Equal(answer.tenant.ally.unit.id, User.tenats.Last().ally.unit.id);
        }

        [Fact]
        public void GachaPickUpTakesTheAvatarDirectorItem()
        {
            User.maxTenant = User.tenats.Length + 1;
            // Tops AVATAR_DIRECTOR up to exactly 2, whatever was held. The pickup gacha takes its
            // resCost of them, so the answer's resValue and the item count both equal 2 − resCost.
            LocalData.AddItem(Item.UniqKey.AVATAR_DIRECTOR, 2 - Items(Item.UniqKey.AVATAR_DIRECTOR));
            Gacha.Response answer = Send(new Gacha { type = EldeVio.House.Gacha.Type.GACHA_PICKUP2 });
            Assert.Equal(2 - LocalData.Master.gacha.First(g => g.type == EldeVio.House.Gacha.Type.GACHA_PICKUP2).resCost, answer.resValue);
            Assert.Equal(answer.resValue, Items(Item.UniqKey.AVATAR_DIRECTOR));
        }

        [Fact]
        public void GachaRefusesAFullBoxOrTooLittleResource()
        {
            // A full box answers NotSpace.
            User.maxTenant = User.tenats.Length;
            Assert.Equal(Gacha.Response.Result.NotSpace, Send(new Gacha { type = EldeVio.House.Gacha.Type.Friend }).result);
            User.maxTenant = User.tenats.Length + 1;
            // With one place free and gold at 0, the Friend gacha answers NotEnoughResources.
            User.resources.gold = 0;
            Assert.Equal(Gacha.Response.Result.NotEnoughResources, Send(new Gacha { type = EldeVio.House.Gacha.Type.Friend }).result);
        }

        [Fact]
        public void SellTenantsPaysTheirSalePriceOrFails()
        {
            // A new tenant is appended to the box. Selling it pays its saleCost and removes it, so
            // TenantIndex gives -1, and a second sale answers gold -1.
            Tenant tenant = LocalData.NewTenant("1");
            User.tenats = User.tenats.Append(tenant).ToArray();
            int gold = User.resources.gold;
            Assert.Equal(gold + tenant.saleCost, Send(new SellTenants { unitIds = new[] { tenant.ally.unit.id } }).gold);
            Assert.Equal(-1, LocalData.TenantIndex(tenant.ally.unit.id));
            Assert.Equal(-1, Send(new SellTenants { unitIds = new[] { tenant.ally.unit.id } }).gold);
        }

        [Fact]
        public void FusionGivesTheFirstTenantTheOthersExperience()
        {
            Tenant first = LocalData.NewTenant("1"), other = LocalData.NewTenant("1");
            other.exp = 200;
            User.tenats = User.tenats.Append(first).Append(other).ToArray();
            // The bonus the test expects: 2 for the same id, 1.5 for the same e of the unit,
            // otherwise 1. The base must gain (int)(200 × bonus) experience and reach level 2.
            float bonus = other.id == first.id ? 2f : other.ally.unit.e == first.ally.unit.e ? 1.5f : 1f;
            // Gold is set to 1000. The fusion costs 10 per level of the material, and the material
            // leaves the box; fusion with only the base answers userGold -1.
            int gold = User.resources.gold = 1000;
            Fusion.Response answer = Send(new Fusion { unitIds = new[] { first.ally.unit.id, other.ally.unit.id } });
            Assert.Equal(gold - 10 * other.lvl, answer.userGold);
            Assert.Equal((int)(200 * bonus), answer.tenant.exp);
            Assert.Equal(2, answer.tenant.lvl);
            Assert.Equal(-1, LocalData.TenantIndex(other.ally.unit.id));
            Assert.Equal(-1, Send(new Fusion { unitIds = new[] { first.ally.unit.id } }).userGold);
        }

        [Fact]
        public void UseItemTenantLevelUpRaisesALevelOrAnswersAnEmptyTenant()
        {
            // The level-up item raises the tenant one level and uses one item. An unknown id
            // answers a tenant whose id is null, not a failure flag.
            Tenant tenant = LocalData.NewTenant("1");
            User.tenats = User.tenats.Append(tenant).ToArray();
            LocalData.AddItem(Item.UniqKey.TenantLevelUp, 1);
            int items = Items(Item.UniqKey.TenantLevelUp);
            Tenant answer = Send(new UseItemTenantLevelUp { id = tenant.ally.unit.id }).tenant;
            Assert.Equal(tenant.lvl + 1, answer.lvl);
            Assert.Equal(items - 1, Items(Item.UniqKey.TenantLevelUp));
            Assert.Null(Send(new UseItemTenantLevelUp { id = "stranger" }).tenant.id);
        }

        [Fact]
        public void MonsterBoxExpandCostsADiamondUpToTheLimit()
        {
            // One below the overall maximum with 2 diamonds: one expansion reaches the maximum and
            // leaves 1 diamond, and a further one answers ReachedMaxLevel.
            User.maxTenant = LocalData.Master.overallTenantMax - 1;
            User.resources.diamonds = 2;
            MonsterBoxExpand.Response answer = Send(new MonsterBoxExpand());
            Assert.Equal(MonsterBoxExpand.Response.Result.Success, answer.result);
            Assert.Equal(LocalData.Master.overallTenantMax, answer.monsterBoxLength);
            Assert.Equal(1, answer.diamond);
            Assert.Equal(MonsterBoxExpand.Response.Result.ReachedMaxLevel, Send(new MonsterBoxExpand()).result);
        }

        // --- resources, magic, ads, sharing, purchases ---

        [Fact]
        public void StaminaRefillFillsTheStaminaForADiamondOrFails()
        {
            // One diamond refills 0 stamina to the maou's staminaMax; with no diamond left, the
            // next refill answers NoDiamonds.
            User.resources.diamonds = 1;
            User.resources.stamina.stamina = 0;
            Assert.Equal(StaminaRefill.Response.Result.Success, Send(new StaminaRefill()).result);
            Assert.Equal(User.maou.staminaMax, User.resources.stamina.stamina);
            Assert.Equal(StaminaRefill.Response.Result.NoDiamonds, Send(new StaminaRefill()).result);
        }

        [Fact]
        public void UseItemStaminaRefillFillsTheStaminaWhileAnItemIsLeft()
        {
            // Sets refill items to exactly 1. The first use fills stamina; the second, with none
            // left, leaves it at 1.
            LocalData.AddItem(Item.UniqKey.StaminaRefill, 1 - Items(Item.UniqKey.StaminaRefill));
            User.resources.stamina.stamina = 1;
            Assert.Equal(User.maou.staminaMax, Send(new UseItemStaminaRefill()).stamina.stamina);
            User.resources.stamina.stamina = 1;
            Assert.Equal(1, Send(new UseItemStaminaRefill()).stamina.stamina);
        }

        [Fact]
        public void ChangeDefaultMagicChoosesOnlyAHeldMagic()
        {
            // The last held magic can be chosen. An unknown id is refused, and the choice stays.
            string held = User.userMagic.magicArray.Last().id;
            Assert.True(Send(new ChangeDefaultMagic { id = held }).isSucess);
            Assert.Equal(held, User.userMagic.selectedId);
            Assert.False(Send(new ChangeDefaultMagic { id = "unknown" }).isSucess);
            Assert.Equal(held, User.userMagic.selectedId);
        }

        [Fact]
        public void UpdateMagicUpgradesForMagicPointsOrFails()
        {
            EldeVio.House.Magic magic = LocalData.Master.magic.First(m => m.id == User.userMagic.magicArray[0].id);
            // next is the same element one level up. Points equal to its cost let the upgrade
            // succeed and leave 0, so upgrading next right after answers NotEnoughtMP.
            EldeVio.House.Magic next = LocalData.Master.magic.First(m => m.element == magic.element && m.level == magic.level + 1);
            User.userMagic.magicPts = next.cost;
            UpdateMagic.Response answer = Send(new UpdateMagic { id = magic.id });
            Assert.Equal(UpdateMagic.Response.Result.Success, answer.result);
            Assert.Equal(next.id, answer.magic.id);
            Assert.Equal(0, answer.magicPts);
            Assert.Equal(UpdateMagic.Response.Result.NotEnoughtMP, Send(new UpdateMagic { id = next.id }).result);
        }

        [Fact]
        public void RewardAdBonusPaysTheAdsAwardOrFailsForAnUnknownQuest()
        {
            int gold = User.resources.gold;
            // The MainMenu bonus adds adClick[0].AwardCoins to the gold held; a QuestFinished
            // bonus for an unknown stage answers ErrorOccured.
            RewardAdBonus.Response answer = Send(new RewardAdBonus { bonusType = RewardAdBonus.Response.Type.MainMenu });
            Assert.Equal(gold + User.adClick[0].AwardCoins, answer.coins);
            Assert.Equal(RewardAdBonus.Response.Result.ErrorOccured, Send(new RewardAdBonus { bonusType = RewardAdBonus.Response.Type.QuestFinished, stageId = "nowhere" }).result);
        }

        [Fact]
        public void RateUsSendsAPresentOnce()
        {
            // Rated is reset, so the first RateUs puts exactly one present into the mail; a second
            // one is refused.
            LocalData.Rated = false;
            RateUs.Response answer = Send(new RateUs());
            Assert.True(answer.sucess);
            Assert.Contains(User.presentData, p => p.id == Assert.Single(answer.presentArray).id);
            Assert.False(Send(new RateUs()).sucess);
        }

        [Fact]
        public void FacebookShareSendsThePrizeOnceADay()
        {
            // ShareNext at MinValue makes the share due; the prize is one present of the type
            // asked. A second share is refused whatever type it asks for.
            LocalData.ShareNext = DateTime.MinValue;
            FacebookShare.Response answer = Send(new FacebookShare { type = PresentData.PresentType.EndlessTicket });
            Assert.True(answer.isOk);
            Assert.Equal(PresentData.PresentType.EndlessTicket, Assert.Single(answer.presentArray).t);
            Assert.False(Send(new FacebookShare { type = PresentData.PresentType.Coins }).isOk);
        }

        [Fact]
        public void PurchaseConfirmAddsThePacksDiamondsOncePerReceipt()
        {
            // A new Guid keeps the receipt unique from run to run. With this prefix the receipt
            // adds 6 diamonds, and the same receipt again answers -1.
            string receipt = "diamond_06:" + Guid.NewGuid();
            int diamonds = User.resources.diamonds;
            Assert.Equal(diamonds + 6, Send(new PurchaseConfirm { receipt = receipt }).diamonds);
            Assert.Equal(-1, Send(new PurchaseConfirm { receipt = receipt }).diamonds);
        }
    }
}
