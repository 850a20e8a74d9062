/*
 * Mirrors the ally side for enemies. Its layer comes from the Enemy layer setting in the static
 * constructor, its opponent layer is the ally side's layer, and its units get UnitPoolEnemy
 * components.
 */
using UnityEngine;
using Settings;

namespace Battle
{
	public class ConflictSideEnemy : ConflictSideGeneric<ConflictSideEnemy, UnitEnemy>
	{
		#region Static

		static ConflictSideEnemy()
		{
			layer = Settings.Layer.Index(Settings.Layer.Type.Enemy);
		}

		public static int layer { get; private set; }

		#endregion Static

		public override int Layer { get { return layer; } }
		public override Color Color { get { return new Color(0.349f, 0.5568f, 0.7621f, 1f); } }
		public override int OpponentLayer { get { return Battle.ConflictSideAlly.layer; } }
		protected override UnitPool<UnitEnemy> AddPoolComponent(GameObject go) { return go.AddComponent<UnitPoolEnemy>(); }
	}
}
