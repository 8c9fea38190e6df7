using System;

namespace GameData
{
    /// <summary>Integer helpers of the lockstep logic (no floating point).</summary>
    public static class LMathf
    {
        public static int Max(int a, int b)
        {
            return a > b ? a : b;
        }

        public static int Min(int a, int b)
        {
            return a < b ? a : b;
        }

        public static long Max(long a, long b)
        {
            return a > b ? a : b;
        }

        public static long Min(long a, long b)
        {
            return a < b ? a : b;
        }

        public static int Abs(int a)
        {
            return a < 0 ? -a : a;
        }

        public static long Abs(long a)
        {
            return a < 0 ? -a : a;
        }

        public static long Clamp(long value, long min, long max)
        {
            if (value < min) return min;
            if (value > max) return max;
            return value;
        }
    }

    /// <summary>
    /// Axis-aligned area on the ground plane in logic units: x runs from MinX to MaxX and the
    /// depth axis (z, called Y here) from MinY to MaxY. Used for drop areas and pick regions.
    /// </summary>
    [Serializable]
    public class Matrix2x2
    {
        public long MinX;
        public long MaxX;
        public long MinY;
        public long MaxY;

        public Matrix2x2()
        {
        }

        public Matrix2x2(long minX, long maxX, long minY, long maxY)
        {
            MinX = minX;
            MaxX = maxX;
            MinY = minY;
            MaxY = maxY;
        }

        public bool Contains(LSVector pos)
        {
            return pos.x >= MinX && pos.x <= MaxX && pos.z >= MinY && pos.z <= MaxY;
        }

        /// <summary>Moves pos to the nearest point inside the area.</summary>
        public LSVector Clamp(LSVector pos)
        {
            return new LSVector(LMathf.Clamp(pos.x, MinX, MaxX), pos.y, LMathf.Clamp(pos.z, MinY, MaxY));
        }
    }
}

// HeroModel imports Lockstep.Math and GamePlayModel Lockstep.Logic; the fixed-point types they
// use (LSVector, LMathf, Matrix2x2) are in GameData, so these namespaces declare no types.
namespace Lockstep.Math
{
}

namespace Lockstep.Logic
{
}
