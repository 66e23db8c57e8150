using System;

namespace LibTRANSVERSE.Helper
{
    /// <summary>Number conversions.</summary>
    public static class Conversions_Utils
    {
        /// <summary>Reduces a fraction { numerator, denominator } by their greatest common divisor, e.g. {75, 100} to {3, 4}.</summary>
        public static int[] Simplify(int[] fraction)
        {
            int a = Math.Abs(fraction[0]), b = Math.Abs(fraction[1]);
            while (b != 0)
            {
                int r = a % b;
                a = b;
                b = r;
            }
            if (a <= 1) return new[] { fraction[0], fraction[1] };
            return new[] { fraction[0] / a, fraction[1] / a };
        }
    }
}
