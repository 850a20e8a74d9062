/*
 * Fills View's abstract hooks by forwarding each call to the matching static member of
 * Viewport<T>, so each concrete view type T uses its own Viewport<T>.
 */
using UnityEngine;

namespace BriteVel
{
	public class ViewGeneric<T> : View where T : ViewGeneric<T>, new()
	{
		public ViewGeneric() : base()
		{
		}

		protected override void DestroyViewport()
		{
			Viewport<T>.Destroy();
		}

		protected override RaycastHit Raycast(Vector2 viewPos)
		{
			return Viewport<T>.Raycast(viewPos);
		}

		protected override RaycastHit[] RaycastAll(Vector2 viewPos)
		{
			return Viewport<T>.RaycastAll(viewPos);
		}

		protected override RaycastHit[] SphereCastAll(Vector2 viewPos, float radius)
		{
			return Viewport<T>.SphereCastAll(viewPos, radius);
		}
	}
}
