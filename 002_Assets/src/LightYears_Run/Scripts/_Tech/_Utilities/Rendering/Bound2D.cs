/*
 * Axis-aligned rectangle given by its min and max corners.
 */
namespace BriteVel
{
	using UnityEngine;


	public struct Bound2D
	{
		public Bound2D(Vector2 min, Vector2 max) : this()
		{
			this.min = min;
			this.max = max;
		}


		public Vector2 min
		{
			get;
			private set;
		}


		public Vector2 max
		{
			get;
			private set;
		}

		/// <summary>
		/// Clamps each axis. With min (0,0) and max (10,5), (12,-1) becomes (10,0), while points
		/// inside are returned unchanged.
		/// </summary>
		public Vector2 FindPointOnBorder(Vector2 point)
		{
			float x = point.x;
			float y = point.y;
			if (x > max.x)
			{
				x = max.x;
			}
			else if (x < min.x)
			{
				x = min.x;
			}
			if (y > max.y)
			{
				y = max.y;
			}
			else if (y < min.y)
			{
				y = min.y;
			}
			return new Vector2(x, y);
		}


		public bool IsInside(Vector2 point)
		{
			// The test is strict, so points on the edge, such as a clamped result, count as
			// outside.
			return point.x > min.x && point.x < max.x && point.y > min.y && point.y < max.y;
		}
	}
}
