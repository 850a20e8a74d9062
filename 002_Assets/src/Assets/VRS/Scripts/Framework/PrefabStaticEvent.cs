namespace BriteVel
{
	public enum PrefabStaticEventType
	{
		Init,
		Clear,
	}

	// A prefab that PrefabStatic keeps loaded: told when it is loaded and cleared.
	public interface IPrefabStatic
	{
		void PrefabStaticEvent(PrefabStaticEventType eventType);
	}

	// Names the Resources path of a PrefabStatic prefab.
	public interface IPrefabStaticPath
	{
		string GetPath();
	}
}
