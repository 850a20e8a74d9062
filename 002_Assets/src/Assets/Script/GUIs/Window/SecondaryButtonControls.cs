/*
 * Looks up the Window on its parent at Awake for subclasses.
 */
namespace MaisonGUI {

	using UnityEngine;

	public class SecondaryButtonControls : MonoBehaviour {

		[SerializeField] protected Window window;

		private void Awake() {
			window = transform.parent.GetComponent<Window>();
		}
	}
}
