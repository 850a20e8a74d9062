/*
 * Rotates the transform about z between two angles by lerping the quaternion components of two
 * z-rotations that Awake builds.
 */
namespace BriteVel
{
	using UnityEngine;


	/// <summary>
	/// 2D旋转插值
	/// </summary>
	public class InterpolatorRotation2D : InterpolatorSingleFunction
	{
		[SerializeField]
		private float from;


		[SerializeField]
		private float to;


		private Quaternion From;


		private Quaternion To;


		private bool isNegative;


		public InterpolatorRotation2D()
		{}


		protected override void Interpolate (float f)
		{
			Quaternion _localRotation;
			_localRotation.x = 0;
			_localRotation.y = 0;
			if (isNegative)
			{
				// Lerps toward -To, which is the same rotation, so the turn takes the short way.
				_localRotation.z = From.z - (To.z + From.z) * f;
				_localRotation.w = From.w - (To.w + From.w) * f;
			}
			else
			{
				_localRotation.z = From.z + (To.z - From.z) * f;
				_localRotation.w = From.w + (To.w - From.w) * f;
			}
			selfTransform.localRotation = _localRotation;
		}


		protected override void OnPlay ()
		{}


		protected override void Awake ()
		{
			base.Awake ();
			From = Rotation2D(from);
			To = Rotation2D(to);
			// A negative dot product marks the long way round: going from 0 to 270 gives a dot of
			// about -0.707, so the turn is 90 the other way.
			isNegative = (From.z * To.z + From.w * To.w) < 0;
		}


		private Quaternion Rotation2D(float angleInRadians)
		{
			// Half of π/180, so 90 yields (0, 0, 0.7071, 0.7071).
			angleInRadians *= 0.5f * 0.017453292f;
			return new Quaternion(0f, 0f, Mathf.Sin(angleInRadians), Mathf.Cos(angleInRadians));
		}
	}
}
