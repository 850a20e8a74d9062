/*
 * Moves the local position in a straight line from From to To. Interpolate blends each axis, so f
 * = 0.5 gives the midpoint; OnPlay snaps to From first.
 */
using UnityEngine;

namespace BriteVel
{
	public class InterpolatorPosition : InterpolatorSingleFunction
	{
		[SerializeField]
		public Vector3 From;

		[SerializeField]
		public Vector3 To;

		protected override void Interpolate(float f)
		{
			Vector3 result;
			result.x = this.From.x + (this.To.x - this.From.x) * f;
			result.y = this.From.y + (this.To.y - this.From.y) * f;
			result.z = this.From.z + (this.To.z - this.From.z) * f;

			this.selfTransform.localPosition = result;
		}

		protected override void OnPlay()
		{
			this.selfTransform.localPosition = this.From;	
		}
	}
}
