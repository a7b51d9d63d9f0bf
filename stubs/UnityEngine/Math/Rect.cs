// Stand-in for UnityEngine (Unity 4): Rect, a 2D rectangle from (x, y) with width and height.
using System.Globalization;

namespace UnityEngine {

public struct Rect {
	public float x { get; set; }
	public float y { get; set; }
	public float width { get; set; }
	public float height { get; set; }

	public Rect(float left, float top, float width, float height) : this()
	{
		x = left; y = top; this.width = width; this.height = height;
	}

	public float xMin { get { return x; } }
	public float yMin { get { return y; } }
	public float xMax { get { return x + width; } }
	public float yMax { get { return y + height; } }

	/// <summary>True if the point's x and y lie in [xMin, xMax) and [yMin, yMax).</summary>
	public bool Contains(Vector2 point) { return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax; }
	public bool Contains(Vector3 point) { return Contains(new Vector2(point.x, point.y)); }

	public static bool operator ==(Rect a, Rect b) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }
	public static bool operator !=(Rect a, Rect b) { return !(a == b); }

	public override string ToString()
	{
		return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
	}
}

}
