using Play;
using System;
using System.Collections.Generic;
using Battle;
using Battle.GUI;
using BriteVel;
using EldeVio.Battle.Property;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The battle as the player reaches it: from the house, the map, a stage, its confirmation and a helper.
    public static class Battles
    {
        static readonly DamageInfo Blow = Hit(100000f, Element.None);

        class Started : ISubscriberDataOnly<InitBattle.IniFlags>
        {
            public bool all;
            void ISubscriberDataOnly<InitBattle.IniFlags>.Event(InitBattle.IniFlags flag) { all |= flag == InitBattle.IniFlags.All; }
        }

        // The player goes from the house to the stage's battle (the confirmation's taps given), and it runs until everything is loaded.
        public static void FromTheMap(string stage, params string[] confirmation)
        {
            PoolManager.ClearAll();   // as leaving a battle does, for a test that left its battle midway
            Started started = new Started();
            InitBattle.SubscriberAdd(started);
            Game.Run("tap QuestButton", "wait 3", "tap stage" + stage);   // a newly opened stage shows after its unlock animation
            Game.Run(confirmation);
            Game.Run("tap battleButton", "wait 1", "tap tenantPanel", "tap BattleStartButton");
            RunUntil(() => started.all, 10f);
        }

        public static DamageInfo Hit(float attack, Element element)
        {
            return new DamageInfo(new Attack(attack), element, new DamageInfo.AttackerNone());
        }

        public static void Beat(UnitBase unit)
        {
            unit.TakeDamage(Blow);
        }

        public static void BeatAll()
        {
            foreach (UnitEnemy enemy in ConflictSideEnemy.GetAllOnField()) Beat(enemy);
        }

        public static bool Shown<T>() where T : Component
        {
            foreach (T screen in Resources.FindObjectsOfTypeAll<T>()) if (screen.gameObject.activeInHierarchy) return true;
            return false;
        }

        // Runs frames until the condition holds (at most the game seconds given), doing the step each frame.
        public static void RunUntil(Func<bool> condition, float seconds, Action step = null)
        {
            for (float t = 0f; t < seconds && !condition(); t += Program.FrameTime)
            {
                PlayerLoop.Step(Program.FrameTime);
                if (step != null) step();
            }
            Assert.True(condition());
        }
    }

    public class BattleTests
    {
        [Fact]
        public void AQuestFromTheMapIsLostWhenTheMaouIsTakenThenTheHouseShowsTheMap()
        {
            Game.ToHall();
            int stamina = Connection.LocalServer.LocalData.User.resources.stamina.stamina;
            Battles.FromTheMap("0101");
            Assert.Equal(stamina - 1, Connection.LocalServer.LocalData.User.resources.stamina.stamina);   // less the stage's cost
            foreach (UnitAnim anim in Resources.FindObjectsOfTypeAll<UnitAnim>())   // the units waiting in their pools stand
                if (!anim.gameObject.activeInHierarchy) Assert.Equal(anim.CloneMesh(6).uv, anim.GetComponent<MeshFilter>().mesh.uv);

            Battles.RunUntil(Battles.Shown<PopupBattleContinue>, 300f);
            Assert.Contains("Continue the battle?", Game.Run());
            Assert.True(UnityEngine.Object.FindObjectOfType<BattleHouse>().PropDefense.h <= 0f);

            Game.Run("tap btnCancel", "wait 2");
            Assert.True(Battles.Shown<ResultScreenQuest>());
            string house = Game.Run("tap btnBack", "wait 15");
            Assert.Contains("m_MaouName: Maou", house);
            Assert.Contains("resourceCount: ", house);   // the map's stars: the map window is open
            Assert.False(House.UserDataQuestProgress.IsQuestFinished("0102"));
        }

        internal class WaveListener : ISubscriberDataOnly<WaveGenerator.Event>, ISubscriberDataOnly<UnitEnemy>
        {
            public List<float> spawns = new List<float>();
            public bool over;
            void ISubscriberDataOnly<WaveGenerator.Event>.Event(WaveGenerator.Event eventData) { over |= eventData == WaveGenerator.Event.WaveGroupEnded; }
            void ISubscriberDataOnly<UnitEnemy>.Event(UnitEnemy unit) { spawns.Add(Time.time); }
        }

        [Fact]
        public void EnemiesComeAtTheirWavesTimesAndTheQuestIsWonOnceTheWavesAreOverAndNoEnemyIsLeft()
        {
            Game.ToHall();
            Battles.FromTheMap("0102");
            int gold = House.UserDataResources.GetResource(EldeVio.House.UserResourceType.Gold);
            int drops = House.UserDataItem.GetItemCount(EldeVio.House.Item.UniqKey.StaminaRefill);
            float start = Time.time;
            WaveListener waves = new WaveListener();
            WaveGenerator.SubscriberAdd(waves);
            ConflictSideEnemy.SubscriberAdd((ISubscriberDataOnly<UnitEnemy>)waves);

            // Every enemy but one is beaten as the waves go on: one is left when they are over.
            Battles.RunUntil(() => waves.over, 120f, () =>
            {
                UnitEnemy[] field = ConflictSideEnemy.GetAllOnField();
                for (int i = 0; i < field.Length - 1; i++) Battles.Beat(field[i]);
            });
            Program.Run(1f);
            Assert.False(Battles.Shown<Battle.Effect.BattleClearAnim>());
            Battles.Beat(ConflictSideEnemy.GetAllOnField()[0]);
            PlayerLoop.Step(Program.FrameTime);
            Assert.True(Battles.Shown<Battle.Effect.BattleClearAnim>());

            List<float> expected = new List<float>();
            foreach (EldeVio.Battle.Wave wave in InitBattle.BattleSettings.stageSettings.waveGroups[0].waves)
                for (int i = 1; i <= wave.enemyID.Length; i++) expected.Add(start + wave.seconds_delay + i * wave.seconds_between);
            expected.Sort();
            waves.spawns.Sort();
            Assert.Equal(expected.Count, waves.spawns.Count);
            for (int i = 0; i < expected.Count; i++) Assert.InRange(waves.spawns[i], expected[i] - 0.1f, expected[i] + 0.1f);

            // The clear: the stage's first-clear reward, its progress kept, the dropped item given; then the house.
            Battles.RunUntil(Battles.Shown<MaisonGUI.PopupQuestClear>, 10f);
            Assert.Equal(gold + 150, House.UserDataResources.GetResource(EldeVio.House.UserResourceType.Gold));
            Assert.True(House.UserDataQuestProgress.IsQuestFinished("0102"));
            Assert.Equal(drops + 1, House.UserDataItem.GetItemCount(EldeVio.House.Item.UniqKey.StaminaRefill));
            Assert.Contains("friendName: ", Game.Run("tap OKButton", "wait 3", "tap OKButton", "wait 3"));   // the helper: a friend request
            Assert.Contains("resourceCount: ", Game.Run("tap btnOK", "wait 15"));
        }

        class Listener : ISubscriberDataOnly<ObjectEvent>
        {
            public bool died;
            void ISubscriberDataOnly<ObjectEvent>.Event(ObjectEvent eventData) { died |= eventData == ObjectEvent.Died; }
        }

        [Fact]
        public void AUnitTakesDamageByTheElementWheelAndItsShieldAndDiesAtZeroHealth()
        {
            // A unit of the player's team on the field, made a water defender with 100 health and a shield of 10.
            Game.ToHall();
            Battles.FromTheMap("0101");
            string id = InitBattle.BattleSettings.ally[0].unit.id;
            UnitAlly unit = ConflictSideAlly.FetchUnit(id);
            unit.SetUnitProperty(new EldeVio.Battle.Unit(id, "m0171", "001", EldeVio.Battle.Unit.Type.Defender,
                new EldeVio.Battle.Unit.Performance(1f, 1f, 1f), new Attack(10f), new Defense(100f, 10f), Element.Water), ConflictSideEnemy.layer);
            Listener listener = new Listener();
            unit.SubscriberBattleAdd(listener);

            unit.TakeDamage(Battles.Hit(50f, Element.Fire));   // water takes 0.7 from fire: 35, less the shield: 25
            Assert.Equal(75f, unit.BattleProperty.d.h, 3);
            unit.TakeDamage(Battles.Hit(50f, Element.Wood));   // 1.3 from wood: 65, less the shield: 55
            Assert.Equal(20f, unit.BattleProperty.d.h, 3);
            unit.TakeDamage(Battles.Hit(12f, Element.None));   // the shield stops no more than 70%: 3.6
            Assert.Equal(16.4f, unit.BattleProperty.d.h, 3);
            Assert.False(listener.died);
            unit.TakeDamage(Battles.Hit(33.43f, Element.Water));   // water on water: 33.43, less the shield: 23.43
            Assert.True(listener.died);
            Assert.DoesNotContain(unit, ConflictSideAlly.GetAllOnField());
        }

        [Fact]
        public void AThrownWeaponHitsATargetStandingWhereItIsThrownFrom()
        {
            // an ally summoned on the enemy the player taps throws from the enemy's own point
            Game.ToHall();
            Battles.FromTheMap("0101");
            UnitAlly unit = ConflictSideAlly.FetchUnit(InitBattle.BattleSettings.ally[0].unit.id);
            float health = unit.BattleProperty.d.h;
            WeaponManager.Hit("001", Battles.Hit(50f, Element.None), unit.DamagePoint, unit);
            Program.Run(0.1f);
            Assert.True(unit.BattleProperty.d.h < health);
        }

        [Fact]
        public void AFieldRoutesTheShortestWayAndTheRouteGivesThePositionAtADistance()
        {
            Field field = Field.Build(@"{ ""wayPoints"": [
                { ""handleType"": ""inOut"",  ""pointPosition"": { ""x"": 0,  ""y"": 0 },  ""connectionsId"": [ 1, 3 ] },
                { ""handleType"": ""normal"", ""pointPosition"": { ""x"": 10, ""y"": 0 },  ""connectionsId"": [ 2 ] },
                { ""handleType"": ""castle"", ""pointPosition"": { ""x"": 20, ""y"": 0 },  ""connectionsId"": [ 3 ] },
                { ""handleType"": ""normal"", ""pointPosition"": { ""x"": 10, ""y"": 20 }, ""connectionsId"": [ ] } ],
                ""boundaries"": { ""x"": 20, ""y"": 20, ""z"": 0 } }");

            Route route = field.BuildRoute(new Vector3(2f, 0.5f), new Vector3(19f, -1f), Field.SearchType.Shortest);

            Assert.Equal(17f, route.Length, 3);
            Assert.Equal(new Vector3(2f, 0f), route.GetPositionByDistance(0f));
            Assert.Equal(new Vector3(12f, 0f), route.GetPositionByDistance(10f));
            Assert.Equal(new Vector3(19f, 0f), route.GetPositionByDistance(30f));
            Assert.Equal(new Vector3[] { new Vector3(0f, 0f), new Vector3(10f, 0f), new Vector3(20f, 0f) }, field.BuildRoute(0, 2, Field.SearchType.Shortest));
        }

        class PointsListener : ISubscriberDataOnly<int>, ISubscriberDataOnly<SummonPointsGenerator.Level>
        {
            public int points;
            public List<SummonPointsGenerator.Level> levels = new List<SummonPointsGenerator.Level>();
            void ISubscriberDataOnly<int>.Event(int eventData) { points = eventData; }
            void ISubscriberDataOnly<SummonPointsGenerator.Level>.Event(SummonPointsGenerator.Level level) { levels.Add(level); }
        }

        [Fact]
        public void SummonPointsRefillAtTheirLevelsPaceAndUpgradeByTheLevelTable()
        {
            // A maou whose house holds 50 summon points, refilled one each 0.05 s.
            Game.ToHall();
            EldeVio.Battle.House house = Connection.LocalServer.LocalData.User.maou.house;
            Connection.LocalServer.LocalData.User.maou.house = new EldeVio.Battle.House(house.defence, 50, 0.05f);
            Battles.FromTheMap("0101");
            PointsListener points = new PointsListener();
            SummonPointsGenerator.Subscribe(points);
            SummonPointsGenerator.SubscribeToLevelChange(points);

            // The house's 50 points, refilled one each 0.05 s; upgrading costs half the maximum.
            Battles.RunUntil(() => points.points > 0, 10f);
            Assert.Equal(new SummonPointsGenerator.Level(0, 50, 25), SummonPointsGenerator.CurrentLevel);
            Program.Run(1f);
            Assert.InRange(points.points, 20, 22);
            Program.Run(2f);
            Assert.Equal(50, points.points);

            // Each level: the maximum times 1.25, refilled twice as fast.
            while (SummonPointsGenerator.UpgradeSummonPoints()) Program.Run(3f);
            Assert.Equal(new[] { new SummonPointsGenerator.Level(1, 62, 31), new SummonPointsGenerator.Level(2, 78, 39),
                new SummonPointsGenerator.Level(3, 98, 49), new SummonPointsGenerator.Level(4, 122, 61) }, points.levels);
            Assert.True(SummonPointsGenerator.IsMaximum());
            SummonPointsGenerator.SpendPoints(122);
            for (int i = 0; i < 6; i++) PlayerLoop.Step(Program.FrameTime);
            Assert.InRange(points.points, 63, 64);   // 0.2 s at 0.05 / 2^4 s a point
        }
    }
}
