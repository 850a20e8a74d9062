/*
 * Drives an allied battle unit through commands. Guard holds a position, and melee and long-range
 * units attack enemies entering a detection radius. Attack walks toward an enemy, Move and Follow
 * end by guarding where the unit stops, and Carry ends by dropping its load and returning.
 * Commands replace the unit's movement object, and OnMovementStop picks the next command when a
 * route ends, so most orders finish through CommandGoBack to the guard position. The unit
 * subscribes to the pool events of its current attacker and chase target, told apart by
 * PoolEventSeporator, and drops those subscriptions when it is deactivated itself.
 */
using UnityEngine;
using UnityEngine.UI;
using BriteVel;
using EldeVio.Battle;
using Common;
using System;
using Type = EldeVio.Battle.Unit.Type;

namespace Battle
{
    public class UnitAlly : UnitBase, ISubscriber<PoolEvent, UnitAlly.PoolEventSeporator>
    {
        public enum PoolEventSeporator
        {
            Attacker, Target
        }

        /// <summary>
        /// The position CommandGoBack returns to; only CommandGuard sets it.
        /// </summary>
        Vector3 guradPos;

        Vector3 attackerPosition;

        OpponentSearch<ObjectDamageable> enemyDetection;

        UnitBase chaseTarget;

        /// <summary>
        /// Reset on every hit taken; an attacking melee or defender unit goes back once 4 seconds
        /// pass without a hit.
        /// </summary>
        TimerSimple damageFeedbackTimer = new TimerSimple(4, TimerSimple.DeltaTimeType.Normal);

        /// <summary>
        /// Starts as a no-attacker value so that SubscriberRemove can be called on it before any
        /// real attacker exists.
        /// </summary>
        DamageInfo.IAttacker attacker = default(DamageInfo.AttackerNone);

        void ISubscriber<PoolEvent, PoolEventSeporator>.Event(PoolEvent eventData, PoolEventSeporator eventId)
        {
            switch (eventId)
            {
                case PoolEventSeporator.Attacker:
                    switch (eventData)
                    {
                        case PoolEvent.Deactivated:
                            switch (type)
                            {
                                // A long-range unit fights from its place, so when its attacker
                                // disappears it only turns to face forward and stands; other types
                                // walk back to their guard position.
                                case Type.LongRange:
                                    selfTransform.rotation = Quaternion.AngleAxis(0, Vector3.up);
                                    PlayAnim(UnitAnim.Animation.Stand);
                                    break;
                                default:
                                    CommandGoBack();
                                    break;
                            }
                            break;
                    }
                    break;

                case PoolEventSeporator.Target:
                    switch (eventData)
                    {
                        case PoolEvent.Deactivated:
                            // A lost target clears the chase target and both search targets. The
                            // ChaseUnit movement ends through its own subscription to the same
                            // target.
                            CommandChaseTarget(null);
                            break;
                    }
                    break;
            }
        }

        protected override void OnMovementStop()
        {
            base.OnMovementStop();

            switch (command)
            {
                // Example: a carrying unit ends its route, loses the CarryingMaou state, sends
                // Stopped, then routes back to guradPos as a Move. When that route stops, the Move
                // case makes it guard there.
                case Command.Carry:
                    StateRemove(State.CarryingMaou);
                    SendEvent(ObjectEvent.Stopped);

                    CommandGoBack();
                    break;

                case Command.Attack:
                    CommandGoBack();
                    break;

                case Command.Follow:
                case Command.Move:
                    // Move and Follow end by guarding at the current position, which also becomes
                    // the new guradPos.
                    ActiveEnemySearch(true);
                    CommandGuard(selfTransform.position);
                    break;
            }
        }

        protected override void OnBattle()
        {
            SetInnerState(BattleStatus.Battle);
        }

        protected override void Update()
        {
            base.Update();

            switch (type)
            {
                case Type.Meele:
                case Type.Defender:
                    switch (command)
                    {
                        case Command.Attack:
                            // Melee and defender units abandon an attack and return when the
                            // damage feedback timer fires, that is, after a stretch without being
                            // hit.
                            if (damageFeedbackTimer.Update())
                            {
                                CommandGoBack();
                            }
                            break;
                        default:
                            break;
                    }
                    break;

                default:
                    break;
            }

            switch (type)
            {
                case Type.Meele:
                case Type.LongRange:
                    switch (command)
                    {
                        case Command.Guard:
                            // SetUnitProperty gives only melee and long-range units a radius
                            // search, so only they start attacks from guard. The route ends at the
                            // opponent's position at this moment.
                            if (enemyDetection.IsInRange())
                            {
                                AttackEnemy(enemyDetection.GetOpponent().Position);
                            }
                            break;

                        default:
                            break;
                    }

                    break;
            }
        }

        public void CommandGoBack()
        {
            CommandGoto(BattleField.BuildRoute(Position, guradPos, Field.SearchType.Shortest), Command.Move);
        }

        protected override void CalculateDamage(DamageInfo damageInfo)
        {
            base.CalculateDamage(damageInfo);

            // Every hit restarts the timer that would send an attacking melee or defender unit
            // back.
            damageFeedbackTimer.Reset();

            switch (command)
            {
                case Command.Guard:
                    switch (battleStatus)
                    {
                        // Only a unit that is guarding with battle status Ready reacts to its
                        // attacker.
                        case BattleStatus.Ready:

                            // The previous attacker is unsubscribed before the new one is stored,
                            // so the unit listens to one attacker at a time.
                            attacker.SubscriberRemove(this);
                            attacker = damageInfo.attacker;

                            // If the subscription is refused, the unit does not react to this
                            // attacker at all.
                            if (attacker.SubscriberAdd(this, PoolEventSeporator.Attacker))
                            {
                                switch (type)
                                {
                                    case Type.LongRange:
                                        PlayAnim(UnitAnim.Animation.Attack);
                                        // A long-range unit stays in place and turns toward the
                                        // attacker: 180 degrees about the up axis when the
                                        // attacker lies at a smaller x, otherwise 0.
                                        Vector2 rot = attacker.Position() - transform.position;

                                        if (rot.x < 0)
                                        {
                                            selfTransform.rotation = Quaternion.AngleAxis(180, Vector3.up);
                                        }
                                        else
                                        {
                                            selfTransform.rotation = Quaternion.AngleAxis(0, Vector3.up);
                                        }
                                        break;

                                    default:
                                        AttackEnemy(attacker.Position());
                                        break;
                                }
                            }
                            break;

                        default:
                            break;
                    }
                    break;

                default:
                    break;
            }

            // Hit particles play for every hit, whatever the command.
            Battle.Effect.ParticleBurstAttack.BurstNormal(DamagePoint);
        }

        public void CommandChaseTarget(UnitBase target)
        {
            // Search is switched on and pointed at the target; a null target clears it.
            ActiveEnemySearch(true);

            enemyDetection.SetTerget(target);
            opSearch.SetTerget(target);

            if (target != null)
            {
                // The previous chase target's subscription is dropped before the new one is added.
                ClearChaseTerget();
                target.SubscriberPoolAdd(this, PoolEventSeporator.Target);

                movement = new Movement.ChaseUnit(selfTransform, target, BattleProperty.p.sW);
                // Moves the target's transform to the end of its parent's child list.
                target.selfTransform.SetAsLastSibling();

                SetCommand(Command.Move);
            }

            // Assigned after the subscription swap, so ClearChaseTerget above still sees the old
            // target.
            chaseTarget = target;
        }

        private void ClearChaseTerget()
        {
            if (chaseTarget != null)
            {
                chaseTarget.SubscriberPoolRemove(this);
            }
        }

        private void ActiveEnemySearch(bool value)
        {
            enemyDetection.Active(value);
            opSearch.Active(value);
        }

        void AttackEnemy(Vector3 enemyPosition)
        {
            CommandGoto(BattleField.BuildRoute(selfTransform.position, enemyPosition, Field.SearchType.Shortest), Command.Attack);
        }

        /// <summary>
        /// Replaces the movement with one that keeps the unit at the given point, and records that
        /// point as the return position.
        /// </summary>
        public void CommandGuard(Vector3 position)
        {
            guradPos = position;
            movement = new Movement.OnPoint(selfTransform, guradPos);
            SetCommand(Command.Guard);
        }

        /// <summary>
        /// A patrol is a Move to the point; when the route ends, OnMovementStop makes the unit
        /// guard there.
        /// </summary>
        public void CommandPatrol(Vector2 position)
        {
            var route = BattleField.BuildRoute(Position, position, Field.SearchType.Shortest);
            CommandGoto(route, Command.Move);
        }

        public override void IPoolEvent(PoolEvent poolEvent)
        {
            base.IPoolEvent(poolEvent);
            switch (poolEvent)
            {
                case PoolEvent.Awake:
                    // A None search is set on Awake so that enemyDetection holds a search object
                    // before SetUnitProperty runs.
                    enemyDetection = new OpponentSearch.None<ObjectDamageable>();
                    break;
                case PoolEvent.Deactivated:
                    // On deactivation the unit stops listening to its attacker and chase target,
                    // so their later events no longer reach it.
                    attacker.SubscriberRemove(this);
                    attacker = default(DamageInfo.AttackerNone);
                    ClearChaseTerget();
                    break;
            }
        }

        public override void SetUnitProperty(EldeVio.Battle.Unit btlProperty, int opponentLayer)
        {
            base.SetUnitProperty(btlProperty, opponentLayer);

            switch (type)
            {
                case Type.Meele:
                case Type.LongRange:
                    // The radius search uses the given opponent layer, a (0, 1) offset from the
                    // unit and the range from the unit's properties. Defenders keep the search set
                    // on Awake.
                    enemyDetection = new OpponentSearch.Radius<ObjectDamageable>(opponentLayer, selfTransform, new Vector2(0, 1), btlProperty.p.rA);
                    damageFeedbackTimer.Reset();
                    break;
                default:
                    break;
            }
        }
        
        protected override void OnBattleOver()
        {
            base.OnBattleOver();

            switch (command)
            {
                // When the battle ends, a unit that is still attacking returns to its guard
                // position.
                case Command.Attack:
                    CommandGoBack();
                    break;
                default:
                    break;
            }
        }

        public override void CommandDie()
        {
            var allyDeath = PoolItemList<Battle.Effect.AllyDeath>.Fetch(Position);

            // The death effect gets a clone of the unit's animation mesh and material, taken
            // before base.CommandDie runs.
            allyDeath.SetUnitSprite(unitAnim.CloneMesh(6), unitAnim.CloneMaterial());
            allyDeath.PlayAndAcquire();

            base.CommandDie();

            AudioClip clip = Sound.GetSound(Sound.File.bAllyDie);
            SoundPlayer.Play(clip);
        }
    }
}
