/*
 * Builds the battle's unit panel once initialisation reports All. For each ally it clones a
 * ButtonUnitVisual, picks a class icon, element frame and rarity star, and builds a ButtonUnit
 * around it. All buttons share one fullscreen button, kept in a static field and also reachable
 * through static subscribe helpers. The panel is placed in the UI view and is shown when the
 * battlefield enters Phase.First.
 */
namespace Battle.GUI {
	using BriteVel;
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public class ButtonUnitManager : MonoCached, ISubscriberDataOnly<BattleField.Phase>, ISubscriberDataOnly<InitBattle.IniFlags> {
		/// <summary>
		/// Holds the built buttons so they can be reset together.
		/// </summary>
		public class PanelUnit : MonoCachedGeneric<PanelUnit> {
			private List<ButtonUnit> guiButtonList = new List<ButtonUnit>();

			public static PanelUnit BuildPanel(ButtonUnit[] buttonUnits) {
				PanelUnit result = new GameObject("guiUnitPanel").AddComponent<PanelUnit>();

				const Single unitSpacing = 2.4f;
				// Buttons are spaced 2.4 apart and centred on x. With 5 buttons the width is 9.6,
				// so they sit from -4.8 to 4.8; a single button sits at 0.
				Single panelWidth = (buttonUnits.Length - 1) * unitSpacing;
				Vector3 itemPosition = new Vector3(-panelWidth / 2, 0.25f);
				for(Int32 i = 0; i < buttonUnits.Length; i++) {
					ButtonUnit buttonUnit = buttonUnits[i];
					result.guiButtonList.Add(buttonUnit);
					ItemAssign(buttonUnit, result.transform, itemPosition);
					itemPosition.x += unitSpacing;
				}
				return result;
			}

			public void Reset() {
				for(Int32 i=0; i<this.guiButtonList.Count; i++) {
					this.guiButtonList[i].Reset();
				}
			}

			/// <summary>
			/// Every button is reset before the panel is shown or hidden.
			/// </summary>
			public void ActivateSet(Boolean value) {
				this.Reset();
				this.gameObject.SetActive(value);
			}

			private static void ItemAssign(ButtonUnit item, Transform parent, Vector3 position) {
				Transform selfTransform = item.selfTransform;
				selfTransform.parent = parent;
				selfTransform.position = position;
			}
		}

		[SerializeField]
		private ButtonUnitVisual btnVisual;
		[SerializeField]
		private Sprite[] unitClassIcons;
		[SerializeField]
		private Sprite[] unitElementFrame;
		[SerializeField]
		private Sprite[] unitRaretyStar;

		private PanelUnit unitPanel;
		static private MGUI.FullscreenButton fullBtn;

		/// <summary>
		/// Only Phase.First has an effect, which shows the panel.
		/// </summary>
		void ISubscriberDataOnly<BattleField.Phase>.Event(BattleField.Phase eventData) {
			switch(eventData) {
				case BattleField.Phase.First://show panel
					this.unitPanel.ActivateSet(true);
					break;
				case BattleField.Phase.Second:
					break;
			}
		}

		void ISubscriberDataOnly<InitBattle.IniFlags>.Event(InitBattle.IniFlags eventData) {
			switch(eventData) {
				case InitBattle.IniFlags.All:
					this.gameObject.SetActive(true);
					EldeVio.Battle.Ally[] playerUnits = InitBattle.BattleSettings.ally;
					ButtonUnit[] buttonUnits = new ButtonUnit[playerUnits.Length];
					fullBtn = MGUI.FullscreenButton.Build(ViewUI.Layers.Last, 0.5f);
					for(Int32 i=0, c= playerUnits.Length; i<c; i++) {
						EldeVio.Battle.Ally ally = playerUnits[i];
						EldeVio.Battle.Unit unit = ally.unit;
						// Icon index 0 is the default, 1 is LongRange and 2 is Defender. Frames
						// use the same scheme for Wood (1) and Water (2), and rarity "2" to "5"
						// maps to star index 1 to 4, with 0 for anything else.
						Sprite unitClassIcon = this.unitClassIcons[0];
						switch(unit.t) {
							case EldeVio.Battle.Unit.Type.LongRange:
								unitClassIcon = this.unitClassIcons[1];
								break;
							case EldeVio.Battle.Unit.Type.Defender:
								unitClassIcon = this.unitClassIcons[2];
								break;
						}
						ButtonUnitVisual buttonUnitVisual = this.btnVisual.Clone();
						ButtonUnitVisual.IconType iconType = ButtonUnitVisual.IconType.Common;
						// The first ally is the Leader and the last the Friend; a null id
						// overrides both with Empty. With a single ally, that ally is the Leader.
						if(i == 0) {
							iconType = ButtonUnitVisual.IconType.Leader;
						} else if(i == c - 1) {
							iconType = ButtonUnitVisual.IconType.Friend;
						}
						if(unit.id == null) {
							iconType = ButtonUnitVisual.IconType.Empty;
						}
						Sprite unitElementFrame = this.unitElementFrame[0];
						switch(unit.e) {
							case EldeVio.Battle.Property.Element.Wood:
								unitElementFrame = this.unitElementFrame[1];
								break;
							case EldeVio.Battle.Property.Element.Water:
								unitElementFrame = this.unitElementFrame[2];
								break;
						}
						Sprite unitRaretyStar = this.unitRaretyStar[0];
						switch(ally.rare) {
							case "2":
								unitRaretyStar = this.unitRaretyStar[1];
								break;
							case "3":
								unitRaretyStar = this.unitRaretyStar[2];
								break;
							case "4":
								unitRaretyStar = this.unitRaretyStar[3];
								break;
							case "5":
								unitRaretyStar = this.unitRaretyStar[4];
								break;
						}

						if(unit.id != null) {
							//summon
							UnitAlly activeUnit = ConflictSideAlly.FetchUnit(unit.id);
							buttonUnitVisual.SetData(unitClassIcon, unitElementFrame, ally.cost, ally.rare, unitRaretyStar, iconType, activeUnit);
							activeUnit.CommandDisappear();
						}

						// Buttons are built for empty slots too, so the panel keeps every
						// position.
						ButtonUnit buttonUnit = ButtonUnit.Build(ally, buttonUnitVisual, fullBtn);
						buttonUnits[i] = buttonUnit;
					}
					this.gameObject.SetActive(false);
					this.unitPanel = PanelUnit.BuildPanel(buttonUnits);
					// The panel is placed at viewport position (0.5, 0) and then raised by 1.25.
					Viewport<ViewUI>.SetObjectViewPos(this.unitPanel, new Vector3(0.5f, 0, 0.1f), 8);
					Viewport<ViewUI>.AssignToView(this.unitPanel.gameObject, true);
					this.unitPanel.PosXY += new Vector2(0, 1.25f);

					// Subscribes to battlefield phases so Phase.First can show the panel.
					BattleField.AddSubscriber(this);
					this.gameObject.SetActive(false);

					ButtonPanelBackground.AddAsChild(this.unitPanel.selfTransform);
					break;
			}
		}

		//public members : implementing : Unity
		protected override void Awake() {
			// The object stays hidden and waits for InitBattle's event.
			base.Awake();
			InitBattle.SubscriberAdd(this);
			this.gameObject.SetActive(false);
		}

		//public members : static methods
		static public void SubscriberDataOnlyAdd(ISubscriberDataOnly<Vector2> subscriber) {
			fullBtn.SubscriberDataOnlyAdd(subscriber);
		}

		static public void SubscriberDataOnlyRemove(ISubscriberDataOnly<Vector2> subscriber) {
			fullBtn.SubscriberDataOnlyRemove(subscriber);
		}

		void OnDestory() {
			// Clears the static fullscreen button reference.
			fullBtn = null;
		}
	}
}
