using System.Collections.Generic;
using UnityEngine;
using BriteVel;

namespace Battle
{
    /// <summary>
    /// One side of the conflict: its unit pools, the units it has on the field, their count and who is told about them.
    /// The side's statics live as long as the scene that built its units.
    /// </summary>
    public abstract class ConflictSideGeneric<S, U> : IMonoProxyListener, ISubscriber<PoolEvent, U> where S : ConflictSideGeneric<S, U>, new() where U : UnitBase
    {
        protected static HashSetCached<U> activeObjectSet = new HashSetCached<U>();
        static Dictionary<string, EldeVio.Battle.Unit> unitPropertyDic = new Dictionary<string, EldeVio.Battle.Unit>();
        static PublisherMass<int> publisherCount = new PublisherMass<int>();
        static PublisherMass<U> publisherUnit = new PublisherMass<U>();
        static S instance;

        public abstract int Layer { get; }
        public abstract Color Color { get; }
        public abstract int OpponentLayer { get; }
        protected abstract UnitPool<U> AddPoolComponent(GameObject go);

        static S Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new S();
                    MonoProxy.Build<MonoProxyDestroy>(instance);
                }
                return instance;
            }
        }

        void IMonoProxyListener.ProxyEvent(MonoEvent monoEvent)
        {
            switch (monoEvent)
            {
                case MonoEvent.Destroy:
                    activeObjectSet = new HashSetCached<U>();
                    unitPropertyDic = new Dictionary<string, EldeVio.Battle.Unit>();
                    publisherCount = new PublisherMass<int>();
                    publisherUnit = new PublisherMass<U>();
                    instance = null;
                    break;
            }
        }

        void ISubscriber<PoolEvent, U>.Event(PoolEvent eventData, U unit)
        {
            switch (eventData)
            {
                case PoolEvent.Deactivated:
                    activeObjectSet.Remove(unit);
                    publisherCount.Send(activeObjectSet.Count);
                    break;
            }
        }

        /// <summary>
        /// Pool prefabs of the units: the unit, its pool entry keyed by unit id and its animation built from the skin.
        /// </summary>
        public static PoolItem[] BuildUnitSet(EldeVio.Battle.Unit[] units, Dictionary<string, UnitSkinData> skinData)
        {
            S side = Instance;
            List<PoolItem> poolItems = new List<PoolItem>(units.Length);

            for (int i = 0; i < units.Length; i++)
            {
                EldeVio.Battle.Unit unit = units[i];
                UnitSkinData skin;
                if (unit.id == null || unit.idS == null || !skinData.TryGetValue(unit.idS, out skin))
                {
                    continue;
                }

                unitPropertyDic[unit.id] = unit;

                GameObject go = new GameObject(unit.id);
                go.SetActive(false);
                go.layer = side.Layer;
                go.AddComponent<U>();

                float scale = unit.rank == EldeVio.Battle.Unit.Rank.Normal ? 1f : UnitBase.BOSS_SCALE;
                UnitAnim anim = UnitAnim.BuildGameObjectWithAnimComponent(skin.unitMaterialData, scale);
                anim.selfTransform.SetParent(go.transform, false);

                UnitPool<U> pool = side.AddPoolComponent(go);
                pool.SetKey(unit.id);
                pool.SetBufferSize(skin.bufferSize);
                poolItems.Add(pool);
            }

            return poolItems.ToArray();
        }

        /// <summary>
        /// Puts an object that is no unit (the house) on this side.
        /// </summary>
        public static void AssignObject(ObjectDamageable obj)
        {
            obj.SetConflictSide(Instance.Layer);
        }

        /// <summary>
        /// Takes a unit from its pool onto the field, with its property, on this side.
        /// </summary>
        public static U FetchUnit(string id)
        {
            S side = Instance;
            U unit = PoolItemDictionary<string, UnitPool<U>>.Fetch(id).Unit;
            unit.SetUnitProperty(unitPropertyDic[id], side.OpponentLayer);

            activeObjectSet.Add(unit);
            unit.SubscriberPoolAdd<U>(side, unit);

            publisherUnit.Send(unit);
            publisherCount.Send(activeObjectSet.Count);
            return unit;
        }

        public static U[] GetAllOnField()
        {
            return activeObjectSet.StampArray();
        }

        public static EldeVio.Battle.Unit GetBattleProperty(string id)
        {
            return unitPropertyDic[id];
        }

        /// <summary>
        /// The unit on the field whose body covers the position, the nearest one if several do.
        /// </summary>
        public static U GetBestTarget(Vector3 position)
        {
            U best = null;
            float bestDistance = float.MaxValue;
            U[] units = activeObjectSet.Cache;
            for (int i = 0; i < units.Length; i++)
            {
                U unit = units[i];
                Vector2 local = (Vector2)(position - unit.Position);
                if (!unit.gameObject.activeInHierarchy ||
                    local.x < UnitBase.UNIT_BOUND_SIZE_MIN.x || local.x > UnitBase.UNIT_BOUND_SIZE_MAX.x ||
                    local.y < UnitBase.UNIT_BOUND_SIZE_MIN.y || local.y > UnitBase.UNIT_BOUND_SIZE_MAX.y)
                {
                    continue;
                }

                float distance = local.sqrMagnitude;
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = unit;
                }
            }
            return best;
        }

        public static void CommandToAllGoto(Vector2 position, Field.SearchType searchType, UnitBase.Command command)
        {
            foreach (U unit in activeObjectSet.StampArray())
            {
                unit.CommandGoto(BattleField.BuildRoute((Vector2)unit.Position, position, searchType), command);
            }
        }

        /// <summary>
        /// Every unit of the side but the one given follows the movement.
        /// </summary>
        public static void CommandToAllFollow(Movement.OnRoute movement, UnitBase unit)
        {
            foreach (U u in activeObjectSet.StampArray())
            {
                if (u != unit)
                {
                    u.CommandFollow(movement);
                }
            }
        }

        /// <summary>
        /// Number of units of the side on the field, sent when it changes.
        /// </summary>
        public static void SubscriberAdd(ISubscriberDataOnly<int> subscriber)
        {
            publisherCount.Add(subscriber);
        }

        /// <summary>
        /// Each unit of the side that comes onto the field.
        /// </summary>
        public static void SubscriberAdd(ISubscriberDataOnly<U> subscriber)
        {
            publisherUnit.Add(subscriber);
        }

        public static void SubscriberRemove(object subscriber)
        {
            publisherCount.Remove(subscriber);
            publisherUnit.Remove(subscriber);
        }
    }
}
