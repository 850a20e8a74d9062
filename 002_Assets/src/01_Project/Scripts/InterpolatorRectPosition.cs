/*
 * Applies the same straight-line blend as a plain position interpolator, but writes it to the
 * anchoredPosition of the RectTransform that Awake looks up on this GameObject.
 */
using UnityEngine;

namespace BriteVel
{
	public class InterpolatorRectPosition : InterpolatorSingleFunction
	{
		private RectTransform rectTransform;

		[SerializeField]
		public Vector3 From;

		[SerializeField]
		public Vector3 To;

		protected override void Awake()
		{
			base.Awake();

			this.rectTransform = this.GetComponent<RectTransform> ();
		}

		protected override void Interpolate(float f)
		{
			Vector3 result;
			result.x = this.From.x + (this.To.x - this.From.x) * f;
			result.y = this.From.y + (this.To.y - this.From.y) * f;
			result.z = this.From.z + (this.To.z - this.From.z) * f;

			// Assigning a Vector3 to the Vector2 anchoredPosition keeps only x and y, so the z
			// values of From and To have no effect.
			this.rectTransform.anchoredPosition = result;
		}

		protected override void OnPlay()
		{
			this.rectTransform.anchoredPosition = this.From;	
		}
	}
}
