// Stand-in for the Unity engine: its value types and math helpers (Vector2, Vector3, Quaternion,
// Color, Rect, Ray, Mathf, Random). Not Unity itself.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Supplies the math value types as plain float fields: vector equality allows a distance under
	/// 1e-5, Quaternion holds wrapped Euler angles that multiplication adds, and Random draws from
	/// one shared System.Random.
	/// </summary>
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2(0, 0); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector2 && x == ((Vector2)o).x && y == ((Vector2)o).y; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2; }
		public override string ToString() { return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ")"; }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3(float x, float y) : this(x, y, 0)
		{
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		public static Vector3 Normalize(Vector3 v)
		{
			float m = v.magnitude;
			return m > 1e-5f ? v / m : zero;
		}

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 && x == ((Vector3)o).x && y == ((Vector3)o).y && z == ((Vector3)o).z; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
		public override string ToString() { return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ", " + z.ToString("F1") + ")"; }
	}

	/// <summary>Kept as Euler angles: the game only turns about one axis at a time.</summary>
	public struct Quaternion
	{
		private Vector3 m_euler;

		public static Quaternion identity { get { return new Quaternion(); } }

		public static Quaternion Euler(float x, float y, float z)
		{
			return Euler(new Vector3(x, y, z));
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return new Quaternion { m_euler = new Vector3(Wrap(euler.x), Wrap(euler.y), Wrap(euler.z)) };
		}

		static float Wrap(float a)
		{
			a %= 360f;
			return a < 0 ? a + 360f : a;
		}

		public Vector3 eulerAngles { get { return m_euler; } }

		public static Quaternion Inverse(Quaternion q) { return Euler(-q.m_euler); }
		public static Quaternion operator *(Quaternion a, Quaternion b) { return Euler(a.m_euler + b.m_euler); }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color(float r, float g, float b) : this(r, g, b, 1f)
		{
		}

		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static bool operator ==(Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
		public static bool operator !=(Color x, Color y) { return !(x == y); }
		public override bool Equals(object o) { return o is Color && this == (Color)o; }
		public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() ^ b.GetHashCode() ^ a.GetHashCode(); }
		/// <summary>
		/// Uses the default float format, where Unity prints three decimals, so the text differs.
		/// </summary>
		public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction;
		}
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Round(float f) { return (float)Math.Round(f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int i) { return Math.Abs(i); }
		public static float Atan(float f) { return (float)Math.Atan(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
	}

	public static class Random
	{
		/// <summary>
		/// Seeded with 0, so every run draws the same sequence, where Unity seeds differently on
		/// each start.
		/// </summary>
		internal static System.Random s_random = new System.Random(0);

		/// <summary>min inclusive, max exclusive, as Unity's int Range.</summary>
		public static int Range(int min, int max)
		{
			return max <= min ? min : s_random.Next(min, max);
		}

		/// <summary>min and max both inclusive, as Unity's float Range.</summary>
		public static float Range(float min, float max)
		{
			return min + (float)s_random.NextDouble() * (max - min);
		}
	}
}
