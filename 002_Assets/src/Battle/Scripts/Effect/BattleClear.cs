/*
 * Shows a battle-clear animation as a single scene overlay. Awake caches the animation, attaches
 * the object to the UI view and hides it. Show activates it at the view center, waits two seconds,
 * then plays animation state 0, hides itself and calls the caller's action.
 */
using System;
using System.Collections;
using UnityEngine;
using BriteVel;

namespace Battle.Effect
{
	[RequireComponent(typeof(AnimationWrapper))]
	public class BattleClearAnim : SceneSingelton<BattleClearAnim>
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

		private void Play(Action onFinishCallback)
		{			
			gameObject.SetActive(true);
			Viewport<ViewUI>.SetObjectViewPos(this, new Vector3(0.5f, 0.5f, 0.5f), 6);

			Position += new Vector3(0f,0f,-100f);
				
			StartCoroutine(DelayPlay(onFinishCallback));
		}

		private IEnumerator DelayPlay(Action onFinishCallback)
		{
			var t = 0f;
			// The wait accumulates unscaled delta time each frame until it reaches 2 seconds.
			while(t < 2f)
			{
				t += TimeManagerUnscaled.UnScaledDeltaTime;	
				yield return null;
			}
			
			
			Viewport<ViewUI>.SetObjectViewPos(this, new Vector3(0.5f, 0.5f, 0.5f), 6);
			
			anim.Play(0, () =>
			{
				gameObject.SetActive(false);
				// This is called without a null check, so Show needs a non-null action.
				onFinishCallback();
			});	
		}
	}
}
