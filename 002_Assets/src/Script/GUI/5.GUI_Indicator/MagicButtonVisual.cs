/*
 * Appearance of a magic button: an icon sprite, plus objects and renderers that switch between a
 * ready look and a disabled look.
 */
using BriteVel;
using UnityEngine;
using Property = EldeVio.Battle.Property;

namespace Battle.GUI
{
	public class MagicButtonVisual : MonoCachedGeneric<MagicButtonVisual>
	{
		[SerializeField]
		private SpriteRenderer iconRenderer;

		[SerializeField]
		private GameObject[] HideObject;

		[SerializeField]
		private SpriteRenderer[] ColorChangeRenderer;

		private SpriteRenderer[] sprites = new SpriteRenderer[0];

		private Color[] originalColors = new Color[0];

		public void Flip()
		{
			// Mirrors the button horizontally by setting the x scale to -1, replacing any previous
			// scale.
			selfTransform.localScale = new Vector3(-1f, 1f, 1f);
		}

		/// <summary>
		/// Only the icon is applied; the element argument is not read here.
		/// </summary>
		public void SetElement(Property.Element element, Sprite icon)
		{
			iconRenderer.sprite = icon;
		}

		public void MultiplyColor(Color color)
		{
		}

		/// <summary>
		/// true shows every HideObject entry and tints each ColorChangeRenderer white. false hides
		/// those objects and tints the renderers mid-grey (128) at full alpha.
		/// </summary>
		public void SetState(bool flag)
		{
			if (flag)
			{
				for (int i = 0; i < HideObject.Length; i++)
				{
					HideObject[i].SetActive(true);
				}
				for (int j = 0; j < ColorChangeRenderer.Length; j++)
				{
					ColorChangeRenderer[j].color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
				}
			}
			else
			{
				for (int k = 0; k < HideObject.Length; k++)
				{
					HideObject[k].SetActive(false);
				}
				for (int l = 0; l < ColorChangeRenderer.Length; l++)
				{
					ColorChangeRenderer[l].color = new Color32(128, 128, 128, byte.MaxValue);
				}
			}
		}
	}
}
