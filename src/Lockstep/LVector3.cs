/*
 * Float value types for vectors and colour, unlike the long-based LSVector. LVector3 has
 * component-wise arithmetic, length and distance. LVector2 has only equality. LColor holds four
 * channels whose alpha defaults to 1. Equality in both vector types compares components exactly,
 * with no tolerance.
 */
using System;

namespace GameData
{
    /// <summary>
    /// Float vector used between the battle logic and the engine; it converts to and from the
    /// engine's Vector3 (VisualExtension) and to LSVector through LSDataHelper.
    /// </summary>
    [Serializable]
    public struct LVector3
    {
        public float x;
        public float y;
        public float z;

        public static readonly LVector3 zero = new LVector3(0f, 0f, 0f);
        public static readonly LVector3 one = new LVector3(1f, 1f, 1f);

        public LVector3(float _x, float _y, float _z)
        {
            x = _x;
            y = _y;
            z = _z;
        }

        public static LVector3 operator +(LVector3 a, LVector3 b)
        {
            return new LVector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static LVector3 operator -(LVector3 a, LVector3 b)
        {
            return new LVector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static LVector3 operator *(LVector3 a, float d)
        {
            return new LVector3(a.x * d, a.y * d, a.z * d);
        }

        /// <summary>
        /// Float division, so a divisor of 0 gives infinite or NaN components rather than throwing.
        /// </summary>
        public static LVector3 operator /(LVector3 a, float d)
        {
            return new LVector3(a.x / d, a.y / d, a.z / d);
        }

        /// <summary>
        /// Values reached by different arithmetic paths can differ in their last bits and then
        /// compare unequal.
        /// </summary>
        public static bool operator ==(LVector3 a, LVector3 b)
        {
            return a.x == b.x && a.y == b.y && a.z == b.z;
        }

        public static bool operator !=(LVector3 a, LVector3 b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is LVector3 && this == (LVector3)obj;
        }

        public override int GetHashCode()
        {
            // Shifting y and z keeps equal components on different axes from cancelling in the
            // XOR, so (1, 2, 0) and (2, 1, 0) don't collapse the way a plain XOR would.
            return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
        }

        public float magnitude
        {
            // The sum of squares is taken in float and rooted with Math.Sqrt; for example (3, 4,
            // 0) gives 5.
            get { return (float)Math.Sqrt(x * x + y * y + z * z); }
        }

        public static float Distance(LVector3 a, LVector3 b)
        {
            return (a - b).magnitude;
        }

        public override string ToString()
        {
            // Two decimals each: (1.234, 0, 5) prints as (1.23, 0.00, 5.00).
            return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    /// <summary>Float 2D vector of the logic side.</summary>
    [Serializable]
    public struct LVector2
    {
        public float x;
        public float y;

        public static readonly LVector2 zero = new LVector2(0f, 0f);

        public LVector2(float _x, float _y)
        {
            x = _x;
            y = _y;
        }

        public static bool operator ==(LVector2 a, LVector2 b)
        {
            return a.x == b.x && a.y == b.y;
        }

        public static bool operator !=(LVector2 a, LVector2 b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is LVector2 && this == (LVector2)obj;
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 2);
        }
    }

    /// <summary>Colour of the logic side, channels 0..1 like the engine's Color.</summary>
    [Serializable]
    public struct LColor
    {
        public float r;
        public float g;
        public float b;
        public float a;

        /// <summary>
        /// With alpha omitted, a three-channel call gives an opaque colour (a = 1).
        /// </summary>
        public LColor(float _r, float _g, float _b, float _a = 1f)
        {
            r = _r;
            g = _g;
            b = _b;
            a = _a;
        }

        public override string ToString()
        {
            return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }
}
