/*
 * Runs a quest battle on top of BattleMaster. The constructor loads wave group 0 and its drop
 * table into WaveGenerator, and Start waits for a countdown before starting the timer, waves and
 * field. The nested Statistics object gathers dead allies, house destruction, the devil being
 * picked up, elapsed time and the win flag. A win picks the reward, plays the clear animation,
 * sends the statistics and shows the clear popup. A loss first pauses time and offers a diamond or
 * ad continue, and only then reports the loss. The result screen's OK then leads to the reward
 * popup or back to the house.
 */
using BriteVel;
using EldeVio.Battle;
using System;
using Battle.GUI;
using UnityEngine;
using EldeVio.House;
using EldeVio.Request;
using Connection;
using static Settings.ResourcePath;

namespace Battle
{
    public class BattleMasterQuest : BattleMaster, ISubscriberDataOnly<ResultScreenQuest.ButtonResult>
    {
        public enum Type
        {
            Daily,
            Regular
        }
        /// <summary>
        /// Subscribes itself to ally creation, field phase and devil status in its constructor, so
        /// it keeps receiving events until Clear is called; SendStats calls Clear right after
        /// building the request.
        /// </summary>
        public class Statistics : ISubscriberDataOnly<ObjectEvent>, ISubscriberDataOnly<Devil.Status>, ISubscriberDataOnly<UnitAlly>, ISubscriberDataOnly<BattleField.Phase>
        {
            public QuestFinished.Statistics statistics;
            public Statistics()
            {
                statistics = new QuestFinished.Statistics();

                ConflictSideAlly.SubscriberAdd(this);
                BattleField.AddSubscriber(this);
                Devil.SubscriberAdd(this);
            }
            /// <summary>
            /// Each new ally unit gets this object as a battle subscriber, which is how that unit's
            /// Destroy event reaches the dead-monster counter below.
            /// </summary>
            void ISubscriberDataOnly<UnitAlly>.Event(UnitAlly eventData)
            {
                eventData.SubscriberBattleAdd(this);
            }
            void ISubscriberDataOnly<ObjectEvent>.Event(ObjectEvent eventData)
            {
                switch (eventData)
                {
                    case ObjectEvent.Destroy:
                        statistics.deadMonsters++;
                        break;
                }
            }
            /// <summary>
            /// BattleField sends Phase.Second from its house operator when the house is destroyed,
            /// so this marks the house as lost.
            /// </summary>
            void ISubscriberDataOnly<BattleField.Phase>.Event(BattleField.Phase eventData)
            {
                switch (eventData)
                {
                    case BattleField.Phase.Second:
                        statistics.houseDestroyed = true;
                        break;
                }
            }
            void ISubscriberDataOnly<Devil.Status>.Event(Devil.Status eventData)
            {
                switch (eventData)
                {
                    case Devil.Status.PickedUpByEnemy:
                        statistics.maouTouched = true;
                        break;
                }
            }
            public QuestFinished.Statistics Stats { get { return statistics; } }
            public bool IsWin { get { return statistics.win; } }
            /// <summary>
            /// timeElapsed holds the start timestamp until TimerStop turns it into a duration:
            /// starting at 12.5 s and stopping at 80.0 s leaves 67.5.
            /// </summary>
            public void TimerStart()
            {
                statistics.timeElapsed = Time.time;
            }
            public void TimerStop()
            {
                statistics.timeElapsed = Time.time - statistics.timeElapsed;
            }
            public void Win()
            {
                statistics.win = true;
            }
            public void Clear()
            {
                ConflictSideAlly.SubscriberRemove(this);
                BattleField.RemoveSubscriber(this);
                Devil.SubscriberRemove(this);
            }
        }
        Statistics stats;
        Type questType;

        public BattleMasterQuest(BattleSettings settings, string friendId, Type questType)
            : base(settings, friendId, ResourceFolder.Battle_Autoloaded_Quest)
        {
            this.questType = questType;
            stats = new Statistics();
            // Only the first wave group is loaded. The drop dictionary is keyed by wave index,
            // then unit index, and is empty when no drops were configured for group 0.
            WaveGenerator.SetWaveSettings(settings.stageSettings.waveGroups[0].waves, GetDropItemDicByGroupIndex(0));
        }
        void ISubscriberDataOnly<ResultScreenQuest.ButtonResult>.Event(ResultScreenQuest.ButtonResult eventData)
        {
            switch(eventData)
            {
                // Replay has no handling here, so the battle stays on the result screen.
                case ResultScreenQuest.ButtonResult.Replay:
                    break;
                case ResultScreenQuest.ButtonResult.OK:
                    // The win flag is read before stats is dropped, since the branches below no
                    // longer need the statistics.
                    var isWin = stats.IsWin;
                    stats = null;
                    if (isWin)
                        ShowCollectedItemPopup();
                    else
                        GoBackToHouse();
                    break;
            }
        }
        /// <summary>
        /// Start of the battle. Show Text, Reset timer
        /// </summary>
        public override void Start()
        {
            base.Start();

            // The timer, waves and field start only when the countdown finishes, so the measured
            // time leaves out the countdown.
            Effect.BattleStartCountdown.Show(() =>
            {
                stats.TimerStart();
                WaveGenerator.Start();
                BattleField.Start();
            });
        }
        protected override void GameOver()
        {
            // The base runs first: it blocks the screen, unsubscribes and stops waves; then the
            // timer stops. This runs once per battle, from OnWin, from the lose path, or from
            // GoBackToHouse when the game is not yet over.
            base.GameOver();
            stats.TimerStop();
        }
        /// <summary>
        /// Win of the battle. Send result to server, show result screen
        /// </summary>
        protected override void OnWin()
        {
            EldeVio.House.Quest.Reward reward;
            EldeVio.House.Quest quest;

            // rc is chosen when the quest is already marked finished and r otherwise, judged from
            // the progress stored before this win is sent.
            switch (questType)
            {
                case Type.Daily:
                    quest = DataBase.DailyQuest.GetDailyQuestById(stageId).quest;

                    if (House.UserDataDailyQuestProgress.IsFinished(quest.id))
                        reward = quest.rc;
                    else
                        reward = quest.r;
                    break;
                case Type.Regular:
                default:
                    quest = DataBase.World.GetQuest(stageId);

                    if (House.UserDataQuestProgress.IsQuestFinished(quest.id))
                        reward = quest.rc;
                    else
                        reward = quest.r;
                    break;
            }

            // base.OnWin collects items and calls GameOver, which already stops the timer, so the
            // win flag is set only after the time is final.
            base.OnWin();
            stats.Win();

            // Experience and maou values are read before the request and passed to the clear popup
            // together with the server response.
            var oldExp = House.UserDataUser.Experiance;
            var oldMaou = House.UserDataMaou.Maou;
            
            Effect.BattleClearAnim.Show(() =>
            {
                fullScrBlack.Show();

                // The finish request goes out only after the clear animation. The popup appears
                // after the response and then chains to the rate-us popup and the collected-item
                // popup.
                SendStats((QuestFinished.Response data) =>
                {
                    MaisonGUI.PopupQuestClear.Show(reward, oldExp, oldMaou, data, () => House.UserDataRateUs.ShowRateUsPopup(stageId, ShowCollectedItemPopup));
                });
            });
        }
        protected override void OnLose()
        {
            // Holds back GameOver and the stats upload until the player declines or the continue
            // fails. The lose screen gets this object as its button subscriber.
            Action lose = () =>
            {
                base.OnLose();
                SendStats((QuestFinished.Response obj) =>
                {
                    ResultScreenQuest.ShowYouLose(this);
                });
            };

            // Battle time stays paused while the continue popup is open.
            TimeManager.Pause(this);

            // The player's current Diamond resource value is appended to the popup text.
            var diamondCost = House.UserDataResources.GetResource(EldeVio.House.UserResourceType.Diamond);

            PopupBattleContinue.Show(string.Empty, LocalManager.GetText("code.popup.continue") + "\n" +
                LocalManager.GetText("code.popup.continueDiamondCount") + diamondCost,
            (bool isContinue) =>
            {
                Action continueRequest = () =>
                {
                    Net.Request(new BattleContinue(stageId, (BattleContinue.Result continueResult) =>
                    {
                        // A negative overallDiamond means the server refused the continue.
                        // Otherwise it is the new diamond total, which is stored before the devil
                        // resumes.
                        if (continueResult.overallDiamond >= 0)
                        {
                            House.UserDataResources.UpdateResource(EldeVio.House.UserResourceType.Diamond, continueResult.overallDiamond);
                            Devil.Continue();
                        }
                        else
                        {
                            Devil.Finish();
                            lose();
                        }

                    }));
                };

                if (isContinue)
                {
                    // At least one diamond is needed. Otherwise a shop pack is offered, and a
                    // failed purchase calls OnLose again, which reopens this popup.
                    if (House.UserDataResources.IsEnougth(EldeVio.House.UserResourceType.Diamond, 1))
                    {
                        continueRequest();
                    }
                    else
                    {
                        Common.InAppShop.Buy(Common.InAppShop.Pack._01, (bool result) =>
                        {
                            if (result)
                                continueRequest();
                            else
                                OnLose();
                        });
                    }
                }
                else
                {
                    Devil.Finish();
                    lose();
                }
                // Resume runs as soon as the request or purchase has been started, not when its
                // result arrives.
                TimeManager.Resume(this);
            }, 
            
            (bool isAdwatch) =>
            {
                // Time resumes here only when an ad was watched; if not, it stays paused.
                if (isAdwatch)
                {
                    Devil.Continue();
                    TimeManager.Resume(this);
                }
            });
        }
        protected override void OnForceExit()
        {
            GoBackToHouse();
        }
        /// <summary>
        /// Send statistics to server
        /// </summary>
        private void SendStats(Action<QuestFinished.Response> response)
        {
            // The request type follows the quest type; stats.Clear then detaches the statistics
            // from every event source.
            switch (questType)
            {
                case Type.Daily:
                    new QuestFinishRequestDaily(stageId, friendId, stats.Stats, BuildItemStat(), response);
                    break;
                case Type.Regular:
                    new QuestFinishRequestRegular(stageId, friendId, stats.Stats, BuildItemStat(), response);
                    break;
            }

            stats.Clear();
        }
        /// <summary>
        /// Wave even from WaveGenerator.
        /// </summary>
        protected override void OnWaveEvent(WaveGenerator.Event waveEvent)
        {
            switch (waveEvent)
            {
                case WaveGenerator.Event.BossIsComming:
                    Effect.WarningBoss.Show();
                    break;
                case WaveGenerator.Event.WaveGroupEnded:
                    BattleFlagAdd(BattleFlags.WaveOver);
                    break;
            }
        }
        /// <summary>
        /// Enemy was freezed or destroyed. Check if last one was destroyed and wave is overed
        /// </summary>
        protected override void OnEnemyCountChanged(int count)
        {
            // With WaveOver already set, reaching zero makes the flags exactly WaveOver|ZeroEnemy
            // and CheckState calls OnWin. A later nonzero count removes ZeroEnemy, so the win
            // waits until the count is back to 0.
            if (count == 0)
                BattleFlagAdd(BattleFlags.ZeroEnemy);
            else
                BattleFlagRemove(BattleFlags.ZeroEnemy);
        }
    }
}
