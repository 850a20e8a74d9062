/*
 * One tenant slot button: SetTenant shows the tenant's unit icon, Clear empties and hides the
 * image, and Select toggles the selection indicator.
 */
namespace MaisonGUI
{
	using UnityEngine;
	using UnityEngine.UI;

	[RequireComponent(typeof(Button))]
	public class FusionTenantButton
		: BriteVel.MonoCached
	{
		[SerializeField]
		private GameObject selectionIndicator;

		[SerializeField]
		private Image tenantImage;

		public void Subscribe( System.Action action )
		{
			// Each call adds one more click listener, and none are removed here.
			GetComponent<Button>().onClick.AddListener( () => { action(); } );
		}

		public void SetTenant( EldeVio.House.Tenant tenant )
		{
			var unitIcon = House.ImageManagerUnit.GetIconInstance ( tenant.ally.unit.id );

			// Sprite and material are both copied from the icon instance, so the slot renders the
			// same way as the icon.
			tenantImage.sprite = unitIcon.sprite;
			tenantImage.material = unitIcon.material;

			tenantImage.enabled = true;
		}

		public void Select( bool value )
		{
			selectionIndicator.SetActive ( value );
		}

		public void Clear()
		{
			tenantImage.sprite = null;
			tenantImage.material = null;

			tenantImage.enabled = false;
		}
	}
}
