/*
 * Shared base for result screens that exist once per scene: Awake builds a hidden input blocker
 * and hides the screen, and Activate later shows or hides the two together.
 */
using UnityEngine;
using BriteVel;

namespace Battle.GUI {
	public abstract class ResultScreen<T> : SceneSingelton<T> where T : SceneSingelton<T> {
		ScreenBlocker inputBlocker;

		protected override void Awake ()
		{
			base.Awake();
			inputBlocker = ScreenBlocker.BuildScreenBlocker();
            inputBlocker.SetActive(false);

            gameObject.SetActive(false);
        }

        protected void Activate(bool value)
        {
            if(value)
                inputBlocker.Activate<ViewUI> (5, 1.0f);

            gameObject.SetActive(value);
            inputBlocker.SetActive(value);
        }
	}
}
