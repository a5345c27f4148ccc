/*
 * Stand-in for UnityEngine's math types (Unity is not served by any registry here): vectors,
 * quaternions, Mathf, Color, Rect, Bounds, Ray, RaycastHit, LayerMask and Random, with the
 * members the project calls, computed for real.
 */
using System;

namespace UnityEngine
{
  /// <summary>
  /// Vector and quaternion maths, Mathf, colour, rectangles, bounds, rays, layer masks and random
  /// numbers are computed as Unity does, apart from the points noted; Vector3.SmoothDamp runs
  /// Mathf.SmoothDamp on each axis, which reads Time.deltaTime, so its step follows the current
  /// frame.
  /// </summary>
  public struct Vector2
  {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 zero => new Vector2(0, 0);
    public static Vector2 one => new Vector2(1, 1);
    public float magnitude => (float)Math.Sqrt(x * x + y * y);
    public float sqrMagnitude => x * x + y * y;
    /// <summary>
    /// Any index other than 0 reads or writes y here, unlike Unity, which throws
    /// IndexOutOfRangeException.
    /// </summary>
    public float this[int i] { get => i == 0 ? x : y; set { if (i == 0) x = value; else y = value; } }
    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static Vector2 operator *(float d, Vector2 a) => new Vector2(a.x * d, a.y * d);
    public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
    public static bool operator ==(Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 1e-10f;
    public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;
    public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
    public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
    public override bool Equals(object o) => o is Vector2 v && v == this;
    public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2);
    public override string ToString() => $"({x:F2}, {y:F2})";
  }

  public struct Vector3
  {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 down => new Vector3(0, -1, 0);
    public static Vector3 right => new Vector3(1, 0, 0);
    public static Vector3 left => new Vector3(-1, 0, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);
    public static Vector3 back => new Vector3(0, 0, -1);
    /// <summary>
    /// Any index other than 0 or 1 reads or writes z here, unlike Unity, which throws
    /// IndexOutOfRangeException.
    /// </summary>
    public float this[int i]
    {
      get => i == 0 ? x : i == 1 ? y : z;
      set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
    }
    public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
    public float sqrMagnitude => x * x + y * y + z * z;
    public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
    public void Normalize() { this = normalized; }
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 Cross(Vector3 a, Vector3 b) =>
      new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
    public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
    public static Vector3 Project(Vector3 v, Vector3 onNormal)
    {
      float sqr = Dot(onNormal, onNormal);
      return sqr < Mathf.Epsilon ? zero : onNormal * (Dot(v, onNormal) / sqr);
    }
    public static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
    public static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
    public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime)
    {
      var result = new Vector3();
      for (int i = 0; i < 3; i++)
      {
        float v = velocity[i];
        result[i] = Mathf.SmoothDamp(current[i], target[i], ref v, smoothTime);
        velocity[i] = v;
      }
      return result;
    }
    public override bool Equals(object o) => o is Vector3 v && v == this;
    public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
  }

  public struct Vector4
  {
    public float x, y, z, w;
    public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z + w * w);
    public Vector4 normalized
    {
      get { float m = magnitude; return m > 1e-5f ? new Vector4(x / m, y / m, z / m, w / m) : new Vector4(); }
    }
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2}, {w:F2})";
  }

  public struct Quaternion
  {
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
      a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
      a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
      a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
      a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
      var u = new Vector3(q.x, q.y, q.z);
      var t = 2f * Vector3.Cross(u, v);
      return v + q.w * t + Vector3.Cross(u, t);
    }
    public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 0.999999f;
    public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
    public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
    public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
    public Quaternion normalized
    {
      get { float m = (float)Math.Sqrt(Dot(this, this)); return m < 1e-6f ? identity : new Quaternion(x / m, y / m, z / m, w / m); }
    }

    public static Quaternion AngleAxis(float degrees, Vector3 axis)
    {
      axis = axis.normalized;
      float half = degrees * Mathf.Deg2Rad * 0.5f, s = (float)Math.Sin(half);
      return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
    }

    // Unity's order: rotate about Z, then X, then Y.
    public static Quaternion Euler(float x, float y, float z) =>
      AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
    public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

    public Vector3 eulerAngles
    {
      get
      {
        var f = this * Vector3.forward;
        var u = this * Vector3.up;
        float pitch = (float)Math.Asin(Mathf.Clamp(-f.y, -1, 1)) * Mathf.Rad2Deg;
        float yaw = (float)Math.Atan2(f.x, f.z) * Mathf.Rad2Deg;
        var noRoll = Euler(pitch, yaw, 0);
        var u0 = noRoll * Vector3.up;
        var r0 = noRoll * Vector3.right;
        float roll = (float)Math.Atan2(-Vector3.Dot(u, r0), Vector3.Dot(u, u0)) * Mathf.Rad2Deg;
        return new Vector3(Mathf.Repeat(pitch, 360), Mathf.Repeat(yaw, 360), Mathf.Repeat(roll, 360));
      }
    }

    public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
    public static Quaternion LookRotation(Vector3 forward, Vector3 up)
    {
      forward = forward.normalized;
      if (forward.sqrMagnitude < 1e-10f) return identity;
      var right = Vector3.Cross(up, forward);
      if (right.sqrMagnitude < 1e-10f) right = Vector3.Cross(Vector3.forward, forward);
      right = right.normalized;
      var newUp = Vector3.Cross(forward, right);
      float m00 = right.x, m01 = newUp.x, m02 = forward.x;
      float m10 = right.y, m11 = newUp.y, m12 = forward.y;
      float m20 = right.z, m21 = newUp.z, m22 = forward.z;
      float trace = m00 + m11 + m22;
      Quaternion q;
      if (trace > 0)
      {
        float s = (float)Math.Sqrt(trace + 1) * 2;
        q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
      }
      else if (m00 > m11 && m00 > m22)
      {
        float s = (float)Math.Sqrt(1 + m00 - m11 - m22) * 2;
        q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
      }
      else if (m11 > m22)
      {
        float s = (float)Math.Sqrt(1 + m11 - m00 - m22) * 2;
        q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
      }
      else
      {
        float s = (float)Math.Sqrt(1 + m22 - m00 - m11) * 2;
        q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
      }
      return q.normalized;
    }

    public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => LerpUnclamped(a, b, Mathf.Clamp01(t));
    public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
    {
      if (Dot(a, b) < 0) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
      return new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t).normalized;
    }
    /// <summary>
    /// Slerp is normalized linear interpolation here, unlike Unity, which moves along the arc at
    /// constant angular speed; the two agree at t = 0, 0.5 and 1 but differ in between.
    /// </summary>
    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => Lerp(a, b, t);
    public static float Angle(Quaternion a, Quaternion b)
    {
      float d = Math.Min(Math.Abs(Dot(a, b)), 1f);
      return d > 0.999999f ? 0 : (float)Math.Acos(d) * 2f * Mathf.Rad2Deg;
    }
    public override bool Equals(object o) => o is Quaternion q && q == this;
    public override int GetHashCode() => x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode() ^ w.GetHashCode();
    public override string ToString() => $"({x:F3}, {y:F3}, {z:F3}, {w:F3})";
  }

  public static class Mathf
  {
    public const float PI = (float)Math.PI;
    public const float Infinity = float.PositiveInfinity;
    public const float Epsilon = float.Epsilon;
    public const float Deg2Rad = PI / 180f;
    public const float Rad2Deg = 180f / PI;
    public static float Sin(float f) => (float)Math.Sin(f);
    public static float Cos(float f) => (float)Math.Cos(f);
    public static float Sqrt(float f) => (float)Math.Sqrt(f);
    public static float Abs(float f) => Math.Abs(f);
    public static float Pow(float f, float p) => (float)Math.Pow(f, p);
    public static float Min(float a, float b) => a < b ? a : b;
    public static int Min(int a, int b) => a < b ? a : b;
    public static float Max(float a, float b) => a > b ? a : b;
    public static int Max(int a, int b) => a > b ? a : b;
    /// <summary>
    /// An empty array throws IndexOutOfRangeException in both Min and Max here, whereas Unity's
    /// return 0 for no values.
    /// </summary>
    public static float Min(params float[] values) { float m = values[0]; foreach (var v in values) m = Math.Min(m, v); return m; }
    public static float Max(params float[] values) { float m = values[0]; foreach (var v in values) m = Math.Max(m, v); return m; }
    public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
    public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
    public static float Clamp01(float v) => Clamp(v, 0, 1);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    public static float InverseLerp(float a, float b, float v) => a != b ? Clamp01((v - a) / (b - a)) : 0;
    public static float Floor(float f) => (float)Math.Floor(f);
    public static int FloorToInt(float f) => (int)Math.Floor(f);
    public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);
    public static int CeilToInt(float f) => (int)Math.Ceiling(f);
    public static float Sign(float f) => f >= 0 ? 1 : -1;
    /// <summary>
    /// The floor on the tolerance is 1e-6 here, while Unity's is eight times float.Epsilon, so near
    /// zero this is far looser: Approximately(0, 1e-7f) is true here and false in Unity.
    /// </summary>
    public static bool Approximately(float a, float b) => Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), 1e-6f);
    public static bool IsPowerOfTwo(int v) => v > 0 && (v & (v - 1)) == 0;
    public static float Repeat(float t, float length) => Clamp(t - Floor(t / length) * length, 0, length);
    public static float SmoothStep(float from, float to, float t) { t = Clamp01(t); t = t * t * (3 - 2 * t); return from + (to - from) * t; }

    // Critically damped spring, as Unity documents it, driven by Time.deltaTime.
    public static float SmoothDamp(float current, float target, ref float velocity, float smoothTime)
    {
      float deltaTime = Time.deltaTime;
      smoothTime = Math.Max(0.0001f, smoothTime);
      float omega = 2f / smoothTime;
      float x = omega * deltaTime;
      float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
      float change = current - target;
      float temp = (velocity + omega * change) * deltaTime;
      velocity = (velocity - omega * temp) * exp;
      float output = target + (change + temp) * exp;
      if ((target - current > 0f) == (output > target))
      {
        output = target;
        velocity = deltaTime > 0 ? (output - target) / deltaTime : 0;
      }
      return output;
    }
  }

  public struct Color
  {
    public float r, g, b, a;
    public Color(float r, float g, float b) : this(r, g, b, 1) { }
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color black => new Color(0, 0, 0);
    public static Color white => new Color(1, 1, 1);
    public static Color gray => new Color(0.5f, 0.5f, 0.5f);
    public static Color cyan => new Color(0, 1, 1);
    public static Color red => new Color(1, 0, 0);
    public static Color green => new Color(0, 1, 0);
    public static Color blue => new Color(0, 0, 1);
    public static Color yellow => new Color(1, 0.92f, 0.016f);
    public static Color clear => new Color(0, 0, 0, 0);
    public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
  }

  public struct Rect
  {
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    public float xMin => x;
    public float yMin => y;
    public float xMax => x + width;
    public float yMax => y + height;
    public Vector2 min => new Vector2(xMin, yMin);
    public Vector2 max => new Vector2(xMax, yMax);
    public Vector2 center => new Vector2(x + width / 2, y + height / 2);
    public Vector2 size => new Vector2(width, height);
    public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;
    public bool Overlaps(Rect o) => o.xMax > xMin && o.xMin < xMax && o.yMax > yMin && o.yMin < yMax;
    public override string ToString() => $"(x:{x:F2}, y:{y:F2}, width:{width:F2}, height:{height:F2})";
  }

  public struct Bounds
  {
    public Vector3 center, extents;
    public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
    public Vector3 size => extents * 2;
    public Vector3 min => center - extents;
    public Vector3 max => center + extents;
    public bool Contains(Vector3 p) =>
      p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
    public void Encapsulate(Vector3 p)
    {
      var lo = Vector3.Min(min, p); var hi = Vector3.Max(max, p);
      center = (lo + hi) * 0.5f; extents = (hi - lo) * 0.5f;
    }
  }

  public struct Ray
  {
    Vector3 m_Direction;
    public Vector3 origin;
    public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; m_Direction = direction.normalized; }
    public Vector3 direction { get => m_Direction; set => m_Direction = value.normalized; }
    public Vector3 GetPoint(float distance) => origin + m_Direction * distance;
    public override string ToString() => $"Origin: {origin}, Dir: {direction}";
  }

  public struct RaycastHit
  {
    public Vector3 point;
    public Vector3 normal;
    public float distance;
    public Vector2 textureCoord;
    public int triangleIndex;
    public Collider collider;
    public Transform transform => collider != null ? collider.transform : null;
  }

  public struct LayerMask
  {
    int m_Mask;
    public int value { get => m_Mask; set => m_Mask = value; }
    public static implicit operator int(LayerMask mask) => mask.m_Mask;
    public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
  }

  public static class Random
  {
    static System.Random generator = new System.Random();
    public static void InitState(int seed) { generator = new System.Random(seed); }
    /// <summary>
    /// Drawn from System.Random.NextDouble, which is below 1; Unity documents value and
    /// Range(float) as including both ends.
    /// </summary>
    public static float value => (float)generator.NextDouble();
    public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
    public static int Range(int min, int max) => max > min ? generator.Next(min, max) : min;
  }
}
