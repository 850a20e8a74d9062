/*
 * Drives an enemy unit's reactions on the battlefield. It heads for the house by the shortest
 * route, turns toward a randomly chosen exit once that attack movement stops, and deactivates at
 * the end of an escape or carry route. If something damages it while it is attacking a BattleHouse
 * in range, it chases that attacker and listens for the attacker's pool events. It goes back to
 * the house when the attacker is deactivated, or when the damage timer runs out during the chase.
 * On death it spawns an AllyDeath effect and plays a sound.
 */
using System;
using UnityEngine;
using EldeVio.Battle;
using EldeVio.House;
using BriteVel;
using Battle.Effect;

namespace Battle
{
    public class UnitEnemy : UnitBase, ISubscriberDataOnly<PoolEvent>
    {
        /// <summary>
        /// Reset on every hit in CalculateDamage and polled only while the command is Move. When it
        /// fires, Update sends the chasing unit back to the house.
        /// </summary>
        TimerSimple damageFeedbackTimer = new TimerSimple(4f);
        /// <summary>
        /// Starts as AttackerNone, so attacker is never null, even before any real attacker has
        /// been recorded.
        /// </summary>
        DamageInfo.IAttacker attacker = new DamageInfo.AttackerNone();

        /// <summary>
        /// Receives pool events from the recorded attacker, which subscribed this unit in
        /// CalculateDamage. When that attacker is deactivated, the target is dropped and the unit
        /// returns to the house.
        /// </summary>
        void ISubscriberDataOnly<PoolEvent>.Event(PoolEvent eventData)
        {
            switch (eventData)
            {
                case PoolEvent.Deactivated:
                    opSearch.SetTerget(null);
                    AttackCastle();
                    break;
            }
        }

        protected override void Update()
        {
            base.Update();
            switch (command)
            {
                case Command.Move:
                    if (damageFeedbackTimer.Update())
                    {
                        AttackCastle();
                    }
                    break;
            }
        }

        protected override void OnMovementStop()
        {
            base.OnMovementStop();
            switch (command)
            {
                case Command.Attack:
                    // When the attack route ends, the unit gets a route from its position to an
                    // exit chosen with SearchType.Random, under the Escape command.
                    CommandGoto(BattleField.BuildRouteToExit(selfTransform.position, Field.SearchType.Random), Command.Escape);
                    break;

                case Command.Follow:
                    SetCommand(Command.Guard);
                    break;

                case Command.Escape:
                case Command.Carry:
                    // The unit reports Stopped before deactivating. SetCommand turns the object
                    // back on when a later command is given.
                    SendEvent(ObjectEvent.Stopped);
                    gameObject.SetActive(false);
                    break;
            }
        }

        protected override void OnBattle()
        {
            SetInnerState(BattleStatus.Battle);
        }

        protected override void CalculateDamage(DamageInfo damageInfo)
        {
            // The base damage is applied first. Then the hit burst is shown at DamagePoint and the
            // chase timer restarts.
            base.CalculateDamage(damageInfo);

            ParticleBurstAttack.Burst(damageInfo.attack.p, DamagePoint);

            damageFeedbackTimer.Reset();
            switch (battleStatus)
            {
                case BattleStatus.Ready:
                case BattleStatus.Battle:
                    switch (command)
                    {
                        case Command.Attack:
                            if (opSearch.IsInRange())
                            {
                                var opponent = opSearch.GetOpponent();
                                // GetType().Equals matches only the exact BattleHouse type, so a
                                // subclass of it would not trigger the chase.
                                if (opponent.GetType().Equals(typeof(BattleHouse)))
                                {//Regist me if I get attacked by others!!
                                    // The old attacker is unsubscribed before it is replaced, so
                                    // this code keeps at most one attacker subscription at a time.
                                    attacker.SubscriberRemove(this);
                                    attacker = damageInfo.attacker;

                                    var atterObj = attacker.GetObjectDamageable();
                                    // If the new attacker has no damageable object, it is still
                                    // stored, but there is no subscription and no reroute, so the
                                    // unit keeps attacking the house.
                                    if (atterObj != null)
                                    {
                                        attacker.SubscriberAdd(this);

                                        // The house is ignored by the opponent search during the
                                        // chase. AttackCastle clears this ignore again.
                                        opSearch.SetIgnore(opponent);
                                        CommandGoto(BattleField.BuildRoute(Position, attacker.Position(), Field.SearchType.Shortest), Command.Move);
                                    }
                                }
                            }
                            break;
                    }
                    break;
            }
        }

        void AttackCastle()
        {
            opSearch.SetIgnore(null);
            CommandGoto(BattleField.BuildRouteToHouse(selfTransform.position, Field.SearchType.Shortest), Command.Attack);
        }

        public override void IPoolEvent(PoolEvent poolEvent)
        {
            base.IPoolEvent(poolEvent);
            switch (poolEvent)
            {
                case PoolEvent.Deactivated:
                    attacker.SubscriberRemove(this);
                    break;
            }

            attacker.SubscriberRemove(this);
        }

        protected override void SetCommand(Command nextState)
        {
            base.SetCommand(nextState);

            // Any new command reactivates an object that OnMovementStop turned off at the end of
            // an escape or carry route.
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            switch (nextState)
            {
                case Command.Follow:
                    opSearch.SetTerget(null);
                    attacker.SubscriberRemove(this);
                    break;
            }
        }

        public override void CommandDie()
        {
            // The death effect is fetched at the unit's position and given copies of the unit's
            // mesh and material before the base death logic runs.
            AllyDeath d = PoolItemList<AllyDeath>.Fetch(Position);
            d.SetUnitSprite(unitAnim.CloneMesh(6),
                unitAnim.CloneMaterial());
            d.PlayAndAcquire();
            base.CommandDie();

            var clip = Common.Sound.GetSound(Common.Sound.File.bEnemyDie);
            SoundPlayer.Play(clip);
        }
    }
}
