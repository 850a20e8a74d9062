/*
 * Blends the local rotation between two Euler angles, which Awake converts to quaternions. The
 * blend is a component-wise linear mix rather than a spherical one.
 */
using UnityEngine;

namespace BriteVel
{
	public class InterpolatorRotation : InterpolatorSingleFunction
	{
		[SerializeField]
		private Vector3 eulerFrom;

		[SerializeField]
		private Vector3 eulerTo;

		private Quaternion From;
		private Quaternion To;
		private bool isNegative;

		protected override void Interpolate(float f)
		{
			Quaternion result;

			// A negative dot product means the two quaternions lie in opposite hemispheres. Since
			// q and -q describe the same rotation, the blend then heads for -To instead; From +
			// (-To - From) * f expands to the subtracted form below.
			if (this.isNegative)
			{
				result.x = this.From.x - (this.To.x + this.From.x) * f;
				result.y = this.From.y - (this.To.y + this.From.y) * f;
				result.z = this.From.z - (this.To.z + this.From.z) * f;
				result.w = this.From.w - (this.To.w + this.From.w) * f;
			}
			else
			{
				result.x = this.From.x + (this.To.x - this.From.x) * f;
				result.y = this.From.y + (this.To.y - this.From.y) * f;
				result.z = this.From.z + (this.To.z - this.From.z) * f;
				result.w = this.From.w + (this.To.w - this.From.w) * f;
			}

			this.selfTransform.localRotation = result;
		}

		protected override void Awake()
		{
			base.Awake();

			this.From = Quaternion.Euler(this.eulerFrom);
			this.To = Quaternion.Euler(this.eulerTo);

			this.isNegative = (this.From.x * this.To.x + this.From.y * this.To.y + this.From.z * this.To.z + this.From.w * this.To.w) < 0;
		}

		protected override void OnPlay()
		{
			this.selfTransform.localRotation = this.From;
		}
	}
}
