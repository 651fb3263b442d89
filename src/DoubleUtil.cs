using System;

namespace Timeline
{
    /// <summary>
    /// Comparisons of doubles that treat values within a small relative tolerance as equal.
    /// </summary>
    public static class DoubleUtil
    {
        /// <summary>
        /// The gap between 1 and the next larger double.
        /// </summary>
        private const double MachineEpsilon = 2.220446049250313e-16;

        /// <summary>
        /// True when a and b differ by no more than a few units in their last place; the added 10
        /// keeps values near zero from needing an exact match.
        /// </summary>
        private static bool AreClose(double a, double b)
        {
            if (a == b)
                return true;
            double tolerance = (Math.Abs(a) + Math.Abs(b) + 10.0) * MachineEpsilon;
            return Math.Abs(a - b) <= tolerance;
        }

        public static bool LessThan(double a, double b)
        {
            return a < b && !AreClose(a, b);
        }

        public static bool LessThanOrClose(double a, double b)
        {
            return a < b || AreClose(a, b);
        }
    }
}
