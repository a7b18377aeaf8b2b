using System;
using System.IO;
using System.Numerics;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

using Point = System.Windows.Point;
using Vector = System.Windows.Vector;
using QUADATO.Harness.Common.Persistence.Serialization;

#nullable disable warnings

namespace QUADATO.Harness.MathLib.Utils
{
    /// <summary>
    /// Provides extra math functionality on top of <see cref="System.Math"/>.
    /// </summary>
    public static class MathUtils
    {
        public const float Pi = Constants.PI;
        public const float PI = Constants.PI;
        public const float TwoPi = Constants.TWO_PI;
        public const float PiHalf = Constants.HALF_PI;
        public const float DegToRad = Constants.RADIANS_PER_DEGREE;
        public const float RadToDeg = Constants.DEGREES_PER_RADIAN;

        #region trigonometric methods

        public static float Sin(float angle)
        {
            return (float)Math.Sin(angle);
        }

        /// <summary>
        /// Returns the sign of a value Returns -1 for negative, 0 for zero and 1 for positive.
        /// </summary>
        public static int Sgn(float value)
        {
            if (float.IsNaN(value) || float.IsPositiveInfinity(value))
            {
                return 1;
            }
            else if (float.IsNegativeInfinity(value))
            {
                return -1;
            }

            return Math.Sign(value);
        }

        public static float Cos(float angle)
        {
            return (float)Math.Cos(angle);
        }

        public static float ACos(float d)
        {
            // check args
            if (d > 1.0f)
                d = 1f;
            if (d < -1.0f)
                d = -1f;

            return (float)Math.Acos(d);
        }

        public static float ASin(float d)
        {
            // check args
            if (d > 1.0f)
                d = 1f;
            if (d < -1.0f)
                d = -1f;

            return (float)Math.Asin(d);
        }

        public static float ATan(float d)
        {
            return (float)Math.Atan(d);
        }

        public static float ATan2(float y, float x)
        {
            return (float)Math.Atan2(y, x);
        }

        #endregion

        #region numeric root methods

        public static float InvSqrt(float number)
        {
            return 1 / Sqrt(number);
        }

        public static float Sqrt(float number)
        {
            return (float)Math.Sqrt(number);
        }

        #endregion

        public static float Sqr(float number)
        {
            return number * number;
        }

        /// <summary>
        /// Absolute value
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static float Abs(float number)
        {
            return Math.Abs(number);
        }

        /// <summary>
        /// Math.Round wrapper for readability purpose
        /// </summary>
        /// <param name="number"></param>
        /// <returns>Rounded number</returns>
        public static int Round(float number)
        {
            return (int)Math.Round(number);
        }

        /// <summary>
        /// Round a float number to the specified number of decimals
        /// </summary>
        /// <param name="number"></param>
        /// <param name="decimals"></param>
        /// <returns></returns>
        public static float Round(float number, int decimals)
        {
            return (float)Math.Round(number, decimals);
        }

        public static float Normalize(float number)
        {
            return (float)Math.Round(number, -(int)Math.Log(Constants.EPSILON, 10));
        }

        public static float Tan(float angle)
        {
            return (float)Math.Tan(angle);
        }

        /// <summary>
        /// Returns the largest of two floating-point values.
        /// </summary>
        /// <remarks>Does propagate NaN.</remarks>
        public static float Max(float value1, float value2)
        {
            return value1 > value2 || float.IsNaN(value1) ? value1 : value2;
        }

        /// <summary>
        /// Returns the largest of three floating-point values.
        /// </summary>
        /// <remarks>Does propagate NaN.</remarks>
        public static float Max(float value1, float value2, float value3)
        {
            if (float.IsNaN(value1) || float.IsNaN(value2) || float.IsNaN(value3))
            {
                return float.NaN;
            }

            float max = value1 > value2 ? value1 : value2;
            return max > value3 ? max : value3;
        }

        /// <summary>
        /// Returns the smallest of three floating-point values.
        /// </summary>
        /// <remarks>Does propagate NaN.</remarks>
        public static float Min(float value1, float value2, float value3)
        {
            if (float.IsNaN(value1) || float.IsNaN(value2) || float.IsNaN(value3))
            {
                return float.NaN;
            }

            var min = value1 < value2 ? value1 : value2;

            return min < value3 ? min : value3;
        }

        /// <summary>
        /// Returns the largest of one to n floating-point values.
        /// </summary>
        /// <remarks>Does propagate NaN.</remarks>
        public static float Max(params float[] vals)
        {
            if (vals.Length == 0)
            {
                throw new ArgumentException("There must be at least one value to compare");
            }

            float result = vals[0];
            for (int i = 1; i < vals.Length; ++i)
            {
                float val = vals[i];
                if (float.IsNaN(val))
                {
                    return float.NaN;
                }

                if (val > result)
                {
                    result = val;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the smallest of one to n floating-point values.
        /// </summary>
        /// <remarks>Does propagate NaN.</remarks>
        public static float Min(params float[] vals)
        {
            if (vals.Length == 0)
            {
                throw new ArgumentException("There must be at least one value to compare");
            }

            float result = vals[0];
            for (int i = 1; i < vals.Length; ++i)
            {
                float val = vals[i];
                if (float.IsNaN(val))
                {
                    return float.NaN;
                }

                if (val < result)
                {
                    result = val;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the smallest of two floating-point values.
        /// </summary>
        /// <remarks>Does propagate NaN.</remarks>
        public static float Min(float value1, float value2)
        {
            return value1 < value2 || float.IsNaN(value1) ? value1 : value2;
        }

        #region Factorial

        /// <summary>
        /// Factorial calculation of the input number
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public static BigInteger Fac(
          uint i)
        {
            BigInteger acc = 1;

            for (BigInteger fac = 1; fac <= i; ++fac)
            {
                acc = BigInteger.Multiply(acc, fac);
            }

            return acc;
        }

        #endregion

        #region random

        private static readonly Random random = new Random();

        /// <summary>
        /// Returns a random number in the specified range.
        /// </summary>
        /// <param name="min">the minimum value of the range.</param>
        /// <param name="max">the maximum value of the range.</param>
        public static float RangeRandom(float min, float max)
        {
            return (max - min) * UnitRandom() + min;
        }

        public static T Clamp<T>(this T number, T min, T max) where T : IComparable
        {
            return number.CompareTo(max) > 0 ? max : (number.CompareTo(min) < 0 ? min : number);
        }

        /// <summary>
        /// Random number within [0, 1[
        /// </summary>
        /// <returns></returns>
        public static float UnitRandom()
        {
            var n = random.Next(int.MaxValue);
            return n / ((float)int.MaxValue + 1);
        }

        /// <summary>
        /// Random between -1 and 1
        /// </summary>
        /// <returns></returns>
        public static float SymmetricRandom()
        {
            return (2 * UnitRandom()) - 1;
        }
        #endregion

        #region sequence

        /// <summary>
        /// Generate a sequence.
        /// </summary>
        /// <param name="start">the start point</param>
        /// <param name="end">the end point</param>
        /// <param name="count">number of points in the sequence</param>
        /// <returns>the generated sequence</returns>
        public static float[] GenerateSequence(float start, float end, int count)
        {
            if (count < 2)
            {
                return new float[] { };
            }

            var step = (end - start) / (count - 1);
            float[] sequence = new float[count];
            for (int i = 0; i < count; ++i)
            {
                sequence[i] = start + (i * step);
            }

            sequence[sequence.Length - 1] = end;
            return sequence;
        }

        /// <summary>
        /// Generate a sequence given the discretization step.
        /// </summary>
        /// <param name="start">the start point</param>
        /// <param name="end">the end point</param>
        /// <param name="step">the step of the discretization</param>
        /// <returns>the generated sequence</returns>
        public static float[] GenerateSequence(float start, float step, float end)
        {
            var count = (int)((end - start) / step + 0.5f) + 1;
            if (count < 2)
            {
                return new float[] { };
            }

            float[] sequence = new float[count];
            for (int i = 0; i < count; ++i)
            {
                sequence[i] = start + (i * step);
            }

            sequence[sequence.Length - 1] = end;
            return sequence;
        }
        #endregion

        #region Hash sha1 methods
        [ThreadStatic]
        private static SHA1 _sha1Gen;
        public static byte[] ComputeSHA1(object obj)
        {
            return ComputeSHA1(ByteSerializer.Serialize(obj));
        }
        public static byte[] ComputeSHA1(byte[] bytes)
        {
            if (_sha1Gen == null) _sha1Gen = SHA1.Create();
            return _sha1Gen.ComputeHash(bytes);
        }
        #endregion

        #region mod
        /// Performs modulo operation where the result is nonnegative when the divisor is positive.
        /// That the resulting quotient matches people's intuition of the mathematical concept of modulo
        /// while at the same time being compatible with the .NET mathematical operator %.
        /// Assumes the divisor is always a positive number.
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double Mod(double dividend, double divisor)
        {
            return dividend - divisor * Math.Floor(dividend / divisor);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static float Mod(float dividend, float divisor)
        {
            return dividend - divisor * (float)Math.Floor(dividend / divisor);
        }
        #endregion mod

        ///     Returns a bool value which compares the distance of the given to 0 to the
        ///     default tolerance value
        ///     PARAMETER:
        ///         value               The value that should be compared to 0
        ///     RETURN VALUE:
        ///         Returns true if abs(value) is less than the given default tolerance value, false if not 
        public static bool IsZero(float value)
        {
            return Math.Abs(value) < Constants.EpsilonEquality;
        }
    }
}
