/*
 * Singleton panel holding one button per battle item near the top-left of the UI view.
 */
using BriteVel;
using UnityEngine;

namespace Battle.GUI
{
	public class ItemPanel : SceneSingelton<ItemPanel>
	{
		protected override void Awake()
		{
			base.Awake();
			// Top-left viewport corner at depth 8, shifted 3.25 right and 0.25 down.
			Vector3 v = Viewport<ViewUI>.ViewportToWorld(new Vector3(0f, 1f), 8);
			v.x += 3.25f;
			v.y -= 0.25f;
			Position = v;
		}
		/// <summary>
		/// Works through the scene instance, so the panel must exist before this is called.
		/// </summary>
		public static void SetItems(EldeVio.Battle.BattleItem[] items)
		{
			instance.BuildPanel(items);
		}

		/// <summary>
		/// Buttons are half scale and spaced 2 units apart, the first at x 2. The panel then moves
		/// 1 unit down and is assigned to the UI view.
		/// </summary>
		private void BuildPanel(EldeVio.Battle.BattleItem[] items)
		{
			Vector2 position = new Vector2();
			int i = 0;
			while (i < items.Length)
			{
				ItemPanelButton itemPanelButton = MonoCached.Build<ItemPanelButton>();
				itemPanelButton.selfTransform.localScale = new Vector3(0.5f, 0.5f, 1f);
				itemPanelButton.SetItem(items[i]);
				position.x += 2f;
				AddChild(itemPanelButton, position);
				i++;
			}
			Position += new Vector3(0f, -1f);
			Viewport<ViewUI>.AssignToView(this);
		}
	}
}
