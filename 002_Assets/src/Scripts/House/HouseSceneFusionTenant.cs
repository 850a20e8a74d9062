/*
 * Shows one tenant on a fusion display. It looks the tenant up by id and passes the unit to the
 * card sprite, anchored at the bottom centre. If an element renderer is assigned, it also tints
 * that renderer by the unit's element.
 */
using UnityEngine;
using BriteVel;

namespace House
{
	public class HouseSceneFusionTenant : MonoCached {
		[SerializeField] private TenantCardSprite tenantSprite;
		[SerializeField] private SpriteRenderer elementColor;

		public void SetData(string tenantId) {
			var t = UserDataTenants.GetTenantById(tenantId);
			this.tenantSprite.SetUnit(t.ally.unit, new Vector2(0.5f, 0.0f));

            // The element renderer is optional; without it only the sprite is updated.
            if (this.elementColor != null) {
                // Pink is the default; only Wood (green) and Water (cyan) replace it.
                Color color = new Color32(255, 175, 175, 255);

                switch (t.ally.unit.e) {
                    case EldeVio.Battle.Property.Element.Wood:
                        color = new Color32(175, 255, 175, 255);
                        break;
                    case EldeVio.Battle.Property.Element.Water:
                        color = new Color32(175, 255, 255, 255);
                        break;
                }

                this.elementColor.color = color;
            }
        }

		public void Active(bool value) {
			this.gameObject.SetActive(value);
		}
    }
}
