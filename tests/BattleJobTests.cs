/*
 * Plays the battle through scripted taps and frame steps. Each test reaches a battle via ToBattle,
 * or via Game.ToHall and the hall's buttons, then advances game time with Battles.RunUntil or
 * "wait" steps in Game.Run. It checks the results through subscribers attached to units or sides,
 * through user-data counters and through the screen text that Game.Run returns. A listener is
 * added just before the action it watches, so only later events are recorded. OnScreen and Enough
 * are the shared checks: which enemy a tap reaches, and whether the summon points cover a cost.
 */
using System;
using System.Linq;
using Battle;
using Battle.GUI;
using EldeVio.House;
using House;
using Play;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The battle's jobs as the player does them, from the start: summons, magic, items, drops, pause, continue, daily
    // and endless battles.
    public class BattleJobTests
    {
        // A new player in the hall, the map's first stage (with the stage items chosen: 1 lightning, 4 candy) in battle.
        static void ToBattle(params string[] items)
        {
            Game.ToHall();
            // The items are passed to FromTheMap as the confirmation taps, which run after the
            // stage tap and before the battle button; with none given, no stage item is chosen.
            Battles.FromTheMap("0101", items);
        }

        class Hit : BriteVel.ISubscriberDataOnly<ObjectEvent>
        {
            public bool hit;
            /// <summary>
            /// The flag only ever turns on, so a later event of another kind does not clear a hit
            /// already seen.
            /// </summary>
            void BriteVel.ISubscriberDataOnly<ObjectEvent>.Event(ObjectEvent e) { hit |= e == ObjectEvent.TookDamage || e == ObjectEvent.Dead; }   // a unit killed by the hit says Dead (its listeners are gone by TookDamage)
        }

        static Hit[] Listen(UnitEnemy[] enemies)
        {
            // One Hit per enemy, in the array's order, subscribed at once, so only events after
            // this call count.
            return enemies.Select(e => { Hit h = new Hit(); e.SubscriberBattleAdd(h); return h; }).ToArray();
        }

        // An enemy on the screen that a tap on its name reaches (the last built of its name).
        static UnitEnemy OnScreen()
        {
            foreach (UnitEnemy enemy in ConflictSideEnemy.GetAllOnField())
            {
                // The viewport x runs from 0 to 1 across the screen; 0.1 to 0.9 keeps away from
                // the edges, where a tap may miss.
                Vector3 view = BriteVel.Viewport<ViewGame>.WorldToViewport(enemy.Position);
                // FindObjectsOfTypeAll also returns inactive objects, hence the activeInHierarchy
                // filter; an enemy whose name a later-built object shares is passed over.
                Transform tapped = UnityEngine.Resources.FindObjectsOfTypeAll<Transform>().Last(t => t.gameObject.activeInHierarchy && t.name == enemy.name);
                if (tapped == enemy.transform && view.x > 0.1f && view.x < 0.9f) return enemy;
            }
            // Null when no enemy qualifies; callers retry with RunUntil until one does.
            return null;
        }

        static bool Enough(int points)
        {
            return SummonPointsGenerator.IsEnought(points);
        }

        [Fact]
        public void AllyButtonsSummonAtTheFieldWhenThePointsAllow()
        {
            ToBattle();
            // Button 2 summons team[0] and button 9 summons the last ally, as the ids checked
            // below show.
            EldeVio.Battle.Ally leader = InitBattle.BattleSettings.ally[0], helper = InitBattle.BattleSettings.ally.Last();
            Summoned summoned = new Summoned();
            ConflictSideAlly.SubscriberAdd(summoned);
            Assert.False(Enough(helper.cost));   // the battle's start: the points refill from none
            Game.Run("tap btnVisual(Clone) 9", "tap house", "wait 1");
            // The tap before the points suffice summons nothing.
            Assert.Empty(summoned.ids);

            // RunUntil asserts the condition after its loop, so this fails if the points are not
            // reached within 30 game seconds.
            Battles.RunUntil(() => Enough(helper.cost), 30f);
            Game.Run("tap btnVisual(Clone) 9", "tap house", "wait 1");
            // The ids are kept in summon order, so the second check also proves the order.
            Assert.Equal(new[] { helper.unit.id }, summoned.ids);
            Assert.False(Enough(helper.cost));   // its cost spent
            Battles.RunUntil(() => Enough(leader.cost), 30f);
            Game.Run("tap btnVisual(Clone) 2", "tap house", "wait 1");
            Assert.Equal(new[] { helper.unit.id, leader.unit.id }, summoned.ids);
        }

        class Summoned : BriteVel.ISubscriberDataOnly<UnitAlly>
        {
            public System.Collections.Generic.List<string> ids = new System.Collections.Generic.List<string>();
            void BriteVel.ISubscriberDataOnly<UnitAlly>.Event(UnitAlly unit) { ids.Add(unit.Property.id); }
        }

        [Fact]
        public void ASummonAfterASummonAndTheLightningLandsAndTheBattleGoesOn()
        {
            ToBattle("tap button(Clone) 1");
            EldeVio.Battle.Ally second = InitBattle.BattleSettings.ally[1];
            // Button 2 is team[0], so its cost is the one awaited.
            Battles.RunUntil(() => Enough(InitBattle.BattleSettings.ally[0].cost), 30f);
            Game.Run("tap btnVisual(Clone) 2", "tap house", "wait 0.5", "tap Battle.GUI.ItemPanelButton 1", "tap house");   // the lightning while the summon's smoke plays
            Battles.RunUntil(() => Enough(second.cost), 30f);
            // Subscribed after the first summon, so only the second one is recorded.
            Summoned summoned = new Summoned();
            ConflictSideAlly.SubscriberAdd(summoned);
            // The screen right after the summon, so its points can be compared with the points 2 s
            // later.
            string screen = Game.Run("tap btnVisual(Clone) 3", "tap house", "wait 0.2");
            Assert.Equal(new[] { second.unit.id }, summoned.ids);
            Assert.False(Enough(second.cost));   // its points taken
            Assert.Contains(ConflictSideAlly.GetAllOnField(), a => a.Property.id == second.unit.id);

            UnitEnemy[] enemies = ConflictSideEnemy.GetAllOnField();
            Vector3[] at = enemies.Select(e => e.Position).ToArray();
            // Rising points and moving enemies show that the battle runs on after the lightning.
            Assert.True(Points(Game.Run("wait 2")) > Points(screen));
            // Compared element by element with the positions taken before the wait.
            Assert.NotEqual(at, enemies.Select(e => e.Position));
        }

        // The summon points the screen shows.
        static int Points(string screen)
        {
            // The first run of digits after "summonPoints: "; if the text is absent the group is
            // empty and int.Parse throws FormatException.
            return int.Parse(System.Text.RegularExpressions.Regex.Match(screen, "summonPoints: (\\d+)").Groups[1].Value);
        }

        [Fact]
        public void TheMagicHitsEveryEnemyOnTheFieldThenRecovers()
        {
            ToBattle();
            // At least two enemies, so "every" is checked on more than one.
            Battles.RunUntil(() => ConflictSideEnemy.GetAllOnField().Length >= 2, 30f);
            Hit[] hits = Listen(ConflictSideEnemy.GetAllOnField());

            Game.Run("tap ScreenButton", "wait 2");
            Assert.All(hits, h => Assert.True(h.hit));
            // Fresh listeners, so the second tap is judged only on its own events.
            hits = Listen(ConflictSideEnemy.GetAllOnField());
            Game.Run("tap ScreenButton", "wait 2");   // recovering: no second magic
            Assert.All(hits, h => Assert.False(h.hit));
        }

        [Fact]
        public void LightningStrikesWhereThePlayerTapsAndCandyBuffsTheAlliesForItsTime()
        {
            ToBattle("tap button(Clone) 1", "tap button(Clone) 4");
            Assert.Equal(1, UserDataItem.GetItemCount(Item.UniqKey.Thunderbolt));   // 2, one taken into the battle

            // The candy once an ally stands at the house (the leader, else the second tenant, else the helper).
            EldeVio.Battle.Ally[] team = InitBattle.BattleSettings.ally;
            // Button 9 maps to team[team.Length - 1]; any other button maps to team[button - 2],
            // e.g. 3 to team[1]. The loop stops once any ally is on the field.
            foreach (int button in new[] { 2, 3, 9 })
            {
                if (ConflictSideAlly.GetAllOnField().Length > 0) break;
                Battles.RunUntil(() => Enough(team[button == 9 ? team.Length - 1 : button - 2].cost), 30f);
                Game.Run("tap btnVisual(Clone) " + button, "tap house", "wait 1");
            }
            UnitAlly ally = ConflictSideAlly.GetAllOnField()[0];
            float attack = ally.BattleProperty.a.p;
            // Item button 2 is the candy; the attack is compared to three decimals.
            Game.Run("tap Battle.GUI.ItemPanelButton 2", "wait 2");
            Assert.Equal(attack * 2f, ally.BattleProperty.a.p, 3);
            Game.Run("wait 10");
            // Ten seconds later the buff has ended, unless the ally has left the field meanwhile.
            Assert.True(!ConflictSideAlly.GetAllOnField().Contains(ally) || Math.Abs(ally.BattleProperty.a.p - attack) < 0.01f);

            UnitEnemy target = null;
            Battles.RunUntil(() => OnScreen() != null, 60f);
            // The lightning is armed first; the target is picked afterwards, so it is still on
            // screen when tapped.
            Game.Run("tap Battle.GUI.ItemPanelButton 1", "wait 1.5");
            Battles.RunUntil(() => (target = OnScreen()) != null, 5f);
            Hit[] hits = Listen(new[] { target });
            // A tap by name reaches the last built object of that name, which OnScreen has already
            // checked is the target.
            Program.Tap(target.name);   // a strike at the enemy the player taps
            Program.Run(0.5f);
            Assert.Contains(hits, h => h.hit);
        }

        [Fact]
        public void EnemiesCarryingDropsLeaveBagsThatAreCollectedAndGivenOnAWin()
        {
            ToBattle();
            int refills = UserDataItem.GetItemCount(Item.UniqKey.StaminaRefill), lightnings = UserDataItem.GetItemCount(Item.UniqKey.Thunderbolt);
            // BeatAll runs every frame until the two drops are collected, then again until the
            // clear popup shows.
            Battles.RunUntil(() => ItemCollector.CollectedItems().Length == 2, 120f, Battles.BeatAll);
            Battles.RunUntil(Battles.Shown<MaisonGUI.PopupQuestClear>, 120f, Battles.BeatAll);
            // Each drop adds one item of its kind to the player's stock.
            Assert.Equal(refills + 1, UserDataItem.GetItemCount(Item.UniqKey.StaminaRefill));
            Assert.Equal(lightnings + 1, UserDataItem.GetItemCount(Item.UniqKey.Thunderbolt));
        }

        [Fact]
        public void PauseLeavesAQuestForTheHouseAndLosesAnEndlessBattle()
        {
            ToBattle();
            // The pause popup's cancel button reads Yes; it leaves the battle, and the map's
            // resourceCount shows in the house.
            Assert.Contains("btnCancel: Yes", Game.Run("tap PauseButton"));
            Assert.Contains("resourceCount: ", Game.Run("tap btnCancel", "wait 15"));

            Game.Run("tap SpecialButton", "tap EndlessStartButton", "wait 2", "tap battleButton", "wait 1", "tap tenantPanel", "tap BattleStartButton", "wait 10");
            // Leaving an endless battle by pause records no wave.
            Assert.Contains("waveText: 0", Game.Run("tap PauseButton", "tap btnCancel", "wait 3"));
        }

        [Fact]
        public void AContinueByAnAdOrADiamondBringsTheMaouBackAndWithoutDiamondsTheShopAnswersUnpaid()
        {
            ToBattle();
            // The diamonds are kept and set to zero here, then restored before the diamond
            // continue.
            int diamonds = UserDataResources.GetResource(UserResourceType.Diamond);
            UserDataResources.UpdateResource(UserResourceType.Diamond, 0);
            // Up to 300 game seconds for the enemies to bring the house down.
            Battles.RunUntil(Battles.Shown<PopupBattleContinue>, 300f);
            Game.Run("tap btnUseDiamonds", "wait 5");
            Assert.True(Battles.Shown<PopupBattleContinue>());   // no diamond: the shop's purchase is unpaid, the player is asked again

            Game.Run("tap btnWatchAd", "wait 2");
            // An ad continue closes the popup and needs no diamond.
            Assert.False(Battles.Shown<PopupBattleContinue>());
            UserDataResources.UpdateResource(UserResourceType.Diamond, diamonds);
            Battles.RunUntil(Battles.Shown<PopupBattleContinue>, 300f);
            Game.Run("tap btnUseDiamonds", "wait 2");
            Assert.False(Battles.Shown<PopupBattleContinue>());
            // A continue costs exactly one diamond.
            Assert.Equal(diamonds - 1, UserDataResources.GetResource(UserResourceType.Diamond));
        }

        [Fact]
        public void TheDailyQuestIsWonAndKeptAsFinished()
        {
            Game.ToHall();
            // The id is read in the hall, before the battle.
            string daily = DataBase.DailyQuest.GetCurrentQuest().quest.id;
            Game.Run("tap QuestButton", "wait 2", "tap SpecialButton", "tap DailyQuestButton", "wait 2", "tap battleButton", "wait 1", "tap tenantPanel", "tap BattleStartButton", "wait 12");
            Battles.RunUntil(Battles.Shown<MaisonGUI.PopupQuestClear>, 120f, Battles.BeatAll);
            Assert.True(UserDataDailyQuestProgress.IsFinished(daily));
        }

        [Fact]
        public void AnEndlessBattleGoesWaveGroupAfterGroupSendsTheRewardsOfTheWavesReachedThenItsStartIsOnCooldown()
        {
            Game.ToHall();
            string endless = DataBase.EndlessBattle.Data[0].id;
            Game.Run("tap QuestButton", "wait 2", "tap SpecialButton", "tap EndlessStartButton", "wait 2", "tap battleButton", "wait 1", "tap tenantPanel", "tap BattleStartButton", "wait 10");
            // Counted before the battle, so the difference is the battle's presents.
            int presents = UserDataPresent.GetAllPresents().Length;
            BattleTests.WaveListener waves = new BattleTests.WaveListener();
            // The cast chooses which of WaveListener's two subscriber interfaces is registered.
            ConflictSideEnemy.SubscriberAdd((BriteVel.ISubscriberDataOnly<UnitEnemy>)waves);
            Battles.RunUntil(Battles.Shown<MaisonGUI.PopupQuestClear_Endless>, 300f, Battles.BeatAll);
            EldeVio.Battle.StageSettings.WaveGroup[] groups = InitBattle.BattleSettings.stageSettings.waveGroups;
            // E.g. groups after the first holding 3 and 4 enemies require at least 7 spawns.
            Assert.True(waves.spawns.Count >= groups.Skip(1).Sum(g => g.waves.Sum(w => w.enemyID.Length)));   // each group comes whole, the next once it is over
            Game.Run("wait 5");   // the numbers count up
            int best = UserDataEndlessProgress.GetProgressByEndlessId(endless).bestWave;
            Assert.True(best >= 1);
            string screen = Game.Run();
            // The wave shown is one past bestWave.
            Assert.Contains("waveText: " + (best + 1), screen);
            Assert.Contains("presentText: " + (UserDataPresent.GetAllPresents().Length - presents), screen);
            EndlessBattle battle = DataBase.EndlessBattle.Data[0];
            EndlessBattle.Reward[] due = battle.rArr.Where(r => r.wIndex <= best + 1).ToArray();   // the rewards up to the last wave shown, in the mailbox
            Assert.Contains(due, r => r.wIndex == best + 1);
            // The coin presents titled after this battle sum to the due rewards' c values.
            Assert.Equal(due.Sum(r => r.c), UserDataPresent.GetAllPresents().Where(p => p.sub == battle.title && p.t == PresentData.PresentType.Coins).Sum(p => p.q));

            int tickets = UserDataItem.GetItemCount(Item.UniqKey.EndlessTickets);
            // Ends in the house, where the cooldown is checked.
            Game.Run("tap OKButton", "wait 3", "tap OKButton", "wait 3", "tap btnCancel", "wait 15");   // the bags, the helper's friend request
            Assert.True(UserDataEndlessProgress.IsOnCooldown(endless));
            Game.Run("tap SpecialButton", "tap EndlessStartButton", "wait 2", "tap battleButton", "wait 1", "tap tenantPanel", "tap BattleStartButton", "wait 5");
            // One ticket is spent per start while on cooldown.
            Assert.Equal(tickets - 1, UserDataItem.GetItemCount(Item.UniqKey.EndlessTickets));   // on cooldown: a ticket
        }

        [Fact]
        public void AnEndlessBattleOnCooldownWithoutTicketsAsksForADiamondAndANoLeavesTheHouseReady()
        {
            Game.ToHall();
            // With an hour of cooldown and no tickets, the start falls back to asking for a
            // diamond.
            UserDataEndlessProgress.UpdateCooldown(DataBase.EndlessBattle.Data[0].id, 3600f);
            UserDataItem.SetItem(Item.UniqKey.EndlessTickets, 0);
            Assert.Contains("Not enough passes. Use a diamond to play?", Game.Run("tap QuestButton", "wait 2", "tap SpecialButton", "tap EndlessStartButton", "wait 2", "tap battleButton", "wait 1", "tap tenantPanel", "tap BattleStartButton", "wait 2"));
            Game.Run("tap btnCancel", "wait 2");
            bool ready = false;
            InitHouse.Subscribe(new BriteVel.SubscriberAction<bool>(r => ready = r));   // as a window does when it first opens
            Assert.True(ready);
        }
    }
}
