/*
 * Scene-singleton pause button positioned through the viewport helper, with a clickable 2x2 bound
 * around its first child. Clicks invoke a static delegate that callers add to through Subscribe.
 */
namespace Battle.GUI
{
	using System;
	using BriteVel;
	using UnityEngine;
	public class PauseButton : SceneSingelton<PauseButton>
	{
		private static System.Action globalOnClick = null;

		protected override void Awake()
		{
			base.Awake();
			BriteVel.Viewport<ViewUI>.SetObjectViewPos(this,
															new Vector3(1.0f, 1.0f),
															8,
					                                        new Vector3(-0.25f, -0.5f));

			ScreenButton button = gameObject.AddComponent<ScreenButton>();
			button.SetBound(new Bounds(transform.GetChild(0).localPosition,
			                           new Vector2(2, 2)));

			button.SubscribeOnClick(() =>
			{
				if (globalOnClick != null)
				{
					globalOnClick();
				}
			});
		}

		public static void Subscribe(System.Action onClick)
		{
			globalOnClick += onClick;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Subscribers are dropped along with the button, so they must subscribe again to the
			// next one.
			globalOnClick = null;
		}
	}
}
