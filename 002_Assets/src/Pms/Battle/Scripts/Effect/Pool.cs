/*
 * A pooled, animated effect looked up by its ID key. Each Play overload starts an animation state
 * on the cached wrapper, optionally with timed actions, and passes a final callback that calls
 * Acquire.
 */
using System.Collections.Generic;
using UnityEngine;
using BriteVel;

namespace Battle.Effect
{
	public class Pool : PoolItemDictionary<Pool.ID, Pool>
	{
		public enum ID
		{
			NONE = 0,
			HandPointer,
			SmokePoof,
			SmokeSummon,
			Placement4,
			Placement5,
		}

		[SerializeField] private AnimationWrapper anim;
		[SerializeField] private ID key;

		public override ID Key
		{
			get
			{
				return key;
			}
			protected set
			{
				key = value;
			}
		}	

		protected override void PoolEventInternal(BriteVel.PoolEvent poolEvent)
		{
			switch(poolEvent)
			{
				case BriteVel.PoolEvent.Prefab:
					// The wrapper is fetched only when none was assigned in the inspector.
					if(anim == null) anim = GetComponent<AnimationWrapper>();
					break;
			}
		}	

		public void Play()
		{
			anim.Play(0, null, () =>
			{
				Acquire();
			});
		}

		/// <summary>
		/// Timed actions are keyed by time in a sorted list. The parameterless Play passes null
		/// instead.
		/// </summary>
		public void Play(int stateIndex, SortedList<float, System.Action> actList)
		{
			anim.Play(stateIndex, actList, () =>
			{
				Acquire();
			});
		}

		public void Play(int stateIndex, float eventTime, System.Action eventAct)
		{
			anim.Play(stateIndex, eventTime, eventAct, () =>
			{
				Acquire();
			});
		}
	}
}
