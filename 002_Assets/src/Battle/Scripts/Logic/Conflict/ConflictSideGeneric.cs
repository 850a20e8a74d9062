using System.Collections.Generic;
using UnityEngine;
using BriteVel;

namespace Battle
{
    // TODO(battle): the per-side registry of live units.
    public abstract class ConflictSideGeneric<S, U> : IMonoProxyListener where S : ConflictSideGeneric<S, U>, new() where U : UnitBase
    {
        protected static HashSetCached<U> activeObjectSet = new HashSetCached<U>();

        public abstract int Layer { get; }
        public abstract Color Color { get; }
        public abstract int OpponentLayer { get; }
        protected abstract UnitPool<U> AddPoolComponent(GameObject go);

        void IMonoProxyListener.ProxyEvent(MonoEvent monoEvent) { }

        public static PoolItem[] BuildUnitSet(EldeVio.Battle.Unit[] units, Dictionary<string, UnitSkinData> skinData) { throw new System.NotImplementedException(); }
        public static void AssignObject(ObjectDamageable obj) { throw new System.NotImplementedException(); }
        public static U FetchUnit(string id) { throw new System.NotImplementedException(); }
        public static U[] GetAllOnField() { return activeObjectSet.StampArray(); }
        public static EldeVio.Battle.Unit GetBattleProperty(string id) { throw new System.NotImplementedException(); }
        public static U GetBestTarget(Vector2 position) { throw new System.NotImplementedException(); }
        public static void CommandToAllGoto(Vector2 position, Field.SearchType searchType, UnitBase.Command command) { throw new System.NotImplementedException(); }
        public static void CommandToAllFollow(Movement movement, UnitBase unit) { throw new System.NotImplementedException(); }
        public static void SubscriberAdd(ISubscriberDataOnly<int> subscriber) { throw new System.NotImplementedException(); }
        public static void SubscriberAdd(ISubscriberDataOnly<U> subscriber) { throw new System.NotImplementedException(); }
        public static void SubscriberRemove(object subscriber) { throw new System.NotImplementedException(); }
    }
}
