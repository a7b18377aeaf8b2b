/*
 * Greatest common divisor by repeated subtraction on absolute values, plus a float version that
 * works on scaled integers.
 */
using QUADATO.Harness.MathLib.Utils;

namespace QUADATO.Harness.MathLib.Algorithms
{
    //Source: https://en.wikipedia.org/wiki/Euclidean_algorithm
    public sealed class GreatesCommonDivisor
    {
        public static int GreatestCommonDivisor(int a, int b)
        {
            a = System.Math.Abs(a);
            b = System.Math.Abs(b);
            // Without this, subtracting a zero b would never end. When a is 0, b is returned, and
            // two zeros give 0.
            if (a > 0 && b == 0)
                return a;

            // For 12 and 18, the swaps and subtractions run 18-12, 12-6 and 6-6, leaving 6 in b.
            while (a > 0)
            {
                if (a < b)
                {
                    var temp = a;

                    // swap
                    a = b;
                    b = temp;
                }

                a -= b;
            }

            return b;
        }

        public static float GreatestCommonDivisor(float a, float b)
        {
            var scale = 100000;
            return Constants.EPSILON * GreatestCommonDivisor((int) (MathUtils.Normalize(a) * scale), (int) (MathUtils.Normalize(b) * scale));
        }
    }
}
