/*
 * Moves the local position along a Route built from the points given to SetPolyline; SetPolyline
 * must be called before Play, since OnPlay reads the route.
 */
using UnityEngine;

namespace BriteVel
{
	public class InterpolatorPolyline : InterpolatorSingleFunction
	{
		private Route polyline;

		public void SetPolyline(Vector3[] polyline)
		{
			this.polyline = new Route(polyline);
		}

		protected override void Interpolate(float f)
		{
			this.selfTransform.localPosition = this.polyline.GetPositionByT(f);
		}

		protected override void OnPlay()
		{
			this.selfTransform.localPosition = this.polyline.GetPositionByT(0);	
		}
	}
}
