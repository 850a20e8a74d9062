/*
 * Parents this object under its chosen canvas layer when it starts.
 */
namespace MaisonGUI {
	using UnityEngine;
	using BriteVel;

	public class CanvasLayerAssigner : MonoCached {
		[SerializeField] private CanvasLayers.Layer layer;

		private void Start() {
			CanvasLayers.AddToLayer( layer, this );
		}
	}
}
