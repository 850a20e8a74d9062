/*
 * Furniture slot button on the room board that also shows an indicator object while selected.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI
{
	public class WindowRoomFurnitureSlot : FurnitureButton
	{
		[SerializeField] private Image indicator;
		
		public override void Select(bool value)
		{
			base.Select(value);
			indicator.gameObject.SetActive(value);
		}
	}
}
