// Stand-in for UnityEngine's value types and math helpers: Vector2, Vector3, Quaternion, Color, Mathf, Random.
namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public override string ToString() { return "(" + x + ", " + y + ")"; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static readonly Vector3 zero = new Vector3(0, 0, 0);
		public static readonly Vector3 one = new Vector3(1, 1, 1);
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	// Only stores the Euler angles; there is no rotation math.
	public struct Quaternion
	{
		public Vector3 eulerAngles;
		public static readonly Quaternion identity = new Quaternion();
		public static Quaternion Euler(Vector3 euler) { return new Quaternion { eulerAngles = euler }; }
		public static Quaternion Euler(float x, float y, float z) { return Euler(new Vector3(x, y, z)); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static readonly Color white = new Color(1, 1, 1), black = new Color(0, 0, 0), gray = new Color(0.5f, 0.5f, 0.5f);
		public static readonly Color red = new Color(1, 0, 0), green = new Color(0, 1, 0), blue = new Color(0, 0, 1), yellow = new Color(1, 0.92f, 0.016f);
		public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
	}

	public static class Mathf
	{
		public static float Pow(float f, float p) { return (float)System.Math.Pow(f, p); }
		public static float Floor(float f) { return (float)System.Math.Floor(f); }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		/// <summary>
		/// The result is always below max, while Unity's float Range can return max itself.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}
}
