// Stand-in for the Unity engine, not the engine: vectors, colours, random numbers and time.
namespace UnityEngine {
	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 operator + (Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator * (Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static implicit operator Vector2 (Vector3 v) => new Vector2(v.x, v.y);

		public static Vector2 MoveTowards (Vector2 current, Vector2 target, float maxDistanceDelta) {
			Vector3 d = (Vector3)target - current;
			float distance = System.MathF.Sqrt(d.sqrMagnitude);
			return distance <= maxDistanceDelta ? target : current + (Vector2)(d * (maxDistanceDelta / distance));
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float sqrMagnitude => x * x + y * y + z * z;

		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static bool operator == (Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
		public static bool operator != (Vector3 a, Vector3 b) => !(a == b);
		public static implicit operator Vector3 (Vector2 v) => new Vector3(v.x, v.y, 0);

		/// <summary>
		/// Only x and y are printed, unlike Unity, which prints all three components.
		/// </summary>
		public override string ToString () => $"({x:F2}, {y:F2})";
	}

	public struct Quaternion {
		public static Quaternion identity => new Quaternion();
	}

	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b, float a = 1) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		/// <summary>
		/// Alpha and the RGBA prefix are dropped, unlike Unity's Color.ToString.
		/// </summary>
		public override string ToString () => $"({r:F2}, {g:F2}, {b:F2})";
	}

	public static class Random {
		static System.Random generator = new System.Random();

		/// <summary>Host side: makes a run repeatable.</summary>
		public static void InitState (int seed) {
			generator = new System.Random(seed);
		}

		public static int Range (int min, int max) => generator.Next(min, max);
	}

	public static class Mathf {
		public const float Rad2Deg = 57.29578f;

		public static float Atan2 (float y, float x) => System.MathF.Atan2(y, x);
	}

	public static class Time {
		public static float deltaTime;
	}
}
