namespace BriteVel
{
	// Lifecycle events that PoolManager sends to the pooled items and their components.
	public enum PoolEvent
	{
		NONE,
		Prefab,
		Awake,
		Start,
		Activated,
		Deactivated,
		PoolReady,
		PoolDestroyed,
	}

	public interface IPoolItem
	{
		void IPoolEvent(PoolEvent poolEvent);
	}
}
