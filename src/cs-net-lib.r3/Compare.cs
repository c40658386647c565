/*
 * Comparisons of doubles with a fixed 0.001 tolerance: every test is built from GT and LT, so
 * values within 0.001 of each other count as equal.
 */
namespace pelnovel
{
    /// <summary>
    /// Compares numbers with one small tolerance.
    /// </summary>
    public static class Compare
    {
        /// <summary>
        /// The tolerance of the comparisons.
        /// </summary>
        private const double TOLERANCE = 0.001;

        public static bool GT(double value, double otherValue)
        {
            return value - otherValue > TOLERANCE;
        }

        public static bool LT(double value, double otherValue)
        {
            return otherValue - value > TOLERANCE;
        }

        /// <summary>
        /// Negating LT lets a value up to 0.001 below the other pass, e.g. GE(1.9995, 2) is true.
        /// </summary>
        public static bool GE(double value, double otherValue)
        {
            return !LT(value, otherValue);
        }

        public static bool LE(double value, double otherValue)
        {
            return !GT(value, otherValue);
        }

        /// <summary>
        /// EQ(1.0005, 1) is true because neither difference exceeds 0.001, while EQ(1.002, 1) is
        /// false.
        /// </summary>
        public static bool EQ(double value, double otherValue)
        {
            return !GT(value, otherValue) && !LT(value, otherValue);
        }

        public static bool NE(double value, double otherValue)
        {
            return !EQ(value, otherValue);
        }

        public static bool ZR(double value)
        {
            return EQ(value, 0);
        }

        public static bool NZ(double value)
        {
            return !ZR(value);
        }
    }
}
