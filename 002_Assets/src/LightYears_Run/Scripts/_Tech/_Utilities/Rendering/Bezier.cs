/*
 * Evaluates a smooth curve through a chain of points, each with left, centre and right handles.
 * GetPosition maps t in [0,1] onto the span between two neighbouring points and passes that span's
 * six handle positions to a uniform cubic B-spline. BuildPolyline samples the curve evenly.
 */
namespace BriteVel
{
	using System;
	using UnityEngine;


	[Serializable]
	public class Bezier
	{
		[Serializable]
		public class Point
		{
			public Vector3 left;
			public Vector3 center;
			public Vector3 right;


			public Point(Vector3 left, Vector3 center, Vector3 right)
			{
				this.left = left;
				this.center = center;
				this.right = right;
			}


			public Point(Vector3 point, Vector3 dir)
			{
				left = point - dir;
				center = point;
				right = point + dir;
			}
		}


		public delegate Point EditPoint(int index, Point point);


		[SerializeField]
		private Point[] points = new Point[2];


		public Bezier(Point[] points)
		{
			this.points = points;
		}


		public void EditPoints(EditPoint editor)
		{
			Point[] result = new Point[points.Length];
			for (int i = 0; i < points.Length; i++)
			{
				Point editedPoint = editor.Invoke(i, points[i]);
				result[i] = editedPoint;
			}
			points = result;
		}


		public Vector3[] BuildPolyline(int segments)
		{
			Vector3[] result = new Vector3[segments];
			// Both ends are sampled: 5 segments give t of 0, 0.25, 0.5, 0.75 and 1.
			for (int i = 0, length = result.Length - 1; i <= length; i++)
			{
				float t = (float)i / (float)length;
				result[i] = GetPosition(t);
			}
			return result;
		}


		public Vector3 GetPosition(float t)
		{
			// A t of 1 would index past the last point, so the end centre is returned directly; t
			// must lie in [0,1].
			if (t == 1)
			{
				return points[points.Length - 1].center;
			}

			// With 3 points, t 0.75 gives indexF 1.5, which is the span from point 1 to point 2 at
			// local t 0.5.
			float indexF = (points.Length - 1) * t;
			int indexI = Mathf.FloorToInt(indexF);

			Point p_0 = points[indexI];
			Point p_1 = points[indexI + 1];

			Vector3[] poss = new Vector3[6];
			poss[0] = p_0.left;
			poss[1] = p_0.center;
			poss[2] = p_0.right;
			poss[3] = p_1.left;
			poss[4] = p_1.center;
			poss[5] = p_1.right;

			Vector3 result = GetBicubicPosition(poss, indexF - indexI);
			return result;
		}


		private Vector3 GetBicubicPosition(Vector3[] segment, float t)
		{
			// A local t in [0,1) picks one of three windows of four consecutive values.
			float indexF = (segment.Length - 3) * t;
			int indexI = Mathf.FloorToInt(indexF);
			float _t = indexF - indexI;

			var p0 = segment[indexI];
			var p1 = segment[indexI + 1];
			var p2 = segment[indexI + 2];
			var p3 = segment[indexI + 3];

			// One sixth, the uniform B-spline factor. At _t 0 the result is (p0 + 4p1 + p2)/6,
			// which equals the centre when left and right are symmetric about it.
			const float tt = 0.5f / 3f;

			Vector3 a = (-p0 + 3f * p1 - 3f * p2 + p3) * tt;
			Vector3 b = (3f * p0 - 6f * p1 + 3f * p2) * tt;
			Vector3 c = (-3f * p0 + 3f * p2) * tt;
			Vector3 d = (p0 + 4f * p1 + p2) * tt;

			return d + _t * (c + _t * (b + _t * a));
		}
	}
}
