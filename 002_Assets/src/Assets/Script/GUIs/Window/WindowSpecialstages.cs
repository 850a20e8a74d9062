/*
 * Special stages window: hides the resource label on show and on return from the stack, and hides
 * the minimap while open, bringing it back on hide.
 */
namespace MaisonGUI
{
	using UnityEngine;

	public class WindowSpecialstages : Window
	{
		protected override void FromStack()
		{
			base.FromStack();

			SpecialResource.Hide();
		}

		public override void Show()
		{
			base.Show();

			SpecialResource.Hide();
			Minimap.Hide();
		}

		public override void Hide()
		{
			base.Hide();

			Minimap.ShowUp();
		}

	}
}
