/*
 * Measures a polyline once and returns points along it by distance travelled or by fraction of its
 * total length.
 */
using System;
using UnityEngine;

namespace BriteVel
{
	public struct Route
	{
		readonly Vector3[] route;
		/// <summary>
		/// Cumulative arc length: entry i is the distance from the first point to point i, and
		/// entry 0 is zero. Points (0,0,0), (3,0,0), (3,4,0) give 0, 3, 7 and Length 7.
		/// </summary>
		readonly float[] segmentLength;

		public Route(Vector3[] path)
		{
			route = path;
			segmentLength = new float[route.Length];
			Vector3 prevPoint = path[0];
			for (int i = 1, j = route.Length; i < j; i++)
			{
				Vector3 p = path[i];
				float arc = segmentLength[i - 1] + (p - prevPoint).magnitude;
				segmentLength[i] = arc;
				prevPoint = p;
			}
			Length = segmentLength[segmentLength.Length - 1];
		}

		public float Length { get; private set; }

		public Vector3 GetPositionByT(float t)
		{
			return GetPositionByDistance(t * Length);
		}

		public Vector3 GetPositionByDistance(float distance)
		{
			Vector3 result;

			// Distances outside 0..Length clamp to the first or last point.
			if (distance <= 0)
			{
				result = route[0];
			}			
			else if (distance >= segmentLength[segmentLength.Length - 1])
			{
				result = route[route.Length - 1];
			}
			else
			{
				int current = route.Length / 2;
				int end = route.Length - 1;
				float arc = 0f;
				int counter = 100;

				// Searches, in at most 100 steps, for the segment whose start arc is at or below
				// distance and whose end arc is at or above it.
				while (counter > 0)
				{
					--counter;
					int prevSeek = current;
					arc = segmentLength[current];

					if (arc > distance)
					{
						--current;

						if (segmentLength[current] <= distance)
							break;

						end = current;

						current /= 2;
					}
					else if (arc < distance)
					{
						if (segmentLength[current + 1] >= distance)
							break;

						current += (end - current) / 2;
					}
					else if (Math.Abs(arc - distance) < Mathf.Epsilon)
					{
						return route[current];
					}

					if (prevSeek == current)
						break;
				}

				Vector3 p1 = route[current];

				if ((current + 1) < route.Length)
				{
					Vector3 p2 = route[current + 1];
					float arc1 = segmentLength[current];
					float arc2 = segmentLength[current + 1];
					// Interpolates inside the segment; in the example above, distance 5 stops at
					// segment 1, and (5 - 3) / (7 - 3) = 0.5 gives (3,2,0).
					result = p1 + (p2 - p1) * ((distance - arc1) / (arc2 - arc1));
				}
				else
				{
					result = route[current];
				}
			}

			return result;
		}
	}
}
