/*
 * Room-slot tenant button whose Select passes straight through to the base button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI
{
	public class TenantButtonRoom : TenantButton
	{
		[SerializeField] private Image indicator;

		public override void Select(bool value)
		{
			base.Select(value);
		}
	}
}
