/*
 * Applies the current language's font to a UI Text and keeps it updated through LocalManager's
 * subscription.
 */
namespace BriteVel
{
	using UnityEngine;
	using UnityEngine.UI;


	[RequireComponent(typeof(Text))]
	[ExecuteInEditMode]
	public class LocalUIFont : MonoBehaviour, LocalManager.Subscriber
	{
		protected Text uiText;


		void LocalManager.Subscriber.OnLocalChanged()
		{
			OnLanguageChanged();
		}


		private void Awake()
		{
			// 字体
			if (uiText == null)
			{
				uiText = gameObject.GetComponent<Text>();
				if (uiText == null)
				{
					Debug.LogError(GetType() + " object: " + gameObject.name + " doesn't have UnityEngine.UI.Text component");
				}
			}
			uiText.raycastTarget = true;
			uiText.fontStyle = FontStyle.Normal;
			// If a file is already loaded, this calls OnLanguageChanged at once.
			LocalManager.Subscribe(this);
		}


		protected virtual void OnLanguageChanged()
		{
			Font font = LocalManager.GetFont();
			// Without a registered font, the Text keeps its current one.
			if (font != null)
			{
				uiText.font = font;
			}
		}


		private void OnDestroy()
		{
			// Leaves LocalManager's static set so a destroyed component is no longer notified.
			LocalManager.UnSubscribe(this);
		}
	}
}
