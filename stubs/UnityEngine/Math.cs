// Stand-in for Unity 4's math types: Vector2, Vector3, Quaternion, Color, Rect, Ray, Mathf, Random (seeded, repeatable).
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float _x, float _y)
		{
			x = _x;
			y = _y;
		}

		public static Vector2 zero => new Vector2(0, 0);
		public static Vector2 one => new Vector2(1, 1);
		public float sqrMagnitude => x * x + y * y;
		public float magnitude => Mathf.Sqrt(sqrMagnitude);
		public Vector2 normalized => magnitude > 1e-5f ? this / magnitude : zero;

		public static Vector2 operator +(Vector2 _a, Vector2 _b) => new Vector2(_a.x + _b.x, _a.y + _b.y);
		public static Vector2 operator -(Vector2 _a, Vector2 _b) => new Vector2(_a.x - _b.x, _a.y - _b.y);
		public static Vector2 operator -(Vector2 _a) => new Vector2(-_a.x, -_a.y);
		public static Vector2 operator *(Vector2 _a, float _d) => new Vector2(_a.x * _d, _a.y * _d);
		public static Vector2 operator *(float _d, Vector2 _a) => _a * _d;
		public static Vector2 operator /(Vector2 _a, float _d) => new Vector2(_a.x / _d, _a.y / _d);
		public static bool operator ==(Vector2 _a, Vector2 _b) => (_a - _b).sqrMagnitude < 9.99999944E-11f;
		public static bool operator !=(Vector2 _a, Vector2 _b) => !(_a == _b);
		public static implicit operator Vector2(Vector3 _v) => new Vector2(_v.x, _v.y);
		public static implicit operator Vector3(Vector2 _v) => new Vector3(_v.x, _v.y, 0);

		public static float Dot(Vector2 _a, Vector2 _b) => _a.x * _b.x + _a.y * _b.y;
		public static float Distance(Vector2 _a, Vector2 _b) => (_a - _b).magnitude;
		public static float Angle(Vector2 _from, Vector2 _to) => Mathf.Acos(Mathf.Clamp(Dot(_from.normalized, _to.normalized), -1f, 1f)) * Mathf.Rad2Deg;
		public static Vector2 Lerp(Vector2 _a, Vector2 _b, float _t) => _a + (_b - _a) * Mathf.Clamp01(_t);
		public override bool Equals(object _o) => _o is Vector2 _v && x == _v.x && y == _v.y;
		public override int GetHashCode() => x.GetHashCode() ^ y.GetHashCode() << 2;
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float _x, float _y, float _z)
		{
			x = _x;
			y = _y;
			z = _z;
		}

		public Vector3(float _x, float _y) : this(_x, _y, 0)
		{
		}

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 down => new Vector3(0, -1, 0);
		public static Vector3 left => new Vector3(-1, 0, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 back => new Vector3(0, 0, -1);
		public float sqrMagnitude => x * x + y * y + z * z;
		public float magnitude => Mathf.Sqrt(sqrMagnitude);
		public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

		public static Vector3 operator +(Vector3 _a, Vector3 _b) => new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z);
		public static Vector3 operator -(Vector3 _a, Vector3 _b) => new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z);
		public static Vector3 operator -(Vector3 _a) => new Vector3(-_a.x, -_a.y, -_a.z);
		public static Vector3 operator *(Vector3 _a, float _d) => new Vector3(_a.x * _d, _a.y * _d, _a.z * _d);
		public static Vector3 operator *(float _d, Vector3 _a) => _a * _d;
		public static Vector3 operator /(Vector3 _a, float _d) => new Vector3(_a.x / _d, _a.y / _d, _a.z / _d);
		public static bool operator ==(Vector3 _a, Vector3 _b) => (_a - _b).sqrMagnitude < 9.99999944E-11f;
		public static bool operator !=(Vector3 _a, Vector3 _b) => !(_a == _b);

		public static float Dot(Vector3 _a, Vector3 _b) => _a.x * _b.x + _a.y * _b.y + _a.z * _b.z;
		public static Vector3 Cross(Vector3 _a, Vector3 _b) => new Vector3(_a.y * _b.z - _a.z * _b.y, _a.z * _b.x - _a.x * _b.z, _a.x * _b.y - _a.y * _b.x);
		public static Vector3 Scale(Vector3 _a, Vector3 _b) => new Vector3(_a.x * _b.x, _a.y * _b.y, _a.z * _b.z);
		public static float Distance(Vector3 _a, Vector3 _b) => (_a - _b).magnitude;
		public static float SqrMagnitude(Vector3 _a) => _a.sqrMagnitude;
		public static float Angle(Vector3 _from, Vector3 _to) => Mathf.Acos(Mathf.Clamp(Dot(_from.normalized, _to.normalized), -1f, 1f)) * Mathf.Rad2Deg;
		public static Vector3 Lerp(Vector3 _a, Vector3 _b, float _t) => _a + (_b - _a) * Mathf.Clamp01(_t);

		public static Vector3 MoveTowards(Vector3 _current, Vector3 _target, float _maxDistanceDelta)
		{
			Vector3 _d = _target - _current;
			float _m = _d.magnitude;
			return _m <= _maxDistanceDelta || _m == 0f ? _target : _current + _d / _m * _maxDistanceDelta;
		}

		public override bool Equals(object _o) => _o is Vector3 _v && x == _v.x && y == _v.y && z == _v.z;
		public override int GetHashCode() => x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2;
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float _x, float _y, float _z, float _w)
		{
			x = _x;
			y = _y;
			z = _z;
			w = _w;
		}

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Quaternion operator *(Quaternion _a, Quaternion _b) => new Quaternion(
			_a.w * _b.x + _a.x * _b.w + _a.y * _b.z - _a.z * _b.y,
			_a.w * _b.y + _a.y * _b.w + _a.z * _b.x - _a.x * _b.z,
			_a.w * _b.z + _a.z * _b.w + _a.x * _b.y - _a.y * _b.x,
			_a.w * _b.w - _a.x * _b.x - _a.y * _b.y - _a.z * _b.z);

		public static Vector3 operator *(Quaternion _q, Vector3 _v)
		{
			Vector3 _u = new Vector3(_q.x, _q.y, _q.z);
			Vector3 _t = Vector3.Cross(_u, _v) * 2f;
			return _v + _t * _q.w + Vector3.Cross(_u, _t);
		}

		public static Quaternion AngleAxis(float _angle, Vector3 _axis)
		{
			Vector3 _n = _axis.normalized * Mathf.Sin(_angle * Mathf.Deg2Rad * 0.5f);
			return new Quaternion(_n.x, _n.y, _n.z, Mathf.Cos(_angle * Mathf.Deg2Rad * 0.5f));
		}

		public static Quaternion Euler(float _x, float _y, float _z) => AngleAxis(_y, Vector3.up) * AngleAxis(_x, Vector3.right) * AngleAxis(_z, Vector3.forward);
		public static Quaternion Euler(Vector3 _euler) => Euler(_euler.x, _euler.y, _euler.z);
		public static Quaternion Inverse(Quaternion _q) => new Quaternion(-_q.x, -_q.y, -_q.z, _q.w);

		static float deg(double _rad) => (float)((_rad * 180.0 / Math.PI % 360.0 + 360.0) % 360.0);

		public Vector3 eulerAngles
		{
			get => new Vector3(deg(Math.Asin(Math.Clamp(2.0 * (w * x - y * z), -1.0, 1.0))),
				deg(Math.Atan2(2.0 * (w * y + z * x), 1.0 - 2.0 * (x * x + y * y))),
				deg(Math.Atan2(2.0 * (w * z + x * y), 1.0 - 2.0 * (z * z + x * x))));
			set => this = Euler(value);
		}

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float _r, float _g, float _b, float _a)
		{
			r = _r;
			g = _g;
			b = _b;
			a = _a;
		}

		public Color(float _r, float _g, float _b) : this(_r, _g, _b, 1f)
		{
		}

		public static Color white => new Color(1, 1, 1, 1);
		public static Color black => new Color(0, 0, 0, 1);
		public static Color clear => new Color(0, 0, 0, 0);
		public static Color red => new Color(1, 0, 0, 1);
		public static Color green => new Color(0, 1, 0, 1);
		public static Color blue => new Color(0, 0, 1, 1);
		public static Color yellow => new Color(1, 0.92156863f, 0.015686275f, 1);
		public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1);

		public static Color operator +(Color _a, Color _b) => new Color(_a.r + _b.r, _a.g + _b.g, _a.b + _b.b, _a.a + _b.a);
		public static Color operator -(Color _a, Color _b) => new Color(_a.r - _b.r, _a.g - _b.g, _a.b - _b.b, _a.a - _b.a);
		public static Color operator *(Color _a, Color _b) => new Color(_a.r * _b.r, _a.g * _b.g, _a.b * _b.b, _a.a * _b.a);
		public static Color operator *(Color _a, float _d) => new Color(_a.r * _d, _a.g * _d, _a.b * _d, _a.a * _d);
		public static bool operator ==(Color _a, Color _b) => Math.Abs(_a.r - _b.r) + Math.Abs(_a.g - _b.g) + Math.Abs(_a.b - _b.b) + Math.Abs(_a.a - _b.a) < 1e-5f;
		public static bool operator !=(Color _a, Color _b) => !(_a == _b);
		public static Color Lerp(Color _a, Color _b, float _t) => _a + (_b - _a) * Mathf.Clamp01(_t);
		public override bool Equals(object _o) => _o is Color _c && this == _c;
		public override int GetHashCode() => r.GetHashCode() ^ g.GetHashCode() << 2 ^ b.GetHashCode() >> 2 ^ a.GetHashCode() >> 1;
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float _x, float _y, float _width, float _height)
		{
			x = _x;
			y = _y;
			width = _width;
			height = _height;
		}

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 _origin, Vector3 _direction)
		{
			origin = _origin;
			direction = _direction.normalized;
		}

		public Vector3 GetPoint(float _distance) => origin + direction * _distance;
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI, Infinity = float.PositiveInfinity, Deg2Rad = PI / 180f, Rad2Deg = 180f / PI, Epsilon = float.Epsilon;

		public static float Abs(float _f) => Math.Abs(_f);
		public static int Abs(int _i) => Math.Abs(_i);
		public static float Min(float _a, float _b) => _a < _b ? _a : _b;
		public static int Min(int _a, int _b) => _a < _b ? _a : _b;
		public static float Max(float _a, float _b) => _a > _b ? _a : _b;
		public static int Max(int _a, int _b) => _a > _b ? _a : _b;
		public static float Floor(float _f) => (float)Math.Floor(_f);
		public static int FloorToInt(float _f) => (int)Math.Floor(_f);
		public static float Ceil(float _f) => (float)Math.Ceiling(_f);
		public static int CeilToInt(float _f) => (int)Math.Ceiling(_f);
		public static float Round(float _f) => (float)Math.Round(_f);
		public static int RoundToInt(float _f) => (int)Math.Round(_f);
		public static float Clamp(float _v, float _min, float _max) => _v < _min ? _min : _v > _max ? _max : _v;
		public static int Clamp(int _v, int _min, int _max) => _v < _min ? _min : _v > _max ? _max : _v;
		public static float Clamp01(float _v) => Clamp(_v, 0f, 1f);
		public static float Lerp(float _a, float _b, float _t) => _a + (_b - _a) * Clamp01(_t);
		public static float Sign(float _f) => _f >= 0f ? 1f : -1f;
		public static bool Approximately(float _a, float _b) => Math.Abs(_b - _a) < Math.Max(1E-06f * Math.Max(Math.Abs(_a), Math.Abs(_b)), 1.121039E-44f);
		public static float Sqrt(float _f) => (float)Math.Sqrt(_f);
		public static float Pow(float _f, float _p) => (float)Math.Pow(_f, _p);
		public static float Sin(float _f) => (float)Math.Sin(_f);
		public static float Cos(float _f) => (float)Math.Cos(_f);
		public static float Asin(float _f) => (float)Math.Asin(_f);
		public static float Acos(float _f) => (float)Math.Acos(_f);
		public static float Atan2(float _y, float _x) => (float)Math.Atan2(_y, _x);
	}

	public static class Random
	{
		/// <summary>
		/// Every Reset reseeds with this fixed value, so runs repeat exactly, whereas Unity seeds
		/// its generator differently on each start.
		/// </summary>
		internal const int SEED = 12345;
		internal static System.Random s_rng = new System.Random(SEED);

		/// <summary>
		/// NextDouble lies in [0, 1), so 1 is never returned, unlike Unity, where value includes 1.
		/// </summary>
		public static float value => (float)s_rng.NextDouble();
		public static int Range(int _min, int _max) => _max > _min ? _min + s_rng.Next(_max - _min) : _min;
		/// <summary>
		/// The maximum is excluded here because NextDouble is below 1, while Unity's float Range
		/// includes both ends.
		/// </summary>
		public static float Range(float _min, float _max) => _min + (float)s_rng.NextDouble() * (_max - _min);
	}
}
