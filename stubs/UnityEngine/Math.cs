/*
 * Stand-in for the Unity engine's math and value types: Vector2, Vector3, Quaternion, Color, Rect,
 * Bounds, Mathf, AnimationCurve/Keyframe and UnityEngine.Random, with Unity's semantics (Euler angles
 * in degrees applied Z, X, Y; clamped Lerps; Hermite curve evaluation; int Range max-exclusive).
 * Public fields so the JSON asset loader can fill them.
 */
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float p_x, float p_y)
        {
            x = p_x;
            y = p_y;
        }

        public static Vector2 zero { get { return new Vector2(0f, 0f); } }
        public static Vector2 one { get { return new Vector2(1f, 1f); } }

        public float sqrMagnitude { get { return x * x + y * y; } }
        public float magnitude { get { return MathF.Sqrt(x * x + y * y); } }

        public Vector2 normalized
        {
            get
            {
                float mag = magnitude;
                return mag > 1e-5f ? this / mag : zero;
            }
        }

        public static Vector2 Lerp(Vector2 p_a, Vector2 p_b, float p_t)
        {
            p_t = Mathf.Clamp01(p_t);
            return new Vector2(p_a.x + (p_b.x - p_a.x) * p_t, p_a.y + (p_b.y - p_a.y) * p_t);
        }

        public static Vector2 operator +(Vector2 p_a, Vector2 p_b) { return new Vector2(p_a.x + p_b.x, p_a.y + p_b.y); }
        public static Vector2 operator -(Vector2 p_a, Vector2 p_b) { return new Vector2(p_a.x - p_b.x, p_a.y - p_b.y); }
        public static Vector2 operator -(Vector2 p_a) { return new Vector2(-p_a.x, -p_a.y); }
        public static Vector2 operator *(Vector2 p_a, float p_d) { return new Vector2(p_a.x * p_d, p_a.y * p_d); }
        public static Vector2 operator *(float p_d, Vector2 p_a) { return new Vector2(p_a.x * p_d, p_a.y * p_d); }
        public static Vector2 operator /(Vector2 p_a, float p_d) { return new Vector2(p_a.x / p_d, p_a.y / p_d); }
        public static bool operator ==(Vector2 p_a, Vector2 p_b) { return (p_a - p_b).sqrMagnitude < 9.99999944E-11f; }
        public static bool operator !=(Vector2 p_a, Vector2 p_b) { return !(p_a == p_b); }

        public static implicit operator Vector3(Vector2 p_v) { return new Vector3(p_v.x, p_v.y, 0f); }
        public static implicit operator Vector2(Vector3 p_v) { return new Vector2(p_v.x, p_v.y); }

        public override bool Equals(object p_other) { return p_other is Vector2 v && x.Equals(v.x) && y.Equals(v.y); }
        public override int GetHashCode() { return HashCode.Combine(x, y); }
        public override string ToString() { return string.Format("({0:F2}, {1:F2})", x, y); }
    }

    [Serializable]
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float p_x, float p_y, float p_z)
        {
            x = p_x;
            y = p_y;
            z = p_z;
        }

        public Vector3(float p_x, float p_y)
        {
            x = p_x;
            y = p_y;
            z = 0f;
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
        public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
        public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
        public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }

        public float sqrMagnitude { get { return x * x + y * y + z * z; } }
        public float magnitude { get { return MathF.Sqrt(x * x + y * y + z * z); } }

        public Vector3 normalized
        {
            get
            {
                float mag = magnitude;
                return mag > 1e-5f ? this / mag : zero;
            }
        }

        public static float Distance(Vector3 p_a, Vector3 p_b) { return (p_a - p_b).magnitude; }
        public static float Dot(Vector3 p_a, Vector3 p_b) { return p_a.x * p_b.x + p_a.y * p_b.y + p_a.z * p_b.z; }

        public static Vector3 Cross(Vector3 p_a, Vector3 p_b)
        {
            return new Vector3(p_a.y * p_b.z - p_a.z * p_b.y, p_a.z * p_b.x - p_a.x * p_b.z, p_a.x * p_b.y - p_a.y * p_b.x);
        }

        public static Vector3 Scale(Vector3 p_a, Vector3 p_b) { return new Vector3(p_a.x * p_b.x, p_a.y * p_b.y, p_a.z * p_b.z); }

        public static Vector3 Lerp(Vector3 p_a, Vector3 p_b, float p_t)
        {
            p_t = Mathf.Clamp01(p_t);
            return new Vector3(p_a.x + (p_b.x - p_a.x) * p_t, p_a.y + (p_b.y - p_a.y) * p_t, p_a.z + (p_b.z - p_a.z) * p_t);
        }

        public static Vector3 operator +(Vector3 p_a, Vector3 p_b) { return new Vector3(p_a.x + p_b.x, p_a.y + p_b.y, p_a.z + p_b.z); }
        public static Vector3 operator -(Vector3 p_a, Vector3 p_b) { return new Vector3(p_a.x - p_b.x, p_a.y - p_b.y, p_a.z - p_b.z); }
        public static Vector3 operator -(Vector3 p_a) { return new Vector3(-p_a.x, -p_a.y, -p_a.z); }
        public static Vector3 operator *(Vector3 p_a, float p_d) { return new Vector3(p_a.x * p_d, p_a.y * p_d, p_a.z * p_d); }
        public static Vector3 operator *(float p_d, Vector3 p_a) { return new Vector3(p_a.x * p_d, p_a.y * p_d, p_a.z * p_d); }
        public static Vector3 operator /(Vector3 p_a, float p_d) { return new Vector3(p_a.x / p_d, p_a.y / p_d, p_a.z / p_d); }
        public static bool operator ==(Vector3 p_a, Vector3 p_b) { return (p_a - p_b).sqrMagnitude < 9.99999944E-11f; }
        public static bool operator !=(Vector3 p_a, Vector3 p_b) { return !(p_a == p_b); }

        public override bool Equals(object p_other) { return p_other is Vector3 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z); }
        public override int GetHashCode() { return HashCode.Combine(x, y, z); }
        public override string ToString() { return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
    }

    [Serializable]
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float p_x, float p_y, float p_z, float p_w)
        {
            x = p_x;
            y = p_y;
            z = p_z;
            w = p_w;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        // Unity applies the rotations about Z, then X, then Y: q = qY * qX * qZ.
        public static Quaternion Euler(float p_x, float p_y, float p_z)
        {
            return AngleAxis(p_y, Vector3.up) * AngleAxis(p_x, Vector3.right) * AngleAxis(p_z, Vector3.forward);
        }

        public static Quaternion Euler(Vector3 p_euler) { return Euler(p_euler.x, p_euler.y, p_euler.z); }

        public Vector3 eulerAngles
        {
            get
            {
                // Rotation matrix R = Ry * Rx * Rz: m12 = -sin(x), m02/m22 give y, m10/m11 give z.
                float m00 = 1f - 2f * (y * y + z * z);
                float m02 = 2f * (x * z + w * y);
                float m10 = 2f * (x * y + w * z);
                float m11 = 1f - 2f * (x * x + z * z);
                float m12 = 2f * (y * z - w * x);
                float m20 = 2f * (x * z - w * y);
                float m22 = 1f - 2f * (x * x + y * y);
                float cosX = MathF.Sqrt(m02 * m02 + m22 * m22);
                float ex = MathF.Atan2(-m12, cosX);
                float ey;
                float ez;
                if (cosX > 1e-3f)
                {
                    ey = MathF.Atan2(m02, m22);
                    ez = MathF.Atan2(m10, m11);
                }
                else
                {
                    ey = MathF.Atan2(-m20, m00);
                    ez = 0f;
                }
                return new Vector3(Mathf.Repeat(ex * Mathf.Rad2Deg, 360f), Mathf.Repeat(ey * Mathf.Rad2Deg, 360f), Mathf.Repeat(ez * Mathf.Rad2Deg, 360f));
            }
            set { this = Euler(value); }
        }

        public static Quaternion AngleAxis(float p_angle, Vector3 p_axis)
        {
            if (p_axis.sqrMagnitude < 1e-12f)
            {
                return identity;
            }
            Vector3 axis = p_axis.normalized;
            float half = p_angle * Mathf.Deg2Rad * 0.5f;
            float s = MathF.Sin(half);
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, MathF.Cos(half));
        }

        public static Quaternion Inverse(Quaternion p_q) { return new Quaternion(-p_q.x, -p_q.y, -p_q.z, p_q.w); }

        public static float Dot(Quaternion p_a, Quaternion p_b) { return p_a.x * p_b.x + p_a.y * p_b.y + p_a.z * p_b.z + p_a.w * p_b.w; }

        public static Quaternion LookRotation(Vector3 p_forward) { return LookRotation(p_forward, Vector3.up); }

        public static Quaternion LookRotation(Vector3 p_forward, Vector3 p_upwards)
        {
            // A zero forward vector gives identity here with nothing logged; Unity also logs that
            // the look rotation viewing vector is zero.
            if (p_forward.sqrMagnitude < 1e-12f)
            {
                return identity;
            }
            Vector3 zAxis = p_forward.normalized;
            Vector3 xAxis = Vector3.Cross(p_upwards, zAxis);
            if (xAxis.sqrMagnitude < 1e-12f)
            {
                // Up parallel to forward: rotate the forward axis straight onto the view direction.
                Vector3 axis = Vector3.Cross(Vector3.forward, zAxis);
                if (axis.sqrMagnitude < 1e-12f)
                {
                    axis = Vector3.up;
                }
                return AngleAxis(MathF.Acos(Mathf.Clamp(zAxis.z, -1f, 1f)) * Mathf.Rad2Deg, axis);
            }
            xAxis = xAxis.normalized;
            Vector3 yAxis = Vector3.Cross(zAxis, xAxis);
            return FromBasis(xAxis, yAxis, zAxis);
        }

        private static Quaternion FromBasis(Vector3 p_x, Vector3 p_y, Vector3 p_z)
        {
            float m00 = p_x.x, m01 = p_y.x, m02 = p_z.x;
            float m10 = p_x.y, m11 = p_y.y, m12 = p_z.y;
            float m20 = p_x.z, m21 = p_y.z, m22 = p_z.z;
            float trace = m00 + m11 + m22;
            Quaternion q;
            if (trace > 0f)
            {
                float s = MathF.Sqrt(trace + 1f) * 2f;
                q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
            }
            else if (m00 > m11 && m00 > m22)
            {
                float s = MathF.Sqrt(1f + m00 - m11 - m22) * 2f;
                q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
            }
            else if (m11 > m22)
            {
                float s = MathF.Sqrt(1f + m11 - m00 - m22) * 2f;
                q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
            }
            else
            {
                float s = MathF.Sqrt(1f + m22 - m00 - m11) * 2f;
                q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
            }
            return Normalize(q);
        }

        private static Quaternion Normalize(Quaternion p_q)
        {
            float mag = MathF.Sqrt(Dot(p_q, p_q));
            return mag < 1e-12f ? identity : new Quaternion(p_q.x / mag, p_q.y / mag, p_q.z / mag, p_q.w / mag);
        }

        public static Quaternion Lerp(Quaternion p_a, Quaternion p_b, float p_t)
        {
            p_t = Mathf.Clamp01(p_t);
            float sign = Dot(p_a, p_b) < 0f ? -1f : 1f;
            float u = 1f - p_t;
            float v = p_t * sign;
            return Normalize(new Quaternion(p_a.x * u + p_b.x * v, p_a.y * u + p_b.y * v, p_a.z * u + p_b.z * v, p_a.w * u + p_b.w * v));
        }

        public static Quaternion Slerp(Quaternion p_a, Quaternion p_b, float p_t)
        {
            p_t = Mathf.Clamp01(p_t);
            float cos = Dot(p_a, p_b);
            if (cos < 0f)
            {
                cos = -cos;
                p_b = new Quaternion(-p_b.x, -p_b.y, -p_b.z, -p_b.w);
            }
            if (cos > 0.9995f)
            {
                return Lerp(p_a, p_b, p_t);
            }
            float angle = MathF.Acos(cos);
            float sin = MathF.Sin(angle);
            float u = MathF.Sin((1f - p_t) * angle) / sin;
            float v = MathF.Sin(p_t * angle) / sin;
            return Normalize(new Quaternion(p_a.x * u + p_b.x * v, p_a.y * u + p_b.y * v, p_a.z * u + p_b.z * v, p_a.w * u + p_b.w * v));
        }

        public static Quaternion operator *(Quaternion p_a, Quaternion p_b)
        {
            return new Quaternion(
                p_a.w * p_b.x + p_a.x * p_b.w + p_a.y * p_b.z - p_a.z * p_b.y,
                p_a.w * p_b.y + p_a.y * p_b.w + p_a.z * p_b.x - p_a.x * p_b.z,
                p_a.w * p_b.z + p_a.z * p_b.w + p_a.x * p_b.y - p_a.y * p_b.x,
                p_a.w * p_b.w - p_a.x * p_b.x - p_a.y * p_b.y - p_a.z * p_b.z);
        }

        public static Vector3 operator *(Quaternion p_q, Vector3 p_v)
        {
            // v' = v + 2w(u x v) + 2u x (u x v), u = (x, y, z)
            Vector3 u = new Vector3(p_q.x, p_q.y, p_q.z);
            Vector3 t = 2f * Vector3.Cross(u, p_v);
            return p_v + p_q.w * t + Vector3.Cross(u, t);
        }

        public static bool operator ==(Quaternion p_a, Quaternion p_b) { return Dot(p_a, p_b) > 0.999999f; }
        public static bool operator !=(Quaternion p_a, Quaternion p_b) { return !(p_a == p_b); }

        public override bool Equals(object p_other) { return p_other is Quaternion q && x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w); }
        public override int GetHashCode() { return HashCode.Combine(x, y, z, w); }
        public override string ToString() { return string.Format("({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w); }
    }

    [Serializable]
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float p_r, float p_g, float p_b, float p_a)
        {
            r = p_r;
            g = p_g;
            b = p_b;
            a = p_a;
        }

        public Color(float p_r, float p_g, float p_b) : this(p_r, p_g, p_b, 1f)
        {
        }

        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }
        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
        public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
        public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }

        public static Color Lerp(Color p_a, Color p_b, float p_t)
        {
            p_t = Mathf.Clamp01(p_t);
            return new Color(p_a.r + (p_b.r - p_a.r) * p_t, p_a.g + (p_b.g - p_a.g) * p_t, p_a.b + (p_b.b - p_a.b) * p_t, p_a.a + (p_b.a - p_a.a) * p_t);
        }

        public static Color operator +(Color p_a, Color p_b) { return new Color(p_a.r + p_b.r, p_a.g + p_b.g, p_a.b + p_b.b, p_a.a + p_b.a); }
        public static Color operator -(Color p_a, Color p_b) { return new Color(p_a.r - p_b.r, p_a.g - p_b.g, p_a.b - p_b.b, p_a.a - p_b.a); }
        public static Color operator *(Color p_a, Color p_b) { return new Color(p_a.r * p_b.r, p_a.g * p_b.g, p_a.b * p_b.b, p_a.a * p_b.a); }
        public static Color operator *(Color p_a, float p_d) { return new Color(p_a.r * p_d, p_a.g * p_d, p_a.b * p_d, p_a.a * p_d); }
        public static Color operator /(Color p_a, float p_d) { return new Color(p_a.r / p_d, p_a.g / p_d, p_a.b / p_d, p_a.a / p_d); }
        /// <summary>
        /// Compares the four channels exactly, unlike Unity's Color. Unity converts both colors to
        /// Vector4 and treats them as equal when their squared distance is below 1e-10. So tiny
        /// rounding differences that Unity ignores make colors unequal here.
        /// </summary>
        public static bool operator ==(Color p_a, Color p_b) { return p_a.r == p_b.r && p_a.g == p_b.g && p_a.b == p_b.b && p_a.a == p_b.a; }
        public static bool operator !=(Color p_a, Color p_b) { return !(p_a == p_b); }

        public override bool Equals(object p_other) { return p_other is Color c && this == c; }
        public override int GetHashCode() { return HashCode.Combine(r, g, b, a); }
        public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
    }

    /// <summary>
    /// Holds only position and size; Unity's Rect also has xMin, xMax, center, Contains and
    /// Overlaps, which this stub lacks.
    /// </summary>
    [Serializable]
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float p_x, float p_y, float p_width, float p_height)
        {
            x = p_x;
            y = p_y;
            width = p_width;
            height = p_height;
        }

        public static bool operator ==(Rect p_a, Rect p_b) { return p_a.x == p_b.x && p_a.y == p_b.y && p_a.width == p_b.width && p_a.height == p_b.height; }
        public static bool operator !=(Rect p_a, Rect p_b) { return !(p_a == p_b); }

        public override bool Equals(object p_other) { return p_other is Rect r && this == r; }
        public override int GetHashCode() { return HashCode.Combine(x, y, width, height); }
        public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
    }

    [Serializable]
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 p_center, Vector3 p_size)
        {
            center = p_center;
            extents = p_size * 0.5f;
        }

        public Vector3 size
        {
            get { return extents * 2f; }
            set { extents = value * 0.5f; }
        }

        public Vector3 min
        {
            get { return center - extents; }
            set { SetMinMax(value, max); }
        }

        public Vector3 max
        {
            get { return center + extents; }
            set { SetMinMax(min, value); }
        }

        public void SetMinMax(Vector3 p_min, Vector3 p_max)
        {
            extents = (p_max - p_min) * 0.5f;
            center = p_min + extents;
        }

        public bool Contains(Vector3 p_point)
        {
            Vector3 lo = min;
            Vector3 hi = max;
            return p_point.x >= lo.x && p_point.x <= hi.x && p_point.y >= lo.y && p_point.y <= hi.y && p_point.z >= lo.z && p_point.z <= hi.z;
        }

        public bool Intersects(Bounds p_other)
        {
            Vector3 lo = min;
            Vector3 hi = max;
            Vector3 otherLo = p_other.min;
            Vector3 otherHi = p_other.max;
            return lo.x <= otherHi.x && hi.x >= otherLo.x && lo.y <= otherHi.y && hi.y >= otherLo.y && lo.z <= otherHi.z && hi.z >= otherLo.z;
        }

        public static bool operator ==(Bounds p_a, Bounds p_b) { return p_a.center == p_b.center && p_a.extents == p_b.extents; }
        public static bool operator !=(Bounds p_a, Bounds p_b) { return !(p_a == p_b); }

        public override bool Equals(object p_other) { return p_other is Bounds b && center.Equals(b.center) && extents.Equals(b.extents); }
        public override int GetHashCode() { return HashCode.Combine(center, extents); }
        public override string ToString() { return string.Format("Center: {0}, Extents: {1}", center, extents); }
    }

    public static class Mathf
    {
        public const float PI = MathF.PI;
        public const float Deg2Rad = MathF.PI / 180f;
        public const float Rad2Deg = 180f / MathF.PI;
        public const float Infinity = float.PositiveInfinity;
        public const float NegativeInfinity = float.NegativeInfinity;
        /// <summary>
        /// Always the smallest denormal float here. Unity uses the smallest normal float instead on
        /// platforms that flush denormals to zero, which changes Approximately for values near
        /// zero.
        /// </summary>
        public static readonly float Epsilon = float.Epsilon;

        public static float Abs(float p_f) { return Math.Abs(p_f); }
        public static int Abs(int p_value) { return Math.Abs(p_value); }
        public static float Sign(float p_f) { return p_f >= 0f ? 1f : -1f; }
        public static float Sin(float p_f) { return MathF.Sin(p_f); }
        public static float Cos(float p_f) { return MathF.Cos(p_f); }
        public static float Sqrt(float p_f) { return MathF.Sqrt(p_f); }

        public static float Ceil(float p_f) { return MathF.Ceiling(p_f); }
        public static int CeilToInt(float p_f) { return (int)MathF.Ceiling(p_f); }
        public static float Floor(float p_f) { return MathF.Floor(p_f); }
        public static int FloorToInt(float p_f) { return (int)MathF.Floor(p_f); }
        public static float Round(float p_f) { return MathF.Round(p_f); }
        public static int RoundToInt(float p_f) { return (int)MathF.Round(p_f); }

        public static float Min(float p_a, float p_b) { return p_a < p_b ? p_a : p_b; }
        public static int Min(int p_a, int p_b) { return p_a < p_b ? p_a : p_b; }
        public static float Max(float p_a, float p_b) { return p_a > p_b ? p_a : p_b; }
        public static int Max(int p_a, int p_b) { return p_a > p_b ? p_a : p_b; }

        public static float Clamp(float p_value, float p_min, float p_max)
        {
            if (p_value < p_min)
            {
                return p_min;
            }
            return p_value > p_max ? p_max : p_value;
        }

        public static int Clamp(int p_value, int p_min, int p_max)
        {
            if (p_value < p_min)
            {
                return p_min;
            }
            return p_value > p_max ? p_max : p_value;
        }

        public static float Clamp01(float p_value) { return Clamp(p_value, 0f, 1f); }

        public static float Lerp(float p_a, float p_b, float p_t) { return p_a + (p_b - p_a) * Clamp01(p_t); }

        public static float InverseLerp(float p_a, float p_b, float p_value)
        {
            return p_a != p_b ? Clamp01((p_value - p_a) / (p_b - p_a)) : 0f;
        }

        public static float MoveTowards(float p_current, float p_target, float p_maxDelta)
        {
            if (Abs(p_target - p_current) <= p_maxDelta)
            {
                return p_target;
            }
            return p_current + Sign(p_target - p_current) * p_maxDelta;
        }

        public static float Repeat(float p_t, float p_length)
        {
            return Clamp(p_t - MathF.Floor(p_t / p_length) * p_length, 0f, p_length);
        }

        public static float PingPong(float p_t, float p_length)
        {
            p_t = Repeat(p_t, p_length * 2f);
            return p_length - Abs(p_t - p_length);
        }

        public static bool Approximately(float p_a, float p_b)
        {
            return Abs(p_b - p_a) < Max(1E-06f * Max(Abs(p_a), Abs(p_b)), Epsilon * 8f);
        }
    }

    /// <summary>
    /// Has no weighted mode and no in or out weights, unlike Unity's Keyframe, so curves here are
    /// always unweighted Hermite segments.
    /// </summary>
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float p_time, float p_value)
        {
            time = p_time;
            value = p_value;
            inTangent = 0f;
            outTangent = 0f;
        }

        public Keyframe(float p_time, float p_value, float p_inTangent, float p_outTangent)
        {
            time = p_time;
            value = p_value;
            inTangent = p_inTangent;
            outTangent = p_outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        // Keys in ascending time order; outside their range the curve holds the end values.
        public Keyframe[] keys;

        public AnimationCurve() : this(new Keyframe[0])
        {
        }

        /// <summary>
        /// The given array becomes the curve's keys without a copy, and keys is a plain field, so
        /// changing an element changes the curve at once. In Unity the keys getter and setter copy
        /// the array, so edits there take effect only when the array is assigned back.
        /// </summary>
        public AnimationCurve(params Keyframe[] p_keys)
        {
            keys = p_keys ?? new Keyframe[0];
        }

        /// <summary>
        /// Before the first key and after the last, the end value is always held. Unity's curve can
        /// also loop or ping-pong there through preWrapMode and postWrapMode, which this stub
        /// lacks.
        /// </summary>
        public float Evaluate(float p_time)
        {
            if (keys == null || keys.Length == 0)
            {
                return 0f;
            }
            if (p_time <= keys[0].time)
            {
                return keys[0].value;
            }
            int last = keys.Length - 1;
            if (p_time >= keys[last].time)
            {
                return keys[last].value;
            }
            int i = 1;
            while (keys[i].time < p_time)
            {
                i++;
            }
            Keyframe k0 = keys[i - 1];
            Keyframe k1 = keys[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f || float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                return k0.value;
            }
            float s = (p_time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * k0.value
                + (s3 - 2f * s2 + s) * k0.outTangent * dt
                + (-2f * s3 + 3f * s2) * k1.value
                + (s3 - s2) * k1.inTangent * dt;
        }

        public static AnimationCurve Linear(float p_timeStart, float p_valueStart, float p_timeEnd, float p_valueEnd)
        {
            if (p_timeStart == p_timeEnd)
            {
                return new AnimationCurve(new Keyframe(p_timeStart, p_valueStart));
            }
            float tangent = (p_valueEnd - p_valueStart) / (p_timeEnd - p_timeStart);
            return new AnimationCurve(new Keyframe(p_timeStart, p_valueStart, 0f, tangent), new Keyframe(p_timeEnd, p_valueEnd, tangent, 0f));
        }

        public static AnimationCurve EaseInOut(float p_timeStart, float p_valueStart, float p_timeEnd, float p_valueEnd)
        {
            if (p_timeStart == p_timeEnd)
            {
                return new AnimationCurve(new Keyframe(p_timeStart, p_valueStart));
            }
            return new AnimationCurve(new Keyframe(p_timeStart, p_valueStart, 0f, 0f), new Keyframe(p_timeEnd, p_valueEnd, 0f, 0f));
        }
    }

    // Xorshift128 generator seeded as Unity seeds it; the seed setter reseeds.
    public static class Random
    {
        private static uint s_x;
        private static uint s_y;
        private static uint s_z;
        private static uint s_w;
        private static int s_seed;

        static Random()
        {
            seed = Environment.TickCount;
        }

        /// <summary>
        /// Reseeding happens only through this property; Unity also offers InitState and a state
        /// property, which this stub lacks.
        /// </summary>
        public static int seed
        {
            get { return s_seed; }
            set
            {
                s_seed = value;
                s_x = (uint)value;
                s_y = s_x * 1812433253u + 1u;
                s_z = s_y * 1812433253u + 1u;
                s_w = s_z * 1812433253u + 1u;
            }
        }

        private static uint Next()
        {
            uint t = s_x ^ (s_x << 11);
            s_x = s_y;
            s_y = s_z;
            s_z = s_w;
            s_w = s_w ^ (s_w >> 19) ^ t ^ (t >> 8);
            return s_w;
        }

        // In [0, 1], both ends included.
        public static float value { get { return (Next() & 0x7FFFFFu) / 8388607f; } }

        public static float Range(float p_min, float p_max)
        {
            float t = value;
            return p_min * (1f - t) + p_max * t;
        }

        // p_max excluded; returns p_min when the range is empty.
        public static int Range(int p_min, int p_max)
        {
            if (p_min < p_max)
            {
                return (int)(p_min + (long)(Next() % (uint)((long)p_max - p_min)));
            }
            if (p_min > p_max)
            {
                return (int)(p_min - (long)(Next() % (uint)((long)p_min - p_max)));
            }
            return p_min;
        }
    }
}
