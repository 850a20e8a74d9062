/*
 * Maps each Layer.Type to a Unity layer index by its layer name. HouseUI resolves to the Water
 * layer, and a value with no case returns -1.
 */
namespace Settings
{
	public static class Layer
	{
		public enum Type
		{
			Ally,
			Enemy,
			UI,
			HouseUI,
		}

		public static int Index(Type type)
		{
			switch (type) 
			{
			case Type.Ally:  return UnityEngine.LayerMask.NameToLayer("Ally");
			case Type.Enemy: return UnityEngine.LayerMask.NameToLayer("Enemy");
			case Type.UI:    return UnityEngine.LayerMask.NameToLayer("UI");
			case Type.HouseUI:    return UnityEngine.LayerMask.NameToLayer("Water");
			}

			return -1;
		}
	}
}
