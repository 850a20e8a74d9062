/*
 * On Awake, copies the serialized particle systems, stops and clears each copy, and maps them to
 * elements. Static Burst then looks up the copy for an element and plays it at a position, shifted
 * for Water and Fire.
 */
using System.Collections.Generic;
using BriteVel;
using UnityEngine;
using EldeVio.Battle.Property;

namespace Battle.Effect
{
	public class ParticleBurstElement : MonoCached
	{
		private static ParticleBurstElement instance;

		[SerializeField] private ParticleSystem[] systems;
		private Dictionary<Element, ParticleSystem> dic = new Dictionary<Element, ParticleSystem>();

		protected override void Awake()
		{
			base.Awake();

			instance = this;

			for(int i = 0, len = systems.Length; i < len; i++)
			{				
				ParticleSystem created = Instantiate(systems[i]);
				created.Stop();
				created.Clear();

				// Array order decides the element: index 0 is Water, 1 is Fire and 2 is Wood. Any
				// later index gets no dictionary entry.
				switch(i)
				{
					case 0:
						dic.Add(Element.Water, created);
						break;
					case 1:
						dic.Add(Element.Fire, created);
						break;
					case 2:
						dic.Add(Element.Wood, created);
						break;
				}

			}
		}

		public static void Burst(Element elem, Vector3 pos)
		{
			const int burstCount = 40;

			switch(elem)
			{
				case Element.Water:
				case Element.Fire:
					// Water and Fire bursts start 1.28 lower and 1 back along z from pos. An
					// element without an entry makes the dictionary lookup throw.
					ParticalBurst.BurstSimple(instance.dic[elem], pos - new Vector3(0f,1.28f,1f), burstCount);
					break;
				default:
					ParticalBurst.BurstSimple(instance.dic[elem], pos, burstCount);
					break;
			}
		}

		private void OnDestroy()
		{
			instance = null;
		}
	}
}
