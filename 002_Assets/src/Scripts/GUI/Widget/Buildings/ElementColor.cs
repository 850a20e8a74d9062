/*
 * Tints the attached Image by battle element. It uses inspector-set colors for fire, water and
 * wood, and a grey fallback for any other element and for Clear.
 */
namespace MaisonGUI
{
	using UnityEngine;
	using UnityEngine.UI;

	using BriteVel;

using EldeVio.Battle.Property;



	[RequireComponent(typeof(Image))]
	public class ElementColor : MonoCached 
	{
		
		/// <summary>
		/// Last chosen color, kept so ChangeColor can apply it to the Image it looks up on each
		/// call.
		/// </summary>
		private Color color;
		[SerializeField] private Color fireColor = new Color(249/255f, 130/255f, 129/255f, 1);
		[SerializeField] private Color waterColor = new Color(187/255f, 213/255f, 1, 1);
		[SerializeField] private Color woodColor = new Color(126/255f, 186/255f, 126/255f, 1);
		[SerializeField] private Color noneColor = new Color(0.5f, 0.5f, 0.5f, 1);

		public void SetElement(Element element) 
		{
			switch(element)
			{
				case Element.Fire: color = fireColor; break;
				case Element.Water: color = waterColor; break;
				case Element.Wood: color = woodColor; break;
				default: color = noneColor; break;
			}
			ChangeColor();
		}
		
		public void Clear() 
		{
			color = noneColor;
			ChangeColor();
		}

		private void ChangeColor()
		{
			// RequireComponent keeps an Image on this object, which this lookup relies on.
			Image image = GetComponent<Image>();
			image.color = color;
		}
	}
}
