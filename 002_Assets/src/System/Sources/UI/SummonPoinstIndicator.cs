/*
 * Shows the player's summon points and summon level on a screen button, and lets a click spend
 * points to raise the level. SummonPointsGenerator pushes the point count and level changes into
 * the Event handlers. The count is cached in prevValue and the level in level. UpdateLabel reads
 * both to draw two-digit counters, choose the button's enabled, disabled or maximum look, and
 * start or stop the ready animation. A click asks the generator to upgrade; on success it plays a
 * sound and flies five orbs from the button centre to the level display. Awake must run first,
 * because it wires the subscriptions, the click area and the level-up animations.
 */
using BriteVel;
using UnityEngine;
using System;
using System.Collections;
using Quaternion = UnityEngine.Quaternion;

namespace Battle
{
    namespace GUI
    {
        public class SummonPoinstIndicator : MonoCached, ISubscriberDataOnly<ScreenButton.ButtonEvent>, ISubscriberDataOnly<int>, ISubscriberDataOnly<SummonPointsGenerator.Level>
        {
            [SerializeField]
            private Animation summonPointAnim;
            [SerializeField]
            private Transform summonPointPlace;
			[SerializeField]
			private GameObject labelContainer;
			[SerializeField]
			private Transform ButtonCenter;
            [SerializeField]
            private GameObject summonOrb;
			[SerializeField]
			private AnimationClip summonPointClip;
			[SerializeField]
			private AnimationClip summonLevelClip;
			[SerializeField]
			private SpriteRenderer[] disableSprite;
			[SerializeField]
			private GameObject[] hideObject;

            [SerializeField]
            private SpriteRenderer UpInfo;
            [SerializeField]
            private SpriteRenderer ButtonBack;

			[SerializeField]
			private GameObject SummonPointObject;
			[SerializeField]
			private GameObject LevelObject;
			[SerializeField]
			private GameObject MaxObject;
			[SerializeField]
			private SpriteRenderer LevelValue;
			[SerializeField]
            private SpriteRenderer[] SummonPointValue;
			[SerializeField]
			private SpriteRenderer[] SummonPointMax;
			[SerializeField]
			private Sprite[] SummonPointNumberSprite;
            [SerializeField]
            private Sprite[] ButtonBackSprite;
            [SerializeField]
            private Sprite[] UpInfoSprite;

            /// <summary>
            /// These cache the last look applied by SetButtonState, so it only repaints on a
            /// change; buttonEnable is left untouched while at maximum.
            /// </summary>
            private bool buttonEnable;
            private bool buttonMax;
			/// <summary>
			/// Created in Awake on SummonPointObject, LevelObject and MaxObject, each holding one
			/// clip that plays when a level above 0 arrives.
			/// </summary>
			private Animation summonPointsIncrease;
			private Animation summonLevelIncrease;
			private Animation summonLevelMaxIncrease;

			/// <summary>
			/// Last point count received, kept so a level change can redraw the label and
			/// IsEnoughStamina can compare it with the upgrade cost.
			/// </summary>
			private int prevValue;
			private SummonPointsGenerator.Level level;

            /// <summary>
            /// Orb flight endpoints, fixed in Awake from ButtonCenter and LevelObject, each moved
            /// 0.1 lower on z.
            /// </summary>
            private Vector3 OrbStartPos;
            private Vector3 OrbDistPos;

            const string ANIM_NAME_SummonPointUpgradeReady = "SummonPointUpgradeReady";

            string colorTagGOLD = "<c=FFD700FF>";
            string colorTagGREEN = "<c=B0FF9AFF>";
            string colorTagClose = "</>";

            /// <summary>
            /// Easing chosen per axis by FlyOrb.
            /// </summary>
            private enum MoveType
            {
                Normal,
                Accel,
                Brake,
            }

            void ISubscriberDataOnly<ScreenButton.ButtonEvent>.Event(ScreenButton.ButtonEvent eventData)
			{
				switch(eventData)
				{
				case ScreenButton.ButtonEvent.Click:
					if(SummonPointsGenerator.UpgradeSummonPoints())
					{
						Common.Sound.Play(Common.Sound.File.bSummonPointUpgrade);
						PlayOrb();
					}

					// Checked after the upgrade attempt against the cached prevValue and level, so
					// the pressed animation plays whenever those still show enough points for the
					// next cost.
					if(IsEnoughStamina())
					{						
						summonPointAnim.CrossFade("SummonPointsPressed", 0.1f);
					}

					break;
				}
			}

            void ISubscriberDataOnly<int>.Event(int eventData)
            {
                UpdateLabel(eventData);
            }

			void ISubscriberDataOnly<SummonPointsGenerator.Level>.Event(SummonPointsGenerator.Level level)
			{
                this.level = level;

                if(SummonPointsGenerator.IsMaximum())
                {
                    MaxObject.SetActive(true);
                    LevelObject.SetActive(false);
                }
                else
                {
                    MaxObject.SetActive(false);
                    LevelObject.SetActive(true);

					// The sprite index is the level plus one, so level 0 shows digit sprite 1 and
					// level 3 shows sprite 4.
					LevelValue.sprite = SummonPointNumberSprite[level.level + 1];
				}

				// The pop animations are skipped for level 0 and played on all three objects for
				// any higher level.
				if(level.level > 0)
				{
					summonLevelIncrease.Play();
					summonLevelMaxIncrease.Play();
					summonPointsIncrease.Play();
				}

				// Redraws with the cached count so the max digits and the button state follow the
				// new level's max and nextLevelCost.
				UpdateLabel(prevValue);

                // Runs after UpdateLabel, so any ready animation it started is rewound and faded
                // back to idle.
                StopAnimation();
			}

            protected override void Awake()
            {
                base.Awake();

                // The label container gets its own MonoCached so the viewport can place it apart
                // from the button, at (1,1) with offset (-2,-0.5).
                MonoCached parent = labelContainer.AddComponent<MonoCached>();
                parent.SetParent(null);
                SummonPointsGenerator.Subscribe(this);
				SummonPointsGenerator.SubscribeToLevelChange(this);

				// Animation components are added in code, and playAutomatically is turned off
				// below so none of them plays on enable.
				summonPointsIncrease = SummonPointObject.AddComponent<Animation>();
				summonLevelIncrease = LevelObject.AddComponent<Animation>();
				summonLevelMaxIncrease = MaxObject.AddComponent<Animation>();

				summonPointsIncrease.AddClip(summonPointClip, summonPointClip.name);
				summonPointsIncrease.clip = summonPointClip;

				summonLevelIncrease.AddClip(summonLevelClip, summonLevelClip.name);
				summonLevelIncrease.clip = summonLevelClip;

				summonLevelMaxIncrease.AddClip(summonLevelClip, summonLevelClip.name);
				summonLevelMaxIncrease.clip = summonLevelClip;

				summonPointsIncrease.playAutomatically = false;
				summonLevelIncrease.playAutomatically = false;
				summonLevelMaxIncrease.playAutomatically = false;

                Viewport<ViewUI>.SetObjectViewPos(parent, new Vector3(1, 1), 8, new Vector3(-2, -0.5f));
				Viewport<ViewUI>.AssignToView(
					parent.gameObject,
					true
					);

				ScreenButton screenButton = gameObject.AddComponent<ScreenButton>();
				// A 3x3 box centred at (-1.5, 1.5), spanning x from -3 to 0 and y from 0 to 3.
				screenButton.SetBound(new Bounds(new Vector3( -1.5f, 1.5f,0), new Vector3( 3,3)));
				screenButton.SubscribeDataOnly(this);

                Viewport<ViewUI>.SetObjectViewPos(selfTransform, new Vector3(1,0),8);
                Viewport<ViewUI>.AssignToView(
                    gameObject,
                    true
                );

                // Read after the viewport placement above, so the orb path uses the placed
                // positions.
                OrbStartPos = ButtonCenter.position;
                OrbStartPos.z -= 0.1f;
                OrbDistPos = LevelObject.transform.position;
                OrbDistPos.z -= 0.1f;

                ButtonPanelBackground.AddAsChild(selfTransform);

                // Setting buttonEnable to true before SetButtonState(false) gets past its
                // no-change guard, so the disabled look is actually applied at start unless
                // already at maximum.
                buttonEnable = true;
                buttonMax = false;
                SetButtonState(false);
            }

            void StopAnimation()
            {
			    // Rewinds the default clip before fading to idle, so a later play starts from its
			    // beginning.
			    summonPointAnim[summonPointAnim.clip.name].time = 0;
                summonPointAnim.CrossFade("SummonIdle", 0.1f);
            }

            void UpdateLabel(int staminaValue)
            {
                prevValue = staminaValue;

                if(SummonPointsGenerator.IsMaximum())
                {
                    SetButtonState(true);
					if(!summonPointAnim.isPlaying)
					{
						// With timeScale 0 a cross-fade would not advance, so the ready clip is
						// played, rewound and sampled to show its first frame at once.
						if(Time.timeScale == 0)
						{
							summonPointAnim.Play(ANIM_NAME_SummonPointUpgradeReady);
							summonPointAnim[ANIM_NAME_SummonPointUpgradeReady].time = 0;
							summonPointAnim.Sample();
						}
						else
						{
							// The long 5 second fade eases the ready animation in.
							summonPointAnim.CrossFade(ANIM_NAME_SummonPointUpgradeReady, 5.0f);
						}
					}
                    summonPointAnim.Stop();
                }
                else if(IsEnoughStamina())
                {
                    SetButtonState(true);
					if(!summonPointAnim.isPlaying)
					{
						if(Time.timeScale == 0)
						{
							summonPointAnim.Play(ANIM_NAME_SummonPointUpgradeReady);
							summonPointAnim[ANIM_NAME_SummonPointUpgradeReady].time = 0;
							summonPointAnim.Sample();
						}
						else
						{
							summonPointAnim.CrossFade(ANIM_NAME_SummonPointUpgradeReady, 5.0f);
						}
					}
                }
                else
                {
                    SetButtonState(false);
                    if(summonPointAnim.isPlaying)
					{
						StopAnimation();
					}
                }

                // Two digits from the sprite table: 27 gives units 7 and tens 2 with tens shown, 7
                // hides the tens digit, and 123 shows only 23.
                SummonPointValue[0].sprite = SummonPointNumberSprite[ staminaValue % 10 ];
                SummonPointValue[1].sprite = SummonPointNumberSprite[ (staminaValue / 10) % 10 ];
                SummonPointValue[1].gameObject.SetActive(staminaValue >= 10);

                // The same two-digit split for the current level's max.
                SummonPointMax[0].sprite = SummonPointNumberSprite[ level.max % 10];
                SummonPointMax[1].sprite = SummonPointNumberSprite[ (level.max / 10) % 10 ];
                SummonPointMax[1].gameObject.SetActive(level.max >= 10);
            }

            bool IsEnoughStamina()
			{
				// At maximum this is never enough, however many points are held.
				return prevValue >= level.nextLevelCost && !SummonPointsGenerator.IsMaximum();
			}

            void PlayOrb()
            {
                // Five orbs start 0.1 s apart and each flies 0.3 s with its own x/y easing pair,
                // so they arrive along different curves between 0.3 and 0.7 s.
                StartCoroutine(FlyOrb(0f, 0.3f, MoveType.Normal, MoveType.Brake));
                StartCoroutine(FlyOrb(0.1f, 0.3f, MoveType.Accel, MoveType.Normal));
                StartCoroutine(FlyOrb(0.2f, 0.3f, MoveType.Brake, MoveType.Normal));
                StartCoroutine(FlyOrb(0.3f, 0.3f, MoveType.Brake, MoveType.Accel));
                StartCoroutine(FlyOrb(0.4f, 0.3f, MoveType.Accel, MoveType.Brake));

            }

            IEnumerator FlyOrb(float waitTime, float endTime, MoveType XType, MoveType YType)
            {
                yield return new WaitForSeconds(waitTime);

                // Each orb is a fresh copy of summonOrb and is destroyed when its flight ends.
                GameObject animOrb = Instantiate(summonOrb, OrbStartPos, Quaternion.identity) as GameObject;
                Transform animOrbTrans = animOrb.transform;

                float time = 0;

                while (time <= endTime)
                {
                    float x = 0;
                    float y = 0;

                    // Normal uses time/endTime, so at 0.15 of 0.3 it gives 0.5; Accel gives
                    // sin(pi/4) ≈ 0.71 there, ahead of linear; Brake runs cos from cos(pi/2)=0 at
                    // start to cos 0 = 1 at the end.
                    switch (XType)
                    {
                        case MoveType.Normal:
                            x = OrbStartPos.x + (OrbDistPos.x - OrbStartPos.x) * time / endTime;
                            break;

                        case MoveType.Accel:
                            x = OrbStartPos.x + (OrbDistPos.x - OrbStartPos.x) * Mathf.Sin(Mathf.PI * (time / (endTime * 2)));
                            break;

                        case MoveType.Brake:
                            x = OrbStartPos.x + (OrbDistPos.x - OrbStartPos.x) * Mathf.Cos(Mathf.PI * ((endTime - time) / (endTime * 2)));
                            break;
                    }

                    switch (YType)
                    {
                        case MoveType.Normal:
                            y = OrbStartPos.y + (OrbDistPos.y - OrbStartPos.y) * time / endTime;
                            break;

                        case MoveType.Accel:
                            y = OrbStartPos.y + (OrbDistPos.y - OrbStartPos.y) * Mathf.Sin(Mathf.PI * (time / (endTime * 2)));
                            break;

                        case MoveType.Brake:
                            y = OrbStartPos.y + (OrbDistPos.y - OrbStartPos.y) * Mathf.Cos(Mathf.PI * ((endTime - time) / (endTime * 2)));
                            break;
                    }
 
                    // Depth is always interpolated linearly, whatever easing x and y use.
                    animOrbTrans.position = new Vector3(x,y, OrbStartPos.z + (OrbDistPos.z - OrbStartPos.z) * time / endTime);

                    yield return null;
                    // Time advances after the yield, so the first frame sits at the start and the
                    // loop stops once time passes endTime; the last frame placed can fall short of
                    // the exact destination before the orb is destroyed.
                    time += Time.deltaTime;
                }

                Destroy(animOrb);
            }

            void SetButtonState(bool flag)
            {
                // At maximum the index 1 sprites and full colour are applied once, guarded by
                // buttonMax, and flag is ignored.
                if(SummonPointsGenerator.IsMaximum())
                {
                    if(buttonMax) return;
                    buttonMax = true;
                    ButtonBack.sprite = ButtonBackSprite[1];
                    UpInfo.sprite = UpInfoSprite[1];

					for (int i = 0; i < disableSprite.Length; ++i)
					{
						disableSprite[i].color = new Color32(255, 255, 255, 255);
					}
					for (int i = 0; i < hideObject.Length; ++i)
					{
						hideObject[i].SetActive(true);
					}
                }
                else
                {
                    // Clearing buttonMax lets a later return to maximum repaint; below maximum a
                    // repaint happens only when flag differs from buttonEnable.
                    buttonMax = false;
                    if(flag == buttonEnable) return;
                    ButtonBack.sprite = ButtonBackSprite[0];
                    UpInfo.sprite = UpInfoSprite[0];

                    if(flag)
                    {
					    for (int i = 0; i < disableSprite.Length; ++i)
					    {
						    disableSprite[i].color = new Color32(255, 255, 255, 255);
					    }
					    for (int i = 0; i < hideObject.Length; ++i)
					    {
						    hideObject[i].SetActive(true);
					    }
                    }
                    else
                    {
					    // The disabled look tints the sprites mid grey (128) and hides the extra
					    // objects.
					    for (int i = 0; i < disableSprite.Length; ++i)
					    {
						    disableSprite[i].color = new Color32(128, 128, 128, 255);
					    }
					    for (int i = 0; i < hideObject.Length; ++i)
					    {
						    hideObject[i].SetActive(false);
					    }
                    }

				    buttonEnable = flag;
                }
            }
        }
    }

}
