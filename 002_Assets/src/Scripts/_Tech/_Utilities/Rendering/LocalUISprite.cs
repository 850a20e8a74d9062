/*
 * Shows a per-language sprite on a SpriteRenderer, chosen by the Language enum value (zh 0, jp 1,
 * en 2), whenever LocalManager notifies.
 */
namespace BriteVel
{
	using UnityEngine;


	[ExecuteInEditMode]
	[RequireComponent(typeof(SpriteRenderer))]
	public class LocalUISprite : MonoBehaviour, LocalManager.Subscriber
	{
		[SerializeField]
		private Sprite[] spriteArray;


		void LocalManager.Subscriber.OnLocalChanged()
		{
			int langIndex = (int)LocalManager.CurrentLanguage;
			// Languages beyond the array keep the current sprite.
			if (langIndex < spriteArray.Length)
			{
				Sprite sp = spriteArray[langIndex];
				SpriteRenderer sprite = GetComponent<SpriteRenderer>();
				sprite.sprite = sp;
			}
		}


		private void Awake()
		{
			LocalManager.Subscribe(this);
		}
	}
}
