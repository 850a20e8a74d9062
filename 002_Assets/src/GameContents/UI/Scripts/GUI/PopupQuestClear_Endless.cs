/*
 * Endless-mode clear popup that shows the last wave reached and the present count, each counted up
 * from zero. The static Show enqueues a Data value, and Show(Data) stores it, rebinds OK and Close
 * to close and run the optional callback, and plays the clear sound. It then zeroes both texts,
 * starts Controler and calls TimeManager.Resume with this popup. Controler starts the wave counter
 * after 1 s and the present counter after 2 s of unscaled time, then ends.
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
	public class PopupQuestClear_Endless : PopupGeneric<PopupQuestClear_Endless.Data>
	{
		public struct Data
		{
			public int lastWave;
			public float timeElapsed;
			public int presentCount;
			public Action callback;

			public Data(int _lastWave, float _timeElapsed, int _presentCount, Action _callback)
			{
				lastWave = _lastWave;
				timeElapsed = _timeElapsed;
				presentCount = _presentCount;
				callback = _callback;
			}
		}
		[SerializeField]
		private Button OKButton;

		[SerializeField]
		private Button CloseButton;

		[SerializeField]
		private Text waveText;

		[SerializeField]
		private Text presentText;

		private int lastWave;
		private float timeElapsed;
		private int presentCount;

		protected override PopupID Key
		{
			get
			{
				return PopupID.QuestClear_Endless;
			}
		}
		
		protected override void Awake()
		{
			base.Awake();
		}

		public static void Show(int lastWave, float timeElapsed, int presentCount, Action callback)
		{
			PopupGeneric<Data>.Enqueue(PopupID.QuestClear_Endless, new Data(lastWave, timeElapsed, presentCount, callback));
		}

		protected override void Show(Data data)
		{
			lastWave = data.lastWave;
			timeElapsed = data.timeElapsed;
			presentCount = data.presentCount;
			// Listeners are cleared before binding because the popup instance is reused between
			// displays.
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
			new SoundPlayer.Single(Common.Sound.GetSound(file), this).Play();

			//update 
			UpdateView();
			StartCoroutine(Controler());

			TimeManager.Resume(this);
		}
		void UpdateView()
		{
			waveText.text = "0";
			presentText.text = "0";
		}

		IEnumerator Controler()
		{
			float time = 0.0f;
			float[] timeList = new float[]{ 1.0f, 2.0f};
			bool[] flagList = new bool[timeList.Length];

			bool endFlag = false;

			while (endFlag == false)
			{
				time += Time.unscaledDeltaTime;
				endFlag = true;

				// Each step fires once, when elapsed time reaches its entry in timeList; the loop
				// ends after the frame in which both have fired.
				for (int i = 0; i < timeList.Length; i++)
				{
					if (timeList[i] <= time && flagList[i] == false)
					{
						flagList[i] = true;

						switch (i)
						{
						case 0:
							StartCoroutine(StartWave());
							break;
						case 1:
							StartCoroutine(StartPresent());
							break;
						}
					}
	
					if(flagList[i] == false )
						endFlag = false;
				}

				yield return null;
			}
		}
		IEnumerator StartWave()
		{
			int diff = lastWave;
			int value = 0;

			float time = 0.0f;
			// Duration is 0.1 s per wave, capped at 1 s: 7 waves take 0.7 s, and 0 waves skips
			// straight to the final text.
			float timeMax = Mathf.Min(1.0f, diff / 10f);

			while (timeMax > time)
			{
				time += Time.unscaledDeltaTime;
				value = (int)(diff * time / timeMax);
				waveText.text = value.ToString();

				yield return null;
			}

			// The loop's last value may overshoot, so the exact count is written at the end.
			waveText.text = diff.ToString();
		}

		IEnumerator StartPresent()
		{
			int diff = presentCount;
			int value = 0;

			float time = 0.0f;
			// Timing matches StartWave: 3 presents count up over 0.3 s.
			float timeMax = Mathf.Min(1.0f, diff / 10f);

			while (timeMax > time)
			{
				time += Time.unscaledDeltaTime;
				value = (int)(diff * time / timeMax);
				presentText.text = value.ToString();

				yield return null;
			}

			presentText.text = diff.ToString();
		}
	}
}
