/*
 * Component that serializes a Bezier and exposes it; Clone returns a BezierMono copy.
 */
namespace BriteVel
{
	using UnityEngine;


	public class BezierMono : MonoCachedGeneric<BezierMono>
	{
		[SerializeField]
		private Bezier curve;


		public Bezier Curve
		{
			get
			{
				return curve;
			}
		}
	}
}
