/*
 * Maps a normalized progress t to an eased output value. The concrete Function subclasses compute
 * their curve directly from t. The FunctionMono components expose a curve as a scene component:
 * they build the Function from their serialized fields on the first GetFunction call and reuse it
 * afterwards.
 */
using UnityEngine;

namespace BriteVel
{
		abstract public class Function
		{
				abstract public float Evaluate(float t);

				/// <summary>
				/// Flips the curve vertically, so for FunctionLinear t = 0.2 gives 0.8.
				/// </summary>
				public float EvaluateInverse(float t)
				{
						return 1f - this.Evaluate(t);
				}
		}

		abstract public class FunctionSingelton<T> : Function where T : Function, new()
		{
				private T instance;

				/// <summary>
				/// Creates a T on the first read and returns that same object on every later read
				/// from this instance.
				/// </summary>
				public T Instance
				{
						get {
								if (this.instance == null)
								{
										this.instance = new T();
								}
								return instance;
						}
				}
		}

		public class FunctionLinear : FunctionSingelton<FunctionLinear>
		{
				public override float Evaluate(float t)
				{
						return t;
				}
		}

		public class FunctionExponential : Function
		{
				protected float power = 1;

				public FunctionExponential(float power)
				{
						this.power = power;
				}

				/// <summary>
				/// Ease-in curve: with power 2, t = 0.5 gives 0.25.
				/// </summary>
				public override float Evaluate(float t)
				{
						return Mathf.Pow(t, power);
				}
		}

		public class FunctionExponentialInv : FunctionExponential
		{
				public FunctionExponentialInv(float power) : base(power)
				{
				}

				/// <summary>
				/// Mirrors the base curve about both axes to get an ease-out: with power 2, t = 0.5
				/// gives 1 - 0.5^2 = 0.75.
				/// </summary>
				public override float Evaluate(float t)
				{
						return 1 - Mathf.Pow(1 - t, this.power);
				}
		}

		public class FunctionAnimCurve : Function
		{
				private AnimationCurve curve;

				public FunctionAnimCurve(AnimationCurve curve)
				{
						this.curve = curve;
				}

				public override float Evaluate(float t)
				{
						return this.curve.Evaluate(t);
				}
		}

		public class FunctionPseudoSigmoid : Function
		{
				protected float power = 1;

				public FunctionPseudoSigmoid(float power)
				{
						this.power = power;
				}

				/// <summary>
				/// Runs the ease-in over the first half of t and its mirror over the second half,
				/// each scaled into half of the output. With power 2, t = 0.25 gives 0.5^2 * 0.5 =
				/// 0.125 and t = 0.75 gives 0.5 + 0.75 * 0.5 = 0.875. At t = 0.5 the result is
				/// exactly 0.5, so the two halves join.
				/// </summary>
				public override float Evaluate(float t)
				{
						if (t < 0.5f)
						{
								return Mathf.Pow(t * 2f, this.power) * 0.5f;
						}

						return 0.5f + (1 - Mathf.Pow(1 - (t - 0.5f) * 2f, this.power)) * 0.5f;
				}
		}

		public class FunctionBezier : Function
		{
				private Bezier bezier;

				public FunctionBezier(Bezier bezier)
				{
						this.bezier = bezier;
				}

				/// <summary>
				/// Uses only the height of the Bezier point at parameter t as the output; its x and
				/// z are ignored.
				/// </summary>
				public override float Evaluate(float t)
				{
						return this.bezier.GetPosition(t).y;
				}
		}

		abstract public class FunctionMono : MonoCached
		{
				abstract public Function GetFunction();
		}

		public class FunctionMonoCurve : FunctionMono
		{
				[SerializeField]
				private AnimationCurve curve;

				private Function function;

				/// <summary>
				/// Built on the first call and returned unchanged afterwards.
				/// </summary>
				public override Function GetFunction()
				{
						if (this.function == null)
						{
								this.function = new FunctionAnimCurve(this.curve);
						}

						return this.function;
				}
		}

		public class FunctionMonoExponent : FunctionMono
		{
				[SerializeField]
				private bool pseudoSigmoid;

				private Function function;

				[SerializeField]
				private float power = 1;

				/// <summary>
				/// Built once and cached, so later changes to pseudoSigmoid or power do not change
				/// the returned function.
				/// </summary>
				public override Function GetFunction()
				{
						if (this.function == null)
						{
								if (this.pseudoSigmoid)
								{
										this.function = new FunctionPseudoSigmoid(this.power);
								}
								else
								{
										this.function = new FunctionExponentialInv(this.power);
								}
						}

						return this.function;
				}
		}
}
