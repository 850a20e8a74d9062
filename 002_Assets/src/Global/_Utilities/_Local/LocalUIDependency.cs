/*
 * In Awake, sets the object's active state from whether the current language matches language.
 */
namespace BriteVel
{
	using UnityEngine;


	public class LocalUIDependency : MonoBehaviour
	{
		[SerializeField]
		private LocalFile.Language language;


		[SerializeField]
		private bool isActive;


		private void Awake()
		{
			// With isActive false the object is hidden in that language and left alone in the
			// others.
			if (LocalManager.CurrentLanguage == language)
			{
				gameObject.SetActive(isActive);
			}else if (isActive)
			{
				gameObject.SetActive(false);
			}
		}
	}
}
