/*
 * Keeps the house's tenant rooms in step with the user's tenant team. On Awake it subscribes to
 * team updates and gives each room its own cloned set of emotion particle effects. Each update
 * fills room i from tenant i, or marks that room empty when the tenant has no id.
 */
using UnityEngine;
using EldeVio.House;
using BriteVel;

namespace House
{
	/**
	 * Add this to HouseTenantRooms holdel object
	*/
	public class HouseTenantRoomManager : MonoBehaviour, ISubscriberDataOnly<Tenant[]> {

		[SerializeField] private HouseTenantRoom[] rooms;
		[SerializeField] private ParticleSystem[] emotions;

		void ISubscriberDataOnly<Tenant[]>.Event(Tenant[] tenantsAll) {
			// Rooms are indexed by tenant position, so rooms needs at least as many entries as
			// tenantsAll.
			for (var i = 0; i < tenantsAll.Length; i++) {
				if(tenantsAll[i].id != null) {
					var ten = tenantsAll[i];
					rooms[i].SetTenantIcon(ImageManagerUnit.GetIconInstance(ten.ally.unit.id), i, ten.ally.unit.e);
				} else {
					rooms[i].SetEmpty(i);
				}
			}
		}

		private void Awake() {
			UserDataTenants.SubscribeToTeam(this);
			for (var i = 0; i < rooms.Length; i += 1) {
				// Fresh clones per room, so rooms never share one particle system.
				var emos = new ParticleSystem[emotions.Length];
				for (var j = 0; j < emos.Length; j += 1) {
					emos[j] = GameObject.Instantiate(emotions[j]) as ParticleSystem;
				}
				rooms[i].SetEmotions(emos);
			}
		}
    }
}
