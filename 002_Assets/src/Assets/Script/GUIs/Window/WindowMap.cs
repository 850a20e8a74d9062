/*
 * Map window variant: switches the resource label to stars, shows the minimap and hides the house
 * scene while open, restoring the house scene on hide.
 */
namespace MaisonGUI {
	using UnityEngine;

	public class WindowMap : Window {
		public override void Show() {
			SpecialResource.SetResource( SpecialResource.ResourceType.Stars );
			base.Show();

			Minimap.ShowUp();

			House.HouseScene.Visible(false);
		}

		protected override void FromStack() {
			SpecialResource.SetResource( SpecialResource.ResourceType.Stars );
			base.FromStack();

			House.HouseScene.Visible(false);
		}

		public override void Hide() {
			base.Hide();

			Minimap.Hide();

			House.HouseScene.Visible(true);
		}
	}
}
