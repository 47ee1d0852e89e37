// Stand-in for Unity (not the engine): the maths types the game's scripts use, written from their callers.
using System;
using System.Globalization;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }

    public static Vector2 zero => new Vector2(0, 0);
    public static Vector2 up => new Vector2(0, 1);
    public static Vector2 right => new Vector2(1, 0);

    public float sqrMagnitude => x * x + y * y;
    public float magnitude => (float)System.Math.Sqrt(x * x + y * y);
    public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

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

    public override bool Equals(object o) => o is Vector2 v && x == v.x && y == v.y;
    public override int GetHashCode() => HashCode.Combine(x, y);

    public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
    public static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;

    public static float Angle(Vector2 from, Vector2 to)
    {
        float denom = (float)System.Math.Sqrt((double)from.sqrMagnitude * to.sqrMagnitude);
        if (denom < 1e-15f) return 0;
        return (float)System.Math.Acos(Mathf.Clamp(Dot(from, to) / denom, -1, 1)) * Mathf.Rad2Deg;
    }
    // positive when to lies counter-clockwise of from
    public static float SignedAngle(Vector2 from, Vector2 to) => Angle(from, to) * (from.x * to.y - from.y * to.x < 0 ? -1 : 1);


    public override string ToString() => "(" + Mathf.F(x, "F2") + ", " + Mathf.F(y, "F2") + ")";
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
    public static Vector3 forward => new Vector3(0, 0, 1);
    public static Vector3 back => new Vector3(0, 0, -1);

    public float sqrMagnitude => x * x + y * y + z * z;
    public float magnitude => (float)System.Math.Sqrt(x * x + y * y + z * z);
    public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

    public override bool Equals(object o) => o is Vector3 v && x == v.x && y == v.y && z == v.z;
    public override int GetHashCode() => HashCode.Combine(x, y, z);

    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 Cross(Vector3 a, Vector3 b) =>
        new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
    {
        Vector3 d = target - current;
        float dist = d.magnitude;
        return dist <= maxDistanceDelta || dist == 0 ? target : current + d / dist * maxDistanceDelta;
    }

    public override string ToString() => "(" + Mathf.F(x, "F2") + ", " + Mathf.F(y, "F2") + ", " + Mathf.F(z, "F2") + ")";
}

public struct Vector2Int
{
    public int x, y;
    public Vector2Int(int x, int y) { this.x = x; this.y = y; }

    public static Vector2Int zero => new Vector2Int(0, 0);

    public static bool operator ==(Vector2Int a, Vector2Int b) => a.x == b.x && a.y == b.y;
    public static bool operator !=(Vector2Int a, Vector2Int b) => !(a == b);
    public static implicit operator Vector2(Vector2Int v) => new Vector2(v.x, v.y);

    public override bool Equals(object o) => o is Vector2Int v && this == v;
    public override int GetHashCode() => HashCode.Combine(x, y);
    public override string ToString() => "(" + x + ", " + y + ")";
}

public struct Vector3Int
{
    public int x, y, z;
    public Vector3Int(int x, int y, int z) { this.x = x; this.y = y; this.z = z; }

    public static Vector3Int zero => new Vector3Int(0, 0, 0);

    public static Vector3Int operator *(Vector3Int a, int d) => new Vector3Int(a.x * d, a.y * d, a.z * d);
    public static bool operator ==(Vector3Int a, Vector3Int b) => a.x == b.x && a.y == b.y && a.z == b.z;
    public static bool operator !=(Vector3Int a, Vector3Int b) => !(a == b);

    public override bool Equals(object o) => o is Vector3Int v && this == v;
    public override int GetHashCode() => HashCode.Combine(x, y, z);
    public override string ToString() => "(" + x + ", " + y + ", " + z + ")";
}

// Hamilton product, vectors rotated as q v q^-1; with Unity's axes this makes +z angles counter-clockwise in x-y.
public struct Quaternion
{
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    public static Quaternion AngleAxis(float angle, Vector3 axis)
    {
        Vector3 n = axis.normalized;
        if (n.sqrMagnitude == 0) return identity;
        double half = angle * Mathf.Deg2Rad * 0.5;
        float s = (float)System.Math.Sin(half);
        return new Quaternion(n.x * s, n.y * s, n.z * s, (float)System.Math.Cos(half));
    }

    // Z first, then X, then Y.
    public static Quaternion Euler(float x, float y, float z) =>
        AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
    public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

    public static Quaternion Inverse(Quaternion q)
    {
        float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
        return n == 0 ? identity : new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        Vector3 u = new Vector3(q.x, q.y, q.z);
        Vector3 t = Vector3.Cross(u, v) * 2;
        return v + t * q.w + Vector3.Cross(u, t);
    }



    // From the rotation matrix R = Ry * Rx * Rz: m12 = -sin(x), (m02, m22) give y, (m10, m11) give z.
    public Vector3 eulerAngles
    {
        get
        {
            float n = x * x + y * y + z * z + w * w, s = n > 0 ? 2 / n : 0;
            float m00 = 1 - s * (y * y + z * z), m02 = s * (x * z + w * y), m10 = s * (x * y + w * z);
            float m11 = 1 - s * (x * x + z * z), m12 = s * (y * z - w * x);
            float m20 = s * (x * z - w * y), m22 = 1 - s * (x * x + y * y);
            double ex, ey, ez;
            if (System.Math.Abs(m12) < 0.999999f)
            {
                ex = System.Math.Asin(-m12);
                ey = System.Math.Atan2(m02, m22);
                ez = System.Math.Atan2(m10, m11);
            }
            else
            {
                ex = m12 < 0 ? System.Math.PI / 2 : -System.Math.PI / 2;
                ey = System.Math.Atan2(-m20, m00);
                ez = 0;
            }
            return new Vector3(Wrap(ex), Wrap(ey), Wrap(ez));
        }
    }

    private static float Wrap(double rad)
    {
        float a = (float)(rad * (180 / System.Math.PI)) % 360;
        if (a <= 0) a += 360;
        return a >= 360 ? a - 360 : a;
    }
}

public struct Matrix4x4
{
    public float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33;


    public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
    {
        float x = q.x, y = q.y, z = q.z, w = q.w;
        return new Matrix4x4
        {
            m00 = (1 - 2 * (y * y + z * z)) * s.x, m01 = 2 * (x * y - w * z) * s.y, m02 = 2 * (x * z + w * y) * s.z, m03 = pos.x,
            m10 = 2 * (x * y + w * z) * s.x, m11 = (1 - 2 * (x * x + z * z)) * s.y, m12 = 2 * (y * z - w * x) * s.z, m13 = pos.y,
            m20 = 2 * (x * z - w * y) * s.x, m21 = 2 * (y * z + w * x) * s.y, m22 = (1 - 2 * (x * x + y * y)) * s.z, m23 = pos.z,
            m33 = 1
        };
    }

    private float[] ToArray() => new[] { m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33 };

    private static Matrix4x4 FromArray(float[] a) => new Matrix4x4
    {
        m00 = a[0], m01 = a[1], m02 = a[2], m03 = a[3], m10 = a[4], m11 = a[5], m12 = a[6], m13 = a[7],
        m20 = a[8], m21 = a[9], m22 = a[10], m23 = a[11], m30 = a[12], m31 = a[13], m32 = a[14], m33 = a[15]
    };

    public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs)
    {
        float[] a = lhs.ToArray(), b = rhs.ToArray(), r = new float[16];
        for (int i = 0; i < 4; i++)
            for (int j = 0; j < 4; j++)
                for (int k = 0; k < 4; k++) r[i * 4 + j] += a[i * 4 + k] * b[k * 4 + j];
        return FromArray(r);
    }

    // Gauss-Jordan elimination with partial pivoting; a singular matrix gives all zeros.
    public Matrix4x4 inverse
    {
        get
        {
            float[] src = ToArray(), res = new float[16];
            double[,] a = new double[4, 8];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++) a[i, j] = src[i * 4 + j];
                a[i, 4 + i] = 1;
            }
            for (int c = 0; c < 4; c++)
            {
                int p = c;
                for (int r = c + 1; r < 4; r++)
                    if (System.Math.Abs(a[r, c]) > System.Math.Abs(a[p, c])) p = r;
                if (System.Math.Abs(a[p, c]) < 1e-12) return new Matrix4x4();
                for (int j = 0; j < 8; j++) (a[c, j], a[p, j]) = (a[p, j], a[c, j]);
                double inv = 1 / a[c, c];
                for (int j = 0; j < 8; j++) a[c, j] *= inv;
                for (int r = 0; r < 4; r++)
                {
                    double f = a[r, c];
                    if (r != c && f != 0)
                        for (int j = 0; j < 8; j++) a[r, j] -= f * a[c, j];
                }
            }
            for (int i = 0; i < 16; i++) res[i] = (float)a[i / 4, 4 + i % 4];
            return FromArray(res);
        }
    }

    public Vector3 MultiplyPoint3x4(Vector3 p) => new Vector3(
        m00 * p.x + m01 * p.y + m02 * p.z + m03,
        m10 * p.x + m11 * p.y + m12 * p.z + m13,
        m20 * p.x + m21 * p.y + m22 * p.z + m23);

    public Vector3 MultiplyVector(Vector3 v) => new Vector3(
        m00 * v.x + m01 * v.y + m02 * v.z,
        m10 * v.x + m11 * v.y + m12 * v.z,
        m20 * v.x + m21 * v.y + m22 * v.z);
}

public static class Mathf
{
    public const float PI = (float)System.Math.PI;
    public const float Deg2Rad = PI / 180f;
    public const float Rad2Deg = 180f / PI;

    internal static string F(float v, string format) => v.ToString(format, CultureInfo.InvariantCulture);

    public static float Abs(float f) => System.Math.Abs(f);
    public static int Abs(int v) => System.Math.Abs(v);
    public static int Min(int a, int b) => a < b ? a : b;

    public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    public static float Clamp01(float value) => value < 0 ? 0 : value > 1 ? 1 : value;
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

    public static float Sin(float f) => (float)System.Math.Sin(f);
    public static float Cos(float f) => (float)System.Math.Cos(f);

    public static int FloorToInt(float f) => (int)System.Math.Floor(f);
    public static int RoundToInt(float f) => (int)System.Math.Round(f);
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1; }
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

    public static Color white => new Color(1, 1, 1);
    public static Color red => new Color(1, 0, 0);
    public static Color green => new Color(0, 1, 0);
    public static Color blue => new Color(0, 0, 1);
    public static Color yellow => new Color(1, 0.92f, 0.016f);
    public static Color cyan => new Color(0, 1, 1);
    public static Color gray => new Color(0.5f, 0.5f, 0.5f);

    public static Color HSVToRGB(float H, float S, float V)
    {
        float h = (H - (float)System.Math.Floor(H)) * 6;
        int i = (int)h % 6;
        float f = h - (int)h, p = V * (1 - S), q = V * (1 - S * f), t = V * (1 - S * (1 - f));
        switch (i)
        {
            case 0: return new Color(V, t, p);
            case 1: return new Color(q, V, p);
            case 2: return new Color(p, V, t);
            case 3: return new Color(p, q, V);
            case 4: return new Color(t, p, V);
            default: return new Color(V, p, q);
        }
    }

    public static Color Lerp(Color a, Color b, float t) => a + (b - a) * Mathf.Clamp01(t);

    public static Color operator +(Color a, Color b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
    public static Color operator -(Color a, Color b) => new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a);
    public static Color operator *(Color a, float d) => new Color(a.r * d, a.g * d, a.b * d, a.a * d);

    /// <summary>
    /// This stub counts two colours as equal when the squared differences of the four channels sum
    /// to less than 1e-9. Unity compares colours as Vector4 with a threshold of 1e-10, so slightly
    /// different colours can match here but not in Unity.
    /// </summary>
    public static bool operator ==(Color x, Color y)
    {
        Color d = x - y;
        return d.r * d.r + d.g * d.g + d.b * d.b + d.a * d.a < 1e-9f;
    }
    public static bool operator !=(Color x, Color y) => !(x == y);

    public override bool Equals(object o) => o is Color c && r == c.r && g == c.g && b == c.b && a == c.a;
    public override int GetHashCode() => HashCode.Combine(r, g, b, a);

    public override string ToString() =>
        "RGBA(" + Mathf.F(r, "F3") + ", " + Mathf.F(g, "F3") + ", " + Mathf.F(b, "F3") + ", " + Mathf.F(a, "F3") + ")";
}

public struct Bounds
{
    private Vector3 m_Center, m_Extents;
    public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

    public Vector3 min => m_Center - m_Extents;
    public Vector3 max => m_Center + m_Extents;

    public bool Contains(Vector3 p)
    {
        Vector3 lo = min, hi = max;
        return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
    }
}

// xorshift128 seeded through a splitmix64 step; the default seed is fixed so runs are reproducible.
public static class Random
{
    private static uint s0, s1, s2, s3;

    /// <summary>
    /// Unity seeds its generator from an arbitrary value such as the clock at each start. Without
    /// InitState, only this stub repeats the same sequence from one run to the next.
    /// </summary>
    static Random() { InitState(0x5EED); }

    public static void InitState(int seed)
    {
        ulong z = (uint)seed;
        s0 = Mix(ref z); s1 = Mix(ref z); s2 = Mix(ref z); s3 = Mix(ref z);
        if ((s0 | s1 | s2 | s3) == 0) s0 = 1;
    }

    private static uint Mix(ref ulong z)
    {
        ulong v = z += 0x9E3779B97F4A7C15UL;
        v = (v ^ (v >> 30)) * 0xBF58476D1CE4E5B9UL;
        v = (v ^ (v >> 27)) * 0x94D049BB133111EBUL;
        return (uint)(v ^ (v >> 31));
    }

    private static uint Next()
    {
        uint t = s0 ^ (s0 << 11);
        s0 = s1; s1 = s2; s2 = s3;
        return s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
    }

    public static float value => (Next() & 0x7FFFFFu) / 8388607f;

    public static int Range(int min, int max) => max <= min ? min : (int)(min + (long)(Next() % (ulong)((long)max - min)));

    public static float Range(float min, float max) => min + (max - min) * value;
}

public struct GradientColorKey
{
    public Color color;
    public float time;
    public GradientColorKey(Color col, float time) { color = col; this.time = time; }
}

public struct GradientAlphaKey
{
    public float alpha;
    public float time;
    public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
}

public class Gradient
{
    private GradientColorKey[] m_Colors = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
    private GradientAlphaKey[] m_Alphas = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };

    public GradientColorKey[] colorKeys
    {
        get => (GradientColorKey[])m_Colors.Clone();
        set => m_Colors = value == null ? new GradientColorKey[0] : (GradientColorKey[])value.Clone();
    }

    public GradientAlphaKey[] alphaKeys
    {
        get => (GradientAlphaKey[])m_Alphas.Clone();
        set => m_Alphas = value == null ? new GradientAlphaKey[0] : (GradientAlphaKey[])value.Clone();
    }

    public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
    {
        this.colorKeys = colorKeys;
        this.alphaKeys = alphaKeys;
    }

    public Gradient Copy()
    {
        Gradient g = new Gradient();
        g.SetKeys(m_Colors, m_Alphas);
        return g;
    }
}
