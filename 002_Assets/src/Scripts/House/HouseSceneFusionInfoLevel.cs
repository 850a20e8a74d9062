/*
 * Animates a level bar over 1.5 seconds. SetInitData shows the start. UpdateTo runs a coroutine
 * that moves the shown exp toward the target and reports progress, from 0 to 1, each frame. The
 * target then becomes the new start.
 */
using System;
using System.Collections;
using UnityEngine;
using MaisonGUI;

namespace House
{
	// The fusion room's level bar: counts up from the tenant's level before the fusion to the level after it.
	public class HouseSceneFusionInfoLevel : LevelProgressBar
	{
		private const float DURATION = 1.5f;

		protected LevelProgressBar.Data initData;

		public void SetInitData(LevelProgressBar.Data data)
		{
			initData = data;
			SetInfo(data);
		}

		public virtual void UpdateTo(LevelProgressBar.Data nextLevel, Action<float> callback)
		{
			StartCoroutine(CountUp(nextLevel, callback));
		}

		private IEnumerator CountUp(LevelProgressBar.Data nextLevel, Action<float> callback)
		{
			float progress = 0f;
			while (progress < 1f)
			{
				progress = Mathf.Min(1f, progress + Time.deltaTime / DURATION);
				int exp = Mathf.RoundToInt(Mathf.Lerp(initData.exp, nextLevel.exp, progress));
				// Until the end, only exp changes while the level and level-up bounds stay at the
				// start's values. The last frame shows the target data whole.
				SetInfo(progress < 1f ? new LevelProgressBar.Data(initData.lvl, initData.prevLevelup, exp, initData.nextLevelup) : nextLevel);
				if (callback != null)
				{
					callback(progress);
				}
				yield return null;
			}
			initData = nextLevel;
		}
	}
}
