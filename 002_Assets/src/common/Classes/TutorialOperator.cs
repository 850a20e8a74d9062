/*
 * Runs a tutorial as a sequence of chapters, each driven by a Handler picked from the chapter's
 * section string. StartTutorial blocks scrolling and opens the first chapter. Each handler walks
 * its messages and, inside each message, its texts, and shows them on TutorialScreen. When its
 * messages run out, the handler calls NextChapter, which replaces it with the next handler. After
 * the last chapter, Stop restores scrolling and the tutorial can be committed as finished. Battle
 * and hotel handlers hold some messages back until game events arrive, such as unit movement,
 * popups, summon points or timers. All state is static, so only one tutorial runs at a time.
 */
using UnityEngine;
using System.Text;
using System.Collections;
using MaisonGUI;
using Battle;
using EldeVio;
using System.Collections.Generic;
using EldeVio.Client;
using House;
using BriteVel;
using Rect = UnityEngine.Rect;

namespace Common
{
	public static class TutorialOperator
	{
        public const string ID_ENEMY = "enemy";
        public const string ID_WAIT = "wait";
        public const string ID_WAIT_JUST_A_LITTLE = "little";
        public const string ID_WARNING = "warning";
        public const string ID_ALLY = "ally";
        public const string ID_MAX_SP = "spMax";
        public const string ID_HOTEL_GACHA = "gacha";
        public const string ID_POPUP = "popup";


        /// <summary>
        /// Turns rects given in pixels into world units: 100 pixels become 1 world unit.
        /// </summary>
        public const float PIXEL_TO_WORLD = 0.01f;

		private static Tutorial curTutoarial;
		private static int chapterIndex;
		private static Handler curHandler;
		private static bool commite = false;

		/// <summary>
		/// Does nothing when no handler is active. Otherwise it hides the tutorial screen, turns
		/// scrolling back on and releases the handler's subscriptions.
		/// </summary>
		public static void Stop()
		{
			if (curHandler != null)
			{
				TutorialScreen.Activate(false);
				chapterIndex = 0;
				ScrollBlock.UpdateActivity(true);
				DestroyCurrentHandler();
			}
		}

		public static void StartTutorial(Tutorial tutorial, bool commiteOnComplete)
		{
			// A tutorial without chapters is not started; any running tutorial is stopped instead.
			if (tutorial.cArray != null)
			{
				commite = commiteOnComplete;
				ScrollBlock.UpdateActivity(false);
				curTutoarial = tutorial;
				chapterIndex = 0;
				NextChapter();
			}
			else
			{
				Stop();
			}
		}

		public static Rect GetGlobalRectViewPos<T>(EldeVio.V2 anchorPoint, EldeVio.Rect screenSizeRect) where T : BriteVel.View, new()
		{
			// Shifts the anchor-relative rect by the world position of the view's viewport origin,
			// giving a rect in global world space.
			Rect rect = GetGlobalRectNormalPos<T>(anchorPoint, screenSizeRect); 
			Vector2 viewPos = BriteVel.Viewport<T>.ViewportToWorld(new Vector3(0, 0, 0));
			rect.center += viewPos;
			return rect;
		}

		public static Rect GetGlobalRectNormalPos<T>(Vector2 anchor, Rect focusRect) where T : BriteVel.View, new()
		{
			// Example: focusRect size (200,100) and center (50,-30) give a size of (2,1) and a
			// center of the anchor's world point plus (0.5,-0.3).
			Rect v = new Rect();
			v.size = focusRect.size * PIXEL_TO_WORLD;

			Vector2 viewPos = BriteVel.Viewport<T>.ViewportSizeToWorld(anchor);
			v.center = viewPos + focusRect.center * PIXEL_TO_WORLD;

			return v;
		}

		/// <summary>
		/// Converts the data-layer anchor and rect into Unity types and reuses the Vector2
		/// overload.
		/// </summary>
		public static Rect GetGlobalRectNormalPos<T>(V2 anchorPoint, EldeVio.Rect screenSizeRect) where T : BriteVel.View, new()
		{
			Rect anchorRect = new Rect();
			anchorRect.size = new Vector2(screenSizeRect.s.x, screenSizeRect.s.y);
			anchorRect.center = new Vector2(screenSizeRect.c.x, screenSizeRect.c.y);
				
			return GetGlobalRectNormalPos<T>(new Vector2(anchorPoint.x, anchorPoint.y), anchorRect);
		}

		private static void NextChapter()
		{
			// chapterIndex points at the next chapter to open, so it is incremented only after the
			// handler for the current one exists.
			if (chapterIndex < curTutoarial.cArray.Length)
			{
				Tutorial.Chapter chapter = curTutoarial.cArray[chapterIndex];
				
				// The previous handler must release its subscriptions before the next one
				// subscribes to the same events.
				DestroyCurrentHandler();
				
				// A section outside these three leaves curHandler null, and nothing drives this
				// chapter.
				switch (chapter.section)
				{
				case "hotel":
					curHandler = new HandlerHotelListener(chapter.msgArr);
					break;
				case "btlFirst":
					curHandler = new HandlerBatlleFirst(chapter.msgArr);
					break;
				case "instant":
					curHandler = new HandlerHotelInstant(chapter.msgArr);
					break;
				}
				
				chapterIndex++;
			}
			else
			{
				// curTutoarial is still set after Stop, so its id is available for the commit.
				Stop();

				if (commite)
				{
					UserDataTutorial.CommiteTutorialFinished(curTutoarial.id);
				}
			}
		}

		private static void DestroyCurrentHandler()
		{
			if (curHandler != null)
			{
				curHandler.Destroy();
				curHandler = null;
			}
		}

		/// <summary>
		/// Keeps the position within the message array (msgIndex) and within the current message's
		/// text keys (textIndex). Both indices only move forward.
		/// </summary>
		private abstract class Handler
		{
			private int msgIndex;
			private int textIndex;
			private Tutorial.Message[] msg;
			protected Tutorial.Message curentMesage;

			public Handler(Tutorial.Message[] msg)
			{
				this.msg = msg;
			}

			protected void NextMessage()
			{
				// Once the messages are used up, control returns to the operator, which opens the
				// next chapter or finishes the tutorial.
				if (msgIndex < msg.Length)
				{
					textIndex = 0;
					curentMesage = msg[msgIndex];
					msgIndex++;

					// Subclasses may return false to delay the message until an event arrives.
					// They then show it later through Procced.
					if (CheckCurentMessageId())
					{
						ProceedCurrentMessage();
					}
				}
				else
				{
					NextChapter();
				}
			}

			protected virtual bool CheckCurentMessageId()
			{
				return true;
			}

			protected void ProceedCurrentMessage()
			{
				EldeVio.AnchorRect arect = curentMesage.fRect;
				Rect rect = new Rect();
				rect.size = new Vector2(arect.r.s.x, arect.r.s.y);
				rect.center = new Vector2(arect.r.c.x, arect.r.c.y);

				// The screen's callbacks both advance to the next text line of the current
				// message.
				TutorialScreen.SetCallbacks(NextText, NextText);
				TutorialScreen.SetFocusRect(new Vector2(arect.a.x, arect.a.y), rect, curentMesage.pyo);
				NextText();
			}

			protected void Procced()
			{
				TutorialScreen.Show();
				ProceedCurrentMessage();
			}

			private void NextText()
			{
				if (textIndex < curentMesage.msg.Length)
				{
                    string ch = LocalManager.GetText(curentMesage.msg[textIndex]);
                    // Each separator in the localized text is replaced by the user's name. For
                    // example, a text split into ["Hi, ", "!"] becomes "Hi, " + name + "!".
                    string[] arr = ch.Split(LocalManager.SeparatorName);


                    StringBuilder builder = new StringBuilder();
                    builder.Append(arr[0]);

                    for (int i = 1, len = arr.Length; i < len; i++)
                    {
                        builder.Append(UserDataUser.Name);
                        builder.Append(arr[i]);
                    }

                    TutorialScreen.SetText(builder.ToString());

					textIndex++;

					// On the last text of a message that has btn set, the second callback is
					// cleared and the button is shown. The next NextText call then moves to the
					// next message.
					if (textIndex >= curentMesage.msg.Length && curentMesage.btn)
					{
						TutorialScreen.SetCallbacks(NextText, null);
						TutorialScreen.IsButton(true);
					}
				}
				else
				{
					NextMessage();
				}
			}

			public virtual void Destroy()
			{

			}
		}

		/// <summary>
		/// Drives the first battle tutorial. It pauses game time while a message is on screen and
		/// resumes it while the player has to act. Hidden messages come back when ally or enemy
		/// listeners, summon points, popups or a timer report progress.
		/// </summary>
		private class HandlerBatlleFirst : Handler, BriteVel.ISubscriber<MaisonGUI.Popup.EventData, PopupID>,
			BriteVel.ISubscriberDataOnly<int>,
			BriteVel.ISubscriberDataOnly<Battle.BattleField.Phase>,
			BriteVel.ISubscriberDataOnly<Battle.InitBattle.IniFlags>
		{
			private UnitAllyListener unitAllyListener;
			private UnitEnemyListener enemyListener;
			private MonoBehaviour pauseMono;
			private int enemyCount;

                

			public HandlerBatlleFirst(Tutorial.Message[] msgArr)
				: base(msgArr)
			{
				BattleField.AddSubscriber(this);
				InitBattle.SubscriberAdd(this);

				// This holder lives across scene loads and is only used to run the delayed-resume
				// coroutine.
				pauseMono = (new GameObject()).AddComponent<MonoBehaviour>();
				GameObject.DontDestroyOnLoad(pauseMono);
			}

			#region BriteVel.ISubscriberDataOnly<Battle.InitBattle.IniFlags> implementation

			void BriteVel.ISubscriberDataOnly<Battle.InitBattle.IniFlags>.Event(Battle.InitBattle.IniFlags eventData)
			{
				switch (eventData)
				{
				// Keeps the tutorial screen hidden once battle initialization reports All, until
				// the first battle phase starts.
				case Battle.InitBattle.IniFlags.All:
					TutorialScreen.Hide();
					break;
				}
			}

			#endregion

			#region BriteVel.ISubscriberDataOnly<Battle.BattleField.Phase> implementation

			void BriteVel.ISubscriberDataOnly<Battle.BattleField.Phase>.Event(Battle.BattleField.Phase eventData)
			{
				switch (eventData)
				{
				case Battle.BattleField.Phase.First:
					{
						// When the battle first starts, waves, time and the camera are frozen. An
						// ally listener waits for the first summoned ally, and then the first
						// message is shown.
						WaveGenerator.Pause();

						Popup.Subscribe(PopupID.FriendRequest, this);
						Popup.Subscribe(PopupID.Reward, this);
						Popup.Subscribe(PopupID.QuestClear, this);

						TutorialScreen.Activate(true);
						TimeManager.Pause(this);
						CameraScroller<ViewGame>.Activate(new Vector2(0f, 0f), new Vector2(0f, 0f), new Vector2(1f, 1f));

						GameObject root = new GameObject(GetType().ToString());
						unitAllyListener = root.AddComponent<UnitAllyListener>();
						unitAllyListener.SetListener(AllyEvent);

						TutorialScreen.Hide();
						NextMessage();
					}
					break;
				}
			}

			#endregion

			#region BriteVel.ISubscriberDataOnly<int> implementation

			void BriteVel.ISubscriberDataOnly<int>.Event(int spPoints)
			{
				// Resumes once the summon points exceed the next level's cost. It unsubscribes
				// first so that this happens only once.
				if (spPoints > SummonPointsGenerator.CurrentLevel.nextLevelCost)
				{
					SummonPointsGenerator.UnSubscribe(this);
					ResumeTutorial();
				}
			}

			#endregion

			#region BriteVel.ISubscriber<Popup.EventData> implementation

			void BriteVel.ISubscriber<Popup.EventData, PopupID>.Event(Popup.EventData popupEventData, PopupID popupID)
			{
				switch (popupEventData.state)
				{
				// Each of these popups brings the next tutorial message back once its show
				// animation ends.
				case Popup.State.OnShowAnimEnd:
					switch (popupID)
					{
					case PopupID.Reward:
					case PopupID.QuestClear:
					case PopupID.FriendRequest:
						ResumeTutorial();
						break;
					}
					break;
				}
			}

			#endregion

			protected override bool CheckCurentMessageId()
			{
				switch (curentMesage.mId)
				{
				// enemyCount tells EnemyEvent whether this is the first or the second enemy step.
				// A new listener then watches the next enemy spawned inside the message's focus
				// rect.
				case TutorialOperator.ID_ENEMY:
					enemyCount++;
					GameObject root = new GameObject(GetType().ToString());
					enemyListener = root.AddComponent<UnitEnemyListener>();
					enemyListener.SetListener(EnemyEvent);
					enemyListener.SetRectangle(TutorialOperator.GetGlobalRectViewPos<ViewGame>(curentMesage.fRect.a, curentMesage.fRect.r));
	
					WaveGenerator.Resume();
					break;

				case TutorialOperator.ID_MAX_SP:
					SummonPointsGenerator.SetToMax();
					break;

				case TutorialOperator.ID_ALLY:
					unitAllyListener.SetRectangle(TutorialOperator.GetGlobalRectViewPos<ViewGame>(curentMesage.fRect.a, curentMesage.fRect.r));
					break;

				case TutorialOperator.ID_WAIT:
					WaveGenerator.Pause();
					break;
				}

				// Messages of these three kinds stay hidden while time runs, and unit or timer
				// events call ResumeTutorial later. Every other kind is shown at once. This method
				// always returns false, so the base class never shows the message itself.
				switch (curentMesage.mId)
				{
				case TutorialOperator.ID_ENEMY:
				case TutorialOperator.ID_ALLY:
				case TutorialOperator.ID_WAIT:
					TutorialScreen.Hide();
					TimeManager.Resume(this);
					return false;

				default:
					Procced();
					return false;
				}
			}

			/// <summary>
			/// On the first enemy step, only the enemy's appearance matters: it pauses the waves.
			/// On the second, the enemy is frozen as it appears, and its fourth hit also brings the
			/// tutorial back.
			/// </summary>
			private void EnemyEvent(UnitListener.Events unitEvent)
			{
				switch (unitEvent)
				{
				case UnitListener.Events.TookDamage:
					switch (enemyCount)
					{
					case 1:
						break;
					case 2:
						ResumeTutorial();
						break;
					}
					break;

				case UnitListener.Events.Appear:

					switch (enemyCount)
					{
					case 1:
						WaveGenerator.Pause();
						break;

					case 2:
						enemyListener.PauseEnemy();
						ResumeTutorial();
						break;
					}
					break;

				// After a death, the tutorial comes back one real second later, through the
				// coroutine.
				case UnitListener.Events.Dead:
					WaveGenerator.Resume();
					SummonPointsGenerator.Pause(false);
					pauseMono.StartCoroutine(Pause(1.0f));
					break;

				case UnitListener.Events.ReachedPoint:
					WaveGenerator.Resume();
					ResumeTutorial();
					break;
				}
			}

			private IEnumerator Pause(float delay)
			{
				float t = 0;

				// Counts unscaled time, so the delay still elapses while TimeManager has the game
				// paused.
				while (t < delay)
				{
					t += Time.unscaledDeltaTime;
					yield return t;
				}

				ResumeTutorial();
			}

			private void ResumeTutorial()
			{
				// The order matters: time is frozen before the next message is shown.
				TimeManager.Pause(this);
				TutorialScreen.Show();
				NextMessage();
			}

			/// <summary>
			/// When an ally appears, summon point growth is paused and point updates are followed.
			/// When the ally reaches the focus rect, the frozen enemy gets its properties back and
			/// the tutorial continues.
			/// </summary>
			private void AllyEvent(UnitListener.Events unitEvent)
			{
				switch (unitEvent)
				{
				case UnitListener.Events.Appear:
					SummonPointsGenerator.Pause(true);
					SummonPointsGenerator.Subscribe(this);
					break;

				case UnitListener.Events.ReachedPoint:
					enemyListener.ResumeEnemy();
					break;
				}

				switch (unitEvent)
				{
				// A fourth hit on the ally resumes the tutorial only during the second enemy step.
				case UnitListener.Events.TookDamage:
					switch (enemyCount)
					{
					case 2:
						ResumeTutorial();
						break;
					}
					break;

				case UnitListener.Events.ReachedPoint:
					ResumeTutorial();
					break;
				}
			}

			/// <summary>
			/// Releases this handler's pause on TimeManager and its popup subscriptions.
			/// </summary>
			public override void Destroy()
			{
				base.Destroy();
				TimeManager.Resume(this);

				Popup.UnSubscribe(PopupID.FriendRequest, this);
				Popup.UnSubscribe(PopupID.Reward, this);
				Popup.UnSubscribe(PopupID.QuestClear, this);
			}

			/// <summary>
			/// Watches one unit. It reports its appearance, the moment its DamagePoint enters the
			/// focus rect, its death and its fourth hit through a single callback.
			/// </summary>
			private class UnitListener : BriteVel.MonoCached, BriteVel.ISubscriberDataOnly<Battle.ObjectEvent>
			{
				public enum Events
				{
					Appear,
					ReachedPoint,
					Dead,
					TookDamage
				}

				private Vector4 bnd;
				protected System.Action<Events> callback;
				protected Battle.UnitBase focusUnit;
				private int strikeCount;

				#region BriteVel.ISubscriberDataOnly<Battle.ObjectEvent> implementation

				void BriteVel.ISubscriberDataOnly<Battle.ObjectEvent>.Event(Battle.ObjectEvent eventData)
				{
					switch (eventData)
					{
					case Battle.ObjectEvent.TookDamage:

						strikeCount++;

						// Only the fourth hit triggers this, so the event fires once per unit.
						if (strikeCount == 4)
						{
							callback.Invoke(Events.TookDamage);
						}
							break;

					case Battle.ObjectEvent.Dead:
						callback.Invoke(Events.Dead);
						focusUnit.SubscriberBattleRemove(this);
						Destroy(gameObject);
						break;
					}
				}

				#endregion

				protected override void Awake()
				{
					base.Awake();
					// Update stays off until SubscribeToUnit sets focusUnit, because Update reads
					// focusUnit.
					enabled = false;
				}

				public void SetListener(System.Action<Events> callback)
				{
					this.callback = callback;
				}

				public void SetRectangle(Rect rect)
				{
					// Stores the bounds as (minX, minY, maxX, maxY). Example: center (1,2) and
					// size (2,2) give (0,1,2,3).
					bnd = new Vector4(rect.min.x, rect.min.y, rect.max.x, rect.max.y);

					BoxCollider col = gameObject.AddComponent<BoxCollider>();
					col.size = rect.size;
					Position = rect.center;
				}

				protected void SubscribeToUnit(Battle.UnitBase unitBase)
				{
					focusUnit = unitBase;
					enabled = true;

					if (callback != null)
					{
						callback.Invoke(Events.Appear);
					}

					unitBase.SubscriberBattleAdd(this);
				}

				private void Update()
				{
					Vector2 p = focusUnit.DamagePoint;

					// Inclusive bounds test. It disables itself after the first hit, so
					// ReachedPoint fires once.
					if (p.x >= bnd.x && p.x <= bnd.z &&
						p.y >= bnd.y && p.y <= bnd.w)
					{
						callback.Invoke(Events.ReachedPoint);
						enabled = false;
					}
				}
			}

			/// <summary>
			/// Follows the first enemy unit that appears after this listener is created, then stops
			/// listening for new enemies.
			/// </summary>
			private class UnitEnemyListener : UnitListener, BriteVel.ISubscriberDataOnly<Battle.UnitEnemy>
			{
				private EldeVio.Battle.BattleProperty unitProperty;

				#region BriteVel.ISubscriberDataOnly<Battle.UnitEnemy> implementation

				void BriteVel.ISubscriberDataOnly<Battle.UnitEnemy>.Event(Battle.UnitEnemy eventData)
				{
					Battle.ConflictSideEnemy.SubscriberRemove(this);
					SubscribeToUnit(eventData);
				}

				#endregion

				protected override void Awake()
				{
					base.Awake();
					Battle.ConflictSideEnemy.SubscriberAdd(this);
				}

				public void PauseEnemy()
				{
					// Saves the current property so that ResumeEnemy can put it back, then sets
					// one whose p is a newly built Performance.
					unitProperty = focusUnit.BattleProperty;
					EldeVio.Battle.BattleProperty prop = unitProperty;
					prop.p = new EldeVio.Battle.Unit.Performance();
					focusUnit.SetBattleProperty(prop);
				}

				public void ResumeEnemy()
				{
					focusUnit.SetBattleProperty(unitProperty);
				}
			}

			/// <summary>
			/// Follows the first ally unit that appears after this listener is created.
			/// </summary>
			private class UnitAllyListener : UnitListener, BriteVel.ISubscriberDataOnly<Battle.UnitAlly>
			{
				#region BriteVel.ISubscriberDataOnly<Battle.UnitAlly> implementation

				void BriteVel.ISubscriberDataOnly<Battle.UnitAlly>.Event(Battle.UnitAlly eventData)
				{
					Battle.ConflictSideAlly.SubscriberRemove(this);
					SubscribeToUnit(eventData);
				}

				#endregion

				protected override void Awake()
				{
					base.Awake();
                    Battle.ConflictSideAlly.SubscriberAdd(this);
				}
			}
		}

		/// <summary>
		/// Base class for the hotel tutorials. It owns a holder object that lives across scene
		/// loads, so delay coroutines can run on it; Destroy removes that object.
		/// </summary>
		private abstract class HandlerHotel : Handler
		{
			private MonoBehaviour mono;

			public HandlerHotel(Tutorial.Message[] msgArr)
				:base(msgArr)
			{
				mono = (new GameObject()).AddComponent<MonoBehaviour>();
				GameObject.DontDestroyOnLoad(mono);
			}

			protected override bool CheckCurentMessageId()
			{
                switch (curentMesage.mId)
                {
                // The message is held back until HouseSceneGacha calls back, and then Procced
                // shows it.
                case ID_HOTEL_GACHA:
					TutorialScreen.Hide();
					TutorialScreen.IsButton(false);
					HouseSceneGacha.Subscribe(Procced);
                    return false;

                // The message stays hidden until a CancelOK popup finishes opening in
                // HandlerHotelListener.
                case TutorialOperator.ID_POPUP:
                    TutorialScreen.Hide();
                    return false;

                case TutorialOperator.ID_WAIT:
                    TutorialScreen.Hide();
                    mono.StartCoroutine(Pause(1));
                    return false;

                case TutorialOperator.ID_WAIT_JUST_A_LITTLE:
                    TutorialScreen.Hide();
                    mono.StartCoroutine(Pause(0.5f));
                    return false;

                default:
                    Procced();
                    return false;
                }
			}

			public override void Destroy()
			{
				base.Destroy();
				GameObject.Destroy(mono.gameObject);
			}

			private IEnumerator Pause(float seconds)
			{
                // WaitForSeconds uses scaled game time, unlike the battle handler's unscaled
                // timer.
                yield return new WaitForSeconds(seconds);
				Procced();
			}
		}

        /// <summary>
        /// Starts only when InitHouse reports that the house scene is ready. While it runs, it
        /// forces the daily present popup closed and coordinates with the Ok and CancelOK popups.
        /// </summary>
        private class HandlerHotelListener : HandlerHotel, ISubscriber<Popup.EventData, PopupID>, BriteVel.ISubscriberDataOnly<bool>
		{
			public HandlerHotelListener(EldeVio.Client.Tutorial.Message[] msgArr) : base(msgArr)
			{
				InitHouse.Subscribe(this);
			}

			#region BriteVel.ISubscriberDataOnly`1

			void BriteVel.ISubscriberDataOnly<bool>.Event (bool eventData)
			{
				TutorialScreen.Activate(true);
				NextMessage();
				// The house opens with no default window, so nothing covers the tutorial.
				InitHouse.SetDefaultWindow(WindowID.None);

				Popup.Subscribe(PopupID.DailyPresent, this);
				Popup.Subscribe(PopupID.CancelOK, this);
				Popup.Subscribe(PopupID.Ok, this);
			}

			#endregion

			#region ISubscriber implementation

			void ISubscriber<Popup.EventData, PopupID>.Event (Popup.EventData popupEventData, PopupID popupId)
			{
				switch (popupId)
				{
				case PopupID.DailyPresent:
					switch (popupEventData.state)
					{
					case Popup.State.Show:
						// The daily present popup is closed as soon as it shows, so it cannot
						// interrupt the tutorial.
						popupEventData.popup.ForceToClose();
						break;
					}
					break;

				case PopupID.Ok:
					switch (popupEventData.state)
					{
					case Popup.State.Show:
						TutorialScreen.Hide();
						break;
					}
					break;

				case PopupID.CancelOK:
					switch (popupEventData.state)
					{
					case Popup.State.OnShowAnimEnd:
						// Shows the held-back message once the confirmation popup has finished
						// opening.
						Procced();
						break;
					}
					break;
				}
			}

			#endregion

			public override void Destroy()
			{
				base.Destroy();

				InitHouse.UnSubscribe(this);
				Popup.UnSubscribe(PopupID.DailyPresent, this);
				Popup.UnSubscribe(PopupID.CancelOK, this);
				Popup.UnSubscribe(PopupID.Ok, this);
			}
		}

		/// <summary>
		/// Shows its first message as soon as it is constructed, without waiting for any event.
		/// </summary>
		private class HandlerHotelInstant : HandlerHotel
		{
			public HandlerHotelInstant(Tutorial.Message[] msgArr) : base(msgArr)
			{
				TutorialScreen.Activate(true);
				NextMessage();
			}
		}
	}
}
