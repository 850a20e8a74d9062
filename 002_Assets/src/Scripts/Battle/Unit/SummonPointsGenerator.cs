/*
 * Runs a regenerating pool of summon points with upgradable levels; each level raises the cap and
 * changes the refill time. SetSettings must be called before SetBattleData, which builds the
 * per-level caps, upgrade costs and refill times. Each Update adds fractional points, and
 * whole-point changes go to one publisher while level changes go to another. Spending and
 * upgrading lower the integer count. When the battle field reports Phase.First, the pool returns
 * to level 0 with zero points. Most of the state is static and is reached through the singleton
 * Instance.
 */
using BriteVel;
using System.Collections.Generic;
using System.Linq;
using Common;
using EldeVio;
using EldeVio.Client;
using UnityEngine;

namespace Battle
{
    public class SummonPointsGenerator : MonoSingleton<SummonPointsGenerator, MonoProxyUpdateDestroy>, ISubscriberDataOnly<BattleField.Phase>
    {
        /// <summary>
        /// level is the index into the level table, max is the cap at that level, and nextLevelCost
        /// is the price of upgrading from it.
        /// </summary>
        public struct Level
        {
            public int level;
            public int max;
            public int nextLevelCost;

            public Level(int level, int max, int nextLevelCost)
            {
                this.level = level;
                this.max = max;
                this.nextLevelCost = nextLevelCost;
            }
        }

        static GameData.SummonPoint settings;

        int summonCurrentLevelIndex;
        Level[] summonLevels;

        float[] summonPointsRefillSpeed;
        static int summonPointsMax;
        static float summonPointsFloat;
        static int summonPointsInt;
        public static Level CurrentLevel { get; private set; }
        static PublisherMass<int> summonPointsChanged = new PublisherMass<int>();
        static PublisherMass<Level> summonPointsMaxPublisher = new PublisherMass<Level>();

        public static void SetSettings(GameData.SummonPoint summonPointsSettings)
        {
            settings = summonPointsSettings;
        }

        public static void SetBattleData(int maxStamina, float recoveryTime)
        {
            var levels = new Level[settings.maxUpgradeSteps];
            var refillSpeed = new float[levels.Length];

            // Level 0 uses maxStamina as its cap. With maxStamina 10 and upgradeCostProcenatge
            // 0.5, the upgrade cost is 5.
            var currentLevelData = new Level(0, maxStamina, Mathf.RoundToInt(maxStamina * settings.upgradeCostProcenatge));
            levels[0] = currentLevelData;
            refillSpeed[0] = recoveryTime;

            for (int i = 1, count = levels.Length; i < count; i++)
            {
                // Each cap is the previous cap times the multiplier. With multiplier 2, level 1
                // gets a cap of 20 and a cost of 10.
                int max = Mathf.RoundToInt(currentLevelData.max * settings.maxPointsMultiplier);

                var newLevelData = new Level(i, max, Mathf.RoundToInt(max * settings.upgradeCostProcenatge));
                levels[i] = newLevelData;

                // The refill value is seconds per point, because Update divides deltaTime by it. A
                // 2 s refill with multiplier 0.5 becomes 1 s at level 1.
                refillSpeed[i] = refillSpeed[i - 1] * settings.refillTimeMultiplier;
                currentLevelData = newLevelData;
            }

            Instance.summonLevels = levels;
            Instance.summonPointsRefillSpeed = refillSpeed;
        }

        protected override void Constructor()
        {
            base.Constructor();
            BattleField.AddSubscriber(this);
        }

        /// <summary>
        /// Fresh publishers drop every earlier subscriber.
        /// </summary>
        protected override void MonoSingletonClear()
        {
            summonPointsChanged = new PublisherMass<int>();
            summonPointsMaxPublisher = new PublisherMass<Level>();
        }

        void UpdatePoints(int points)
        {
            // Passing int.MaxValue fills the pool to the current cap. Setting the float to the
            // integer discards any fractional progress.
            summonPointsInt = Mathf.Min(points, CurrentLevel.max);
            summonPointsFloat = summonPointsInt;
            summonPointsChanged.Send(summonPointsInt);
        }

        public static bool IsEnought(int points)
        {
            return points <= summonPointsInt;
        }

        public static bool SpendPoints(int points)
        {
            bool result = IsEnought(points);
            if (result)
            {
                Instance.UpdatePoints(summonPointsInt - points);
            }

            return result;
        }

        public override void ProxyEvent(MonoEvent monoEvent)
        {
            base.ProxyEvent(monoEvent);

            switch (monoEvent)
            {
                case MonoEvent.Update:
                    // Accumulation stops once the cap is reached.
                    if (summonPointsFloat < summonPointsMax)
                    {
                        // With a 2 s refill and a deltaTime of 0.5, each frame adds 0.25 points.
                        summonPointsFloat += Time.deltaTime / summonPointsRefillSpeed[summonCurrentLevelIndex];
                        var newValue = Mathf.FloorToInt(summonPointsFloat);
                        if (newValue != summonPointsInt)
                        {
                            // UpdatePoints truncates the float, so the fraction is saved and
                            // restored. For example, 3.25 publishes 3 and keeps 3.25 for the next
                            // frame.
                            float refilled = summonPointsFloat;
                            UpdatePoints(newValue);
                            summonPointsFloat = Mathf.Min(refilled, summonPointsMax);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// CurrentLevel changes only inside SetLevel, so the cost charged is the previous level's
        /// nextLevelCost.
        /// </summary>
        public bool IncrementLevel()
        {
            if (summonCurrentLevelIndex + 1 < settings.maxUpgradeSteps)
            {
                summonCurrentLevelIndex++;
                SpendPoints(CurrentLevel.nextLevelCost);
                SetLevel(summonCurrentLevelIndex);
                return true;
            }

            return false;
        }

        void SetLevel(int levelIndex)
        {
            summonCurrentLevelIndex = levelIndex;
            CurrentLevel = summonLevels[summonCurrentLevelIndex];
            // summonPointsMax is the ceiling Update refills toward.
            summonPointsMax = CurrentLevel.max;
            summonPointsMaxPublisher.Send(CurrentLevel);
        }

        void Reset()
        {
            SetLevel(0);

            summonCurrentLevelIndex = 0;
            CurrentLevel = summonLevels[summonCurrentLevelIndex];
            UpdatePoints(0);
        }

        public static void SetToMaxLevel()
        {
            Instance.SetLevel(settings.maxUpgradeSteps- 1);
            Instance.UpdatePoints(int.MaxValue);
            SetToMax();
        }
        public static void SetToMax()
        {
            Instance.UpdatePoints(int.MaxValue);
        }

        public static void Pause(bool value)
        {
            // Disabling the proxy stops the Update events, which freezes the refill.
            Instance.monoProxy.enabled = !value;
        }

        public static bool UpgradeSummonPoints()
        {
            int cost = CurrentLevel.nextLevelCost;
            // The check is against the fractional count, while SpendPoints checks the integer
            // count.
            if (summonPointsFloat >= cost)
            {
                return Instance.IncrementLevel();
            }
            return false;
        }

        public static void Subscribe(ISubscriberDataOnly<int> subscriber)
        {
            summonPointsChanged.Add(subscriber);
        }

        public static void UnSubscribe(ISubscriberDataOnly<int> subscriber)
        {
            summonPointsChanged.Remove(subscriber);
        }

        public static void SubscribeToLevelChange(ISubscriberDataOnly<Level> summonPoinstIndicator)
        {
            summonPointsMaxPublisher.Add(summonPoinstIndicator);
        }

        public static bool IsMaximum()
        {
            // This is true once the current level is the last entry in the level table.
            return settings.maxUpgradeSteps <= CurrentLevel.level + 1;
        }

        void ISubscriberDataOnly<BattleField.Phase>.Event(BattleField.Phase eventData)
        {
            switch (eventData)
            {
                case BattleField.Phase.First:
                    Reset();
                    break;
                case BattleField.Phase.Second:
                    break;
                default:
                    break;
            }
        }
    }
}
