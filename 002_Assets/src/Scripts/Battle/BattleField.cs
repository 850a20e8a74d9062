using BriteVel;
using EldeVio.Battle;
using static Settings.ResourcePath;
using UnityEngine;

namespace Battle
{
    /// <summary>
    /// Manage Battle field object. Generate Field
    /// </summary>
    public class BattleField : MonoSingleton<BattleField, MonoProxyDestroy>
    {
        public enum Phase
        {
            None,
            First,
            Second
        }
        private static Field battleField;
        private static Phase phase = Phase.None;
        private static HouseOperator house;
        private static PublisherMass<Phase> publisher = new PublisherMass<Phase>();

        public static int houseNodeIndex;
        /// <summary>
        /// House position. Specilized becouse of these value need before battle field will be initialized(static initilization from BattleField from Load call)
        /// (initiolization with BattleField.Load making and do it omposible)
        /// </summary>
        public static Vector3 HousePosition { get; private set; }
        /// <summary>
        /// Load battleField and finish it's preparation to use.
        /// </summary>
        public static void Load(EldeVio.Battle.House houseProperty, BattleHouse prefabHouse, Field battleFieldPrefab)
        {
            battleField = battleFieldPrefab;
            battleField.gameObject.SetActive(true);

            houseNodeIndex = battleField.GetRandomNode(Field.NodeType.House);
            HousePosition = battleField.GetNodePosition(houseNodeIndex);

            house = new HouseOperator(houseProperty, prefabHouse, HousePosition);

            SummonPointsGenerator.SetBattleData(houseProperty.sp, houseProperty.spTime);

            CameraScroller<ViewGame>.Activate(HousePosition, new Vector2(0, 0), battleField.BoundsMax);

            MonoSingleton<BattleField, MonoProxyDestroy>.Initilize();
        }
        
        /// <summary>
        /// Create route from position to randon out node while searching it from searchType point of view
        /// </summary>
        public static BriteVel.Route BuildRouteToExit(Vector2 pos, Field.SearchType searchType)
        {
            int exitNode = battleField.GetRandomNode(Field.NodeType.Out);
            return BuildRouteToNode(pos, exitNode, searchType);
        }
        /// <summary>
        /// Create route from position to nodeIndex while searching it from searchType point of view
        /// </summary>
        public static BriteVel.Route BuildRouteToNode(Vector2 pos, int nodeIndex, Field.SearchType searchType)
        {
            return battleField.BuildRoute(pos, nodeIndex, searchType);
        }
        /// <summary>
        /// Create route from position to Position while searching it from searchType point of view
        /// </summary>
        public static BriteVel.Route BuildRoute(Vector2 from, Vector2 to, Field.SearchType searchType)
        {
            return battleField.BuildRoute(from, to, searchType);
        }
        /// <summary>
        /// Create route from house to to while searching it from searchType point of view
        /// </summary>
        public static BriteVel.Route BuildRouteFromHouse(Vector2 to, Field.SearchType searchType)
        {
            return battleField.BuildRoute(houseNodeIndex, to, searchType);
        }
        /// <summary>
        /// Create route from IN node to to while searching it from searchType point of view
        /// </summary>
        public static BriteVel.Route BuildRouteFromEntrance(Vector2 to, Field.SearchType searchType)
        {
            int entrance = battleField.GetRandomNode(Field.NodeType.In);

            return battleField.BuildRoute(entrance, to, searchType);
        }
        /// <summary>
        /// Create route from entrance to to while searching it from searchType point of view
        /// </summary>
        public static BriteVel.Route BuildRouteFromEntrance(int entranceIndex, Vector2 to, Field.SearchType searchType)
        {
            return battleField.BuildRoute(entranceIndex, to, searchType);
        }
        public static int GetRandomNodeIndex(Field.NodeType nodeType) 
        {
            return battleField.GetRandomNode(nodeType);
        }
        /// <summary>
        /// Create route from entrace to house while searching it from searchType point of view
        /// </summary> 
        public static BriteVel.Route BuildRouteFromEntranceToHouse(int entranceIndex, Field.SearchType searchType)
        {
            BriteVel.Route result = new BriteVel.Route(battleField.BuildRoute(entranceIndex, houseNodeIndex, searchType));
            return result;
        }
        /// <summary>
        /// Create route from position to house while searching it from searchType point of view
        /// </summary>
        public static BriteVel.Route BuildRouteToHouse(Vector3 pos, Field.SearchType searchType)
        {
            return battleField.BuildRoute(pos, houseNodeIndex, searchType);
        }
        /// <summary>
        /// Random position on the battle field
        /// </summary>
        public static Vector2 GetRandomPosition()
        {
            return battleField.GetRandomPosition();
        }
        public static Vector2 GetRandomNodePosition(int nodeINdex)
        {
            return battleField.GetNodePosition(nodeINdex);
        }
        /// <summary>
        /// Find postion in battle field
        /// </summary>
        /// <param name="gloabalPos"></param>
        /// <param name="positionOnRoute"></param>
        /// <returns></returns>
        public static bool FindPositionOnRoute(Vector2 gloabalPos, out Vector3 positionOnRoute)
        {
            positionOnRoute = battleField.FindPointOnRoute(gloabalPos);
            return !house.IsOverlapPoint(positionOnRoute);
        }
        /// <summary>
        /// Change phase and alert all subscriptions
        /// </summary>
        private static void SetPhase(Phase nextPhase)
        {
            phase = nextPhase;
            publisher.Send(phase);
        }
        /// <summary>
        /// Able to subscribe to Phase change event
        /// </summary>
        public static void AddSubscriber(ISubscriberDataOnly<Phase> subscriber)
        {
            publisher.Add(subscriber);
        }
        /// <summary>
        /// Unsubscribe from Phase change event
        /// </summary>
        public static void RemoveSubscriber(ISubscriberDataOnly<Phase> subscriber)
        {
            publisher.Remove(subscriber);
        }
        /// <summary>
        /// Start of the battle. Set timers and generators
        /// </summary>
        public static void Start()
        {
            house.Start();
            Battle.GUI.DevilEmotion.SetEmotion(Battle.GUI.DevilEmotion.Type.NONE);
            SetPhase(Phase.First);
        }

        /// <summary>
        /// BattleField was destroyed. Clear static data
        /// </summary>
        protected override void MonoSingletonClear()
        {
            battleField = null;
            house = null;
            phase = Phase.None;
            publisher = new PublisherMass<Phase>();
            houseNodeIndex = -1;
        }
        /// <summary>
        /// Indicate House with red color
        /// </summary>
        public static void IndicateHouse(bool value)
        {
            house.IndicateRed(value);
        }
        /// <summary>
        /// Control death of the house
        /// </summary>
        private class HouseOperator : ISubscriberDataOnly<ObjectEvent>
        {
            private EldeVio.Battle.House houseProperty;
            private BattleHouse house;
            private ObjectPool houseRangeCircle;
            /// <summary>
            /// House position
            /// </summary>
            public Vector3 position { get; private set; }
            public HouseOperator(EldeVio.Battle.House houseProperty, BattleHouse prefabHouse, Vector3 pos)
            {
                this.houseProperty = houseProperty;
                house = prefabHouse;
                pos.z += 0.001f;
                position = pos;
                house.selfTransform.position = pos;

                ConflictSideAlly.AssignObject(house);
                house.SubscriberBattleAdd(this);
            }
            /// <summary>
            /// If event is Destroy, call BattleField.Phase to Second
            /// </summary>
            void ISubscriberDataOnly<ObjectEvent>.Event(ObjectEvent eventData)
            {
                switch (eventData)
                {
                    case ObjectEvent.Destroy:
                        SetPhase(Phase.Second);
                        break;
                }
            }
            /// <summary>
            /// Restart work of the house
            /// </summary>
            public void Restart()
            {
                house.SetProperty(houseProperty.defence);
                house.IPoolEvent(PoolEvent.Activated);
            }
            /// <summary>
            /// Show house and inidactor of the health
            /// </summary>
            public void Start()
            {
                var progressbar = PoolItemList<Battle.GUI.ProgressBar>.Fetch();
                progressbar.SetData(house, new Color(0.75f, 0, 0.75f), houseProperty.defence.h, 5.12f, new Vector3(0, 4));
                progressbar.Position = position;

                Restart();
            }
            /// <summary>
            /// Set house color red or white
            /// </summary>
            public void IndicateRed(bool value)
            {
                Color finalColor = Color.white;

                if (value)
                {
                    finalColor = Color.red;
                }

                house.SetColor(finalColor);
            }
            /// <summary>
            /// Chech if house is in the point
            /// </summary>
            public bool IsOverlapPoint(Vector2 point)
            {
                return house.IsOverlapHouse(point) && phase == Phase.First;
            }
        }
    }
}
