/*
 * Defines a neutral side that uses layer 0 for both its own layer and its opponent layer. It is
 * gray, accepts any UnitBase and pools units with UnitPoolNetrual.
 */
using EldeVio;

namespace Battle
{
	public class ConflictSideNeutral : ConflictSideGeneric<ConflictSideNeutral, UnitBase>
	{
		#region Static

		static ConflictSideNeutral()
		{
			layer = 0;
		}

		public static int layer { get; private set; }

		#endregion Static

		public override int Layer { get { return layer; } }
		public override UnityEngine.Color Color { get { return UnityEngine.Color.gray; } }
		public override int OpponentLayer { get { return 0; } }
		protected override UnitPool<UnitBase> AddPoolComponent(UnityEngine.GameObject go) { return go.AddComponent<UnitPoolNetrual>(); }
	}
}
