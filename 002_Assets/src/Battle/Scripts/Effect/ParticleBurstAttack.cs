/*
 * Keeps one scene instance whose serialized particle prefabs are replaced on Awake by stopped,
 * cleared copies. Static Burst picks a copy by attack power, and BurstNormal tints a fixed copy
 * yellow, before playing it at a position.
 */
using BriteVel;
using UnityEngine;

namespace Battle.Effect
{
	public class ParticleBurstAttack : MonoCached
	{
		private const float maxPower = 100f;
		private const int burstCount = 40;

		private static ParticleBurstAttack instance;

		[SerializeField] private ParticleSystem[] systems;

		protected override void Awake()
		{
			base.Awake();

			instance = this;

			for(int i = 0, len = systems.Length; i < len; i++)
			{
				ParticleSystem created = Instantiate(systems[i]);
				created.Stop();
				created.Clear();
				systems[i] = created;
			}
		}

		/// <summary>
		/// power 0~100
		/// </summary>
		public static void Burst(float power, Vector3 pos)
		{
			// Power is scaled against 100 and capped at 1. For example, with 4 systems, power 60
			// gives floor(0.6*4)=2, while power 100 or more gives 4, which the next line lowers to
			// the last index, 3.
			int index = Mathf.FloorToInt(Mathf.Min(power / maxPower, 1f) * instance.systems.Length);
			if(index >= instance.systems.Length) index--;
			ParticleSystem system = instance.systems[index];

			ParticalBurst.BurstSimple(system, pos, burstCount);
		}

		public static void BurstNormal(Vector3 pos)
		{		
			// This reads index 3, so at least four systems must be assigned.
			ParticalBurst.BurstColored(instance.systems[3], pos, Color.yellow, burstCount);
		}


		private void OnDestroy()
		{
			instance = null;
		}

	}
}
