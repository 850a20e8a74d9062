using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Battle;
using BriteVel;
using Battle.GUI;
using Connection;
using EldeVio.Battle.Property;
using EldeVio.Request;
using UnityEngine;
using Xunit;

namespace Tests
{
    // A player in the house with the game's data, as the boot and the house leave it, sending a quest battle.
    static class QuestSetup
    {
        static bool ready;

        class Answer<T> : IRequestSubscriber<T>
        {
            public T data;
            public bool done;
            void IRequestSubscriber<T>.Callback(T data) { this.data = data; done = true; }
        }

        static T Ask<T>(Func<IRequestSubscriber<T>, IRequest> request)
        {
            Answer<T> answer = new Answer<T>();
            Net.Request(request(answer));
            for (int i = 0; i < 300 && !answer.done; i++) PlayerLoop.Step(Frames.Delta);
            Assert.True(answer.done);
            return answer.data;
        }

        class Started : ISubscriberDataOnly<InitBattle.IniFlags>
        {
            public bool all;
            void ISubscriberDataOnly<InitBattle.IniFlags>.Event(InitBattle.IniFlags flag) { all |= flag == InitBattle.IniFlags.All; }
        }

        // Sends the local server's first quest, its waves drawn from the seed, and runs until everything is loaded and the battle starts.
        public static void Start(int seed)
        {
            Ready();
            PoolManager.ClearAll();   // as leaving a battle does, for the tests that leave theirs midway
            UnityEngine.Random.seed = seed;
            House.InitHouse.SetDefaultWindow(MaisonGUI.WindowID.None);
            Started started = new Started();
            InitBattle.SubscriberAdd(started);
            InitBattle.StartQuest("0101", null, new EldeVio.House.Item[0]);
            for (int i = 0; i < 300 && !started.all; i++) PlayerLoop.Step(Frames.Delta);
            Assert.True(started.all);
        }

        static void Ready()
        {
            if (ready) return;
            ready = true;
            UnityEngine.Random.seed = 0;
            Play.Scenes.Register();
            LocalManager.SetLanguage(LocalFile.Language.en);
            LocalManager.AddLocalFile(new LocalFile { lang = new[] { new LocalFile.LanguageData { enumName = "en", display = "English" } }, data = new LocalFile.Text[0] });
            // The downloaded data (unit textures, stage bundles) where the game keeps it.
            foreach (string folder in new[] { "units", "stage" })
                Copy(Path.Combine(PlayerLoop.ResourcesPath, "gamedata", folder), Path.Combine(Application.persistentDataPath, folder));
            // The local server, connected: what Net.Connect does once the server setting and the OnConnected handler are in.
            var local = Net.Server<Connection.LocalServer.ServerLocal>.GetInstance();
            typeof(Net).GetField("server", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, local);
            typeof(Net).GetField("status", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, ServerStatus.Connected);
            typeof(Net.Server<Connection.LocalServer.ServerLocal>).GetField("curStatus", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(local, ServerStatus.Connected);

            EldeVio.Client.GameData master = Ask<GameData.GameDataZip>(a => new GameData(a)).DecompressGameData();
            DataBase.World.SetData(master.map);
            DataBase.Weapons.SetData(master.weapons);
            DataBase.Magic.SetData(master.magic);
            DataBase.Item.SetData(master.item);
            DataBase.Units<ConflictSideEnemy>.SetData(master.enemies.enemy);
            SummonPointsGenerator.SetSettings(master.summonPointsSet);

            EldeVio.House.UserData user = Ask<EldeVio.House.UserData>(a => new UserData(a));
            House.UserDataMaou.SetData(user.maou);
            House.UserDataUser.SetData(user.id, user.name, user.exp);
            House.UserDataQuestProgress.SetProgress(user.questsProgress);
            House.UserDataResources.InitResources(user.resources);
            House.UserDataItem.SetData(user.items);
        }

        static void Copy(string from, string to)
        {
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
        }
    }

    public class BattleTests
    {
        static readonly DamageInfo Blow = Hit(100000f, Element.None);

        static bool Shown<T>() where T : Component
        {
            foreach (T screen in Resources.FindObjectsOfTypeAll<T>()) if (screen.gameObject.activeInHierarchy) return true;
            return false;
        }

        // Runs frames until the condition holds (at most the game seconds given), doing the step each frame.
        static void RunUntil(Func<bool> condition, float seconds, Action step = null)
        {
            for (float t = 0f; t < seconds && !condition(); t += Frames.Delta)
            {
                PlayerLoop.Step(Frames.Delta);
                if (step != null) step();
            }
            Assert.True(condition());
        }

        // The battle has handed over to the house (InitHouse.Load), asking for the quest window.
        static bool BackToTheHouse()
        {
            return (MaisonGUI.WindowID)typeof(House.InitHouse).GetField("windowId", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null) == MaisonGUI.WindowID.Quest;
        }

        [Fact]
        public void AQuestIsWonByBeatingEveryEnemyOfItsWaves()
        {
            QuestSetup.Start(1);
            int drops = House.UserDataItem.GetItemCount(EldeVio.House.Item.UniqKey.StaminaRefill);
            int beaten = 0;

            RunUntil(Shown<MaisonGUI.PopupQuestClear>, 120f, () =>
            {
                foreach (UnitEnemy enemy in ConflictSideEnemy.GetAllOnField())
                {
                    enemy.TakeDamage(Blow);
                    beaten++;
                }
            });
            Assert.Equal(InitBattle.EnemyNumber, beaten);
            Assert.Equal(drops + 1, House.UserDataItem.GetItemCount(EldeVio.House.Item.UniqKey.StaminaRefill));

            Play.Program.Tap("OKButton");
            RunUntil(Shown<MaisonGUI.PopupReward>, 5f);
            RunUntil(() => Array.Exists(Resources.FindObjectsOfTypeAll<UnityEngine.UI.Button>(), b => b.name == "OKButton" && b.gameObject.activeInHierarchy), 10f);
            Play.Program.Tap("OKButton");
            RunUntil(BackToTheHouse, 5f);
        }

        [Fact]
        public void AQuestIsLostWhenAnEnemyCarriesTheMaouOff()
        {
            QuestSetup.Start(2);

            RunUntil(Shown<PopupBattleContinue>, 300f);
            Assert.True(UnityEngine.Object.FindObjectOfType<BattleHouse>().PropDefense.h <= 0f);

            Play.Program.Tap("btnCancel");
            RunUntil(Shown<ResultScreenQuest>, 5f);
            Play.Program.Tap("btnBack");
            RunUntil(BackToTheHouse, 5f);
        }

        class Listener : ISubscriberDataOnly<ObjectEvent>
        {
            public bool died;
            void ISubscriberDataOnly<ObjectEvent>.Event(ObjectEvent eventData)
            {
                switch (eventData)
                {
                    case ObjectEvent.Died:
                        died = true;
                        break;
                }
            }
        }

        static DamageInfo Hit(float attack, Element element)
        {
            return new DamageInfo(new Attack(attack), element, new DamageInfo.AttackerNone());
        }

        [Fact]
        public void AUnitTakesDamageByTheElementWheelAndItsShieldAndDiesAtZeroHealth()
        {
            QuestSetup.Start(3);
            string id = InitBattle.BattleSettings.ally[0].unit.id;
            UnitAlly unit = ConflictSideAlly.FetchUnit(id);
            unit.SetUnitProperty(new EldeVio.Battle.Unit(id, "m0171", "001", EldeVio.Battle.Unit.Type.Defender,
                new EldeVio.Battle.Unit.Performance(1f, 1f, 1f), new Attack(10f), new Defense(100f, 10f), Element.Water), ConflictSideEnemy.layer);
            Listener listener = new Listener();
            unit.SubscriberBattleAdd(listener);

            unit.TakeDamage(Hit(50f, Element.Fire));   // water takes 0.7 from fire: 35, less the shield: 25
            Assert.Equal(75f, unit.BattleProperty.d.h, 3);
            unit.TakeDamage(Hit(50f, Element.Wood));   // 1.3 from wood: 65, less the shield: 55
            Assert.Equal(20f, unit.BattleProperty.d.h, 3);
            unit.TakeDamage(Hit(12f, Element.None));   // the shield stops no more than 70%: 3.6
            Assert.Equal(16.4f, unit.BattleProperty.d.h, 3);
            Assert.False(listener.died);
            unit.TakeDamage(Hit(33.43f, Element.Water));   // water on water: 33.43, less the shield: 23.43
            Assert.True(listener.died);
            Assert.DoesNotContain(unit, ConflictSideAlly.GetAllOnField());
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

        class WaveListener : ISubscriberDataOnly<WaveGenerator.Event>, ISubscriberDataOnly<UnitEnemy>
        {
            public List<float> spawns = new List<float>();
            public bool over;
            void ISubscriberDataOnly<WaveGenerator.Event>.Event(WaveGenerator.Event eventData) { over |= eventData == WaveGenerator.Event.WaveGroupEnded; }
            void ISubscriberDataOnly<UnitEnemy>.Event(UnitEnemy unit) { spawns.Add(Time.time); }
        }

        [Fact]
        public void EnemiesComeAtTheirWavesTimesAndTheQuestIsWonOnlyOnceTheWavesAreOverAndNoEnemyIsLeft()
        {
            QuestSetup.Start(4);
            float start = Time.time;
            WaveListener waves = new WaveListener();
            WaveGenerator.SubscriberAdd(waves);
            ConflictSideEnemy.SubscriberAdd((ISubscriberDataOnly<UnitEnemy>)waves);

            // Every enemy but one is beaten as the waves go on: one is left when they are over.
            RunUntil(() => waves.over, 120f, () =>
            {
                UnitEnemy[] field = ConflictSideEnemy.GetAllOnField();
                for (int i = 0; i < field.Length - 1; i++) field[i].TakeDamage(Blow);
            });
            Frames.Run(1f);
            Assert.False(Shown<Battle.Effect.BattleClearAnim>());
            ConflictSideEnemy.GetAllOnField()[0].TakeDamage(Blow);
            PlayerLoop.Step(Frames.Delta);
            Assert.True(Shown<Battle.Effect.BattleClearAnim>());

            List<float> expected = new List<float>();
            foreach (EldeVio.Battle.Wave wave in InitBattle.BattleSettings.stageSettings.waveGroups[0].waves)
                for (int i = 1; i <= wave.enemyID.Length; i++) expected.Add(start + wave.seconds_delay + i * wave.seconds_between);
            expected.Sort();
            waves.spawns.Sort();
            Assert.Equal(expected.Count, waves.spawns.Count);
            for (int i = 0; i < expected.Count; i++) Assert.InRange(waves.spawns[i], expected[i] - 0.1f, expected[i] + 0.1f);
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
            EldeVio.Battle.House house = Connection.LocalServer.LocalData.User.maou.house;
            Connection.LocalServer.LocalData.User.maou.house = new EldeVio.Battle.House(house.defence, 50, 0.05f);
            QuestSetup.Start(5);
            Connection.LocalServer.LocalData.User.maou.house = house;
            PointsListener points = new PointsListener();
            SummonPointsGenerator.Subscribe(points);
            SummonPointsGenerator.SubscribeToLevelChange(points);

            // The house's 50 points, refilled one each 0.05 s; upgrading costs half the maximum.
            Assert.Equal(new SummonPointsGenerator.Level(0, 50, 25), SummonPointsGenerator.CurrentLevel);
            Frames.Run(1f);
            Assert.InRange(points.points, 19, 21);
            Frames.Run(2f);
            Assert.Equal(50, points.points);

            // Each level: the maximum times 1.25, refilled twice as fast.
            while (SummonPointsGenerator.UpgradeSummonPoints()) Frames.Run(3f);
            Assert.Equal(new[] { new SummonPointsGenerator.Level(1, 62, 31), new SummonPointsGenerator.Level(2, 78, 39),
                new SummonPointsGenerator.Level(3, 98, 49), new SummonPointsGenerator.Level(4, 122, 61) }, points.levels);
            Assert.True(SummonPointsGenerator.IsMaximum());
            SummonPointsGenerator.SpendPoints(122);
            for (int i = 0; i < 6; i++) PlayerLoop.Step(Frames.Delta);
            Assert.InRange(points.points, 63, 64);   // 0.2 s at 0.05 / 2^4 s a point
        }
    }
}
