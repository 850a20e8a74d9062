/*
 * Tracks house-scene setup as a bit mask of pending tasks, with the All bit kept as a completion
 * marker. Load sets All plus one bit per task, and each finished task clears its bit through
 * RegisterFlag. When only All remains, queued subscribers receive true, the loading screen hides
 * and an optional window opens. If user data has not been fetched, ServerRequest fetches it and
 * fills the stores before SceneLoader starts; otherwise SceneLoader starts at once. The battle
 * entry points reset the mask to None.
 */
using System;
using Battle;
using EldeVio.Request;
using MaisonGUI;
using House;
using BriteVel;
using UnityEngine;
using EldeVio.House;
using Connection;
using Common;
using Root;

namespace House
{
    public static class InitHouse
    {

        /// <summary>
        /// All is not a union of the other bits but a marker that stays set while task bits are
        /// cleared; a mask equal to All means no task is pending.
        /// </summary>
        [Flags]
        public enum IniFlags
        {
            None = 0x0,
            All = 0x0002,
            ServerData = 0x0004,
            UnitTextures = 0x0008,
            Furniture = 0x0010,
            FriendList = 0x0020,
            DailyPresent = 0x0040,
            CheckNewFriends = 0x0080,
            EndlessBattle = 0x100,
            Minimap = 0x200,
            DailyQuest = 0x400,

        }
        /// <summary>
        /// Last user data payload from the server; it is kept after its parts are handed to the
        /// stores.
        /// </summary>
        private static EldeVio.House.UserData userData;
        /// <summary>
        /// Set by the server callback and cleared by Reset; while true, Load skips the server
        /// request.
        /// </summary>
        private static bool dataReady = false;
        /// <summary>
        /// Subscribers waiting for setup to finish; emptied after each completion broadcast.
        /// </summary>
        private static PublisherMass<bool> pablisher = new PublisherMass<bool>();
        /// <summary>
        /// None before the first Load and after a battle starts, so Subscribe queues subscribers in
        /// those states instead of answering.
        /// </summary>
        private static IniFlags iniFlags = IniFlags.None;
        /// <summary>
        /// Window opened after setup finishes, unless None.
        /// </summary>
        private static WindowID windowId = WindowID.None;

        public static void Load()
        {
            Load(WindowID.None);
        }

        public static void Load(WindowID defaultWindowID)
        {


            windowId = defaultWindowID;
            {
                // resource init
                iniFlags = IniFlags.All;
                iniFlags |= IniFlags.UnitTextures;
                iniFlags |= IniFlags.Furniture;
                iniFlags |= IniFlags.FriendList;
                iniFlags |= IniFlags.DailyPresent;
                iniFlags |= IniFlags.CheckNewFriends;
                iniFlags |= IniFlags.Minimap;

                HouseSceneMain.PlayMusic();
                // With no data yet, ServerData is added as well, so the mask is 0x2FE: All 0x2,
                // ServerData 0x4, UnitTextures 0x8, Furniture 0x10, FriendList 0x20, DailyPresent
                // 0x40, CheckNewFriends 0x80 and Minimap 0x200; clearing every task bit leaves
                // 0x2.
                if (!dataReady)
                {
                    iniFlags |= IniFlags.ServerData;
                    new ServerRequest();


                }
                else
                {
                    // Data is already cached, so only the scene-side refresh runs and ServerData
                    // is never added to the mask.
                    new SceneLoader();
                }
            }
        }

        /// <summary>
        /// A subscriber added after completion gets true at once and is not stored; one added
        /// earlier waits for the broadcast in RegisterFlag.
        /// </summary>
        public static void Subscribe(ISubscriberDataOnly<bool> subscriber)
        {
            if (iniFlags == IniFlags.All)
            {
                subscriber.Event(true);
            }
            else
            {
                pablisher.Add(subscriber);
            }
        }

        public static void UnSubscribe(ISubscriberDataOnly<bool> subscriber)
        {
            pablisher.Remove(subscriber);
        }

        public static void RegisterFlag(IniFlags flag)
        {
            // Clearing a bit that is not set, such as EndlessBattle or DailyQuest, which Load does
            // not add, leaves the mask unchanged; the completion check still runs on every call.
            iniFlags = iniFlags & ~flag;
            if (iniFlags == IniFlags.All)
            {
                pablisher.Send(true);
                // Clearing after sending notifies each subscriber at most once per load.
                pablisher.Clear();
                SceneManager.HideLoadingScreen();
                if (windowId != WindowID.None)
                {
                    Window.WindowShow(windowId);
                }
            }
        }

        /// <summary>
        /// Only changes the window opened at the next completion; loading is not restarted.
        /// </summary>
        public static void SetDefaultWindow(WindowID defaultWindowID)
        {
            windowId = defaultWindowID;
        }

        public static void GoToBattle(Quest quest, string friendId, Item[] items, bool isDaily)
        {


            // The mask is cleared only on the path where the battle actually starts.
            if (UserDataResources.IsEnougth(UserResourceType.Stamina, quest.cost))
            {
                // With the mask at None, Subscribe queues new subscribers until the next Load
                // completes.
                ResetFlags();
                if (isDaily)
                {
                    InitBattle.StartDailyQuest(quest.id, friendId, items);

                }
                else
                {

                    InitBattle.StartQuest(quest.id, friendId, items);
                }
            }
            else
            {
                // Without enough stamina the battle is not started; a yes answer only opens the
                // stamina refill popup.
                PopupCancelOK.YesNo(LocalManager.GetText("code.popup.battle"), (bool result) =>
                {
                    if (result)
                    {
                        PopupStaminaRefill.ShowPopup();

                    }
                });
            }
        }

        public static void GoToEndlessBattle(string stageId, string friendId, Item[] items)
        {
            // Shared start routine, so each of the three resource paths clears the mask the same
            // way and passes its own resource type.
            Action<EldeVio.Request.EndlessBattleStage.ResourceType> goBattle = (EldeVio.Request.EndlessBattleStage.ResourceType type) =>
            {
                ResetFlags();
                InitBattle.StartEndless(stageId, friendId, type, items);
            };
            // Off cooldown the stage is entered with Free; on cooldown it costs tickets, or
            // diamonds if tickets fall short.
            if (UserDataEndlessProgress.IsOnCooldown(stageId))
            {
                EndlessBattle endlessBattle = DataBase.EndlessBattle.GetEndlessBattleById(stageId);

                int count = UserDataItem.GetItemCount(Item.UniqKey.EndlessTickets);
                // For example, with cost 3 and 2 tickets the player is asked, and only a yes
                // starts the battle with Diamond; with 3 tickets the Ticket path runs without
                // asking.
                if (count < endlessBattle.cost)
                {
                    PopupCancelOK.YesNo(LocalManager.GetText("code.popup.endlessBtl"), (bool obj) =>
                    {
                        if (obj)
                        {
                            goBattle(EldeVio.Request.EndlessBattleStage.ResourceType.Diamond);
                        }
                    });
                }
                else
                {
                    goBattle(EldeVio.Request.EndlessBattleStage.ResourceType.Ticket);
                }
            }
            else
            {
                goBattle(EldeVio.Request.EndlessBattleStage.ResourceType.Free);
            }
        }

        private static void ResetFlags()
        {
            iniFlags = IniFlags.None;
        }

        /// <summary>
        /// Forces the next Load to fetch user data again; the mask is not touched.
        /// </summary>
        public static void Reset()
        {
            dataReady = false;
        }

        /// <summary>
        /// Fetches user data and tracks pending server replies in a second mask that uses the same
        /// All marker; only UserData is pending here.
        /// </summary>
        private class ServerRequest : IRequestSubscriber<EldeVio.House.UserData>
        {
            private ServerData serverDataFlag;

            public ServerRequest()
            {
                serverDataFlag = ServerData.All;
                serverDataFlag |= ServerData.UserData;
                // The request goes out from the constructor with this instance as the callback
                // target, so creating the object starts the fetch.
                Net.Request(new EldeVio.Request.UserData(this));
            }

            /// <summary>
            /// Each part of the payload reaches its store before dataReady is set and the UserData
            /// bit is cleared, so the stores are filled by the time SceneLoader is created.
            /// </summary>
            void IRequestSubscriber<EldeVio.House.UserData>.Callback(EldeVio.House.UserData data)
            {
                userData = data;
                UserDataMaou.SetData(userData.maou);
                UserDataUser.SetData(userData.id, userData.name, userData.exp);
                UserDataFriends.SetData(userData.friends);
                UserDataQuestProgress.SetProgress(userData.questsProgress);
                UserDataResources.InitResources(userData.resources);
                UserDataTenants.SetData(userData.tenats, userData.team, userData.maxTenant);
                UserDataRoom.SetData(userData.rooms);
                UserDataFurniture.SetData(userData.furniture);
                UserDataItem.SetData(userData.items);
                UserDataTutorial.SetData(userData.tutorialId);
                UserDataPresent.SetData(userData.presentData);
                UserDataEndlessProgress.SetProgress(userData.endlessProgress);
                UserDataMagic.SetData(userData.userMagic);
                DataBase.SocialShare.SetData(userData.socialShare);
                DataBase.Advertiestment.SetData(userData.adClick);
                dataReady = true;
                RegisterServerFlag(ServerData.UserData);
            }

            /// <summary>
            /// Once the server mask is back to All, clears ServerData in the main mask and starts
            /// SceneLoader.
            /// </summary>
            private void RegisterServerFlag(ServerData serverData)
            {
                serverDataFlag = serverDataFlag & ~serverData;
                if (serverDataFlag == ServerData.All)
                {
                    RegisterFlag(IniFlags.ServerData);
                    new SceneLoader();
                }
            }

            [Flags]
            private enum ServerData
            {
                None = 0x0,
                All = 0x0002,
                UserData = 0x0008,
            }
        }

        /// <summary>
        /// Runs the scene-side refresh and is also the subscriber passed to SceneManager.LoadScene.
        /// </summary>
        private class SceneLoader : ISubscriberDataOnly<bool>
        {
            private IniFlags localInitFlags;

            public SceneLoader()
            {
                // Local mask of the five refresh tasks; it decides when the scene loads, while
                // each bit cleared here is also cleared in the main mask.
                localInitFlags = IniFlags.All;
                localInitFlags |= IniFlags.FriendList;
                localInitFlags |= IniFlags.DailyPresent;
                localInitFlags |= IniFlags.CheckNewFriends;
                localInitFlags |= IniFlags.EndlessBattle;
                localInitFlags |= IniFlags.DailyQuest;
                UserDataTenants.Activate();

                DataBase.FriendList.Update(() => { RegisterLocalFlag(IniFlags.FriendList); });
                UserDataDailyPresent.Update(() => { RegisterLocalFlag(IniFlags.DailyPresent); });
                DataBase.EndlessBattle.Update(() => { RegisterLocalFlag(IniFlags.EndlessBattle); });
                DataBase.DailyQuest.Update(() => { RegisterLocalFlag(IniFlags.DailyQuest); });
                UserDataFriends.UpdateFrendList(() => { RegisterLocalFlag(IniFlags.CheckNewFriends); });



            }

            /// <summary>
            /// Places the viewport with y equal to the camera's orthographic size, then starts unit
            /// texture and furniture loading, whose callbacks clear UnitTextures and Furniture in
            /// the main mask.
            /// </summary>
            void ISubscriberDataOnly<bool>.Event(bool eventData)
            {
                Viewport<ViewGame>.Position = new Vector3(12.8f, Viewport<ViewGame>.View.Camera.orthographicSize, -10f);
                ImageManagerUnit.BuildStorage(() => { RegisterFlag(IniFlags.UnitTextures); });
                ImageManagerFurniture.Init(() => { RegisterFlag(IniFlags.Furniture); });
                Sound.WarmupHouse();
            }

            private void RegisterLocalFlag(IniFlags flag)
            {
                localInitFlags = localInitFlags & ~flag;
                if (localInitFlags == IniFlags.All)
                {
                    // The scene load is requested before this last refresh bit is cleared in the
                    // main mask.
                    SceneManager.LoadScene(SceneManager.Scene.House, this);
                }
                RegisterFlag(flag);
            }

        }
    }
}
