/*
 * Ring of eight bar segments that counts down a recovery time by hiding one segment per eighth of
 * progress. For the prefab, the serialized bar is cloned seven times and the copies are laid out
 * in a circle. SetActive replays show or hide on every bar and resets progress. UpdateTimer hides
 * the bars passed since its last call.
 */
using BriteVel;
using UnityEngine;

namespace Battle.GUI
{
	public class IndicatorTime : PoolItemList<IndicatorTime>
	{
		private const string ANIM_NAME_SHOW = "show";

		private const string ANIM_NAME_HIDE = "hide";

		[SerializeField]
		private Animation bar;

		[HideInInspector]
		[SerializeField]
		private Animation[] barArray;

		private float prevTime;

		public void UpdateTimer(float t)
		{
			// t is the elapsed fraction from 0 to 1. Hides the bars from floor(prevTime*8) up to
			// floor(t*8); e.g. moving from 0.3 to 0.55 hides bars 2 and 3. A smaller t than before
			// hides nothing.
			for (int index = Mathf.FloorToInt(prevTime * (float)barArray.Length), end = Mathf.FloorToInt(t * (float)barArray.Length); index < end; index++)
			{
				barArray[index].Play("hide");
			}
			prevTime = t;
		}

		public void SetActive(bool value)
		{
			prevTime = 0f;
			string animName = "hide";
			if (value)
			{
				animName = "show";
			}
			for (int i = 0; i < barArray.Length; i++)
			{
				barArray[i].Play(animName);
			}
		}

		protected override void PoolEventInternal(PoolEvent poolEvent)
		{
			if (poolEvent == PoolEvent.Prefab)
			{
				barArray = new Animation[8];
				barArray[0] = bar;
				for (int i = 1; i < barArray.Length; i++)
				{
					Animation animation = Object.Instantiate(bar);
					barArray[i] = animation;
					AddChild(animation.transform);
				}
				// Angles start at 315 degrees and drop by 45 per bar down to 0. Each bar sits 0.5
				// units out along its rotated up axis and is turned to match.
				float step = 360f / (float)barArray.Length;
				float angle = step * (float)barArray.Length;
				for (int j = 0; j < barArray.Length; j++)
				{
					angle -= step;
					Transform transform = barArray[j].transform;
					Quaternion quaternion = Quaternion.AngleAxis(angle, Vector3.forward);
					Vector3 localPosition = quaternion * new Vector3(0f, 0.5f, 0f);
					transform.localPosition = localPosition;
					transform.localRotation = quaternion;
				}
			}
		}
	}
}
