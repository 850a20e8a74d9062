namespace BriteVel.Asset
{
	// A unit of work of the queued asset loader (LoaderManager).
	public interface ILoader
	{
		// Advances the load; true while it is still working.
		bool Update();

		// Hands the loader to LoaderManager's queue.
		void Load();
	}
}
