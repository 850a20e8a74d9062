/*
 * Extends LocalUIFont to also set the Text to the string for id, or INVALID when the id is
 * missing.
 */
namespace BriteVel
{
	using UnityEngine;


	[ExecuteInEditMode]
	public class LocalUIText : LocalUIFont
	{
		[SerializeField]
		private string id;


		protected override void OnLanguageChanged()
		{
			base.OnLanguageChanged();
			uiText.text = LocalManager.GetText(id);
		}
	}
}
