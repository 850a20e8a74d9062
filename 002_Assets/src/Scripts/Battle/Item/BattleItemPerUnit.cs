/*
 * Base for battle items that change the stats of units for a while. Awake registers a looping and
 * a one-shot effect prefab. OnUse undoes any units left from the previous use and opens a fresh
 * BattleStateEffectContainer. A subclass then passes units through ApplyOnAllAlly or
 * ApplyOnAllEnenmy: each unit gets the one-shot effect and is handed to the container, which
 * attaches the loop effect and applies StatsChange, and the timer restarts. When the timer runs
 * out, or when a unit is deactivated first, the change is dropped.
 */
using System.Collections;
using System.Collections.Generic;
using BriteVel;
using UnityEngine;
using EldeVio.Battle;

namespace Battle
{
    public abstract class BattleItemPerUnit : BattleItemMono
    {
        /// <summary>
        /// A struct: until the first OnUse it is default, with a null set, which Revert allows for.
        /// </summary>
        private BattleStateEffectContainer effectContainer;


        // Prefabs
        [SerializeField]
        private ItemEffectPerUnit perUnitLoopEffect;

        [SerializeField]
        private ItemEffectPerUnit perUnitOnceEffect;

        // Effect Ids
        private int perUnitLoopEffectId;
        private int perUnitOnceEffectId;

        protected override void Awake()
        {
            base.Awake();

            perUnitLoopEffectId = perUnitLoopEffect.AssignUniqKey();
            perUnitOnceEffectId = perUnitOnceEffect.AssignUniqKey();
            // Passed without a cap, so each pool is sized by the average enemy count per wave.
            WarmupItemEffectPool(new ItemEffectPerUnit[] { perUnitLoopEffect, perUnitOnceEffect});
        }

        public override void OnUse(EldeVio.Battle.BattleItem battleItemProperty)
        {
            base.OnUse(battleItemProperty);

            // The undo must come before the container is replaced, or units changed by the last
            // use keep their StatsChange with nothing left to undo it.
            effectContainer.Revert();
            effectContainer = new BattleStateEffectContainer(btlItemProp.bp, perUnitLoopEffectId);
        }

        protected void ApplyOnAllEnenmy()
        {
            AddToEffectContainer(ConflictSideEnemy.GetAllOnField());
        }
        protected void ApplyOnAllAlly()
        {
            AddToEffectContainer(ConflictSideAlly.GetAllOnField());
        }

        private void AddToEffectContainer(UnitBase[] unitArray)
        {
            // A second call within the same use first undoes the units added by the first call.
            effectContainer.Revert();
            for (int i = 0, iMax = unitArray.Length; i < iMax; i++)
            {
                UnitBase unit = unitArray[i];
                AddToEffectContainer(unit);
            }

            // Stops the previous timer so only the latest call's OnTimeUp comes; the timer runs
            // for btlItemProp.d seconds.
            StopAllCoroutines();
            StartCoroutine(UpdateTimer(btlItemProp.d));
        }

        protected void AddToEffectContainer(UnitBase unit)
        {
            effectContainer.Add(unit);
            var effect = PoolItemDictionary<int, ItemEffect>.Fetch(perUnitOnceEffectId);
            // The one-shot effect goes on the unit's plain anchor point, while the container puts
            // the loop effect above the head.
            effect.StickTo(unit, false);
            effect.Play();
        }

        protected virtual void OnTimeUp()
        {
            effectContainer.Revert();
        }

        /// <summary>
        /// The do-while lets at least one frame pass before OnTimeUp, even for a zero duration; for
        /// example, 5 s at 60 fps ends after about 300 frames.
        /// </summary>
        private IEnumerator UpdateTimer(float seconds)
        {
            float timeElapsed = 0.0f;
            do
            {
                timeElapsed += UnityEngine.Time.deltaTime;
                yield return null;
            } while (timeElapsed < seconds);
            OnTimeUp();
        }

        /// <summary>
        /// Holds the units that one use has changed. Copies of this struct share the same HashSet,
        /// so the boxed copy registered as subscriber removes entries from the set that the field
        /// sees.
        /// </summary>
        private struct BattleStateEffectContainer : ISubscriber<PoolEvent, BattleStateEffectContainer.Data>
        {
            public class Data
            {
                public UnitBase unit;
                public ItemEffect effect;
                public Data(UnitBase unit, ItemEffect effect)
                {
                    this.unit = unit;
                    this.effect = effect;
                }
            }

            private readonly HashSet<Data> activeUnitSet;
            private BattleProperty btlProp;
            private int effectId;

            public BattleStateEffectContainer(BattleProperty battleProperty, int effectId)
            {
                btlProp = battleProperty;
                activeUnitSet = new HashSet<Data>();
                this.effectId = effectId;
            }

            /// <summary>
            /// When a changed unit is deactivated, it is dropped without StatsUndo, so Revert later
            /// skips it.
            /// </summary>
            void ISubscriber<PoolEvent, Data>.Event(PoolEvent eventData, Data eventId)
            {
                switch (eventData)
                {
                    case PoolEvent.Deactivated:
                    eventId.unit.SubscriberPoolRemove(this);
                    activeUnitSet.Remove(eventId);
                    break;
                }
            }

            public void Add(UnitBase unit)
            {
                // The loop effect goes above the head, and the Data entry serves as the
                // subscription id, so Event knows which entry to remove.
                var itemEffect = PoolItemDictionary<int, ItemEffect>.Fetch(effectId);
                itemEffect.StickTo(unit, true);
                itemEffect.Play();

                var data = new Data(unit, itemEffect);
                activeUnitSet.Add(data);
                unit.SubscriberPoolAdd<Data>(this, data);
                // Stats change last, after the unit is tracked, so Revert can undo the change.
                unit.StatsChange(btlProp);
            }
            /// <summary>
            /// For each unit still tracked, unsubscribes, undoes the stats and calls Acquire on the
            /// loop effect, then empties the set; a second call finds nothing to do.
            /// </summary>
            public void Revert()
            {
                if (activeUnitSet != null)
                {
                    foreach (var unitSet in activeUnitSet)
                    {
                        unitSet.unit.SubscriberPoolRemove(this);
                        unitSet.unit.StatsUndo(btlProp);
                        unitSet.effect.Acquire();
                    }
                    activeUnitSet.Clear();
                }
            }
        }
    }

    /// <summary>
    /// A pooled effect that follows one unit and watches that unit's pool events.
    /// </summary>
    public class ItemEffectPerUnit : ItemEffect, ISubscriberDataOnly<PoolEvent>
    {
        private UnitBase unit;

        void ISubscriberDataOnly<PoolEvent>.Event(PoolEvent eventData)
        {
            switch (eventData)
            {
                // The unit was deactivated, so the effect calls Acquire on itself instead of
                // staying on the unit.
                case PoolEvent.Deactivated:
                    Acquire();
                    break;
            }
        }

        protected override void PoolEventInternal(PoolEvent poolEvent)
        {
            base.PoolEventInternal(poolEvent);

            switch (poolEvent)
            {
                // When this effect is deactivated, it drops its subscription and unit, so a reused
                // instance gets no events from the old unit; Unity's bool check is also false for
                // a destroyed unit.
                case PoolEvent.Deactivated:
                    if (unit)
                    {
                        unit.SubscriberPoolRemove(this);
                        unit = null;
                    }
                    break;
            }
        }

        /// <summary>
        /// Subscribes before attaching; onTop chooses the above-head anchor, otherwise the plain
        /// anchor point, and both use Z_OFFSET.
        /// </summary>
        public override void StickTo(UnitBase unit, bool onTop)
        {
            this.unit = unit;
            unit.SubscriberPoolAdd(this);
            if (onTop)
            {
                unit.AddChildToAnchorPointAboveHead(selfTransform, Z_OFFSET);
            }
            else
            {
                unit.AddChildToAnchorPoint(this, Z_OFFSET);
            }
        }
    }
}
