/*
 * Interpolates localScale linearly from From to To by the factor the function gives.
 */
namespace BriteVel
{
	using UnityEngine;


	/// <summary>
	/// 缩放－线性
	/// </summary>
	public class InterpolatorScale : InterpolatorSingleFunction
	{
		[SerializeField]
		public Vector3 From;


		[SerializeField]
		public Vector3 To;


		public InterpolatorScale()
		{}


		protected override void Interpolate (float f)
		{
			Vector3 _out;
			// With From (1,1,1), To (2,2,2) and f 0.5, the scale is (1.5,1.5,1.5).
			_out.x = From.x + (To.x - From.x) * f;
			_out.y = From.y + (To.y - From.y) * f;
			_out.z = From.z + (To.z - From.z) * f;
			selfTransform.localScale = _out;
		}


		protected override void OnPlay ()
		{
			// 缩放起始状态一致
			selfTransform.localScale = From;
		}
	}
}
