// Stand-in for the Unity engine (not Unity's code): the value types the game's scripts use.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float fX, float fY) { x = fX; y = fY; }

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public override string ToString() { return "(" + x + ", " + y + ")"; }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float fX, float fY, float fZ) { x = fX; y = fY; z = fZ; }
		public Vector3(float fX, float fY) { x = fX; y = fY; z = 0; }

		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

		internal float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		public void Normalize()
		{
			float fLength = magnitude;
			if (fLength > 1e-5f)
			{
				x /= fLength; y /= fLength; z /= fLength;
			}
			else
			{
				x = 0; y = 0; z = 0;
			}
		}

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
		public static Vector3 operator *(float f, Vector3 a) { return a * f; }
		public static Vector3 operator /(Vector3 a, float f) { return new Vector3(a.x / f, a.y / f, a.z / f); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 && this == (Vector3)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
		/// <summary>
		/// Prints every component at full float precision, while Unity rounds each to a fixed
		/// number of decimals.
		/// </summary>
		public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	/// <summary>Rotations are kept but never applied.</summary>
	public struct Quaternion
	{
		public Vector3 m_vEuler;

		public static Quaternion identity { get { return new Quaternion(); } }
		public static Quaternion Euler(float fX, float fY, float fZ) { return Euler(new Vector3(fX, fY, fZ)); }
		public static Quaternion Euler(Vector3 vEuler) { Quaternion q = new Quaternion(); q.m_vEuler = vEuler; return q; }
	}

	/// <summary>Translation and uniform scale only, as the GUI code builds it.</summary>
	public struct Matrix4x4
	{
		public Vector3 m_vTranslation;
		public Vector3 m_vScale;

		internal static Matrix4x4 identity { get { return TRS(Vector3.zero, Quaternion.identity, new Vector3(1, 1, 1)); } }

		/// <summary>
		/// The rotation argument is dropped, while Unity's TRS builds it into the matrix.
		/// </summary>
		public static Matrix4x4 TRS(Vector3 vPos, Quaternion q, Vector3 vScale)
		{
			Matrix4x4 m = new Matrix4x4();
			m.m_vTranslation = vPos;
			m.m_vScale = vScale;
			return m;
		}

		internal Vector3 MultiplyPoint(Vector3 v)
		{
			// Only x and y are scaled and translated, and z passes through unchanged, whereas
			// Unity applies the whole matrix, rotation included, to all three components.
			return new Vector3(v.x * m_vScale.x + m_vTranslation.x, v.y * m_vScale.y + m_vTranslation.y, v.z);
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float fX, float fY, float fWidth, float fHeight) { x = fX; y = fY; width = fWidth; height = fHeight; }

		internal bool Contains(Vector2 v) { return v.x >= x && v.x < x + width && v.y >= y && v.y < y + height; }
		/// <summary>
		/// Prints bare numbers, while Unity labels each one as x:, y:, width: and height:.
		/// </summary>
		public override string ToString() { return "(" + x + ", " + y + ", " + width + ", " + height + ")"; }
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float fR, float fG, float fB, float fA) { r = fR; g = fG; b = fB; a = fA; }
		public Color(float fR, float fG, float fB) : this(fR, fG, fB, 1) { }

		internal static Color white { get { return new Color(1, 1, 1, 1); } }

		public static Color operator +(Color c, Color d) { return new Color(c.r + d.r, c.g + d.g, c.b + d.b, c.a + d.a); }
		public static Color operator -(Color c, Color d) { return new Color(c.r - d.r, c.g - d.g, c.b - d.b, c.a - d.a); }
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 vOrigin, Vector3 vDirection) { origin = vOrigin; direction = vDirection; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
}
