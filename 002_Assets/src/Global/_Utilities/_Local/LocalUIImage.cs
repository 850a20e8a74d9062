/*
 * Shows a per-language sprite on a UI Image, chosen by the Language enum value (zh 0, jp 1, en 2),
 * and fits the rect to that sprite.
 */
namespace BriteVel
{
	using UnityEngine;
	using UnityEngine.UI;


	[RequireComponent(typeof(Image))]
	[ExecuteInEditMode]
	public class LocalUIImage : MonoBehaviour, LocalManager.Subscriber
	{
		[SerializeField]
		Vector2 posOffset;


		[SerializeField]
		private Sprite[] spriteArray;


		void LocalManager.Subscriber.OnLocalChanged()
		{
			int langIndex = (int)LocalManager.CurrentLanguage;
			// A shorter array leaves the image unchanged.
			if (langIndex < spriteArray.Length)
			{
				Sprite sp = spriteArray[langIndex];
				Image image = GetComponent<Image>();
				image.sprite = sp;
				image.raycastTarget = true;

				if (sp != null)
				{
					// 锚点调整
					Bounds spBounds = sp.bounds;
					Vector2 spCenter = new Vector3(spBounds.center.x / spBounds.size.x, spBounds.center.y / spBounds.size.y);
					RectTransform rt = image.GetComponent<RectTransform>();
					// Copies the sprite's own pivot. A sprite centred on its origin gives (0.5,
					// 0.5), and one whose origin is its bottom-left corner gives (0, 0).
					Vector2 p = new Vector2(0.5f, 0.5f) - spCenter;
					rt.pivot = p;
					// 大小调整
					rt.sizeDelta = spBounds.size * 100f;
					rt.anchoredPosition = posOffset;
				}
			}
		}


		private void Awake()
		{
			LocalManager.Subscribe(this);
		}


		private void OnDestroy()
		{
			LocalManager.UnSubscribe(this);
		}
	}
}
