/*
 * Defines the ally side of a conflict. The static constructor reads the ally layer index once, the
 * opponent layer is the enemy side's static layer, and units get a UnitPoolAlly component.
 * CommandAllGoBack tells each ally in activeObjectSet's StampArray to go back.
 */
using UnityEngine;
using Settings;

namespace Battle
{
	public class ConflictSideAlly : ConflictSideGeneric<ConflictSideAlly, UnitAlly>
	{
		#region Static

		static ConflictSideAlly()
		{
			layer = Settings.Layer.Index(Settings.Layer.Type.Ally);
		}

		public static int layer { get; private set; }

		#endregion Static

		public override int Layer { get { return layer; } }
		/// <summary>
		/// Green: RGB 50, 255, 65 out of 255.
		/// </summary>
		public override Color Color { get { return new Color(50f/255f, 1f, 65f/255f, 1f); } }
		public override int OpponentLayer { get { return Battle.ConflictSideEnemy.layer; } }
		protected override UnitPool<UnitAlly> AddPoolComponent(GameObject go) { return go.AddComponent<UnitPoolAlly>(); }

		public static void CommandAllGoBack()
		{
			foreach (var ally in activeObjectSet.StampArray()) ally.CommandGoBack();
		}
	}
}
