/*
 * At Awake, points this canvas at the UI viewport's camera, takes the plane distance from the z of
 * Viewport<ViewUI>.ViewportToWorld, and recenters its rect.
 */
namespace House {

	using UnityEngine;
	using BriteVel;

	[RequireComponent( typeof( Canvas ) )]
	public class CanvasManager : MonoCached {
		protected override void Awake()
		{
			base.Awake();

			var camera = Viewport<ViewUI>.View.Camera;
			var canvas = GetComponent<Canvas>();
			canvas.worldCamera = camera;

			canvas.planeDistance = Viewport<ViewUI>.ViewportToWorld(Vector2.zero, 4).z;

			canvas.GetComponent<RectTransform>().localPosition = Vector2.zero;
		}
	}
}
