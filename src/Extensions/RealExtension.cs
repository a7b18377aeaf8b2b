namespace QUADATO.Harness.MathLib.Extensions
{
	public static class RealExtension
	{
		/// <summary>
		/// Tells if the object is Valid
		/// It is invalid if the object is NaN or Infinity
		/// </summary>
		/// <returns></returns>
		public static bool IsValid(this float num)
		{
			return !IsNaN(num) && !IsInfinity(num);
		}

		/// <summary>
		/// Tells if the object is NaN
		/// </summary>
		/// <returns></returns>
		public static bool IsNaN(this float num)
		{
			return float.IsNaN(num);
		}

		/// <summary>
		/// Tells if the object is Infinity
		/// </summary>
		/// <returns></returns>
		public static bool IsInfinity(this float num)
		{
			return float.IsInfinity(num);
		}

		/// <summary>
		/// Tells if the two numbers equals with the default epsilon (0.000001)
		/// </summary>
		/// <param name="num">this</param>
		/// <param name="other">another one</param>
		/// <returns>TRUE if the objects are equals</returns>
		public static bool EqualsWithEps(this float num, float other)
		{
			return EqualsWithEps(num, other, Constants.EpsilonEquality);
		}

		/// <summary>
		/// Tells if the two numbers equals with the given epsilon
		/// </summary>
		/// <param name="num">this</param>
		/// <param name="other">another one</param>
		/// <param name="eps">given epsilon</param>
		/// <returns>TRUE if the objects are equals</returns>
		public static bool EqualsWithEps(this float num, float other, float eps)
		{
			return (num >= other - eps) && (num <= other + eps);
		}

		/// <summary>
		/// Tells if the two numbers equals with the default epsilon (1e-12)
		/// </summary>
		/// <param name="num">this</param>
		/// <param name="other">another one</param>
		/// <returns>TRUE if the objects are equals</returns>
		public static bool EqualsWithEps(this double num, double other)
		{
			return EqualsWithEps(num, other, Constants.DoubleEpsilon);
		}

		/// <summary>
		/// Tells if the two numbers equals with the given epsilon
		/// </summary>
		/// <param name="num">this</param>
		/// <param name="other">another one</param>
		/// <param name="eps">given epsilon</param>
		/// <returns>TRUE if the objects are equals</returns>
		public static bool EqualsWithEps(this double num, double other, double eps)
		{
			return (num >= other - eps) && (num <= other + eps);
		}

		/// <summary>
		/// Tells if the object is Valid
		/// It is invalid if the object is NaN or Infinity
		/// </summary>
		/// <returns></returns>
		public static bool IsValid(this double num)
		{
			return !IsNaN(num) && !IsInfinity(num);
		}

		/// <summary>
		/// Tells if the object is NaN
		/// </summary>
		/// <returns></returns>
		public static bool IsNaN(this double num)
		{
			return double.IsNaN(num);
		}

		/// <summary>
		/// Tells if the object is Infinity
		/// </summary>
		/// <returns></returns>
		public static bool IsInfinity(this double num)
		{
			return double.IsInfinity(num);
		}

		/// <summary>
		/// tells if the number is less or equal with the default epsilon (0.00001)
		/// </summary>
		/// <param name="a">this</param>
		/// <param name="b">another one</param>
		/// <returns>TRUE if a <= b</returns>
		public static bool FloatLessOrEqual(this float a, float b)
		{
			return (a < b || EqualsWithEps(a, b, Constants.EPSILON));
		}

		/// <summary>
		/// tells if the number is less or equal with the given epsilon range
		/// </summary>
		/// <param name="a">this</param>
		/// <param name="b">another one</param>
		/// <param name="eps">gven epsilon</param>
		/// <returns>TRUE if a <= b</returns>
		public static bool FloatLessOrEqualWithEps(this float a, float b, float eps)
		{
			return (a < b || EqualsWithEps(a, b, eps));
		}

		/// <summary>
		/// tells if the number is less or equal with the given epsilon range
		/// </summary>
		/// <param name="a">this</param>
		/// <param name="b">another one</param>
		/// <param name="eps">gven epsilon</param>
		/// <returns>TRUE if a <= b</returns>
		public static bool DoubleLessOrEqualWithEps(this double a, double b, double eps)
		{
			return (a < b || EqualsWithEps(a, b, eps));
		}

		/// <summary>
		/// tells if the number is greater or equal with the default epsilon (0.00001)
		/// </summary>
		/// <param name="a">this</param>
		/// <param name="b">another one</param>
		/// <returns>TRUE if a >= b</returns>
		public static bool FloatGreatOrEqual(this float a, float b)
		{
			return (a > b || EqualsWithEps(a, b, Constants.EPSILON));
		}

		public static bool FloatGreatWithEps(this float a, float b, float eps)
		{
			return (a > b + eps);
		}

		/// <summary>
		/// tells if the number is greater or equal with the given epsilon range
		/// </summary>
		/// <param name="a">this</param>
		/// <param name="b">another one</param>
		/// <param name="eps">gven epsilon</param>
		/// <returns>TRUE if a >= b</returns>
		public static bool FloatGreatOrEqualWithEps(this float a, float b, float eps)
		{
			return (a > b || EqualsWithEps(a, b, eps));
		}

		/// <summary>
		/// tells if the number is greater or equal with the given epsilon range
		/// </summary>
		/// <param name="a">this</param>
		/// <param name="b">another one</param>
		/// <param name="eps">gven epsilon</param>
		/// <returns>TRUE if a >= b</returns>
		public static bool DoubleGreatOrEqualWithEps(this double a, double b, double eps)
		{
			return (a > b || EqualsWithEps(a, b, eps));
		}

		/// <summary>
		/// tells if the number is greater or equal with the default epsilon (1e-12)
		/// </summary>
		/// <param name="a">this</param>
		/// <param name="b">another one</param>
		/// <returns>TRUE if a >= b</returns>
		public static bool DoubleGreatOrEqual(this double a, double b)
		{
			return (a > b || EqualsWithEps(a, b, Constants.DoubleEpsilon));
		}

		public static bool DoubleGreatWithEps(this double a, double b, double eps)
		{
			return (a > b + eps);
		}
		public static bool DoubleLessWithEps(this double a, double b, double eps)
		{
			return (a < b - eps);
		}

		public static bool DoubleLessOrEqual(this double a, double b)
		{
			return (a < b || EqualsWithEps(a, b, Constants.DoubleEpsilon));
		}

		/// <summary>
		/// tells if the number is in the given range with the default epsilon (0.00001)
		/// </summary>
		/// <param name="num">this</param>
		/// <param name="lowerBound">lower bound of the range</param>
		/// <param name="upperBound">upper bound of the range</param>
		/// <returns>TRUE if lowerBound <= num <= upperBound</returns>
		public static bool FloatInRange(this float num, float lowerBound, float upperBound)
		{
			return (FloatLessOrEqual(num, upperBound) && FloatGreatOrEqual(num, lowerBound));
		}

		/// <summary>
		/// tells if the number is close to zero
		/// </summary>
		/// <param name="a">this</param>
		/// <param name="eps">epsilon (default:1e-5f)</param>
		/// <returns>TRUE if close</returns>
		public static bool IsCloseToZero(this float a, float eps = Constants.EPSILON)
		{
			return EqualsWithEps(a, 0f, eps);
		}
	}
}
