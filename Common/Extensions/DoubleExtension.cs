using System;

namespace QUADATO.Harness.Common.Extensions
{
    public static class DoubleExtension
    {
        public static bool IsCloseToZero(this double value, double eps = 1e-12)
        {
            return Math.Abs(value) <= eps;
        }
    }
}
