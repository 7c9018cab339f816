// Stand-in for the Unity engine: maths. Written from the game scripts' calls; not Unity's code.
// Left-handed, +Y up, +Z forward. Euler angles apply Z, then X, then Y (q = y * x * z).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    static class Fmt
    {
        public static string F(float v, string f) => v.ToString(f, CultureInfo.InvariantCulture);
    }

    public static class Mathf
    {
        public const float PI = MathF.PI;
        public const float Infinity = float.PositiveInfinity;
        public const float NegativeInfinity = float.NegativeInfinity;
        public const float Deg2Rad = MathF.PI / 180f;
        public const float Rad2Deg = 180f / MathF.PI;
        /// <summary>
        /// Always the smallest subnormal float in this stub. Unity instead uses the smallest normal
        /// float on platforms that flush subnormals to zero, so Approximately can differ there.
        /// </summary>
        public static readonly float Epsilon = float.Epsilon;

        public static float Sin(float f) => MathF.Sin(f);
        public static float Cos(float f) => MathF.Cos(f);
        public static float Tan(float f) => MathF.Tan(f);
        public static float Sqrt(float f) => MathF.Sqrt(f);
        public static float Abs(float f) => MathF.Abs(f);
        public static int Abs(int i) => Math.Abs(i);
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;
        public static float Pow(float f, float p) => MathF.Pow(f, p);
        public static float Round(float f) => MathF.Round(f);
        public static int RoundToInt(float f) => (int)MathF.Round(f);   // halves go to the even integer
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static float Clamp01(float v) => v < 0f ? 0f : v > 1f ? 1f : v;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static bool Approximately(float a, float b) => Abs(b - a) < Max(1e-6f * Max(Abs(a), Abs(b)), Epsilon * 8f);

        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime) =>
            SmoothDamp(current, target, ref currentVelocity, smoothTime, Infinity, Time.deltaTime);
        // Critically damped spring (closed form approximated by a polynomial in omega * dt).
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
        {
            if (deltaTime <= 0f) return current;
            smoothTime = Max(0.0001f, smoothTime);
            float omega = 2f / smoothTime, x = omega * deltaTime;
            float e = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            float maxChange = maxSpeed * smoothTime;
            float change = Clamp(current - target, -maxChange, maxChange);
            float goal = current - change;
            float temp = (currentVelocity + omega * change) * deltaTime;
            currentVelocity = (currentVelocity - omega * temp) * e;
            float output = goal + (change + temp) * e;
            if (target - current > 0f == output > target) { output = target; currentVelocity = 0f; }
            return output;
        }
    }

    [Serializable]
    public struct Vector2 : IEquatable<Vector2>
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 down => new Vector2(0, -1);
        public static Vector2 left => new Vector2(-1, 0);
        public static Vector2 right => new Vector2(1, 0);
        public float sqrMagnitude => x * x + y * y;
        public float magnitude => MathF.Sqrt(sqrMagnitude);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static bool operator ==(Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 1e-10f;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public bool Equals(Vector2 o) => x == o.x && y == o.y;
        public override bool Equals(object o) => o is Vector2 v && Equals(v);
        public override int GetHashCode() => HashCode.Combine(x, y);
        public override string ToString() => ToString("F2");
        public string ToString(string f) => $"({Fmt.F(x, f)}, {Fmt.F(y, f)})";
    }

    [Serializable]
    public struct Vector3 : IEquatable<Vector3>
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public float this[int i]
        {
            get => i switch { 0 => x, 1 => y, 2 => z, _ => throw new IndexOutOfRangeException() };
            set { switch (i) { case 0: x = value; break; case 1: y = value; break; case 2: z = value; break; default: throw new IndexOutOfRangeException(); } }
        }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude => MathF.Sqrt(sqrMagnitude);
        public Vector3 normalized => Normalize(this);
        public static Vector3 Normalize(Vector3 v) { float m = v.magnitude; return m > 1e-5f ? v / m : zero; }
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(MathF.Min(a.x, b.x), MathF.Min(a.y, b.y), MathF.Min(a.z, b.z));
        public static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(MathF.Max(a.x, b.x), MathF.Max(a.y, b.y), MathF.Max(a.z, b.z));
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => LerpUnclamped(a, b, Mathf.Clamp01(t));
        public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t) => new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        public static Vector3 ClampMagnitude(Vector3 v, float max) => v.sqrMagnitude > max * max ? v.normalized * max : v;
        public static Vector3 ProjectOnPlane(Vector3 v, Vector3 n) { float s = n.sqrMagnitude; return s < 1e-15f ? v : v - n * (Dot(v, n) / s); }
        public static float Angle(Vector3 a, Vector3 b)
        {
            float den = MathF.Sqrt(a.sqrMagnitude * b.sqrMagnitude);
            return den < 1e-15f ? 0f : MathF.Acos(Mathf.Clamp(Dot(a, b) / den, -1f, 1f)) * Mathf.Rad2Deg;
        }
        public static float SignedAngle(Vector3 a, Vector3 b, Vector3 axis) => Angle(a, b) * (Dot(axis, Cross(a, b)) >= 0f ? 1f : -1f);
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime) =>
            SmoothDamp(current, target, ref currentVelocity, smoothTime, Mathf.Infinity, Time.deltaTime);
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
        {
            if (deltaTime <= 0f) return current;
            smoothTime = MathF.Max(0.0001f, smoothTime);
            float omega = 2f / smoothTime, x = omega * deltaTime;
            float e = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            Vector3 change = ClampMagnitude(current - target, maxSpeed * smoothTime);
            Vector3 goal = current - change;
            Vector3 temp = (currentVelocity + omega * change) * deltaTime;
            currentVelocity = (currentVelocity - omega * temp) * e;
            Vector3 output = goal + (change + temp) * e;
            if (Dot(target - current, output - target) > 0f) { output = target; currentVelocity = zero; }
            return output;
        }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public bool Equals(Vector3 o) => x == o.x && y == o.y && z == o.z;
        public override bool Equals(object o) => o is Vector3 v && Equals(v);
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        public override string ToString() => ToString("F2");
        public string ToString(string f) => $"({Fmt.F(x, f)}, {Fmt.F(y, f)}, {Fmt.F(z, f)})";
    }

    [Serializable]
    public struct Vector4 : IEquatable<Vector4>
    {
        public float x, y, z, w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public float sqrMagnitude => x * x + y * y + z * z + w * w;
        public static Vector4 operator -(Vector4 a, Vector4 b) => new Vector4(a.x - b.x, a.y - b.y, a.z - b.z, a.w - b.w);
        public static bool operator ==(Vector4 a, Vector4 b) => (a - b).sqrMagnitude < 1e-10f;
        public static bool operator !=(Vector4 a, Vector4 b) => !(a == b);
        public static implicit operator Vector4(Vector3 v) => new Vector4(v.x, v.y, v.z, 0f);
        public bool Equals(Vector4 o) => x == o.x && y == o.y && z == o.z && w == o.w;
        public override bool Equals(object o) => o is Vector4 v && Equals(v);
        public override int GetHashCode() => HashCode.Combine(x, y, z, w);
        public override string ToString() => $"({Fmt.F(x, "F2")}, {Fmt.F(y, "F2")}, {Fmt.F(z, "F2")}, {Fmt.F(w, "F2")})";
    }

    [Serializable]
    public struct Vector2Int : IEquatable<Vector2Int>
    {
        public int x, y;
        public Vector2Int(int x, int y) { this.x = x; this.y = y; }
        public static bool operator ==(Vector2Int a, Vector2Int b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(Vector2Int a, Vector2Int b) => !(a == b);
        public bool Equals(Vector2Int o) => this == o;
        public override bool Equals(object o) => o is Vector2Int v && this == v;
        public override int GetHashCode() => HashCode.Combine(x, y);
        public override string ToString() => $"({x}, {y})";
    }

    [Serializable]
    public struct Vector3Int : IEquatable<Vector3Int>
    {
        public int x, y, z;
        public Vector3Int(int x, int y, int z) { this.x = x; this.y = y; this.z = z; }
        public static bool operator ==(Vector3Int a, Vector3Int b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3Int a, Vector3Int b) => !(a == b);
        public bool Equals(Vector3Int o) => this == o;
        public override bool Equals(object o) => o is Vector3Int v && this == v;
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        public override string ToString() => $"({x}, {y}, {z})";
    }

    [Serializable]
    public struct Quaternion : IEquatable<Quaternion>
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
        public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
        public static Quaternion Normalize(Quaternion q)
        {
            float m = MathF.Sqrt(Dot(q, q));
            return m < 1e-6f ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
        }
        public Quaternion normalized => Normalize(this);
        public static Quaternion Inverse(Quaternion q) { float n = Dot(q, q); return n < 1e-12f ? identity : new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n); }
        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            axis = axis.normalized;
            if (axis.sqrMagnitude == 0f) return identity;
            float h = angle * Mathf.Deg2Rad * 0.5f, s = MathF.Sin(h);
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, MathF.Cos(h));
        }
        public static Quaternion Euler(float x, float y, float z) =>
            AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
        public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
        public Vector3 eulerAngles
        {
            get
            {
                // Rotation matrix M = Ry * Rx * Rz: m12 = -sin(x), m02/m22 give y, m10/m11 give z.
                float m12 = 2f * (y * z - x * w), m10 = 2f * (x * y + z * w), m11 = 1f - 2f * (x * x + z * z);
                float cx = MathF.Sqrt(m10 * m10 + m11 * m11), ex = MathF.Atan2(-m12, cx), ey, ez;
                if (cx > 1e-5f)
                {
                    ey = MathF.Atan2(2f * (x * z + y * w), 1f - 2f * (x * x + y * y));
                    ez = MathF.Atan2(m10, m11);
                }
                else
                {
                    ey = MathF.Atan2(-2f * (x * z - y * w), 1f - 2f * (y * y + z * z));
                    ez = 0f;
                }
                return new Vector3(Wrap(ex * Mathf.Rad2Deg), Wrap(ey * Mathf.Rad2Deg), Wrap(ez * Mathf.Rad2Deg));
            }
            set => this = Euler(value);
        }
        static float Wrap(float a) { a = a % 360f + 0f; if (a < 0f) a += 360f; return a >= 359.9999f && a < 360.0001f ? 0f : a; }
        // Rotation whose columns are the given orthonormal axes.
        internal static Quaternion FromAxes(Vector3 r, Vector3 u, Vector3 f)
        {
            float m00 = r.x, m10 = r.y, m20 = r.z, m01 = u.x, m11 = u.y, m21 = u.z, m02 = f.x, m12 = f.y, m22 = f.z;
            float tr = m00 + m11 + m22;
            Quaternion q;
            if (tr > 0f) { float s = MathF.Sqrt(tr + 1f) * 2f; q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s); }
            else if (m00 > m11 && m00 > m22) { float s = MathF.Sqrt(1f + m00 - m11 - m22) * 2f; q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s); }
            else if (m11 > m22) { float s = MathF.Sqrt(1f + m11 - m00 - m22) * 2f; q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s); }
            else { float s = MathF.Sqrt(1f + m22 - m00 - m11) * 2f; q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s); }
            return Normalize(q);
        }
        public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
        /// <summary>
        /// A zero forward vector gives identity silently in this stub. Unity also gives identity,
        /// but it logs a "Look rotation viewing vector is zero" message.
        /// </summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            Vector3 f = forward.normalized;
            if (f.sqrMagnitude == 0f) return identity;
            Vector3 r = Vector3.Cross(upwards, f);
            if (r.sqrMagnitude < 1e-12f) return FromToRotation(Vector3.forward, f);
            r = r.normalized;
            return FromAxes(r, Vector3.Cross(f, r), f);
        }
        public static Quaternion FromToRotation(Vector3 from, Vector3 to)
        {
            Vector3 a = from.normalized, b = to.normalized;
            if (a.sqrMagnitude == 0f || b.sqrMagnitude == 0f) return identity;
            float d = Vector3.Dot(a, b);
            if (d > 0.999999f) return identity;
            if (d < -0.999999f)
            {
                Vector3 axis = Vector3.Cross(a, MathF.Abs(a.x) < 0.9f ? Vector3.right : Vector3.up);
                return AngleAxis(180f, axis);
            }
            Vector3 c = Vector3.Cross(a, b);
            return Normalize(new Quaternion(c.x, c.y, c.z, 1f + d));
        }
        public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
        {
            float d = Dot(a, b);
            if (d < 0f) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); d = -d; }
            float wa, wb;
            if (d > 0.9995f) { wa = 1f - t; wb = t; }
            else
            {
                float th = MathF.Acos(Mathf.Clamp(d, -1f, 1f)), s = MathF.Sin(th);
                wa = MathF.Sin((1f - t) * th) / s; wb = MathF.Sin(t * th) / s;
            }
            return Normalize(new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb));
        }
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => SlerpUnclamped(a, b, Mathf.Clamp01(t));
        public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
        {
            if (Dot(a, b) < 0f) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
            return Normalize(new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t));
        }
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => LerpUnclamped(a, b, Mathf.Clamp01(t));
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            // v' = v + w t + q.xyz x t, with t = 2 (q.xyz x v)
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = 2f * Vector3.Cross(u, v);
            return v + q.w * t + Vector3.Cross(u, t);
        }
        public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 0.999999f;
        public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
        public bool Equals(Quaternion o) => x == o.x && y == o.y && z == o.z && w == o.w;
        public override bool Equals(object o) => o is Quaternion q && Equals(q);
        public override int GetHashCode() => HashCode.Combine(x, y, z, w);
        public override string ToString() => $"({Fmt.F(x, "F5")}, {Fmt.F(y, "F5")}, {Fmt.F(z, "F5")}, {Fmt.F(w, "F5")})";
    }

    /// <summary>4x4 matrix; mRC is row R, column C; points are columns (M * p); index i = R + 4 C.</summary>
    [Serializable]
    public struct Matrix4x4 : IEquatable<Matrix4x4>
    {
        public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;
        public float this[int r, int c] { get => this[r + c * 4]; set => this[r + c * 4] = value; }
        public float this[int i]
        {
            get => i switch
            {
                0 => m00, 1 => m10, 2 => m20, 3 => m30, 4 => m01, 5 => m11, 6 => m21, 7 => m31,
                8 => m02, 9 => m12, 10 => m22, 11 => m32, 12 => m03, 13 => m13, 14 => m23, 15 => m33,
                _ => throw new IndexOutOfRangeException("Invalid matrix index!")
            };
            set
            {
                switch (i)
                {
                    case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
                    case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
                    case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
                    case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
        }
        public Vector4 GetColumn(int c) => new Vector4(this[0, c], this[1, c], this[2, c], this[3, c]);
        public bool Equals(Matrix4x4 o) { for (int i = 0; i < 16; i++) if (this[i] != o[i]) return false; return true; }
        public override bool Equals(object o) => o is Matrix4x4 m && Equals(m);
        public override int GetHashCode() => HashCode.Combine(GetColumn(0), GetColumn(1), GetColumn(2), GetColumn(3));
        public override string ToString()
        {
            var s = "";
            for (int r = 0; r < 4; r++) s += $"{Fmt.F(this[r, 0], "F5")}\t{Fmt.F(this[r, 1], "F5")}\t{Fmt.F(this[r, 2], "F5")}\t{Fmt.F(this[r, 3], "F5")}\n";
            return s;
        }
    }

    [Serializable]
    public struct Color : IEquatable<Color>
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public static Color red => new Color(1, 0, 0, 1);
        public static Color green => new Color(0, 1, 0, 1);
        public static Color blue => new Color(0, 0, 1, 1);
        public static Color white => new Color(1, 1, 1, 1);
        public static Color black => new Color(0, 0, 0, 1);
        public static Color yellow => new Color(1f, 0.92156863f, 0.015686275f, 1f);
        public static Color magenta => new Color(1, 0, 1, 1);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1f);
        public static Color grey => gray;
        public static Color Lerp(Color x, Color y, float t) => LerpUnclamped(x, y, Mathf.Clamp01(t));
        public static Color LerpUnclamped(Color x, Color y, float t) => new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
        public static bool operator ==(Color x, Color y) => (Vector4)x == (Vector4)y;
        public static bool operator !=(Color x, Color y) => !(x == y);
        public static implicit operator Vector4(Color c) => new Vector4(c.r, c.g, c.b, c.a);
        public static implicit operator Color(Vector4 v) => new Color(v.x, v.y, v.z, v.w);
        public bool Equals(Color o) => r == o.r && g == o.g && b == o.b && a == o.a;
        public override bool Equals(object o) => o is Color c && Equals(c);
        public override int GetHashCode() => HashCode.Combine(r, g, b, a);
        public override string ToString() => $"RGBA({Fmt.F(r, "F3")}, {Fmt.F(g, "F3")}, {Fmt.F(b, "F3")}, {Fmt.F(a, "F3")})";
    }

    [Serializable]
    public struct Color32 : IEquatable<Color32>
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        static byte B(float f) => (byte)MathF.Round(Mathf.Clamp01(f) * 255f);
        public static implicit operator Color32(Color c) => new Color32(B(c.r), B(c.g), B(c.b), B(c.a));
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        public bool Equals(Color32 o) => r == o.r && g == o.g && b == o.b && a == o.a;
        public override bool Equals(object o) => o is Color32 c && Equals(c);
        public override int GetHashCode() => HashCode.Combine(r, g, b, a);
        public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
    }

    public static class ColorUtility
    {
        static readonly Dictionary<string, string> Names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["red"] = "#FF0000FF", ["cyan"] = "#00FFFFFF", ["blue"] = "#0000FFFF", ["darkblue"] = "#0000A0FF",
            ["lightblue"] = "#ADD8E6FF", ["purple"] = "#800080FF", ["yellow"] = "#FFFF00FF", ["lime"] = "#00FF00FF",
            ["fuchsia"] = "#FF00FFFF", ["magenta"] = "#FF00FFFF", ["white"] = "#FFFFFFFF", ["silver"] = "#C0C0C0FF",
            ["grey"] = "#808080FF", ["gray"] = "#808080FF", ["black"] = "#000000FF", ["orange"] = "#FFA500FF",
            ["brown"] = "#A52A2AFF", ["maroon"] = "#800000FF", ["green"] = "#008000FF", ["olive"] = "#808000FF",
            ["navy"] = "#000080FF", ["teal"] = "#008080FF", ["aqua"] = "#00FFFFFF",
        };
        /// <summary>"#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA" or a colour name; false (and black clear) otherwise.</summary>
        public static bool TryParseHtmlString(string s, out Color color)
        {
            color = new Color(0, 0, 0, 0);
            if (string.IsNullOrEmpty(s)) return false;
            if (s[0] != '#') { if (!Names.TryGetValue(s.Trim(), out s)) return false; }
            string h = s.Substring(1);
            if (h.Length == 3 || h.Length == 4) { var e = ""; foreach (char ch in h) e += new string(ch, 2); h = e; }
            if (h.Length == 6) h += "FF";
            if (h.Length != 8 || !uint.TryParse(h, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v)) return false;
            color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            return true;
        }
        public static string ToHtmlStringRGB(Color c) { Color32 k = c; return $"{k.r:X2}{k.g:X2}{k.b:X2}"; }
    }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color; public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha, time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    public enum GradientMode { Blend = 0, Fixed = 1 }

    [Serializable]
    public class Gradient
    {
        GradientColorKey[] m_colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        GradientAlphaKey[] m_alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        public GradientMode mode = GradientMode.Blend;
        public GradientColorKey[] colorKeys { get => (GradientColorKey[])m_colorKeys.Clone(); set => m_colorKeys = Sorted(value, k => k.time); }
        public GradientAlphaKey[] alphaKeys { get => (GradientAlphaKey[])m_alphaKeys.Clone(); set => m_alphaKeys = Sorted(value, k => k.time); }
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }
        static T[] Sorted<T>(T[] keys, Func<T, float> time)
        {
            var a = (T[])(keys ?? Array.Empty<T>()).Clone();
            Array.Sort(a, (p, q) => time(p).CompareTo(time(q)));
            return a;
        }
        // Piecewise-linear blend between keys (or the next key's value in Fixed mode); clamped at the ends.
        float Eval<T>(T[] keys, Func<T, float> time, Func<T, float> val, float t)
        {
            if (keys.Length == 0) return 1f;
            if (t <= time(keys[0])) return val(keys[0]);
            for (int i = 1; i < keys.Length; i++)
            {
                if (t > time(keys[i])) continue;
                if (mode == GradientMode.Fixed) return val(keys[i]);
                float span = time(keys[i]) - time(keys[i - 1]);
                float u = span > 0f ? (t - time(keys[i - 1])) / span : 1f;
                return val(keys[i - 1]) + (val(keys[i]) - val(keys[i - 1])) * u;
            }
            return val(keys[keys.Length - 1]);
        }
        public Color Evaluate(float time) => new Color(
            Eval(m_colorKeys, k => k.time, k => k.color.r, time), Eval(m_colorKeys, k => k.time, k => k.color.g, time),
            Eval(m_colorKeys, k => k.time, k => k.color.b, time), Eval(m_alphaKeys, k => k.time, k => k.alpha, time));
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public class AnimationCurve
    {
        List<Keyframe> m_keys = new List<Keyframe>();
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public Keyframe[] keys { get => m_keys.ToArray(); set { m_keys = new List<Keyframe>(value ?? Array.Empty<Keyframe>()); m_keys.Sort((p, q) => p.time.CompareTo(q.time)); } }
        public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
        {
            // When t0 equals t1, this stub still builds two keys at the same time with zero slope.
            // Evaluate then gives v0 up to t0 and v1 just past it. Unity keeps only the first key
            // in that case, so its curve gives v0 everywhere.
            float s = t1 != t0 ? (v1 - v0) / (t1 - t0) : 0f;
            return new AnimationCurve(new Keyframe(t0, v0, 0f, s), new Keyframe(t1, v1, s, 0f));
        }
        // Cubic Hermite between neighbouring keys using their out/in tangents; clamped outside the keys.
        public float Evaluate(float time)
        {
            int n = m_keys.Count;
            if (n == 0) return 0f;
            if (time <= m_keys[0].time) return m_keys[0].value;
            if (time >= m_keys[n - 1].time) return m_keys[n - 1].value;
            int i = 1;
            while (m_keys[i].time < time) i++;
            Keyframe k0 = m_keys[i - 1], k1 = m_keys[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
            float s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * k0.outTangent * dt
                 + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * k1.inTangent * dt;
        }
    }

    [Serializable]
    public struct Ray
    {
        Vector3 m_origin, m_direction;
        public Ray(Vector3 origin, Vector3 direction) { m_origin = origin; m_direction = direction.normalized; }
        public Vector3 origin { get => m_origin; set => m_origin = value; }
        public Vector3 direction { get => m_direction; set => m_direction = value.normalized; }
        public Vector3 GetPoint(float distance) => m_origin + m_direction * distance;
        public override string ToString() => $"Origin: {m_origin}, Dir: {m_direction}";
    }

    [Serializable]
    public struct Plane
    {
        Vector3 m_normal; float m_distance;
        public Plane(Vector3 inNormal, Vector3 inPoint) { m_normal = inNormal.normalized; m_distance = -Vector3.Dot(m_normal, inPoint); }
        /// <summary>False when the ray is parallel (enter 0) or the plane is behind its origin (enter negative).</summary>
        public bool Raycast(Ray ray, out float enter)
        {
            float v = Vector3.Dot(ray.direction, m_normal);
            float n = -Vector3.Dot(ray.origin, m_normal) - m_distance;
            if (Mathf.Approximately(v, 0f)) { enter = 0f; return false; }
            enter = n / v;
            return enter > 0f;
        }
        public override string ToString() => $"(normal:{m_normal}, distance:{Fmt.F(m_distance, "F2")})";
    }

    [Serializable]
    public struct Bounds : IEquatable<Bounds>
    {
        Vector3 m_center, m_extents;
        public Bounds(Vector3 center, Vector3 size) { m_center = center; m_extents = size * 0.5f; }
        public Vector3 center { get => m_center; set => m_center = value; }
        public Vector3 extents { get => m_extents; set => m_extents = value; }
        public Vector3 min { get => m_center - m_extents; set => SetMinMax(value, max); }
        public Vector3 max { get => m_center + m_extents; set => SetMinMax(min, value); }
        public void SetMinMax(Vector3 min, Vector3 max) { m_extents = (max - min) * 0.5f; m_center = min + m_extents; }
        public void Encapsulate(Vector3 p) => SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p));
        public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }
        public void Expand(float amount) => m_extents += Vector3.one * (amount * 0.5f);
        public Vector3 ClosestPoint(Vector3 p) => Vector3.Max(min, Vector3.Min(max, p));
        public bool Intersects(Bounds o)
        {
            Vector3 a = min, b = max, c = o.min, d = o.max;
            return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
        }
        public static bool operator ==(Bounds a, Bounds b) => a.m_center == b.m_center && a.m_extents == b.m_extents;
        public static bool operator !=(Bounds a, Bounds b) => !(a == b);
        public bool Equals(Bounds o) => m_center.Equals(o.m_center) && m_extents.Equals(o.m_extents);
        public override bool Equals(object o) => o is Bounds b && Equals(b);
        public override int GetHashCode() => HashCode.Combine(m_center, m_extents);
        public override string ToString() => $"Center: {m_center}, Extents: {m_extents}";
    }

    /// <summary>Seedable generator (xorshift128); Engine.Reset reseeds it with InitState(0).</summary>
    public static class Random
    {
        static uint s0, s1, s2, s3;
        /// <summary>
        /// This stub starts every run from seed 0, so unseeded draws repeat from one run to the
        /// next. Unity seeds its generator with a varying value at startup.
        /// </summary>
        static Random() => InitState(0);
        /// <summary>
        /// The splitmix scrambling used here is this stub's own. A given seed does not reproduce
        /// the sequence Unity's InitState gives for the same seed.
        /// </summary>
        public static void InitState(int seed)
        {
            // splitmix-style scrambling of the seed into four non-zero words
            ulong z = (ulong)(uint)seed;
            uint Next() { z += 0x9E3779B97F4A7C15UL; ulong v = z; v = (v ^ (v >> 30)) * 0xBF58476D1CE4E5B9UL; v = (v ^ (v >> 27)) * 0x94D049BB133111EBUL; return (uint)(v ^ (v >> 31)); }
            s0 = Next(); s1 = Next(); s2 = Next(); s3 = Next() | 1u;
        }
        static uint NextUInt()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1; s1 = s2; s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }
        /// <summary>Uniform in [0, 1], both ends included.</summary>
        public static float value => (NextUInt() >> 8) / 16777215f;
        /// <summary>Float range: both ends included.</summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;
        /// <summary>Int range: max excluded (min when both are equal; a reversed range gives (max, min]).</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive == minInclusive) return minInclusive;
            long span = Math.Abs((long)maxExclusive - minInclusive);
            long off = (long)(NextUInt() % (ulong)span);
            return (int)(maxExclusive > minInclusive ? minInclusive + off : minInclusive - off);
        }
    }
}
