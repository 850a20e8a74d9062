/*
 * Runs one ally's summon button in the battle GUI. It pairs a panel button with a second button
 * that follows the summoned unit on the field, and both share a fullscreen button that reports
 * taps on the field as Vector2 events. The panel state moves from Ready to Selected to OnField,
 * then to Recovery after a defeat and back to Ready. Summon-point totals arriving as int events
 * switch it between Ready and NotEnoughSummonPoints. A tap while Selected plays an effect with
 * time paused and then summons the unit, and a tap while the unit is selected orders it to chase
 * or patrol. Defeat, pool and state events from the unit come back through subscriptions made at
 * summon time, and Clean removes them again.
 */
namespace Battle.GUI {
    using BriteVel;
	using System;
	using UnityEngine;

	/// <summary>
	/// Each ISubscriber interface is a separate event source: the two screen buttons, the unit's
	/// state flags, the fullscreen button's taps, unit defeat, the summon-point totals and pool
	/// deactivation.
	/// </summary>
	public class ButtonUnit : MonoCachedGeneric<ButtonUnit>, ISubscriber<ScreenButton.ButtonEvent, ButtonUnit.ButtonType>, ISubscriberDataOnly<UnitBase.State>, ISubscriberDataOnly<Vector2>, ISubscriberDataOnly<ObjectEvent>, ISubscriberDataOnly<int>, ISubscriberDataOnly<PoolEvent> {
		/// <summary>
		/// Tracks whether the summoned unit is picked for orders, independently of the panel-button
		/// State.
		/// </summary>
		private enum FieldButtonState {
			None,
			Selected,
		}

		/// <summary>
		/// NONE is the default value, so empty slots stay NONE, and a pool deactivation returns a
		/// button to it; Reset leaves NONE buttons alone.
		/// </summary>
		public enum State {
			NONE,
			Ready,
			Recovery,
			Selected,
			OnField,
			NotEnoughSummonPoints,
		}

		public enum ButtonType {
			GUI,
			Field,
		}

		private string unitID;
		private string rarity;
		private ButtonUnit.State state;
		/// <summary>
		/// Time.time is constant within a frame, so comparing against it tells whether the field
		/// selection was cleared earlier in the same frame.
		/// </summary>
		private float stateFieldChangedToNoneTime;
		private ButtonUnit.FieldButtonState stateField;
		[HideInInspector][SerializeField]
		private ScreenButton btnGui;
		[HideInInspector][SerializeField]
		private ScreenButton btnField;
		private UnitAlly activeUnit;
		private EldeVio.Battle.Ally allyBattleProperty;
		private TimerSimple unitRecoveryTimer;
		private IndicatorTime unitRecoveryBar;
		private ButtonUnitVisual btnVisual;
		private Pool unitSelectedPointer;
		private Pool unitRangeIndicator;
		private MGUI.FullscreenButton fullscreenBtn;

		/// <summary>
		/// eventId tells the panel button (GUI) apart from the button parented to the summoned unit
		/// (Field).
		/// </summary>
		void ISubscriber<ScreenButton.ButtonEvent, ButtonUnit.ButtonType>.Event(ScreenButton.ButtonEvent eventData, ButtonUnit.ButtonType eventId) {
			switch(eventId) {
				case ButtonUnit.ButtonType.GUI:
					switch(eventData) {
						case ScreenButton.ButtonEvent.Click:
							switch(this.state) {
								case State.Ready:
									this.SetState(State.Selected);
									// The next fullscreen tap now arrives as a Vector2 event,
									// which performs the summon.
									this.fullscreenBtn.SubscriberDataOnlyAdd(this);
									break;
								case State.Selected:
									this.HideFullscreenButton();
									this.SetState(State.Ready);
									break;
								case State.OnField:
									// If a FocusOut already cleared the field selection this
									// frame, the click is not forwarded, so it cannot immediately
									// reselect the unit.
									if(this.stateFieldChangedToNoneTime != Time.time) {
										(this as ISubscriber<ScreenButton.ButtonEvent, ButtonUnit.ButtonType>).Event(ScreenButton.ButtonEvent.Click, ButtonUnit.ButtonType.Field);
									}
									// After a forwarded click has selected the unit, the camera
									// jumps to it.
									switch(this.stateField) {
										case FieldButtonState.Selected:
											CameraScroller<ViewGame>.ScrollTo(this.activeUnit.Position);
											break;
									}
									break;
							}
							break;
						case ScreenButton.ButtonEvent.FocusOut:
							switch(this.state) {
								case State.Selected:
									this.HideFullscreenButton();
									this.SetState(State.Ready);
									break;
								case State.OnField:
									this.btnVisual.SetSelected(false);
									this.SetStateField(FieldButtonState.None);
									break;
							}
							break;
					}
					break;
				case ButtonUnit.ButtonType.Field:
					switch(eventData) {
						case ScreenButton.ButtonEvent.Click:
							switch(this.stateField) {
								case FieldButtonState.Selected:
									this.SetStateField(FieldButtonState.None);
									this.btnVisual.SetSelected(false);
									break;
								default:
									if(!this.activeUnit.StateHasFlag(UnitBase.State.CarryingMaou)) {
										//can only select if not carrying maou!
										this.btnVisual.SetSelected(true);
										this.SetStateField(FieldButtonState.Selected);
									}
									break;
							}
							break;
						case ScreenButton.ButtonEvent.FocusOut:
							this.SetStateField(FieldButtonState.None);
							break;
					}
					break;
			}
		}

		/// <summary>
		/// Fullscreen taps come in game-view viewport coordinates; a selected field unit gets an
		/// order, otherwise a Selected panel button summons.
		/// </summary>
		void ISubscriberDataOnly<Vector2>.Event(Vector2 pointOnField) {
			if(this.stateField == FieldButtonState.Selected) {
				//on Field
				Vector3 pointOnView = Viewport<ViewGame>.ViewportToWorld(pointOnField);//convert from gameView to worldView
				Vector3 pointOnRoute;
				// A tap that is not on the route does nothing and keeps the selection, so the
				// player can tap again.
				Boolean isProperPoint = BattleField.FindPositionOnRoute(pointOnView, out pointOnRoute);
				if(isProperPoint) {
					// An enemy found near the point is flashed and chased; otherwise the unit
					// patrols to the point and a smoke puff marks it.
					UnitBase targetUnitEnemy = ConflictSideEnemy.GetBestTarget(pointOnRoute);//try to get target
					if(targetUnitEnemy != null) {
						targetUnitEnemy.ColorFlash(Color.black);
						this.activeUnit.CommandChaseTarget(targetUnitEnemy);
					} else {
						this.activeUnit.CommandPatrol(pointOnRoute);
						PoolItemDictionary<Battle.Effect.Pool.ID, Battle.Effect.Pool>.Fetch(Battle.Effect.Pool.ID.SmokePoof, pointOnRoute + new Vector3(0, 0.25f)).Play();
					}

					BattleField.IndicateHouse(false);
					this.SetStateField(FieldButtonState.None);
				}
			} else {
				//not on Field
				if(this.state == State.Selected) {
					//only if auvailable
					if(SummonPointsGenerator.IsEnought(this.allyBattleProperty.cost)) {
						Vector3 pointOnRoute;
						Vector3 pointOnView = Viewport<ViewGame>.ViewportToWorld(pointOnField);//convert from gameView to worldView
						// The return value is not checked here, so pointOnRoute is used as
						// written.
						BattleField.FindPositionOnRoute(pointOnView, out pointOnRoute);
						Battle.Effect.Pool effect;
						Single delay = 0;
						// Rarity "1" to "3" and unknown values play summon smoke raised above the
						// point at once; "4" and "5" play their placement effect at the point with
						// a 0.5 s delay.
						switch(this.rarity) {
							case "1":
							case "2":
							case "3":
								effect = PoolItemDictionary<Battle.Effect.Pool.ID, Battle.Effect.Pool>.Fetch(Battle.Effect.Pool.ID.SmokeSummon, pointOnRoute + new Vector3(0.15f, 2.15f));
								break;
							case "4":
								delay = 0.5f;
								effect = PoolItemDictionary<Battle.Effect.Pool.ID, Battle.Effect.Pool>.Fetch(Battle.Effect.Pool.ID.Placement4, pointOnRoute);
								break;
							case "5":
								delay = 0.5f;
								effect = PoolItemDictionary<Battle.Effect.Pool.ID, Battle.Effect.Pool>.Fetch(Battle.Effect.Pool.ID.Placement5, pointOnRoute);
								break;
							default:
								effect = PoolItemDictionary<Battle.Effect.Pool.ID, Battle.Effect.Pool>.Fetch(Battle.Effect.Pool.ID.SmokeSummon, pointOnRoute + new Vector3(0.15f, 2.15f));
								break;
						}

						// Time stays paused, keyed on this button, until the effect's end callback
						// resumes it; the summon itself happens in that callback.
						TimeManager.Pause(this);
						Action onEnd = delegate { 
							TimeManager.Resume(this);
							// Points are spent and the field button is attached only if SummonAlly
							// returned a unit.
							this.activeUnit = Devil.SummonAlly(pointOnRoute, this.unitID);
							if(this.activeUnit != null) {
								BattleField.IndicateHouse(false);
								// The field button is moved onto the unit and parented to it so it
								// follows the unit.
								this.btnField.selfTransform.position = this.activeUnit.Position;
								this.btnField.selfTransform.parent = this.activeUnit.selfTransform;//activate on field button
								this.activeUnit.SubscriberBattleAdd(this);//listen when unit defeted
								this.activeUnit.SubscriberPoolAdd(this);//listen when unit deactivated
								this.activeUnit.StateSubscribe(this);//listen for unit state changes
								this.HideFullscreenButton();
								this.ButtonFieldActivate(true);
								EldeVio.Battle.Unit unitBattleProperty = ConflictSideAlly.GetBattleProperty(this.unitID);
								Color color = Color.red;
								// The flash is red by default, blue for Water and green for Wood.
								switch(unitBattleProperty.e) {
									case EldeVio.Battle.Property.Element.Water:
										color = Color.blue;
										break;
									case EldeVio.Battle.Property.Element.Wood:
										color = Color.green;
										break;
								}
								this.activeUnit.ColorFlash(color);
								SummonPointsGenerator.SpendPoints(this.allyBattleProperty.cost);
							}
						};
						effect.Play(0, delay, onEnd);

						// Set at once, before the effect's callback runs, so the panel button
						// leaves Selected straight away.
						this.SetState(State.OnField);
					}
				}
			}
		}

		/// <summary>
		/// Receives the current summon-point total. With cost 5, a total of 4 moves Ready to
		/// NotEnoughSummonPoints and a total of 5 moves it back; other states ignore totals.
		/// </summary>
		void ISubscriberDataOnly<int>.Event(int eventData) {
			switch(this.state) {
				case ButtonUnit.State.NotEnoughSummonPoints:
					if(eventData >= this.allyBattleProperty.cost) {
						this.SetState(State.Ready);
					}
					break;
				case ButtonUnit.State.Ready:
					if(eventData < this.allyBattleProperty.cost) {
						this.SetState(State.NotEnoughSummonPoints);
					}
					break;
			}
		}

		/// <summary>
		/// Defeat detaches everything and starts the recovery timer.
		/// </summary>
		void ISubscriberDataOnly<ObjectEvent>.Event(ObjectEvent eventData) {
			switch(eventData) {
				case ObjectEvent.Defeated:
					this.Clean();
					this.SetState(State.Recovery);
					break;
			}
		}

		/// <summary>
		/// Pool deactivation ends this button's use; the state becomes NONE, so Reset skips it
		/// afterwards.
		/// </summary>
		void ISubscriberDataOnly<PoolEvent>.Event(PoolEvent eventData) {
			switch(eventData) {
				case PoolEvent.Deactivated:
					this.Clean();
					this.SetStateField(FieldButtonState.None);
					this.SetState(State.NONE); //end of "life"
					break;
			}
		}

		/// <summary>
		/// Flags are tested bitwise; carrying drops the selection, and the Field click refuses to
		/// reselect while the flag is set.
		/// </summary>
		void ISubscriberDataOnly<UnitBase.State>.Event(UnitBase.State eventData) {
			if((eventData & UnitBase.State.CarryingMaou) == UnitBase.State.CarryingMaou) {
				//activeUnit start carry the maou
				this.SetStateField(FieldButtonState.None);//remove field points
			}
		}

		//public members : public methods
		public static ButtonUnit Build(EldeVio.Battle.Ally ally, ButtonUnitVisual btnVisual, MGUI.FullscreenButton fullscreenBtn) {
			// The component is added to the visual's object. When the unit id is null, no buttons
			// or subscriptions are made and the state stays NONE.
			EldeVio.Battle.Unit unit = ally.unit;
			String unitID = unit.id;
			ButtonUnit result = btnVisual.gameObject.AddComponent<ButtonUnit>();
			if(unitID != null) {
				result.btnGui = result.gameObject.AddComponent<ScreenButton>();
				result.btnGui.SetBound(new Vector2(2.256f, 1.860f), new Vector2(0, 0));
				result.btnGui.Subscribe<ButtonType>(result, ButtonType.GUI);
				result.fullscreenBtn = fullscreenBtn;
				result.unitID = unitID;
				result.rarity = ally.rare;
				result.state = State.Ready;
				result.unitRecoveryTimer = new TimerSimple(ally.tR);

				// The field button is a separate object, hidden until a summon and assigned to the
				// game view.
				ScreenButton selfButton = MonoCached.Build<ScreenButton>();
				Vector2 boundBox = new Vector2(2.56f, 2.56f);
				selfButton.SetBound(boundBox, new Vector2(0, boundBox.y * 0.4f));
				selfButton.Subscribe(result, ButtonType.Field);

				selfButton.gameObject.SetActive(false);
				selfButton.gameObject.name = result.GetType() + ":" + unitID;
				Viewport<ViewGame>.AssignToView(selfButton.gameObject);
				result.btnField = selfButton;

				result.btnVisual = btnVisual;
				result.allyBattleProperty = ally;
				// Subscribes to summon-point totals, which drive the int event.
				SummonPointsGenerator.Subscribe(result);
			}
			return result;
		}

		//public members : implementing : Unity
		void Update() {
			// The component is enabled only during Recovery. The bar follows the timer's progress,
			// and once the timer's Update returns true the bar is released, the component disabled
			// and the state returned to Ready.
			switch(this.state) {
				case State.Recovery:
					this.unitRecoveryBar.UpdateTimer(this.unitRecoveryTimer.ElapsedProcentage);
					if(this.unitRecoveryTimer.Update()) {
						this.HideTimeIndicator();
						this.enabled = false;
						this.SetState(State.Ready);
					}
					break;
			}
		}

		//private members : methods
		private void HideFullscreenButton() {
			// Unsubscribes from taps and deactivates the fullscreen button on this button's
			// behalf.
			this.fullscreenBtn.SubscriberDataOnlyRemove(this);
			this.fullscreenBtn.Activate(false, this);
		}

		private void ButtonFieldActivate(Boolean value) {
			// When deactivated, the button is unparented so it no longer rides on the unit.
			if(this.btnField) {
				this.btnField.gameObject.SetActive(value);
				if(!value) {
					this.btnField.selfTransform.parent = null;
				}
			}
		}

		private void HideSelectionIndicators() {
			// Both indicators are fetched together in SetStateField, so checking one covers both;
			// the fields are cleared so the next selection fetches new ones.
			if(this.unitSelectedPointer != null) {
				this.unitSelectedPointer.Acquire();
				this.unitSelectedPointer = null;
				this.unitRangeIndicator.Acquire();
				this.unitRangeIndicator = null;
			}
		}

		/// <summary>
		/// Entering None tears down the selection visuals and records the time; entering Selected
		/// fetches and attaches the indicators and opens the fullscreen button for orders.
		/// </summary>
		private void SetStateField(ButtonUnit.FieldButtonState fieldState) {
			this.stateField = fieldState;
			switch(fieldState) {
				case FieldButtonState.None:
					this.HideSelectionIndicators();
					this.HideFullscreenButton();
					this.btnVisual.SetSelected(false);
					this.stateFieldChangedToNoneTime = Time.time;
					break;
				case FieldButtonState.Selected:
					BattleField.IndicateHouse(true);
					this.unitSelectedPointer = PoolItemDictionary<Pool.ID, Pool>.Fetch(Pool.ID.UnitSelected);
					this.unitRangeIndicator = PoolItemDictionary<Pool.ID, Pool>.Fetch(Pool.ID.RangeIndicator);
					Viewport<ViewGame>.SetObjectGlobalPos(this.unitRangeIndicator, this.activeUnit.DamagePoint, 2);
					Viewport<ViewGame>.SetObjectGlobalPos(this.unitSelectedPointer, this.activeUnit.DamagePoint, 1);
					// The indicators are parented to the unit's anchor so they move with it.
					this.activeUnit.AddChildToAnchorPoint(this.unitSelectedPointer, true);
					this.activeUnit.AddChildToAnchorPoint(this.unitRangeIndicator, true);
					Single range;
					Byte pointerAlpha;
					Color32 indicatorColor;
					{
						EldeVio.Battle.BattleProperty property = this.activeUnit.BattleProperty;
						// The indicator scale is twice property.p.rA, so a value of 3 gives a
						// scale of 6 on x and y.
						range = property.p.rA * 2;
					}
					this.unitRangeIndicator.selfTransform.localScale = new Vector3(range, range, 1);
					// Alpha 60 of 255 keeps the circle translucent; it is red by default, green
					// for Wood and blue for Water.
					pointerAlpha = 60;
					indicatorColor = new Color32(255, 0, 0, pointerAlpha);
					switch(this.activeUnit.BattleProperty.e) {
						case EldeVio.Battle.Property.Element.Wood:
							//green for wind-element
							indicatorColor = new Color32(0, 255, 0, pointerAlpha);
							break;
						case EldeVio.Battle.Property.Element.Water:
							//blue for water-element
							indicatorColor = new Color32(0, 0, 255, pointerAlpha);
							break;
					}
					this.unitRangeIndicator.GetComponent<SpriteRenderer>().color = indicatorColor;

					// The next fullscreen tap reaches the Vector2 handler as an order target.
					this.fullscreenBtn.Activate(true, this);
					this.fullscreenBtn.SubscriberDataOnlyAdd(this);
					break;
			}
		}

		/// <summary>
		/// The visual is updated first, then each state applies its own side effects.
		/// </summary>
		private void SetState(ButtonUnit.State nextState) {
			ButtonUnit.State prevState = this.state;
			this.state = nextState;
			this.btnVisual.SetState(this.state);
			switch(nextState) {
				case State.NotEnoughSummonPoints:
					this.btnVisual.SetActive(false);
					break;
				case State.OnField:
					this.HideFullscreenButton();
					this.btnVisual.SetActive(false);
					break;
				case State.Ready:
					this.btnVisual.SetActive(true);
					switch(prevState) {
						case State.Selected:
							BattleField.IndicateHouse(false);
							break;
					}
					// Ready falls through to NotEnoughSummonPoints at once when points are short,
					// by one nested call.
					if(!SummonPointsGenerator.IsEnought(this.allyBattleProperty.cost)) {
						//Not enough summon-points!
						this.SetState(State.NotEnoughSummonPoints);
					}
					break;
				case State.Selected:
					BattleField.IndicateHouse(true);
					this.fullscreenBtn.Activate(true, this);
					this.btnVisual.SetSelected(true);
					break;
				case State.Recovery://unit defeted
					this.btnVisual.SetActive(false);
					// A pooled recovery bar is placed just in front of the button (z -0.1), and
					// the component is enabled so Update advances the timer.
					this.unitRecoveryBar = PoolItemList<IndicatorTime>.Fetch();
					this.unitRecoveryBar.SetActive(true);
					this.AddChild(this.unitRecoveryBar.selfTransform, new Vector3(0, 0, -0.1f));
					this.enabled = true;
					break;
			}
		}

		/// <summary>
		/// Clears any summon state and returns to Ready, but leaves buttons in NONE as they are.
		/// </summary>
		public void Reset() {
			if(this.state != State.NONE) {
				this.Clean();
				this.SetState(State.Ready);
			}
		}

		private void HideTimeIndicator() {
			if(this.unitRecoveryBar) {
				this.unitRecoveryBar.Acquire();
				this.unitRecoveryBar = null;
			}
		}

		/// <summary>
		/// Hides every indicator and button, clears the field selection, then unsubscribes from the
		/// unit and drops it. It is called on defeat, on pool deactivation and on reset.
		/// </summary>
		private void Clean() {
			this.HideFullscreenButton();
			this.HideSelectionIndicators();
			this.ButtonFieldActivate(false);
			this.HideTimeIndicator();
			if(this.stateField == FieldButtonState.Selected) {
				//Unit-Panel was choosed?
				BattleField.IndicateHouse(false);
			}
			this.SetStateField(FieldButtonState.None);
			if(this.activeUnit != null) {
				this.activeUnit.SubscriberPoolRemove(this);
				this.activeUnit.SubscriberBattleRemove(this);
				this.activeUnit.StateUnsubscribe(this);
				this.activeUnit = null;
			}
		}
	}
}
