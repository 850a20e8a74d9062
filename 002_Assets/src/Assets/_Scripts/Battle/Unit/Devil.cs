/*
 * Controls the single devil in battle with a state machine: it waits at the ruins, is carried by
 * an enemy or ally along a route, walks home when its carrier dies, or is taken away. The active
 * instance, the current state and the status all live in static fields. Static helpers such as
 * SummonAlly and SummonEnemy read them to decide how new units move. Each frame the instance's
 * Update drives the current state; states switch through ChangeState, and status changes are
 * broadcast to static subscribers.
 */
using BriteVel;
using UnityEngine;
using Common;
using static Movement;
using static Battle.Field;

namespace Battle
{
    public class Devil : PoolItemComponent, ISubscriberDataOnly<BattleField.Phase>
    {
        //---------------------------------
        public enum Status
        {
            /// <summary>
            /// Set while waiting at the ruins and whenever a StateNone is built with a devil.
            /// </summary>
            None = 0,
            Taken,
            PickedUpByEnemy,
            PickedUpByAlly,
            Dropped,
            OnRuins
        }

        //---------------------------------
        private static PublisherMass<Status> publisher = new PublisherMass<Status>();
        /// <summary>
        /// Static, so it outlives any one instance; SummonAlly and SummonEnemy read it without
        /// needing an instance.
        /// </summary>
        private static Status curStatus = Status.None;

        //---------------------------------
        private ObjectPool poolObject = null;

        /// <summary>
        /// Box searches built on pool Awake; they look in the enemy and ally layers over x
        /// -0.75..0.75 and y -0.25..1 around the devil.
        /// </summary>
        private OpponentSearch<UnitEnemy> searchEnemy = null;
        private OpponentSearch<UnitAlly> searchAlly = null;

        /// <summary>
        /// Route the devil currently travels on, copied from the active carry or walk-back state;
        /// null at the ruins. Summoned units follow it.
        /// </summary>
        private Movement.OnRoute movement = null;

        /// <summary>
        /// Exit node picked at random each time the devil returns to the ruins; an enemy that picks
        /// it up carries it toward this node.
        /// </summary>
        private int exitNodeIndex = -1;
        /// <summary>
        /// Speed given to the walk-back route after a carrier dies.
        /// </summary>
        private float walkBackSpeed = 0.35f;

        [SerializeField]
        [HideInInspector]
        private SpriteSheetAnimator spriteSheetAnim = null;

        /// <summary>
        /// Set on pool activation and cleared on deactivation, Acquire and destroy. Continue, and
        /// SummonAlly and SummonEnemy while the devil is carried, use it without a null check, so
        /// they expect an active devil.
        /// </summary>
        private static Devil Instance;

        /// <summary>
        /// Starts as a default StateNone with no devil, whose construction sends no status; being
        /// static, it is shared by every Devil.
        /// </summary>
        private static IState curState = (IState)new StateNone();

        //-------------------------------------------------------------------
        // ISubscriberDataOnly<BattleField.Phase>
        void ISubscriberDataOnly<BattleField.Phase>.Event(BattleField.Phase eventData)
        {
            // Phase First releases the devil through Acquire; phase Second fetches one again from
            // the pool dictionary by this object's pool key.
            switch (eventData)
            {
                case BattleField.Phase.First:
                    {
                        Acquire();
                        break;
                    }

                case BattleField.Phase.Second:
                    {
                        PoolItemDictionary<ObjectPool.ID, ObjectPool>.Fetch(this.poolObject.Key);
                        break;
                    }
            }
        }

        public static Vector3 CurrentPosition
        {
            get
            {
                // Falls back to the house position when no devil is active, so camera and summon
                // code always get a point.
                if (Instance == null)
                    return BattleField.HousePosition;

                return Instance.Position;
            }
        }


        public override void IPoolEvent(PoolEvent poolEvent)
        {
            switch (poolEvent)
            {
                case PoolEvent.Prefab:
                    {
                        this.spriteSheetAnim = GetComponent<SpriteSheetAnimator>();
                        break;
                    }

                case PoolEvent.Awake:
                    {
                        poolObject = GetComponent<ObjectPool>();

                        // Search corners relative to the devil: 1.5 wide and 1.25 tall, reaching
                        // mostly above it.
                        Vector2 areaMin = new UnityEngine.Vector2(-0.75f, -0.25f);
                        Vector2 areaMax = new UnityEngine.Vector2(0.75f, 1f);
                        searchEnemy = new OpponentSearch.Box<UnitEnemy>(ConflictSideEnemy.layer, this.selfTransform, areaMin, areaMax);
                        searchAlly = new OpponentSearch.Box<UnitAlly>(ConflictSideAlly.layer, this.selfTransform, areaMin, areaMax);
                        
                        // Subscribed on Awake rather than on Activated, so phase events keep
                        // arriving across later activations.
                        BattleField.AddSubscriber(this);
                        break;
                    }

                case PoolEvent.Activated:
                    {
                        // Activation makes this the instance and starts it at the ruins, which
                        // also picks a new exit node.
                        Instance = this;

                        CommandStayAtRuins();
                        break;
                    }

                case PoolEvent.Deactivated:
                    {
                        // Status subscribers are cleared before switching to StateNone, so the
                        // final None status reaches nobody.
                        publisher.Clear();

                        Instance = null;
                        ChangeState((IState)new StateNone(this));
                        break;
                    }
            }
        }

        void Update()
        {
            // Only an active instance runs Update, but the state it drives is the static one.
            curState.Update();
        }


        /// <summary>
        /// State changes before status, so when subscribers get PickedUpByAlly, movement already
        /// holds the carry route.
        /// </summary>
        private void StickToAlly(UnitAlly unitAlly)
        {
            StatePickedUp statePickedUp = new StatePickedUp(this, unitAlly);
            StickTo(statePickedUp);

            ChangeStatus(Status.PickedUpByAlly);
        }

        /// <summary>
        /// The enemy carries the devil toward the exit node chosen when it last entered the ruins.
        /// </summary>
        private void StickToEnemy(UnitEnemy unitEnemy)
        {
            StatePickedUp statePickedUp = new StatePickedUp(this, unitEnemy, exitNodeIndex);
            StickTo(statePickedUp);

            ChangeStatus(Status.PickedUpByEnemy);
        }

        /// <summary>
        /// The carry route is copied into movement before switching, because ChangeState then
        /// destroys the old state.
        /// </summary>
        private void StickTo(StatePickedUp statePickedUp)
        {
            movement = statePickedUp.movement;
            ChangeState((IState)statePickedUp);
        }


        //-------------------------------------------------------------------
        public static void Continue()
        {
            // Returns the devil to the ruins, scrolls the camera to a point 0.15 right of and 5
            // above it, maxes the summon points and plays a summon smoke there.
            Instance.CommandStayAtRuins();

            // Scroll and Emit.
            CameraScroller<ViewGame>.ScrollTo((Vector2)(CurrentPosition + new Vector3(0.15f, 5f)));

            SummonPointsGenerator.SetToMaxLevel();

            Battle.Effect.Pool smoke = PoolItemDictionary<Battle.Effect.Pool.ID, Battle.Effect.Pool>.Fetch(
                Battle.Effect.Pool.ID.SmokeSummon, CurrentPosition);


            smoke.Play();
        }


        //-------------------------------------------------------------------
        public static UnitAlly SummonAlly(Vector3 positionOnRoute, string unitID)
        {
            UnitAlly unit = ConflictSideAlly.FetchUnit(unitID);

            unit.CommandGuard(positionOnRoute);

            GUI.DevilEmotion.SetEmotion(GUI.DevilEmotion.Type.Tactic);

            // Only an enemy carrier makes new allies follow the devil's route; with an ally
            // carrier or at the ruins they keep guarding.
            if (curStatus == Status.PickedUpByEnemy)
            {
                unit.CommandFollow(Instance.movement);
            }


            return unit;
        }

        public static UnitEnemy SummonEnemy(string enemyId, int entranceIndex)
        {
            UnitEnemy unitEnemy = ConflictSideEnemy.FetchUnit(enemyId);

            // While the devil is carried or dropped, a new enemy starts at a random node of its
            // entrance and follows the devil's route. Otherwise it takes a random route from the
            // entrance to the house and attacks.
            switch (curStatus)
            {
                case Status.PickedUpByEnemy:
                case Status.PickedUpByAlly:
                case Status.Dropped:
                    {
                        Vector3 position = BattleField.GetRandomNodePosition(entranceIndex);

                        unitEnemy.CommandFollow(Devil.Instance.movement, position);
                        break;
                    }

                default:
                    {
                        unitEnemy.CommandGoto(BattleField.BuildRouteFromEntranceToHouse(entranceIndex, SearchType.Random), UnitBase.Command.Attack);
                        break;
                    }
            }



            return unitEnemy;
        }

        //-------------------------------------------------------------------
        public static void SubscriberAdd(ISubscriberDataOnly<Devil.Status> subscriber)
        {
            publisher.Add(subscriber);
        }

        public static void SubscriberRemove(ISubscriberDataOnly<Devil.Status> subscriber)
        {
            publisher.Remove(subscriber);
        }

        public static void Finish()
        {
            // Does nothing when no devil is active.
            if (Instance != null)
                Instance.Acquire();
        }

        private void CommandWalkBack()
        {
            // The walk-back route is built in the state's constructor and copied to movement
            // before switching.
            StateWalkBack stateWalkBack = new StateWalkBack(this, this.searchEnemy, this.searchAlly);
            movement = stateWalkBack.movement;
            ChangeState((IState)stateWalkBack);
        }

        private void CommandStayAtRuins()
        {
            // A new random Out node is chosen on every return to the ruins, before the state
            // change.
            exitNodeIndex = BattleField.GetRandomNodeIndex(NodeType.Out);

            ChangeState((IState)new StateAtRuins(this, this.searchEnemy));
        }

        //-------------------------------------------------------------------
        private void ChangeState(IState nextState)
        {
            // The old state is destroyed before the new one is stored. New states are built before
            // this call, so their constructor side effects happen while the old state is still
            // current.
            curState.Destroy();
            curState = nextState;
        }

        private void ChangeStatus(Status nextStatus)
        {
            // The static status is set before sending, so subscribers that read it see the new
            // value.
            curStatus = nextStatus;
            publisher.Send(nextStatus);
        }

        private void Acquire()
        {
            // Instance is cleared right after, so static helpers stop seeing this devil.
            poolObject.Acquire();
            Instance = null;
        }

        void OnDestroy()
        {
            // Here StateNone is set before clearing, so None still reaches the status subscribers.
            ChangeState(new StateNone(this));
            Instance = null;

            publisher.Clear();
        }



        //===================================================================
        private interface IState
        {
            void Update();
            void Destroy();
        }


        /// <summary>
        /// Waiting state. Its constructor places the devil at the house, plays animation 3, clears
        /// movement, sets status None, sends every enemy to attack at the devil's position and
        /// activates the object.
        /// </summary>
        private struct StateAtRuins : IState
        {
            private Devil devil;

            private OpponentSearch<UnitEnemy> oppSearch;

            public StateAtRuins(Devil devil, OpponentSearch<UnitEnemy> opponentSearch)
            {
                this.oppSearch = opponentSearch;
                this.devil = devil;

                devil.Position = BattleField.HousePosition;
                devil.spriteSheetAnim.Play(3);

                devil.movement = null;
                devil.ChangeStatus(Status.None);

                ConflictSideEnemy.CommandToAllGoto(devil.Position, SearchType.Random, UnitBase.Command.Attack);


                devil.gameObject.SetActive(true);
            }



            //-------------------------------------------------------------------
            void IState.Update()
            {
                // Only enemies can pick the devil up from the ruins; allies are not searched here.
                if (oppSearch.IsInRange())
                    devil.StickToEnemy(oppSearch.GetOpponent());
            }

            void IState.Destroy()
            {
                this.oppSearch = null;
                this.devil = null;
            }
        }

        /// <summary>
        /// Idle state. The parameterless default used for the static initial state sends no status,
        /// while the devil overload sends None.
        /// </summary>
        private struct StateNone : IState
        {
            public StateNone(Devil devil)
            {
                devil.ChangeStatus(Status.None);
            }

            void IState.Update()
            {

            }

            void IState.Destroy()
            {

            }
        }

        /// <summary>
        /// Carry state. PropertyInit builds the carrier's route, moves the carrier along it at 0.75
        /// of its sW speed, subscribes to its battle events and makes all enemies follow. The ally
        /// or enemy container picks the route and what happens when the carrier stops.
        /// </summary>
        private struct StatePickedUp : IState, ISubscriberDataOnly<ObjectEvent>
        {
            //-------------------------------------------------------------------
            private const float CARRY_SPEED_MULT = 0.75f;

            private Devil devil;
            
            public Movement.OnRoute movement;

        
            //-------------------------------------------------------------------
            public StatePickedUp(Devil devil, UnitAlly unitBase) : this(devil)
            {
                unitContainer = (IUnitContainer)new UnitContainerAlly(unitBase);

                PropertyInit();
            }

            public StatePickedUp(Devil devil, UnitEnemy unitBase, int exitNodeIndex) : this(devil)
            {
                unitContainer = (IUnitContainer)new UnitContainerEnemy(unitBase, exitNodeIndex);

                PropertyInit();

                // For an enemy carrier, all allies also follow the carry route with the carrier as
                // target.
                ConflictSideAlly.CommandToAllFollow(this.movement, unitBase);
            }

            /// <summary>
            /// Shared setup for both public constructors; movement and the container are filled in
            /// afterwards.
            /// </summary>
            private StatePickedUp(Devil devil)
            {
                this.devil = devil;
                devil.spriteSheetAnim.Play(3);

                this.movement = null;
                unitContainer = null;
            }

            //-------------------------------------------------------------------
            void ISubscriberDataOnly<ObjectEvent>.Event(ObjectEvent eventData)
            {
                switch (eventData)
                {
                    // On Stopped the container decides the outcome, then the carrier subscription
                    // is dropped.
                    case ObjectEvent.Stopped:
                        {
                            unitContainer.OnUnitStop(devil);

                            UnsubscribeFromUnit();
                            return;
                        }

                    // If the carrier dies, the devil is moved to its position and starts walking
                    // home from there.
                    case ObjectEvent.Dead:
                        {
                            devil.Position = unitContainer.GetUnit().Position;
                            devil.CommandWalkBack();

                            UnsubscribeFromUnit();
                            return;
                        }

                    // Damage to the carrier changes nothing.
                    case ObjectEvent.TookDamage:
                        return;
                }
            }

            void IState.Update()
            {
                // Each frame the devil sits 1.75 above the carrier, offset -0.1 on z.
                devil.Position = unitContainer.GetUnit().Position + new Vector3(0f, 1.75f, -0.1f);
            }

            void IState.Destroy()
            {
                UnsubscribeFromUnit();

                devil = null;
            }


            //-------------------------------------------------------------------
            private void PropertyInit()
            {
                UnitBase unitBase = unitContainer.GetUnit();

                EldeVio.Battle.Unit.Performance unitPerformance = unitBase.BattleProperty.p;

                Route route = unitContainer.BuildRoute();

                // Carry speed is the carrier's sW times 0.75; an sW of 2 gives 1.5.
                movement = new OnRoute(unitBase.selfTransform, route, unitPerformance.sW * CARRY_SPEED_MULT);
                unitBase.CommandMove(movement, UnitBase.Command.Carry);
                unitBase.SubscriberBattleAdd(this);

                // Every enemy follows the carry route toward the carrier, whether the carrier is
                // an ally or an enemy.
                ConflictSideEnemy.CommandToAllFollow(this.movement, unitBase);
            }

            private void UnsubscribeFromUnit()
            {
                UnitBase unitBase = unitContainer.GetUnit();
                // The carrier may already be gone, so removal is skipped on null.
                if (unitBase != null)
                {
                    unitBase.SubscriberBattleRemove(this);
                    unitBase.SubscriberPoolRemove(this);

                    unitBase = null;
                }
            }

            //-------------------------------------------------------------------
            private IUnitContainer unitContainer;

            private interface IUnitContainer
            {
                void OnUnitStop(Devil devil);

                UnitBase GetUnit();

                Route BuildRoute();
            }

            /// <summary>
            /// Ally carrier: all allies go back, the route runs shortest to the house, and on stop
            /// the devil returns to the ruins state.
            /// </summary>
            private struct UnitContainerAlly : IUnitContainer
            {
                private UnitAlly ally;

                public UnitContainerAlly(UnitAlly ally)
                {
                    this.ally = ally;
                }


                void IUnitContainer.OnUnitStop(Devil devil)
                {
                    devil.ChangeState(new StateAtRuins(devil, devil.searchEnemy));

                }

                UnitBase IUnitContainer.GetUnit()
                {
                    return ally;
                }

                Route IUnitContainer.BuildRoute()
                {
                    // Building the route also sends every ally back.
                    ConflictSideAlly.CommandAllGoBack();
    
                    return BattleField.BuildRoute((Vector2)ally.Position, (Vector2)BattleField.HousePosition, SearchType.Shortest);
                }
            }

            /// <summary>
            /// Enemy carrier: the route runs shortest to the chosen exit node, and on stop the
            /// devil is taken.
            /// </summary>
            private struct UnitContainerEnemy : IUnitContainer
            {
                private UnitEnemy enemy;
                private int exitNode;

                public UnitContainerEnemy(UnitEnemy enemy, int exitNode)
                {
                    this.enemy = enemy;
                    this.exitNode = exitNode;
                }

                void IUnitContainer.OnUnitStop(Devil devil)
                {
                    // When the carrier stops, every enemy escapes toward its position. The devil
                    // is hidden, enters the empty Taken state, and Taken is broadcast.
                    ConflictSideEnemy.CommandToAllGoto(enemy.Position, SearchType.Shortest, Battle.UnitBase.Command.Escape);

                    devil.gameObject.SetActive(false);
                    devil.ChangeState(new StateTaken());

                    devil.ChangeStatus(Status.Taken);

                    enemy = null;
                }

                UnitBase IUnitContainer.GetUnit()
                {
                    return enemy;
                }

                Route IUnitContainer.BuildRoute()
                {
                    return BattleField.BuildRouteToNode((Vector2)enemy.Position, exitNode, SearchType.Shortest);
                }
            }
        }

        /// <summary>
        /// End state with no per-frame work; the devil stays inactive until another call changes
        /// the state.
        /// </summary>
        private struct StateTaken : IState
        {
            void IState.Update()
            {

            }

            void IState.Destroy()
            {

            }
        }

        private struct StateWalkBack : IState
        {
            private Devil devil;

            public Movement.OnRoute movement;

            private OpponentSearch<UnitEnemy> searchEnemy;
            private OpponentSearch<UnitAlly> searchAlly;

            public StateWalkBack(Devil devil, OpponentSearch<UnitEnemy> searchEnemy, OpponentSearch<UnitAlly> serachAlly)
            {
                this.searchEnemy = searchEnemy;
                this.devil = devil;
                this.searchAlly = serachAlly;

                // Shortest route from where the carrier died to the house at walkBackSpeed 0.35;
                // enemies follow it with no target unit, and animation 2 plays.
                movement = new OnRoute(devil.selfTransform, BattleField.BuildRoute((Vector2)devil.Position,
                                                                                    (Vector2)BattleField.HousePosition,
                                                                                    SearchType.Shortest), 
                                                                                    devil.walkBackSpeed);

                ConflictSideEnemy.CommandToAllFollow(movement, null);

                devil.spriteSheetAnim.Play(2);
            }

            //-------------------------------------------------------------------
            void IState.Update()
            {
                // Enemies are checked before allies, so an enemy wins when both are in range. When
                // neither is in range and movement.Update returns false, the devil goes back to
                // the ruins.
                if (searchEnemy.IsInRange())
                {
                    devil.StickToEnemy(searchEnemy.GetOpponent());
                }
                else if (searchAlly.IsInRange())
                {
                    devil.StickToAlly(searchAlly.GetOpponent());
                }
                else if (!movement.Update())
                {
                    devil.CommandStayAtRuins();
                }
            }

            void IState.Destroy()
            {
                this.searchEnemy = null;
                this.searchAlly = null;

                this.devil = null;
            }
        }
    }
}
