/*
 * Shows a hall room's tenant sprite or its empty-room object. The emotion particle systems are
 * moved under the tenant sprite, and one picked at random plays while a tenant is shown.
 */
using UnityEngine;
using EldeVio.Battle.Property;

namespace House
{
	// A room of the house's hall: shows its tenant, or that it is empty.
	public class HouseTenantRoom : MonoBehaviour
	{
		[SerializeField] private SpriteRenderer tenantRenderer;
		[SerializeField] private GameObject emptyRoom;

		/// <summary>
		/// This stays empty until SetEmotions is called, so the loops and the random pick do
		/// nothing before then.
		/// </summary>
		private ParticleSystem[] emotions = new ParticleSystem[0];

		public void SetEmotions(ParticleSystem[] emotions)
		{
			this.emotions = emotions;
			for (int i = 0; i < emotions.Length; i++)
			{
				emotions[i].transform.SetParent(tenantRenderer.transform, false);
				emotions[i].Stop();
			}
		}

		public void SetTenantIcon(ImageManagerUnit.UnitIcon icon, int roomIndex, Element element)
		{
			tenantRenderer.sprite = icon.sprite;
			tenantRenderer.sharedMaterial = icon.material;
			tenantRenderer.gameObject.SetActive(true);
			emptyRoom.SetActive(false);
			if (emotions.Length > 0)
			{
				// Only the picked one is started, and effects already playing are not stopped
				// here.
				emotions[Random.Range(0, emotions.Length)].Play();
			}
		}

		public void SetEmpty(int roomIndex)
		{
			for (int i = 0; i < emotions.Length; i++)
			{
				emotions[i].Stop();
			}
			tenantRenderer.gameObject.SetActive(false);
			emptyRoom.SetActive(true);
		}
	}
}
