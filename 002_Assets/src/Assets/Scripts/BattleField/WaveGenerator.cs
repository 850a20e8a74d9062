/*
 * Runs the enemy waves of a battle as a singleton updated through a mono proxy. SetWaveSettings
 * turns each Wave into a StateWave and totals the enemy count. Each StateWave waits out its start
 * delay, then summons one enemy per interval. Start copies the waves into the active list and
 * enables per-frame updates. Each frame every active wave is stepped and finished ones are
 * dropped. Once none remain, updates stop and WaveGroupEnded is published.
 */
using System;
using System.Collections.Generic;
using BriteVel;
using EldeVio;
using EldeVio.Battle;
using EldeVio.House;
using UnityEngine;

namespace Battle
{
    public class WaveGenerator : MonoSingleton<WaveGenerator, MonoProxyUpdateDestroy>
    {
        #region event
        public enum Event
        {
            WaveGroupStarted,
            BossIsComming,
            WaveGroupEnded,
        }

        /// <summary>
        /// Static, so the static methods and the StateWave structs can reach it. MonoSingletonClear
        /// swaps in a new publisher, which discards every registration.
        /// </summary>
        static PublisherMass<Event> publisher = new PublisherMass<Event>();
        #endregion

        /// <summary>
        /// Counts every slot of every wave's enemyID array, including null slots that SummonUnit
        /// skips. For example, waves of 4, 5 and 2 ids give 11.
        /// </summary>
        public static int OverallEnemyCount { get; private set; }

        WaveGenerator.StateWave[] waves;
        private List<StateWave> activeWaves, wavesBuffer;

        protected override void Constructor()
        {
            base.Constructor();
            // Per-frame updates stay off until Run enables them.
            monoProxy.enabled = false;
        }

        public static void SetWaveSettings(Wave[] waveSettings, Dictionary<int, Dictionary<int, Item>> dropitemDic)
        {
            if (waveSettings == null)
            {
                // A null settings array is treated as no waves, so the group ends on the first
                // update after Start.
                waveSettings = new Wave[0];
            }

            OverallEnemyCount = 0;
            var convertedSettings = new StateWave[waveSettings.Length];
            for (int i = 0; i < waveSettings.Length; i++)
            {
                var waveSetting = waveSettings[i];
                OverallEnemyCount += waveSetting.enemyID.Length;

                Dictionary<int, Item> dropItemDic;
                // Drop tables are looked up by wave index. A wave without one gets an empty table,
                // so StateWave always holds a non-null dictionary.
                if (!dropitemDic.TryGetValue(i, out dropItemDic))
                {
                    dropItemDic = new Dictionary<int, Item>();
                }
                convertedSettings[i] = new StateWave(waveSetting, dropItemDic);
            }
            Instance.waves = convertedSettings;
        }

        /// <summary>
        /// Attached to one summoned enemy. When that enemy dies, the item is collected and a bag of
        /// matching type drops at the enemy's position.
        /// </summary>
        struct DropItem : ISubscriberDataOnly<ObjectEvent>
        {
            Item item;
            UnitBase unit;
            public DropItem(Item item, UnitBase unit)
            {
                this.item = item;
                this.unit = unit;
                // Passing this boxes a copy of the struct, and that registered copy is what later
                // receives Died. Item and unit are assigned before this line so the copy carries
                // them.
                unit.SubscriberBattleAdd(this);
            }

            void ISubscriberDataOnly<ObjectEvent>.Event(ObjectEvent eventData)
            {
                switch (eventData)
                {
                    case ObjectEvent.Died:
                        ItemCollector.Collect(item);

                        var type = DropBag.Type.Normal;
                        // Only items valued Good get the Good bag; every other value uses Normal.
                        switch (DataBase.Item.GetValue(item.k))
                        {
                            case Item.Value.Good:
                                type = DropBag.Type.Good;
                                break;
                        }
                        var bag = PoolItemDictionary<DropBag.Type, DropBag>.Fetch(type, unit.Position);
                        bag.Drop(unit.Position);
                        bag.IsTapable(true);
                        bag.AutoCollect();
                        break;
                }
            }
        }

        /// <summary>
        /// A struct, so progress in state and unitIndex lives in whichever copy was updated. That
        /// is why ProxyEvent stores the updated copy.
        /// </summary>
        struct StateWave
        {
            enum State
            {
                OnDelay,
                Started
            }

            TimerSimple timerBetween, timerDelay;
            Wave wave;
            Dictionary<int, Item> dropDic;

            bool isBoss;
            State state;
            int unitIndex;

            public StateWave(Wave wave, Dictionary<int, Item> dropItemDic)
            {
                this.timerDelay = new TimerSimple(wave.seconds_delay);
                this.timerBetween = new TimerSimple(wave.seconds_between);
                this.wave = wave;
                this.isBoss = false;
                // Any enemy whose rank is not Normal makes this a boss wave, and the first such
                // enemy ends the scan.
                foreach (var unit in wave.enemyID)
                {
                    switch (DataBase.Units<ConflictSideEnemy>.GetUnit(unit).rank)
                    {
                        case Unit.Rank.Normal:
                            continue;
                    }
                    isBoss = true;
                    break;
                }
                this.unitIndex = 0;
                this.state = State.OnDelay;

                dropDic = dropItemDic;
            }

            /// <summary>
            /// Returns false only when SummonUnit runs past the end of enemyID, which removes the
            /// wave. While in the delay phase it always returns true.
            /// </summary>
            public bool Update()
            {
                switch (state)
                {
                    case State.OnDelay:
                        if (timerDelay.Update())
                        {
                            // BossIsComming is published once, on the tick the delay ends. The
                            // first enemy appears only when the between timer first fires.
                            state = State.Started;
                            if (isBoss)
                            {
                                SendEvent(Event.BossIsComming);
                            }
                        }
                        break;
                    case State.Started:
                        if (timerBetween.Update())
                        {
                            return SummonUnit();
                        }
                        break;
                }
                return true;
            }

            private bool SummonUnit()
            {
                // unitIndex advances even on null ids, and the method recurses to the next slot.
                // With enemyID [a, null, b], the first tick summons a and the second skips null
                // and summons b. The third tick returns false.
                int nextIndex = unitIndex;
                unitIndex++;
                if (nextIndex < wave.enemyID.Length)
                {
                    var id = wave.enemyID[nextIndex];
                    if (id != null)
                    {
                        var enemy = Devil.SummonEnemy(id, wave.entrance);
                        // Drop entries are keyed by slot position in enemyID, counting null slots.
                        if (dropDic.ContainsKey(nextIndex))
                        {
                            // The DropItem value itself is discarded; the boxed copy registered in
                            // its constructor is the one that acts.
                            new DropItem(dropDic[nextIndex], enemy);
                        }

                        return true;
                    }
                    return SummonUnit();
                }
                return false;
            }
        }

        public WaveGenerator()
        {
        }

        public static void Start()
        {
            Instance.Run();
        }

        void Run()
        {
            // SetWaveSettings must have run first, because waves is copied here. The buffer gets
            // the same capacity, so the list swap never needs to grow it.
            activeWaves = new List<StateWave>(waves);
            wavesBuffer = new List<StateWave>(activeWaves.Count);
            monoProxy.enabled = true;
            SendEvent(Event.WaveGroupStarted);
        }

        public override void ProxyEvent(MonoEvent monoEvent)
        {
            base.ProxyEvent(monoEvent);
            switch (monoEvent)
            {
                case MonoEvent.Update:
                    for (int i = 0; i < activeWaves.Count; i++)
                    {
                        // sw is a copy. Its advanced timers and index survive only because this
                        // same copy is added to wavesBuffer.
                        StateWave sw = activeWaves[i];
                        if (sw.Update())
                        {
                            wavesBuffer.Add(sw);
                        }
                    }
                    // Double buffering: the cleared old list becomes the next frame's buffer, so
                    // no list is allocated per frame.
                    activeWaves.Clear();
                    List<StateWave> tempWavesRef = activeWaves;
                    activeWaves = wavesBuffer;
                    wavesBuffer = tempWavesRef;

                    if (activeWaves.Count == 0)
                    {
                        // The proxy is disabled before the event is sent, so a WaveGroupEnded
                        // handler that calls Start leaves updates enabled.
                        Stop();
                        SendEvent(Event.WaveGroupEnded);
                    }
                    break;
            }
        }

        static void SendEvent(Event waveEvent)
        {
            publisher.Send(waveEvent);
        }

        protected override void MonoSingletonClear()
        {
            publisher = new PublisherMass<Event>();
        }

        public static void SubscriberAdd<E>(ISubscriber<Event, E> subscriber, E subscriberEventID)
        {
            publisher.Add(subscriber, subscriberEventID);
        }

        public static void SubscriberAdd(ISubscriberDataOnly<Event> subscriber)
        {
            publisher.Add(subscriber);
        }

        public static void SubscriberRemove(ISubscriberDataOnly<Event> subscriber)
        {
            publisher.Remove(subscriber);
        }

        /// <summary>
        /// Stop, Pause and Resume only toggle the proxy and leave activeWaves untouched, so Resume
        /// continues the same waves from where they were.
        /// </summary>
        internal static void Stop()
        {
            Instance.monoProxy.enabled = false;
        }

        internal static void Pause()
        {
            Instance.monoProxy.enabled = false;
        }

        internal static void Resume()
        {
            Instance.monoProxy.enabled = true;
        }
    }
}
