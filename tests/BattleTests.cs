using System;
using System.IO;
using System.Reflection;
using Battle;
using BriteVel;
using Battle.GUI;
using Connection;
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
                Copy(Path.Combine(PlayerLoop.ResourcesPath, folder), Path.Combine(Application.persistentDataPath, folder));
            // The local server, connected (the server setting and the connect handshake are the boot's).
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
        static readonly DamageInfo Blow = new DamageInfo(new EldeVio.Battle.Property.Attack(100000f), EldeVio.Battle.Property.Element.None, new DamageInfo.AttackerNone());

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
    }
}
