/*
 * Base for interpolators driven by one Function: EvaluateFunction maps time from the Interpolator
 * base through that function and passes the result to Interpolate.
 */
namespace BriteVel
{
	using UnityEngine;


	/// <summary>
	/// 插值器基类
	/// </summary>
	public abstract class InterpolatorSingleFunction : Interpolator
	{
		[SerializeField]
		private FunctionMono functionPrefab;


		/// <summary>
		/// 插值函数
		/// </summary>
		public Function function = new FunctionLinear();


		protected InterpolatorSingleFunction()
		{}


		/// <summary>
		/// 插值
		/// </summary>
		/// <param name="f"></param>
		protected abstract void Interpolate(float f);


		protected override void Awake ()
		{
			base.Awake ();
			// A prefab function replaces the FunctionLinear default only when it returns one.
			if (functionPrefab != null)
			{
				Function func = functionPrefab.GetFunction();
				if (func != null)
				{
					function = func;
				}
			}
		}


		protected override void EvaluateFunction (float t)
		{
			// invertDirection comes from the Interpolator base.
			if (invertDirection)
			{
				Interpolate(function.EvaluateInverse(t));
			}
			else
			{
				Interpolate(function.Evaluate(t));
			}
		}
	}
}
