/*
 * A full-screen, half-transparent black image kept behind popups. Active shows or hides it, and
 * when it shows, it fades in from fully transparent to the normal colour.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using BriteVel;

namespace MaisonGUI
{
	public class PopupBG : MonoCached
	{
		private Image blackScreen;
		private Color normalColor = new Color(0f, 0f, 0f, 0.5f);

		#region MonoCached implementation

		protected override void Awake()
		{
			gameObject.layer = Settings.Layer.Index(Settings.Layer.Type.UI);
			blackScreen = gameObject.AddComponent<Image>();
			blackScreen.color = normalColor;
			RectTransform transform = GetComponent<RectTransform>();
			// Anchors from 0 to 1 stretch it across its parent.
			transform.anchorMin = Vector2.zero;
			transform.anchorMax = Vector2.one;
			ReInit();
		}

		#endregion

		public void Active(bool value)
		{
			gameObject.SetActive(value);
			// Stopping first keeps two fades from running when Active(true) is called twice.
			StopAllCoroutines();
			if (value)
				StartCoroutine(Animate());
		}

		private IEnumerator Animate()
		{
			Color from = new Color();
			float t = 0;
			while (t < 0.99f)
			{
				// Same easing as the popup slide but at rate 5, ending with a snap to the exact
				// colour.
				t = Mathf.Lerp(t, 1f, Time.unscaledDeltaTime * 5f);
				blackScreen.color = Color.Lerp(from, normalColor, t);
				yield return t;
			}
			blackScreen.color = normalColor;
		}
	}
}
