// Stand-in for Unity (not the engine): vectors, rotations, Mathf and Random.
using System;
using System.Globalization;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		
		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}
	}
	
	public struct Vector3 {
		public static readonly Vector3 zero = new Vector3(0, 0, 0);
		public static readonly Vector3 up = new Vector3(0, 1, 0);
		public static readonly Vector3 forward = new Vector3(0, 0, 1);
		
		public float x, y, z;
		
		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
		
		/// <summary>
		/// magnitude, normalized, Dot and Cross are internal here, unlike Unity's public members of
		/// these names.
		/// </summary>
		internal float magnitude { get { return (float)Math.Sqrt(Dot(this, this)); } }
		internal Vector3 normalized { get { return magnitude > 1e-5f ? this * (1 / magnitude) : zero; } }
		
		internal static float Dot (Vector3 a, Vector3 b) {
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}
		
		internal static Vector3 Cross (Vector3 a, Vector3 b) {
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}
		
		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}
		
		public static Vector3 operator - (Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}
		
		public static Vector3 operator * (Vector3 a, float d) {
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}
		
		// Equal when closer than 1e-5, as Unity compares them.
		public static bool operator == (Vector3 a, Vector3 b) {
			return (a - b).magnitude < 1e-5f;
		}
		
		public static bool operator != (Vector3 a, Vector3 b) {
			return !(a == b);
		}
		
		public override string ToString () {
			return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
		}
	}
	
	public struct Quaternion {
		public static readonly Quaternion identity = new Quaternion(0, 0, 0, 1);
		
		public float x, y, z, w;
		
		public Quaternion (float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}
		
		public static Quaternion FromToRotation (Vector3 fromDirection, Vector3 toDirection) {
			Vector3 a = fromDirection.normalized, b = toDirection.normalized;
			Vector3 axis = Vector3.Cross(a, b);
			float w = 1 + Vector3.Dot(a, b);
			// Opposite directions: half a turn about an axis across them.
			if (w < 1e-6f) {
				axis = Vector3.Cross(a, Math.Abs(a.x) < 0.9f ? new Vector3(1, 0, 0) : Vector3.up).normalized;
				w = 0;
			}
			float n = (float)Math.Sqrt(Vector3.Dot(axis, axis) + w * w);
			return new Quaternion(axis.x / n, axis.y / n, axis.z / n, w / n);
		}
		
		internal static Quaternion Inverse (Quaternion q) {
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}
		
		public static Quaternion operator * (Quaternion a, Quaternion b) {
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		
		public static Vector3 operator * (Quaternion rotation, Vector3 point) {
			Vector3 u = new Vector3(rotation.x, rotation.y, rotation.z);
			Vector3 t = Vector3.Cross(u, point) * 2;
			return point + t * rotation.w + Vector3.Cross(u, t);
		}
	}
	
	public static class Mathf {
		public static float Lerp (float a, float b, float t) {
			return a + (b - a) * Math.Clamp(t, 0, 1);
		}
	}
	
	public static class Random {
		/// <summary>
		/// The numbers come from one unseeded System.Random that cannot be reseeded, unlike Unity's
		/// Random, which InitState seeds.
		/// </summary>
		static System.Random source = new System.Random();
		
		// The max is included.
		public static float Range (float min, float max) {
			return min + (max - min) * (float)(source.Next(0x1000001) / (double)0x1000000);
		}
	}
}
