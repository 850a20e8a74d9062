/*
 * A pooled battle unit that moves on a path, looks for opponents, attacks on a timer, takes
 * elemental damage and broadcasts a set of state flags. SetUnitProperty chooses a weapon and an
 * opponent search from the unit type and then calls SetBattleProperty, which fills in the weapon's
 * damage info, the attack interval and the move speed. It must run before Update, Attack or any
 * stat change, because those read weapon, opSearch and BattleProperty. A Command* call sets a
 * movement and a command, and SetCommand puts the unit into Ready. In Ready, Update moves the unit
 * or calls OnBattle when an opponent is in range; in Battle it attacks each time the timer fires,
 * and returns to Ready once the opponent is out of range.
 */
using UnityEngine;

namespace Battle
{
    /// <summary>
    /// ユニットの基礎
    /// </summary>
    public class UnitBase : ObjectDamageable
    {
        public const float SIZE = 2.56f;
        /// <summary>
        /// Half of SIZE. Multiplied by BOSS_SCALE it gives the above-head lift for boss ranks: 1.28
        /// * 1.5 = 1.92.
        /// </summary>
        public const float SIZE_HALF = 1.28f;
        /// <summary>
        /// Scales the collider and the box search of Boss and BigBoss melee and defender units, and
        /// the above-head offset of any boss.
        /// </summary>
        public const float BOSS_SCALE = 1.5f;
        /// <summary>
        /// Lower limit on the damage let through when the shield stat d.s is positive. For example,
        /// damage 10 against shield 9 gives max(10 * 0.3, 10 - 9) = 3 rather than 1.
        /// </summary>
        private const float DEFENSER_BASIC_DAMAGE = 0.3f;
        /// <summary>
        /// Local bounds of a unit. They give a collider centred at min + (max - min) / 2 = (0, 1)
        /// with size (1.28, 1.5).
        /// </summary>
        public static readonly Vector2 UNIT_BOUND_SIZE_MIN = new Vector2(-0.64f, 0.25f);
        public static readonly Vector2 UNIT_BOUND_SIZE_MAX = new Vector2(0.64f, 1.75f);

        /// <summary>
        /// Looked up on the same GameObject at the Prefab pool event. Acquire is called on it when
        /// the unit dies or receives Command.None.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        protected BriteVel.PoolItem poolObj;
        [SerializeField]
        [HideInInspector]
        protected UnitAnim unitAnim;
        /// <summary>
        /// Created at the Prefab event and placed at DamagePoint. While a command is set, Update
        /// resets its rotation to identity every frame, so children attached here keep identity
        /// rotation whatever the unit's own rotation is.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        private Transform unitAnchorPoint;

        //種別
        public EldeVio.Battle.Unit Property { get; private set; }

        //経歴 、装備品を全部込んだステータス
        public EldeVio.Battle.BattleProperty BattleProperty { get; private set; }

        /// <summary>
        /// Read from the combined BattleProperty, so it reflects both StatsChange and the health
        /// lost in CalculateDamage.
        /// </summary>
        public override EldeVio.Battle.Property.Defense PropDefense { get { return this.BattleProperty.d; } }


        /// <summary>
        /// Null until a Command* call and again after Deactivated. SetInnerState(Ready) calls
        /// Continue on it, so any command other than None needs a movement set first.
        /// </summary>
        protected Movement movement;
        /// <summary>
        /// Set to a None searcher on activation and replaced in SetUnitProperty: a radius search
        /// for LongRange units and a box search for Meele and Defender units.
        /// </summary>
        protected OpponentSearch<ObjectDamageable> opSearch;

        public enum Command
        {
            None,
            Attack,
            Escape,
            Guard,
            Follow,
            Carry,
            Move,
        }
        protected Command command { get; private set; }
        /// <summary>
        /// Assigned only in SetUnitProperty, and only for the LongRange, Meele and Defender types.
        /// </summary>
        private Weapon weapon;

        //バトル用のステート
        protected BattleStatus battleStatus;
        protected enum BattleStatus
        {
            None,
            Ready,
            Battle,
        }

        /// <summary>
        /// Holds the cast value -1 from Awake until SetUnitProperty copies the type from the unit
        /// data.
        /// </summary>
        protected EldeVio.Battle.Unit.Type type;

        /// <summary>
        /// Its interval is later set to 1 / tA in SetBattleProperty; a tA of 2 gives an interval of
        /// 0.5.
        /// </summary>
        private BriteVel.TimerSimple timerAttack = new BriteVel.TimerSimple(1f);

        /// <summary>
        /// CarryingMaou occupies bit 1 (value 2); bit 0 has no member.
        /// </summary>
        [System.FlagsAttribute]
        public enum State
        {
            None = 0,
            CarryingMaou = 1 << 1,
        }

        public State state { get; protected set; }

        /// <summary>
        /// Subscribers receive the state on every StateAdd or StateRemove, and once when they
        /// subscribe. The list is cleared on Deactivated.
        /// </summary>
        private BriteVel.PublisherMass<State> publisherState = new BriteVel.PublisherMass<State>();

        
        //検索を一括変更できる
        ISearchWrapper opSearchWrapper = new SearchWrapperEmpty();
        interface ISearchWrapper
        {
            void ChangeRange(float range);
        }
        class SearchWrapperEmpty : ISearchWrapper
        {
            public SearchWrapperEmpty()
            {
            }
            void ISearchWrapper.ChangeRange(float range) { }
        }

        /// <summary>
        /// Passes new ranges on to the wrapped radius searcher's SetRadius.
        /// </summary>
        class SearchWrapperRadius<T> : ISearchWrapper where T:BriteVel.MonoCached
        {
            Battle.OpponentSearch.Radius<T> opSearchRadius;
            public SearchWrapperRadius(Battle.OpponentSearch.Radius<T> opSearchRadius)
            {
                this.opSearchRadius = opSearchRadius;
            }
            void ISearchWrapper.ChangeRange(float range) { this.opSearchRadius.SetRadius(range); }
        }

        /// <summary>
        /// Attack strategy chosen by unit type. damageInfo is filled by SetBattleProperty before
        /// the first attack.
        /// </summary>
        private abstract class Weapon
        {
            protected DamageInfo damageInfo;

            public abstract void Attack(ObjectDamageable unit, Vector3 from);

            public void SetDamageInfo(DamageInfo damageInfo)
            {
                this.damageInfo = damageInfo;
            }

            /// <summary>
            /// Applies the stored damage directly to the target.
            /// </summary>
            public class Melee : Weapon
            {
                public override void Attack(ObjectDamageable unit, Vector3 from)
                {
                    unit.TakeDamage(damageInfo);
                }
            }

            /// <summary>
            /// Hands the hit to WeaponManager with this weapon ID, the stored damage and the point
            /// it comes from.
            /// </summary>
            public class Range : Weapon
            {
                private string weaponID;

                public Range(string weaponID)
                {
                    this.weaponID = weaponID;
                }

                public override void Attack(ObjectDamageable unit, Vector3 from)
                {
                    WeaponManager.Hit(weaponID, damageInfo, from, unit);
                }
            }

            public class Defence : Weapon
            {
                public override void Attack(ObjectDamageable unit, Vector3 from)
                {
                }
            }
        }

        /// <summary>
        /// The route is set first because SetCommand enters Ready, which calls Continue on the
        /// movement just built.
        /// </summary>
        public void CommandGoto(BriteVel.Route route, Command command)
        {
            SetRoute(route);
            SetCommand(command);
        }
        public void CommandStandAt(Vector3 pos, Command command)
        {
            this.movement = new Movement.OnPoint(selfTransform, pos);
            SetCommand(command);
        }
        public void CommandFollow(Movement.OnRoute movementOnRoute)
        {
            this.CommandFollow(movementOnRoute, selfTransform.position);
        }
        /// <summary>
        /// Follows another unit's route movement at this unit's own walk speed sW, starting from
        /// the given point.
        /// </summary>
        public void CommandFollow(Movement.OnRoute movementOnRoute, Vector3 from)
        {
            this.movement = new Movement.FollowOnRoute(selfTransform, movementOnRoute, BattleProperty.p.sW, from);
            this.SetCommand(Command.Follow);
        }
        public void CommandMove(Movement movement, Command command)
        {
            this.movement = movement;
            this.SetCommand(command);
        }

        /// <summary>
        /// Command None makes SetCommand call Acquire on the pool item, and Update then does
        /// nothing.
        /// </summary>
        public void CommandDisappear()
        {
            this.SetCommand(Command.None);
        }
        /// <summary>
        /// Sends the Dead event before handing the object back through Acquire.
        /// </summary>
        public virtual void CommandDie()
        {
            SendEvent(ObjectEvent.Dead);
            poolObj.Acquire();
        }


        private void SetRoute(BriteVel.Route route)
        {
            movement = new Movement.OnRoute(selfTransform, route, BattleProperty.p.sW);
        }

        /// <summary>
        /// Carry also adds the CarryingMaou flag and publishes it; other commands leave the flags
        /// unchanged. None goes to the pool through Acquire, and every other command enters Ready.
        /// </summary>
        protected virtual void SetCommand(Command nextState)
        {
            command = nextState;
            if (command == Command.Carry)
            {
                StateAdd(State.CarryingMaou);
            }
            switch (command)
            {
                case Command.None:
                    this.poolObj.Acquire();
                    break;
                default:
                    this.SetInnerState(BattleStatus.Ready);
                    break;
            }
        }

        /// <summary>
        /// Ready plays Stand for Guard and Walk otherwise, then resumes the movement. Battle plays
        /// Ready2Attack. None only stores the status.
        /// </summary>
        protected void SetInnerState(BattleStatus state)
        {
            battleStatus = state;
            switch (state)
            {
                case BattleStatus.Ready:
                    switch (this.command)
                    {
                        case Command.Guard:
                            unitAnim.PlayAnim(UnitAnim.Animation.Stand);
                            break;
                        default:
                            unitAnim.PlayAnim(UnitAnim.Animation.Walk);
                            break;
                    }
                    movement.Continue();
                    break;
                case BattleStatus.Battle:
                    unitAnim.PlayAnim(UnitAnim.Animation.Ready2Attack);
                    break;
            }
        }

        protected virtual void Update()
        {
            // With no command the unit neither moves nor attacks, and the anchor rotation is not
            // reset.
            if (command == Command.None)
            {
                return;
            }
            switch (battleStatus)
            {
                case BattleStatus.Ready:
                    //近くに相手がいる場合のみ戦う
                    if (opSearch.IsInRange())
                    {
                        OnBattle();
                    }
                    else
                    {
                        //移動系
                        if (movement.Update())
                        {
                            // A true result while guarding switches the unit to Follow, which
                            // re-enters Ready through SetCommand and changes the animation to
                            // Walk.
                            if (command == Command.Guard)
                            {
                                SetCommand(Command.Follow);
                            }
                        }
                        else
                        {
                            // A false result from the movement goes to the OnMovementStop hook.
                            this.OnMovementStop();
                        }

                    }
                    break;
                case BattleStatus.Battle:
                    // Attack runs only on frames when the timer fires; Attack itself leaves Battle
                    // when the opponent has gone.
                    if (timerAttack.Update())
                    {
                        Attack();
                    }
                    break;
            }
            unitAnchorPoint.rotation = Quaternion.identity;
        }

        public override void IPoolEvent(BriteVel.PoolEvent poolEvent)
        {
            base.IPoolEvent(poolEvent);
            switch (poolEvent)
            {
                // Builds the anchor, looks up components and adds a BoxCollider2D with the default
                // bounds. SetUnitProperty later rescales this collider for boss melee and defender
                // units.
                case BriteVel.PoolEvent.Prefab:
                    unitAnchorPoint = new GameObject("anchor").transform;
                    unitAnchorPoint.SetParent(selfTransform, false);
                    unitAnchorPoint.position = DamagePoint;
                    poolObj = gameObject.GetComponent<BriteVel.PoolItem>();
                    unitAnim = GetComponentInChildren<UnitAnim>();
                    var boxCol = gameObject.AddComponent<BoxCollider2D>();
                    boxCol.offset = UNIT_BOUND_SIZE_MIN + (UNIT_BOUND_SIZE_MAX - UNIT_BOUND_SIZE_MIN) / 2;
                    boxCol.size = new Vector2(UNIT_BOUND_SIZE_MAX.x - UNIT_BOUND_SIZE_MIN.x, UNIT_BOUND_SIZE_MAX.y - UNIT_BOUND_SIZE_MIN.y);
                    break;
                case BriteVel.PoolEvent.Awake:
                    type = (EldeVio.Battle.Unit.Type)(-1);
                    command = Command.None;
                    battleStatus = BattleStatus.None;
                    break;
                // Sets a None searcher so that Update and Attack have a non-null search before
                // SetUnitProperty runs. Flags are cleared here without being published.
                case BriteVel.PoolEvent.Activated:
                    opSearch = new Battle.OpponentSearch.None<ObjectDamageable>();
                    opSearchWrapper = new SearchWrapperEmpty();
                    state = State.None;
                    StateReset();
                    unitAnim.Reset();
                    break;
                // Subscribers are dropped first, so the reset that follows reaches nobody.
                // Movement, search and weapon are released until the next SetUnitProperty and
                // command.
                case BriteVel.PoolEvent.Deactivated:
                    //キューから開放
                    publisherState.Clear();
                    StateReset();
                    battleStatus = BattleStatus.None;
                    movement = null;
                    opSearch = null;
                    weapon = null;
                    break;
            }
        }

        /// <summary>
        /// Copies the unit data and builds the weapon and search for its type, then applies the
        /// battle stats.
        /// </summary>
        public virtual void SetUnitProperty(EldeVio.Battle.Unit unitProperty, int opponentLayer)
        {
            Property = unitProperty;
            BattleProperty = unitProperty.GetBattleProperty();
            type = unitProperty.t;
            switch (type)
            {
                case EldeVio.Battle.Unit.Type.LongRange:
                    weapon = new Weapon.Range(unitProperty.idW);
                    // The search circle is offset by (0, 1) from the transform, and its radius
                    // comes from the base Property. Later range changes use the BattleProperty
                    // value instead.
                    var opSearchRadius = new Battle.OpponentSearch.Radius<ObjectDamageable>(opponentLayer, selfTransform, new Vector2(0, 1), Property.p.rA);
                    opSearch = opSearchRadius;
                    opSearchWrapper = new SearchWrapperRadius<ObjectDamageable>(opSearchRadius);
                    break;
                case EldeVio.Battle.Unit.Type.Meele:
                case EldeVio.Battle.Unit.Type.Defender:
                    weapon = new Weapon.Melee();
                    // For a Boss this gives a collider offset of (0, 1.5) and a size of (1.92,
                    // 2.25), and a search box from (-0.96, 0.375) to (0.96, 2.625).
                    float scale = 1;
                    switch (unitProperty.rank)
                    {
                        case EldeVio.Battle.Unit.Rank.BigBoss:
                        case EldeVio.Battle.Unit.Rank.Boss:
                            scale = UnitBase.BOSS_SCALE;
                            break;
                    }
                    var boxCollider = gameObject.GetComponent<BoxCollider2D>();
                    boxCollider.offset = (UNIT_BOUND_SIZE_MIN + (UNIT_BOUND_SIZE_MAX - UNIT_BOUND_SIZE_MIN) / 2) * scale;
                    boxCollider.size = new Vector2(UNIT_BOUND_SIZE_MAX.x - UNIT_BOUND_SIZE_MIN.x, UNIT_BOUND_SIZE_MAX.y - UNIT_BOUND_SIZE_MIN.y) * scale;
                    opSearch = new Battle.OpponentSearch.Box<ObjectDamageable>(opponentLayer, selfTransform, UnitBase.UNIT_BOUND_SIZE_MIN * scale, UnitBase.UNIT_BOUND_SIZE_MAX * scale);
                    break;
            }
            SetBattleProperty(BattleProperty);
            unitAnim.SetPallete(unitProperty.e);
        }
        /// <summary>
        /// Reads Property.t and the weapon, so SetUnitProperty must have run first. A tA of zero
        /// makes the attack interval float infinity.
        /// </summary>
        public virtual void SetBattleProperty(EldeVio.Battle.BattleProperty btlProperty)
        {
            BattleProperty = btlProperty;
            weapon.SetDamageInfo(new DamageInfo(btlProperty.a, btlProperty.e, new DamageInfo.AttackerObject(this)));
            timerAttack.TimeInteval = 1f / btlProperty.p.tA;
            // Speed is changed only if a movement already exists. Movements created later take sW
            // when they are built.
            if (this.movement != null)
            {
                this.movement.speed = btlProperty.p.sW;
            }
            switch (this.Property.t)
            {
                case EldeVio.Battle.Unit.Type.LongRange:
                    opSearchWrapper.ChangeRange(btlProperty.p.rA);
                    break;
            }
            SendEvent(ObjectEvent.PropertyHasChanged);
        }

        public void AddChildToAnchorPoint(BriteVel.MonoCached child, bool worldPosStays)
        {
            AddChildToAnchorPoint(child.selfTransform, worldPosStays);
        }
        public void AddChildToAnchorPoint(BriteVel.MonoCached child, float zOffset)
        {
            AddChildToAnchorPoint(child.selfTransform, false);
            child.PositionLocal = new Vector3(0, 0, zOffset);
        }
        public void AddChildToAnchorPoint(Transform child, bool worldPosStays)
        {
            child.SetParent(unitAnchorPoint, worldPosStays);
        }
        /// <summary>
        /// Keeps the child's local position and adds (0, headOffset, zOffset). The head offset is 0
        /// except for Boss and BigBoss, where it is 1.92.
        /// </summary>
        public void AddChildToAnchorPointAboveHead(Transform child, float zOffset)
        {
            child.SetParent(unitAnchorPoint, false);
            float headOffset = 0;
            switch (this.Property.rank)
            {
                case EldeVio.Battle.Unit.Rank.Boss:
                case EldeVio.Battle.Unit.Rank.BigBoss:
                    headOffset = UnitBase.SIZE_HALF * UnitBase.BOSS_SCALE;
                    break;
            }
            child.localPosition += new Vector3(0, headOffset, zOffset);
        }

        /// <summary>
        /// Multiplies attack, defense and parameters by the modifier and scales animation speed by
        /// its sW and tA. StatsUndo with the same modifier divides them back, so that a 10
        /// multiplied by 1.5 to give 15 returns to 10.
        /// </summary>
        public void StatsChange(EldeVio.Battle.BattleProperty modProperty)
        {
            var a = BattleProperty.a * modProperty.a;
            var d = BattleProperty.d * modProperty.d;
            var p = BattleProperty.p * modProperty.p;
            var newProp = BattleProperty;
            newProp.a = a;
            newProp.d = d;
            newProp.p = p;
            unitAnim.AnimSpeedModify(modProperty.p.sW, modProperty.p.tA);
            SetBattleProperty(newProp);
        }
        /// <summary>
        /// Must get the same modifier as the matching StatsChange. The animation is undone through
        /// AnimSpeedUndo rather than by dividing.
        /// </summary>
        public void StatsUndo(EldeVio.Battle.BattleProperty modProperty)
        {
            var a = BattleProperty.a / modProperty.a;
            var d = BattleProperty.d / modProperty.d;
            var p = BattleProperty.p / modProperty.p;
            var newProp = BattleProperty;
            newProp.a = a;
            newProp.d = d;
            newProp.p = p;
            unitAnim.AnimSpeedUndo(modProperty.p.sW, modProperty.p.tA);
            SetBattleProperty(newProp);
        }

        /// <summary>
        /// Starts from the attacker's attack value p and scales it by element against this unit's
        /// base element: ×1.3 for Fire on Wood, Wood on Water and Water on Fire, and ×0.7 the other
        /// way round; any other pairing is unchanged. With a positive shield, at least 30% goes
        /// through. For example, Fire 10 on Wood gives 13; with shield 5 that becomes max(3.9, 8) =
        /// 8, which is taken from health h.
        /// </summary>
        protected override void CalculateDamage(DamageInfo damageInfo)
        {
            float damage = damageInfo.attack.p;
            EldeVio.Battle.Property.Element target = this.Property.e;
            switch (damageInfo.element)
            {
                case EldeVio.Battle.Property.Element.Fire:
                    switch (target)
                    {
                        case EldeVio.Battle.Property.Element.Wood:
                            damage *= 1.3f;
                            break;
                        case EldeVio.Battle.Property.Element.Water:
                            damage *= 0.7f;
                            break;
                    }
                    break;
                case EldeVio.Battle.Property.Element.Wood:
                    switch (target)
                    {
                        case EldeVio.Battle.Property.Element.Fire:
                            damage *= 0.7f;
                            break;
                        case EldeVio.Battle.Property.Element.Water:
                            damage *= 1.3f;
                            break;
                    }
                    break;
                case EldeVio.Battle.Property.Element.Water:
                    switch (target)
                    {
                        case EldeVio.Battle.Property.Element.Fire:
                            damage *= 1.3f;
                            break;
                        case EldeVio.Battle.Property.Element.Wood:
                            damage *= 0.7f;
                            break;
                    }
                    break;
            }
            float damageDe = damage;
            if (this.BattleProperty.d.s > 0)
            {
                damageDe = Mathf.Max(damage * DEFENSER_BASIC_DAMAGE, damage - this.BattleProperty.d.s);
            }
            // The flash plays on every hit, even when no health is lost.
            ColorFlash(new Color(2,2,2,1));
            if (damageDe > 0)
            {
                // The property and its defense are edited as local copies and written back as a
                // whole. Health at or below zero triggers CommandDie.
                var property = this.BattleProperty;
                var defense = property.d;
                defense.h -= damageDe;
                property.d = defense;
                this.BattleProperty = property;
                if (this.BattleProperty.d.h <= 0)
                {
                    this.CommandDie();
                }
            }

        }
        public UnityEngine.GameObject BuildUnitIcon()
        {
            return this.unitAnim.BuildFrame(6);
        }
        public void ColorFlash(Color color){
            unitAnim.SetColor(color,0.5f);
        }

        /// <summary>
        /// If an opponent is still in range, plays the attack animation, calls OnAttack, strikes
        /// through the weapon from DamagePoint and plays a sound chosen by type. Otherwise it
        /// resets the timer, returns to Ready and calls OnBattleOver.
        /// </summary>
        private void Attack()
        {
            if (opSearch.IsInRange())
            {
                EldeVio.Battle.Unit.Type type = this.type;
                
                PlayAnim(UnitAnim.Animation.Attack);
                ObjectDamageable opponent = opSearch.GetOpponent();
                OnAttack(opponent);
                // GetOpponent is called again here, separately from the value passed to OnAttack.
                weapon.Attack(opSearch.GetOpponent(), DamagePoint);
                BriteVel.SoundPlayer.Play
                    (type == EldeVio.Battle.Unit.Type.LongRange ? Common.Sound.GetSound(Common.Sound.File.bAttackLong) :
                    type == EldeVio.Battle.Unit.Type.Defender ? Common.Sound.GetSound(Common.Sound.File.bAttackDefense) :
                    Common.Sound.GetSound(Common.Sound.File.bAttackShort), 1
                    );
            }
            else
            {
                this.timerAttack.Reset();
                this.SetInnerState(BattleStatus.Ready);
                this.OnBattleOver();
            }
        }

        protected void PlayAnim(UnitAnim.Animation animation)
        {
            unitAnim.PlayAnim(animation);
        }

        protected virtual void OnBattle()
        {
        }

        protected virtual void OnAttack(ObjectDamageable attackObj)
        {

        }
        
        protected virtual void OnBattleOver()
        {
        }

        protected virtual void OnMovementStop()
        {
        }

        /// <summary>
        /// True only when every bit in value is set, so State.None always returns true.
        /// </summary>
        public bool StateHasFlag(State value)
        {
            return (state & value) == value;
        }

        protected void StateAdd(State newState)
        {
            state |= newState;
            PublishState();
        }

        protected void StateRemove(State newState)
        {
            state &= ~newState;
            PublishState();
        }

        /// <summary>
        /// Clears the flags without publishing them.
        /// </summary>
        protected void StateReset()
        {
            state = State.None;
        }

        /// <summary>
        /// New subscribers receive the current state at once, so they do not wait for the next
        /// change.
        /// </summary>
        public void StateSubscribe(BriteVel.ISubscriberDataOnly<State> subscriber)
        {
            publisherState.Add(subscriber);
            subscriber.Event(state);
        }

        public void StateUnsubscribe(BriteVel.ISubscriberDataOnly<State> subscriber)
        {
            publisherState.Remove(subscriber);
        }

        private void PublishState()
        {
            publisherState.Send(state);
        }
    }
}
