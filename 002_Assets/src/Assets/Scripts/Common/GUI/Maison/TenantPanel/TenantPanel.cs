/*
 * Panel that shows one tenant: its unit icon, title and detail info, plus element-themed styling.
 * SetData chooses what is visible based on whether the tenant's unit has an id. It then sets the
 * element icon, background sprite and dot color from the unit's element. Subclasses add buttons on
 * top of this display.
 */
using UnityEngine;
using UnityEngine.UI;
using BriteVel;
using EldeVio;

namespace MaisonGUI
{
	public class TenantPanel : MonoCached
	{
		[SerializeField] private Image tenantFrame;
		[SerializeField] private TenantDetailInfo tenantDetail;
		[SerializeField] private Sprite elementBG_Fire;
		[SerializeField] private Sprite elementBG_Wood;
		[SerializeField] private Sprite elementBG_Water;
		[SerializeField] private Sprite elementBG_Nutrial;
		[SerializeField] private GameObject[] elementIcon;
		[SerializeField] private Image ColorTexture;
		[SerializeField] private Image DotsTexture;
		[SerializeField] private Text tenantTitle;
		
		/// <summary>
		/// Default dot tints per element, editable in the inspector, given as RGB values from 0 to
		/// 1 with full alpha.
		/// </summary>
		[SerializeField] private Color fire = new Color(0.976f, 0.509f, 0.505f);
		[SerializeField] private Color water = new Color(0.733f, 0.835f, 1);
		[SerializeField] private Color wood = new Color(0.494f, 0.729f, 0.494f);
		[SerializeField] private Color none = new Color(0.5f, 0.5f, 0.5f);

		public virtual void SetData(string title, EldeVio.House.Tenant tenant)
		{
			// An empty or null unit id means no tenant: the title and icon are hidden, and the
			// details get a default Ally so the previous tenant's data is replaced.
			if (!string.IsNullOrEmpty(tenant.ally.unit.id))
			{
				// Both the sprite and the material are taken from the icon instance returned by
				// the image manager.
				var iconInstance = House.ImageManagerUnit.GetIconInstance(tenant.ally.unit.id);
				tenantFrame.sprite = iconInstance.sprite;
				tenantFrame.material = iconInstance.material;
				
				var ally = tenant.ally;
				tenantDetail.SetData(ally);

				tenantFrame.gameObject.SetActive(true);
				tenantTitle.gameObject.SetActive(true);
				tenantTitle.text = title;
			}
			else
			{
				tenantTitle.gameObject.SetActive(false);
				tenantFrame.gameObject.SetActive(false);
				tenantDetail.SetData(new EldeVio.Battle.Ally());
			}

			// The element is read even for an empty tenant. Each named case turns on one entry of
			// elementIcon (0, 1 or 2) and sets the background sprite and dot tint. Any other
			// element hides all three icons and uses the neutral sprite and gray.
			switch (tenant.ally.unit.e)
			{
				case EldeVio.Battle.Property.Element.Fire:
					elementIcon[0].SetActive(true);
					elementIcon[1].SetActive(false);
					elementIcon[2].SetActive(false);
					ColorTexture.sprite = elementBG_Fire;
					DotsTexture.color = fire;
					break;
				case EldeVio.Battle.Property.Element.Water:
					elementIcon[0].SetActive(false);
					elementIcon[1].SetActive(true);
					elementIcon[2].SetActive(false);
					ColorTexture.sprite = elementBG_Wood;
					DotsTexture.color = water;
					break;
				case EldeVio.Battle.Property.Element.Wood:
					elementIcon[0].SetActive(false);
					elementIcon[1].SetActive(false);
					elementIcon[2].SetActive(true);
					ColorTexture.sprite = elementBG_Water;
					DotsTexture.color = wood;
					break;
				default:
					elementIcon[0].SetActive(false);
					elementIcon[1].SetActive(false);
					elementIcon[2].SetActive(false);
					ColorTexture.sprite = elementBG_Nutrial;
					DotsTexture.color = none;
					break;
			}
		}
	}
}
