/*
 * Quest-clear result popup that plays a timed reveal of the grade stars, the experience bar,
 * gained experience, gold and diamonds, then offers an ad that doubles the gold. Show(Data) copies
 * the result into fields, rebinds OK and Close to close and run the callback, and plays a clear
 * sound, with a separate one for grade 3. It then seeds the progress bar with the pre-quest level,
 * resets the view and starts Controler. Controler fires each reveal step once as unscaled time
 * passes its threshold, and each counter coroutine counts its number up from zero. A finished ad
 * sends a reward request whose reply animates extra gold and updates the stored resource.
 */
namespace MaisonGUI
{
	using System;
	using System.Collections.Generic;
	using System.Collections;
	using UnityEngine;
	using UnityEngine.UI;

	using static Battle.InitBattle;
	using Common;
	using House;
	using BriteVel;
	using EldeVio;

	using ActionResult = System.Action<UnityEngine.Advertisements.ShowResult>;
	public class PopupQuestClear : PopupGeneric<PopupQuestClear.Data>
	{
		public struct Data
		{
			public EldeVio.House.Quest.Reward reward;
			public int exp;
			public EldeVio.House.Maou maou;
			public EldeVio.Request.QuestFinished.Response response;
			public Action callback;

			public Data(EldeVio.House.Quest.Reward _reward, int _exp, EldeVio.House.Maou _maou, EldeVio.Request.QuestFinished.Response _response, Action _callback)
			{
				reward = _reward;
				exp = _exp;
				maou = _maou;
				response = _response;
				callback = _callback;
			}
		}
		[SerializeField]
		private Button OKButton;

		[SerializeField]
		private Button CloseButton;

		[SerializeField]
		private Button btnDoubleReward;

		[SerializeField]
		private GameObject[] StarObject;

		[SerializeField]
		private LevelProgressBar progressBar;

		[SerializeField]
		private GameObject QuestGradeObject;

		[SerializeField]
		private Animation QuestGradeAnim;

		[SerializeField]
		private GameObject LvUpObject;

		[SerializeField]
		private Animation LvUpAnim;

		[SerializeField]
		private Animation[] GlowAnim;

		[SerializeField]
		private Text expText;

		[SerializeField]
		private Text goldText;

		[SerializeField]
		private GameObject diaPanel;

		[SerializeField]
		private Text diaText;

		private EldeVio.House.Quest.Reward reward;
		private int exp;
		private EldeVio.House.Maou maou;
		private EldeVio.Request.QuestFinished.Response response;

		protected override PopupID Key
		{
			get
			{
				return PopupID.QuestClear;
			}
		}
		
		protected override void Awake()
		{
			base.Awake();
			// This button is bound once here rather than in Show, so it is not cleared on each
			// display; it stays hidden until the last reveal step decides whether it may show.
			btnDoubleReward.onClick.AddListener(() =>
			{
				AdWrapper.ShowAd(this.HandleShowResult);
			});
		}

		public static void Show(EldeVio.House.Quest.Reward reward, int exp, EldeVio.House.Maou maou, EldeVio.Request.QuestFinished.Response response, Action callback)
		{
			PopupGeneric<Data>.Enqueue(PopupID.QuestClear, new Data(reward, exp, maou, response, callback));
		}

		protected override void Show(Data data)
		{
			reward = data.reward;
			exp = data.exp;
			maou = data.maou;
			response = data.response;
			OKButton.onClick.RemoveAllListeners();
			OKButton.onClick.AddListener(() =>
			{
				Close();
				if (data.callback != null)
					data.callback();
			});
			CloseButton.onClick.RemoveAllListeners();
			CloseButton.onClick.AddListener(() =>
			{
				Close();
				if (data.callback != null)
					data.callback();
			});
			MusicPlayer.Stop(1.0f);
			Common.Sound.File file = Common.Sound.File.bClear;
			// Grade 3 lights all three stars in UpdateView, and it picks the separate clear sound.
			if (response.grade == 3)
			{
				file = Common.Sound.File.bClearStar3;
			}
			new SoundPlayer.Single(Common.Sound.GetSound(file), this).Play();

			//update 
			progressBar.SetInfo(new LevelProgressBar.Data(maou.lvl.lvl, maou.lvl.prev, exp, maou.lvl.next));
			UpdateView();
			StartCoroutine(Controler());
		}
		void UpdateView()
		{
			Color normalColor = Color.white;
			Color errorColor = new Color32(90, 50, 50, 255);
			// Stars are lit in a fixed order: grade 1 lights only StarObject[2], grade 2 adds
			// StarObject[0], and grade 3 lights all three. Any other grade leaves the colors as
			// they were.
			switch (response.grade)
			{
				case 0:
					StarObject[0].GetComponent<Image>().color = errorColor;
					StarObject[1].GetComponent<Image>().color = errorColor;
					StarObject[2].GetComponent<Image>().color = errorColor;
					break;
				case 1:
					StarObject[0].GetComponent<Image>().color = errorColor;
					StarObject[1].GetComponent<Image>().color = errorColor;
					StarObject[2].GetComponent<Image>().color = normalColor;
					break;
				case 2:
					StarObject[0].GetComponent<Image>().color = normalColor;
					StarObject[1].GetComponent<Image>().color = errorColor;
					StarObject[2].GetComponent<Image>().color = normalColor;
					break;
				case 3:
					StarObject[0].GetComponent<Image>().color = normalColor;
					StarObject[1].GetComponent<Image>().color = normalColor;
					StarObject[2].GetComponent<Image>().color = normalColor;
					break;
			}

			// Counters start at zero, and the coroutines started by Controler count them up to
			// their final values.
			expText.text = "0";
			goldText.text = "0";
			diaText.text = "0";

			QuestGradeObject.SetActive(false);
			LvUpObject.SetActive(false);

			btnDoubleReward.gameObject.SetActive(false);

			// The diamond row appears only when the reward includes diamonds, that is, when
			// reward.d is above zero.
			diaPanel.SetActive(reward.d > 0);
		}

		IEnumerator Controler()
		{
			float time = 0.0f;
			// These are the seconds of unscaled time at which steps 0 to 5 start: grade, progress
			// bar, experience text, gold, diamonds and the double-reward button. Steps 1 and 2
			// share 1.5, so both start in the same frame.
			float[] timeList = new float[]{ 0.5f, 1.5f, 1.5f, 2.0f, 2.5f, 3.0f};
			bool[] flagList = new bool[timeList.Length];

			bool endFlag = false;

			while (endFlag == false)
			{
				// Unscaled time keeps the sequence running even when the time scale is zero.
				time += Time.unscaledDeltaTime;
				endFlag = true;

				for (int i = 0; i < timeList.Length; i++)
				{
					if (timeList[i] <= time && flagList[i] == false)
					{
						flagList[i] = true;

						switch (i)
						{
						case 0:
							StartGrade();
							break;
						case 1:
							StartCoroutine(StartProgress());
							break;
						case 2:
							StartCoroutine(StartExp());
							break;
						case 3:
							StartCoroutine(StartGold());
							break;
						case 4:
							StartCoroutine(StartDia());
							break;
						case 5:
							this.btnDoubleReward.gameObject.SetActive(DataBase.Advertiestment.CanWatchDoubleCouns());
							break;
						}
					}
	
				    // endFlag stays true only if every step has fired by the end of the pass; the
				    // loop then ends after one more yield.
				    if(flagList[i] == false )
						endFlag = false;
				}

				yield return null;
			}
		}

		void StartGrade()
		{
			Debug.Log("StartGrade");
			QuestGradeObject.SetActive(true);
			QuestGradeAnim.Play();
		}

		IEnumerator StartProgress()
		{
			// The experience gained is the server total in response.exp minus the pre-quest total
			// in exp.
			int diff = (response.exp - exp);
			int value = 0;
			bool levelUpFlag = false;

			float time = 0.0f;
			// Duration grows by 0.1 s per point and is capped at 1 s: a gain of 4 takes 0.4 s, and
			// a gain of 10 or more takes 1 s. A gain of zero or less skips the loop and jumps
			// straight to the final values.
			float timeMax = Mathf.Min(1.0f, diff / 10f);

			while (timeMax > time)
			{
				time += Time.unscaledDeltaTime;
				// On the last frame time may pass timeMax, so value can exceed diff; the final
				// SetInfo after the loop sets the exact total.
				value = (int)(diff * time / timeMax);

				LevelProgressBar.Data progressData;
				if (levelUpFlag == false)
				{
					// Crossing the old level's next threshold switches the bar to the new level
					// from response.maouData and starts the level-up and glow animations.
					// levelUpFlag makes this happen only once.
					if (exp + value >= maou.lvl.next)
					{
						LvUpObject.SetActive(true);
						StartCoroutine(AnimationPlay(LvUpAnim));
						StartCoroutine(GlowAnimControl());
						levelUpFlag = true;
						progressData = new LevelProgressBar.Data(
														response.maouData.lvl.lvl, 
														response.maouData.lvl.prev,
														exp + value,
														response.maouData.lvl.next);
					}
					else
					{
						progressData = new LevelProgressBar.Data(
														maou.lvl.lvl,
														maou.lvl.prev,
														exp + value,
														maou.lvl.next);
					}
				}
				else
				{
					progressData = new LevelProgressBar.Data(
													response.maouData.lvl.lvl,
													response.maouData.lvl.prev,
													exp + value,
													response.maouData.lvl.next);
				}
				progressBar.SetInfo(progressData);

				yield return null;
			}

			//final
			LevelProgressBar.Data progressDataFinal;
			// The final state uses the server's level data when it is present, and otherwise the
			// old level, always with the exact response.exp.
			if(response.maouData != null)
			{
				progressDataFinal = new LevelProgressBar.Data(
															response.maouData.lvl.lvl,
															response.maouData.lvl.prev,
															response.exp,
															response.maouData.lvl.next);
			}
			else
			{
				progressDataFinal = new LevelProgressBar.Data(
															maou.lvl.lvl,
															maou.lvl.prev,
															response.exp,
															maou.lvl.next);
			}

			progressBar.SetInfo(progressDataFinal);
		}
		IEnumerator GlowAnimControl()
		{
			// While the level-up animation plays, this waits one frame for each glow still
			// playing, then starts a random glow. Random.Range with ints excludes its upper bound,
			// so every drawn index is valid.
			while (LvUpAnim.isPlaying)
			{
				for (int i = 0; i < GlowAnim.Length; i++)
				{
					if (GlowAnim[i].isPlaying == true)
					{
						yield return null;
					}
				}
				StartCoroutine(AnimationPlay(GlowAnim[UnityEngine.Random.Range(0, GlowAnim.Length)]));
			}
		}

		IEnumerator AnimationPlay(Animation anim)
		{
			anim.Play();
			Image image = anim.gameObject.GetComponent<Image>();
			// The do-while dirties the Image at least once, then every frame while the animation
			// is playing and enabled, so the animated values get redrawn.
			do
			{
				image.SetAllDirty();
				yield return null;
			}
			while (anim.isPlaying && anim.enabled);
		}

		IEnumerator StartExp()
		{
			int diff = response.exp - exp;
			int value = 0;

			float time = 0.0f;
			float timeMax = Mathf.Min(1.0f, diff / 10f);

			while (timeMax > time)
			{
				time += Time.unscaledDeltaTime;
				value = (int)(diff * time / timeMax);
				expText.text = value.ToString();

				yield return null;
			}

			expText.text = diff.ToString();
		}
		IEnumerator StartGold()
		{
			int diff = reward.c;
			int value = 0;

			float time = 0.0f;
			float timeMax = Mathf.Min(1.0f, diff / 10f);

			while (timeMax > time)
			{
				time += Time.unscaledDeltaTime;
				value = (int)(diff * time / timeMax);
				goldText.text = value.ToString();

				yield return null;
			}

			goldText.text = diff.ToString();
		}
		IEnumerator AddGold(int gold)
		{
			int diff = gold;
			int start = reward.c;
			// The count runs from reward.c upward by gold: with reward.c 100 and gold 100, the
			// text goes from 100 to 200.
			int end = gold + reward.c;
			int value = 0;

			float time = 0.0f;
			float timeMax = Mathf.Min(1.0f, diff / 10f);

			while (timeMax > time)
			{
				time += Time.unscaledDeltaTime;
				value = (int)(diff * time / timeMax);
				goldText.text = (start + value).ToString();

				yield return null;
			}

			goldText.text = end.ToString();
		}
		IEnumerator StartDia()
		{
			int diff = reward.d;
			int value = 0;

			float time = 0.0f;
			float timeMax = Mathf.Min(1.0f, diff / 10f);

			while (timeMax > time)
			{
				time += Time.unscaledDeltaTime;
				value = (int)(diff * time / timeMax);
				diaText.text = value.ToString();

				yield return null;
			}

			diaText.text = diff.ToString();
		}

		private void HandleShowResult(UnityEngine.Advertisements.ShowResult result)
		{
			switch (result)
			{
				case UnityEngine.Advertisements.ShowResult.Finished:
					RewardBonusRequest.SendRewardRequest(BattleSettings.stageSettings.stageID, EldeVio.Request.RewardAdBonus.Response.Type.QuestFinished, this.GiveRewardGold);
					break;
			}

			// The button is hidden after any ad result, so no second ad can be started from this
			// display.
			this.btnDoubleReward.gameObject.SetActive(false);
		}

		void GiveRewardGold(int goldCount)
		{
			// The on-screen gold rises by the quest's own reward.c, while the resource store
			// receives goldCount from the server reply.
			StartCoroutine(AddGold(reward.c));
			UserDataResources.UpdateResource(EldeVio.House.UserResourceType.Gold, goldCount);
		}
	}
}
