/*
 * Adds Clone, which instantiates a copy; T must be the deriving class so that this casts to T.
 */
namespace BriteVel
{
	using UnityEngine;


	public class MonoCachedGeneric<T> : MonoCached where T : MonoCached
	{
		public virtual T Clone()
		{
			return (Instantiate(this as T));
		}
	}
}
