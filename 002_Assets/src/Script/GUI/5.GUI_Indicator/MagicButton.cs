/*
 * On-screen spell button that damages every enemy collider in range, then locks itself for a
 * recovery period. Build creates the ScreenButton and attaches this component and the visual. The
 * button stays hidden until BattleField's first phase calls Reset and shows it. A click casts the
 * spell and switches to Recovery, which fetches a ring timer and enables Update. When the timer
 * finishes, the ring is released and the state returns to Ready with Update disabled.
 */
using BriteVel;
using UnityEngine;
using Property = EldeVio.Battle.Property;

namespace Battle.GUI
{
	public class MagicButton : MonoCachedGeneric<MagicButton>, ISubscriberDataOnly<ScreenButton.ButtonEvent>, ISubscriberDataOnly<BattleField.Phase>
	{
		private enum State
		{
			NONE,
			Ready,
			Recovery
		}

		private State state;

		private TimerSimple unitRecoveryTimer;

		private IndicatorTime unitRecoveryBar;

		private MagicButtonVisual visual;

		private ScreenButton button;

		private Property.Attack attack;

		private Property.Element element;

		void ISubscriberDataOnly<BattleField.Phase>.Event(BattleField.Phase eventData)
		{
			switch (eventData)
			{
				case BattleField.Phase.First:
					Reset();
					base.gameObject.SetActive(true);
					break;
				case BattleField.Phase.Second:
					break;
			}
		}

		void ISubscriberDataOnly<ScreenButton.ButtonEvent>.Event(ScreenButton.ButtonEvent eventData)
		{
			switch (eventData)
			{
				case ScreenButton.ButtonEvent.Click:
					{
						// The search is centred on the house one unit nearer in z, with a radius
						// of 20000 and only the enemy layer included.
						Vector3 position = BattleField.HousePosition;
						position.z--;
						Collider2D[] targets = Physics2D.OverlapCircleAll(position, 20000f, 1 << ConflictSideEnemy.layer);
						if (targets.Length == 0)
						{
							// With no enemies found, the click does nothing and no recovery
							// starts.
							return;
						}
						// Fire is the default: any element other than Water or Wood uses the fire
						// sound, weapon and sprite key.
						AudioClip clip = Common.Sound.GetSound(Common.Sound.File.bMagicFire);
						WeaponID id = WeaponID.MagicFire;
						string key = "w001";
						switch (element)
						{
							case Property.Element.Water:
								key = "w002";
								clip = Common.Sound.GetSound(Common.Sound.File.bMagicWater);
								id = WeaponID.MagicWater;
								break;
							case Property.Element.Wood:
								clip = Common.Sound.GetSound(Common.Sound.File.bMagicWood);
								key = "w003";
								id = WeaponID.MagicWood;
								break;
						}
						SoundPlayer.Play(clip);
						// One weapon is fetched from the pool per target and hits from Devil's
						// current position, carrying this button's attack and element.
						for (int i = 0; i < targets.Length; i++)
						{
							ObjectDamageable component = targets[i].GetComponent<ObjectDamageable>();
							WeaponPool weaponPool = PoolItemDictionary<WeaponID, WeaponPool>.Fetch(id);
							DamageInfo info = new DamageInfo(attack, element, new DamageInfo.AttackerPosition(Position));
							WeaponComp weapon = weaponPool.Weapon;
							weapon.SetSprite(WeaponManager.GetSprite(key));
							weaponPool.Weapon.Hit(info, Devil.CurrentPosition, component);
						}
						DevilEmotion.SetEmotion(DevilEmotion.Type.Magic);
						SetState(State.Recovery);
						break;
					}
			}
		}

		/// <summary>
		/// Only x and y of position are used, as a UI viewport position. recoveryTime sets the
		/// timer that drives the Recovery state.
		/// </summary>
		public static MagicButton Build(MagicButtonVisual btnVisual, Vector4 position, float recoveryTime, Property.Attack attack, Property.Element element)
		{
			ScreenButton screenButton = MonoCached.Build<ScreenButton>();
			screenButton.SetBound(new Vector2(3f, 2.5f), new Vector2(1.5f, 1.25f));
			Viewport<ViewUI>.AssignToView(btnVisual.gameObject, true);
			screenButton.AddChild(btnVisual.selfTransform);
			MagicButton magicButton = screenButton.gameObject.AddComponent<MagicButton>();
			magicButton.visual = btnVisual;
			magicButton.button = screenButton;
			screenButton.SubscribeDataOnly(magicButton);
			magicButton.unitRecoveryTimer = new TimerSimple(recoveryTime);
			magicButton.attack = attack;
			magicButton.element = element;
			BattleField.AddSubscriber(magicButton);
			// Stays hidden until Phase.First.
			magicButton.gameObject.SetActive(false);
			Viewport<ViewUI>.AssignToView(screenButton);
			Viewport<ViewUI>.SetObjectViewPos(magicButton, new Vector3(position.x, position.y, 0f), 1);
			return magicButton;
		}

		/// <summary>
		/// Runs only while enabled, which SetState allows only in Recovery. ElapsedProcentage is
		/// passed as the ring's progress from 0 to 1.
		/// </summary>
		private void Update()
		{
			if (state == State.Recovery)
			{
				unitRecoveryBar.UpdateTimer(unitRecoveryTimer.ElapsedProcentage);
				if (unitRecoveryTimer.Update())
				{
					HideTimeIndicator();
					SetState(State.Ready);
				}
			}
		}

		public void Reset()
		{
			HideTimeIndicator();
			SetState(State.Ready);
		}

		/// <summary>
		/// Hides the ring, returns it through Acquire and clears the reference; does nothing when
		/// no ring is held.
		/// </summary>
		private void HideTimeIndicator()
		{
			if ((bool)unitRecoveryBar)
			{
				unitRecoveryBar.SetActive(value: false);
				unitRecoveryBar.Acquire();
				unitRecoveryBar = null;
			}
		}

		/// <summary>
		/// Ready resets the timer, restores the visual, enables clicks and disables Update.
		/// Recovery fetches a new ring at (1.85, 1.55, -1) under this button, resets the timer,
		/// greys the visual, disables clicks and enables Update.
		/// </summary>
		private void SetState(State nextState)
		{
			state = nextState;
			switch (state)
			{
				case State.Ready:
					unitRecoveryTimer.Reset();
					visual.SetState(flag: true);
					base.enabled = false;
					button.Activate(true);
					break;
				case State.Recovery:
					unitRecoveryBar = PoolItemList<IndicatorTime>.Fetch();
					AddChild(unitRecoveryBar, new Vector3(1.85f, 1.55f, -1f));
					unitRecoveryBar.SetActive(value: true);
					unitRecoveryTimer.Reset();
					visual.SetState(flag: false);
					base.enabled = true;
					button.Activate(false);
					break;
			}
		}
	}
}
