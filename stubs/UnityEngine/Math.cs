// Stand-in of the Unity engine (not Unity): the math and colour types that the scripts use.
using System;

namespace UnityEngine {
	public record struct Vector2(float x, float y) {
		public static readonly Vector2 zero = default;
		public float magnitude => MathF.Sqrt(x * x + y * y);
		public Vector2 normalized => magnitude > 0 ? new Vector2(x / magnitude, y / magnitude) : zero;
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
	}

	public record struct Vector3(float x, float y, float z) {
		public Vector3(float x, float y) : this(x, y, 0) { }
		public static readonly Vector3 right = new Vector3(1, 0);
		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float k) => new Vector3(a.x * k, a.y * k, a.z * k);
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	/// <summary>
	/// Holds Euler angles as given, unlike Unity's Quaternion, which stores four components and
	/// converts eulerAngles to and from them.
	/// </summary>
	public record struct Quaternion(Vector3 eulerAngles) {
		public static readonly Quaternion identity = default;
	}

	public record struct Color(float r, float g, float b, float a = 1) {
		public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
	}

	public record struct Rect(float x, float y, float width, float height);

	public static class Mathf {
		public const float Rad2Deg = 57.29578f;
		public static float Atan2(float y, float x) => MathF.Atan2(y, x);
	}
}
