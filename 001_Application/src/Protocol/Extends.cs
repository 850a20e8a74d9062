/*
 * Plain 2D value types for screen layout: V2 is a point, Rect is a center plus a size, and
 * AnchorRect pairs a Rect with a view anchor.
 */
using System.Security.Cryptography;
using LitJson;
using ICSharpCode.SharpZipLib.Zip;

namespace EldeVio
{
	public struct V2
	{
		public float x;
		public float y;

		public V2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Rect
	{
		public V2 c;
		public V2 s;

		public Rect(V2 center, V2 size)
		{
			this.c = center;
			this.s = size;
		}
		
		/// <summary>
		/// A rect counts as zero when either dimension is exactly 0, so size (5, 0) is zero, but a
		/// negative size is not.
		/// </summary>
		public bool IsZero()
		{
			return this.s.x == 0f || this.s.y == 0f;
		}
	}

	public struct AnchorRect
	{
		public V2 a;
		public Rect r;

		public AnchorRect(V2 viewAnchor, Rect rect)
		{
			this.a = viewAnchor;
			this.r = rect;
		}
	}
}
