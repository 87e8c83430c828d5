// Stand-in for the Unity engine, not the engine itself: its vector math, left-handed with y up and
// z forward, angles in degrees.
using System;
using System.Globalization;

namespace UnityEngine {

	/// <summary>
	/// Unity's Vector3 treats nearly equal vectors as equal under ==, but this stub defines no ==
	/// or Equals. Comparisons therefore fall back to the struct's default Equals, which compares
	/// the exact field values.
	/// </summary>
	public struct Vector3 {

		public float x;
		public float y;
		public float z;

		public Vector3 (float x, float y, float z) {

			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

		public static Vector3 up { get { return new Vector3(0, 1, 0); } }

		public static Vector3 right { get { return new Vector3(1, 0, 0); } }

		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

		public float sqrMagnitude { get { return Dot(this, this); } }

		public float magnitude { get { return Mathf.Sqrt(sqrMagnitude); } }

		public Vector3 normalized { get { return magnitude > 0.00001f ? this / magnitude : zero; } }

		public static Vector3 Scale (Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		public static float Dot (Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

		public static float Distance (Vector3 a, Vector3 b) { return (a - b).magnitude; }

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

		public static Vector3 operator - (Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }

		public static Vector3 operator * (Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		public static Vector3 operator * (float d, Vector3 a) { return a * d; }

		public static Vector3 operator / (Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		public override string ToString () {

			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	/// <summary>
	/// Unity's Quaternion defines == as a near match of rotations, but this stub defines no
	/// equality of its own.
	/// </summary>
	public struct Quaternion {

		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion (float x, float y, float z, float w) {

			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		/// <summary>
		/// Turns angle degrees about axis, clockwise when seen along it.
		/// </summary>
		public static Quaternion AngleAxis (float angle, Vector3 axis) {

			Vector3 v = axis.normalized * Mathf.Sin(angle * Mathf.Deg2Rad / 2);
			return new Quaternion(v.x, v.y, v.z, (float)Math.Cos(angle * Mathf.Deg2Rad / 2));
		}

		/// <summary>
		/// Applied z, then x, then y.
		/// </summary>
		public static Quaternion Euler (Vector3 euler) {

			return AngleAxis(euler.y, Vector3.up) * AngleAxis(euler.x, Vector3.right) * AngleAxis(euler.z, Vector3.forward);
		}

		/// <summary>
		/// Looks along forward with world up: yaw and pitch, no roll.
		/// </summary>
		public static Quaternion LookRotation (Vector3 forward) {

			Vector3 f = forward.normalized;
			// A zero forward gives identity here without any message, whereas Unity logs that the
			// viewing vector is zero.
			return Euler(new Vector3((float)-Math.Asin(f.y) * Mathf.Rad2Deg, Mathf.Atan2(f.x, f.z) * Mathf.Rad2Deg, 0));
		}

		public static Quaternion Inverse (Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		/// <summary>
		/// The Euler angles, each in 0..360, read off the rotation matrix.
		/// </summary>
		public Vector3 eulerAngles {
			get {
				float pitch = (float)Math.Asin(Mathf.Clamp(-2 * (y * z - w * x), -1, 1));
				float yaw = Mathf.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
				float roll = Mathf.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
				return new Vector3(Degrees(pitch), Degrees(yaw), Degrees(roll));
			}
		}

		static float Degrees (float radians) {

			return (radians * Mathf.Rad2Deg % 360 + 360) % 360;
		}

		public static Quaternion operator * (Quaternion a, Quaternion b) {

			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator * (Quaternion q, Vector3 v) {

			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Cross(u, v) * 2;
			return v + t * q.w + Cross(u, t);
		}

		static Vector3 Cross (Vector3 a, Vector3 b) {

			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}
	}

	public static class Mathf {

		public const float Rad2Deg = (float)(180 / Math.PI);
		public const float Deg2Rad = (float)(Math.PI / 180);

		public static float Abs (float f) { return Math.Abs(f); }

		public static float Atan2 (float y, float x) { return (float)Math.Atan2(y, x); }

		public static float Clamp (float value, float min, float max) { return value < min ? min : value > max ? max : value; }

		public static int Clamp (int value, int min, int max) { return value < min ? min : value > max ? max : value; }

		public static float Clamp01 (float value) { return Clamp(value, 0f, 1f); }

		public static int RoundToInt (float f) { return (int)Math.Round(f); }

		/// <summary>
		/// 1 for zero.
		/// </summary>
		public static float Sign (float f) { return f >= 0 ? 1 : -1; }

		public static float Sin (float f) { return (float)Math.Sin(f); }

		public static float Sqrt (float f) { return (float)Math.Sqrt(f); }
	}
}
