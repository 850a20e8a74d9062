/*
 * Shows a start countdown as a single scene overlay that is hidden on Awake. Show pauses game time
 * with this object as the pause owner and plays animation state 0 at the view center. When the
 * animation ends, it hides itself, resumes time and calls the optional callback once.
 */
using System;
using UnityEngine;
using BriteVel;

namespace Battle.Effect
{
	[RequireComponent(typeof(AnimationWrapper))]
	public class BattleStartCountdown : SceneSingelton<BattleStartCountdown>
	{
		private AnimationWrapper anim;

		protected override void Awake()
		{
			base.Awake();

			anim = GetComponent<AnimationWrapper>();

			Viewport<ViewUI>.AssignToView(gameObject, true);
			gameObject.SetActive(false);
		}

		public static void Show(Action onFinishCallback)
		{
			instance.Play(onFinishCallback);
		}

		private void Play(Action globalOnFinishCallback)
		{
			// The same object is passed to Resume in the finish callback, so the pause placed here
			// is the one that gets released.
			TimeManager.Pause(this);

			gameObject.SetActive(true);
			Viewport<ViewUI>.SetObjectViewPos(this, new UnityEngine.Vector3(0.5f, 0.5f, 1f), 6);
			
			anim.Play(0, () =>
			{
				gameObject.SetActive(false);
				TimeManager.Resume(this);

				if(globalOnFinishCallback != null)
				{
					globalOnFinishCallback();
					globalOnFinishCallback = null;
				}
			});	
		}

		#region Monos

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		#endregion Monos
	}
}
