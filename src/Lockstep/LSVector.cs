using System;

namespace GameData
{
    /// <summary>
    /// Logic-side vector of the lockstep battle and the town. Components are whole numbers
    /// (longs) so every client computes the same result; positions are in ten-thousandths of a
    /// metre (10000 = one metre, LSDataHelper.UNIT_RATE), directions and ratios are scaled by LSDefine.LS_THOUSAND_RATE or 10000
    /// as each caller says.
    /// </summary>
    [Serializable]
    public struct LSVector : IEquatable<LSVector>
    {
        public long x;
        public long y;
        public long z;

        public static readonly LSVector Zero = new LSVector(0, 0, 0);
        /// <summary>One engine unit on each axis (the town's entity scale, 10000 = 1).</summary>
        public static readonly LSVector One = new LSVector(10000, 10000, 10000);
        /// <summary>Length of a normalized vector.</summary>
        public const long NORMALIZED_LENGTH = 10000;

        public LSVector(long _x, long _y, long _z)
        {
            x = _x;
            y = _y;
            z = _z;
        }

        #region 运算
        public static LSVector operator +(LSVector a, LSVector b)
        {
            return new LSVector(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static LSVector operator -(LSVector a, LSVector b)
        {
            return new LSVector(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static LSVector operator -(LSVector a)
        {
            return new LSVector(-a.x, -a.y, -a.z);
        }

        public static LSVector operator *(LSVector a, long d)
        {
            return new LSVector(a.x * d, a.y * d, a.z * d);
        }

        public static LSVector operator *(long d, LSVector a)
        {
            return new LSVector(a.x * d, a.y * d, a.z * d);
        }

        /// <summary>Scales by a float and truncates each component towards zero.</summary>
        public static LSVector operator *(LSVector a, float d)
        {
            return new LSVector((long)(a.x * d), (long)(a.y * d), (long)(a.z * d));
        }

        public static LSVector operator /(LSVector a, long d)
        {
            return new LSVector(a.x / d, a.y / d, a.z / d);
        }

        public static bool operator ==(LSVector a, LSVector b)
        {
            return a.x == b.x && a.y == b.y && a.z == b.z;
        }

        public static bool operator !=(LSVector a, LSVector b)
        {
            return !(a == b);
        }
        #endregion

        /// <summary>Squared length, exact in integers.</summary>
        public long sqrMagnitude
        {
            get { return x * x + y * y + z * z; }
        }

        /// <summary>Length rounded down to a whole unit.</summary>
        public long magnitude
        {
            get { return ISqrt(sqrMagnitude); }
        }

        /// <summary>This direction with length 10000 (a zero vector stays zero).</summary>
        public LSVector normalized
        {
            get { return Normalized(NORMALIZED_LENGTH); }
        }

        public bool IsZero()
        {
            return x == 0 && y == 0 && z == 0;
        }

        /// <summary>Distance between two points, rounded down to a whole unit.</summary>
        public static long Distance(LSVector a, LSVector b)
        {
            return (a - b).magnitude;
        }

        /// <summary>Distance on the ground plane (x and z only).</summary>
        public static long DistanceXZ(LSVector a, LSVector b)
        {
            long dx = a.x - b.x;
            long dz = a.z - b.z;
            return ISqrt(dx * dx + dz * dz);
        }

        public static long Dot(LSVector a, LSVector b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        /// <summary>Returns this vector scaled to the given length; a zero vector stays zero.</summary>
        public LSVector Normalized(long length)
        {
            long mag = magnitude;
            if (mag == 0)
            {
                return Zero;
            }
            return new LSVector(x * length / mag, y * length / mag, z * length / mag);
        }

        /// <summary>Integer square root (floor), the same on every platform.</summary>
        public static long ISqrt(long value)
        {
            if (value <= 0)
            {
                return 0;
            }
            long r = (long)Math.Sqrt(value);
            while (r * r > value)
            {
                r--;
            }
            while ((r + 1) * (r + 1) <= value)
            {
                r++;
            }
            return r;
        }

        public bool Equals(LSVector other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is LSVector && this == (LSVector)obj;
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
        }

        public override string ToString()
        {
            return string.Format("({0}, {1}, {2})", x, y, z);
        }
    }
}
