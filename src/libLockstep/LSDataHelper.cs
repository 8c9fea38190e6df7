using System;

namespace GameData
{
    /// <summary>
    /// Conversions between logic vectors (whole ten-thousandths of a metre) and engine vectors (metres), and
    /// parsing of vectors written in table text.
    /// </summary>
    public static class LSDataHelper
    {
        /// <summary>Logic units per engine unit.</summary>
        public const float UNIT_RATE = 10000f;

        public static LVector3 LSVector2U3DVector(LSVector vec)
        {
            return new LVector3(vec.x / UNIT_RATE, vec.y / UNIT_RATE, vec.z / UNIT_RATE);
        }

        /// <summary>2D conversion (a logic pair such as a trigger gap): x and y are kept, z is 0.</summary>
        public static LVector3 LSVector22U3DVector(LSVector vec)
        {
            return new LVector3(vec.x / UNIT_RATE, vec.y / UNIT_RATE, 0f);
        }

        /// <summary>Engine vector to logic units, rounded to the nearest unit.</summary>
        public static LSVector U3DVector2LSVector(LVector3 vec)
        {
            return new LSVector((long)Math.Round(vec.x * UNIT_RATE), (long)Math.Round(vec.y * UNIT_RATE), (long)Math.Round(vec.z * UNIT_RATE));
        }

        /// <summary>
        /// Parses "x,y,z" (also ';' or '|' separated) into a logic vector; missing or bad parts
        /// are 0.
        /// </summary>
        public static LSVector ParseToVector(string text)
        {
            LSVector vec = LSVector.Zero;
            if (string.IsNullOrEmpty(text))
            {
                return vec;
            }
            string[] parts = text.Split(new char[] { ',', ';', '|' }, StringSplitOptions.RemoveEmptyEntries);
            long value;
            if (parts.Length > 0 && long.TryParse(parts[0].Trim(), out value)) vec.x = value;
            if (parts.Length > 1 && long.TryParse(parts[1].Trim(), out value)) vec.y = value;
            if (parts.Length > 2 && long.TryParse(parts[2].Trim(), out value)) vec.z = value;
            return vec;
        }
    }
}
