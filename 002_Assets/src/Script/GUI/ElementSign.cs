/*
 * Pins this object to the top-left corner of the UI viewport when it wakes.
 */
namespace Battle.GUI
{
	public class ElementSign : BriteVel.MonoCached
	{
		protected override void Awake()
		{
			base.Awake();
            UnityEngine.Vector3 vec = BriteVel.Viewport<ViewUI>.ViewportToWorld(new UnityEngine.Vector3(0f, 1f), 8);
            Position = vec;
		}
	}
}
