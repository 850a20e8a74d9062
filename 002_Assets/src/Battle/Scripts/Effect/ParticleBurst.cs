/*
 * Defines an empty pooled base class for effects, plus static helpers that move a particle system
 * to a point, reseed it and start particles there.
 */
using BriteVel;
using UnityEngine;

namespace Battle.Effect
{
	public abstract class Effect : PoolItemComponent
	{
		protected Effect(){}
	}

	public static class ParticalBurst
	{
		public static void BurstColored(ParticleSystem particle, Vector3 pos, Color color, int particleCount)
		{
			particle.startColor = color;			
			particle.transform.position = pos;

			// A new random seed on each call makes repeated bursts at the same spot look
			// different.
			particle.randomSeed = (uint)Random.Range(0,int.MaxValue);
			particle.Emit(particleCount);
		}

		public static void BurstSimple(ParticleSystem particle, Vector3 pos, int particleCount)
		{
			particle.transform.position = pos;
			particle.randomSeed = (uint)Random.Range(0,int.MaxValue);
			particle.Play();
		}		


	}
}
