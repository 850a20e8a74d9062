using BriteVel;
using System;
using System.Collections.Generic;

namespace Battle
{
    /// <summary>
    /// Manage WaveGeneration, GUI and monsters in battle
    /// </summary>
    public abstract class BattleMaster : ISubscriberDataOnly<WaveGenerator.Event>, ISubscriberDataOnly<Devil.Status>, ISubscriberDataOnly<int>
    {
        [Flags]
        protected enum BattleFlags
        {
            NONE = 0,
            WaveOver = 1 << 1,
            ZeroEnemy = 1 << 2,
        }

        protected string stageId, friendId;
        BattleFlags battleFlags;
        Dictionary<int, Dictionary<int, Dictionary<int, EldeVio.House.Item>>> itemDropDic;
        protected FullScreenSemiBlack fullScrBlack;
        bool gameOver;

        #region Abstact
        /// <summary>
        /// Event from WaveGenerator
        /// </summary>
        protected abstract void OnWaveEvent(WaveGenerator.Event waveEvent);
        /// <summary>
        /// Event time when Devil want to go back to house
        /// </summary>
        protected abstract void OnForceExit();
        /// <summary>
        /// Event when some enemy was destroyed
        /// </summary>
        protected abstract void OnEnemyCountChanged(int count);
        #endregion


        public BattleMaster(EldeVio.Battle.BattleSettings battleSettings, string friendId, Settings.ResourcePath.ResourceFolder additinalResourceFolder)
        {
            Common.ResourceInstancer.Instantiate(additinalResourceFolder);

            gameOver = false;
            stageId = battleSettings.stageSettings.stageID;
            this.friendId = friendId;

            EldeVio.Battle.ItemDrop[] itemDrops = battleSettings.dropItems;
            BuildItemDropDic(itemDrops);

            WaveGenerator.SubscriberAdd(this);

            Devil.SubscriberAdd(this);

            ConflictSideEnemy.SubscriberAdd(this);

            battleFlags = BattleFlags.NONE;

            Battle.GUI.PauseButton.Subscribe(ForceExit);

            fullScrBlack = FullScreenSemiBlack.Create<ViewUI>();
            fullScrBlack.Hide();
        }

        #region ISubscriberDataOnly
        void ISubscriberDataOnly<WaveGenerator.Event>.Event(WaveGenerator.Event eventData)
        {
            OnWaveEvent(eventData);
        }
        void ISubscriberDataOnly<Devil.Status>.Event(Devil.Status eventData)
        {
            switch (eventData)
            {
                case Devil.Status.Taken:
                    OnLose();
                    break;
            }
        }
        void ISubscriberDataOnly<int>.Event(int eventData)
        {
            OnEnemyCountChanged(eventData);
        }
        #endregion

        /// <summary>
        /// Create dictionary to be able to get item by it's index in received event from WaveGenerator
        /// </summary>
        private void BuildItemDropDic(EldeVio.Battle.ItemDrop[] dropItems)
        {
            itemDropDic = new Dictionary<int, Dictionary<int, Dictionary<int, EldeVio.House.Item>>>();

            for (int i = 0, count = dropItems.Length; i < count; i++)
            {
                var item = dropItems[i];
                Dictionary<int, Dictionary<int, EldeVio.House.Item>> waveGroup;

                if (!itemDropDic.TryGetValue(item.wg, out waveGroup))
                {
                    waveGroup = new Dictionary<int, Dictionary<int, EldeVio.House.Item>>();
                    itemDropDic.Add(item.wg, waveGroup);
                }

                Dictionary<int, EldeVio.House.Item> waveInGroup;

                if (!waveGroup.TryGetValue(item.w, out waveInGroup))
                {
                    waveInGroup = new Dictionary<int, EldeVio.House.Item>();
                    waveGroup.Add(item.w, waveInGroup);
                }

                if (!waveInGroup.ContainsKey(item.u))
                {
                    waveInGroup.Add(item.u, new EldeVio.House.Item(item.key, item.q));
                }
                else
                {
                    waveInGroup[item.u] = new EldeVio.House.Item(item.key, item.q);
                }
            }
        }
        protected Dictionary<int, Dictionary<int, EldeVio.House.Item>> GetDropItemDicByGroupIndex(int waveGroupIndex)
        {
            if (itemDropDic.ContainsKey(waveGroupIndex))
                return itemDropDic[waveGroupIndex];
            else
                return new Dictionary<int, Dictionary<int, EldeVio.House.Item>>();
        }
        /// <summary>
        /// Start is called when previous scene was laoded, all spawner are made and everithing is ready to start the battle
        /// </summary>
        public virtual void Start()
        {
            battleFlags = BattleFlags.NONE;
            Battle.GUI.EnemyIndicatorManager.Activate();
        }
        /// <summary>
        /// When battle is over. Clear generators, timers
        /// </summary>
        protected virtual void GameOver()
        {
            Viewport<ViewUI>.SetObjectViewPos(fullScrBlack, new UnityEngine.Vector3(0.5f, 0.5f, 0.75f), 6);
            fullScrBlack.Block();

            gameOver = true;
            battleFlags = BattleFlags.NONE;
            WaveGenerator.SubscriberRemove(this);
            Devil.SubscriberRemove(this);
            ConflictSideEnemy.SubscriberRemove(this);
            WaveGenerator.Stop();
        }
        /// <summary>
        /// Item simple list
        /// </summary>
        protected EldeVio.Battle.ItemStatistics BuildItemStat()
        {
            return new EldeVio.Battle.ItemStatistics(ItemCollector.CollectedItems(), null);
        }
        /// <summary>
        /// Win. Overwrite it to work correctly and send result to server
        /// </summary>
        protected virtual void OnWin()
        {
            ItemCollector.TakeItems();
            GameOver();
        }
        /// <summary>
        /// Lose. Overwrite it to work correctly and show lose GUI, send result to server
        /// </summary>
        protected virtual void OnLose()
        {
            GameOver();
        }
        /// <summary>
        /// When player win and reward is done
        /// </summary>
        protected void ShowCollectedItemPopup()
        {
            var items = ItemCollector.CollectedItems();

            if (items.Length > 0)
                MaisonGUI.PopupReward.Show(items, ShowFriendRequestPopup);
            else
                ShowFriendRequestPopup();
        }
        protected void ShowFriendRequestPopup()
        {
            if (friendId != null)
            {
                var friend = DataBase.FriendList.GetFriend(friendId);

                if (!House.UserDataFriends.IsFriend(friend.userId))
                {
                    string friendMonsterId = friend.leaderMonster.ally.unit.id;

                    MaisonGUI.PopupFriendRequest.Show(friend, (value) =>
                    {
                        if (value)
                        {
                            FriendRequest.SendFriendRequest(friendMonsterId, GoBackToHouse);
                        }
                        else
                        {
                            GoBackToHouse();
                        }
                    });
                    return;
                }
            }

            GoBackToHouse();
        }
        /// <summary>
        /// When player want to go back to house(Pause button was pressed).
        /// </summary>
        protected void ForceExit()
        {
            MaisonGUI.PopupCancelOK.Show(string.Empty, LocalManager.GetText("code.popup.exitBattle"),
                () => { },
                () => OnForceExit(),
                LocalManager.GetText("code.btn.no"),
                LocalManager.GetText("code.btn.yes"));
        }
        /// <summary>
        /// Transition in to the house
        /// </summary>
        protected void GoBackToHouse()
        {
            if (!gameOver)
                GameOver();

            Clear();
            House.InitHouse.Load(MaisonGUI.WindowID.Quest);
        }
        /// <summary>
        /// Add flag. Call CheckState to check state
        /// </summary>
        protected void BattleFlagAdd(BattleFlags flag)
        {
            battleFlags |= flag;
            CheckState();
        }
        /// <summary>
        /// Remove flag. Call CheckState to check state
        /// </summary>
        protected void BattleFlagRemove(BattleFlags flag)
        {
            battleFlags &= ~flag;
            CheckState();
        }
        /// <summary>
        /// Check states and call load win screen when noone are alive
        /// </summary>
        private void CheckState()
        {
            switch (battleFlags)
            {
                case BattleFlags.WaveOver | BattleFlags.ZeroEnemy:
                    OnWin();
                    break;
            }
        }
        /// <summary>
        /// Clear objects, generators
        /// </summary>
        private void Clear()
        {
            if (!gameOver)
                GameOver();

            PoolManager.ClearAll();
        }
        /// <summary>
        /// Clear was not made. Do it.
        /// </summary>
        void OnDestroy()
        {
            Clear();
        }
    }
}
