/*
 * Shared numeric constants: angles in radians and degrees with factors to convert between them,
 * comparison tolerances for float and double, and factors that turn inches and millimetres into
 * metres.
 */
using QUADATO.Harness.MathLib.Utils;

namespace QUADATO.Harness.MathLib
{
    public class Constants
    {
        public const float PI = 3.1415927f;

        public const float TWO_PI = 2f*PI;

        public const float HALF_PI = PI/2f;

        public const float THREE_HALVES_PI=3f*HALF_PI;

        public const float QUARTER_PI = PI/4f;

        public const float SIXTH_PI = PI/6f;

        public const float HALF_PI_DEG = 90f;

        public const float PI_DEG = 180f;

        public const float TWO_PI_DEG = 360f;

        public const float QUARTER_PI_DEG = 45f;

        public const float RADIANS_PER_DEGREE = PI/180f;

        public const float DEGREES_PER_RADIAN = 180f/PI;

        public const float EPSILON = 1E-05f;

        public const double DoubleEpsilon = 1e-12;

        /// <summary>
        /// The square of EPSILON, 1E-05 × 1E-05 = 1E-10, written as its nearest float value.
        /// </summary>
        public const float EPSILON_SQUARED = 9.9999994E-11f;

        public const float EpsilonEquality = 1e-06f;

        /// <summary>
        /// Static readonly rather than const because a method call is not a constant expression, so
        /// it is computed when the class is first used.
        /// </summary>
        public readonly static float COS_HALF_PI = MathUtils.Cos(HALF_PI);

        public readonly static float SIN_HALF_PI = MathUtils.Sin(HALF_PI);

        /// <summary>
        /// 25.4 / 1000 = 0.0254, the length of one inch in metres.
        /// </summary>
        public const float Inch = 25.4f/1000f;

        public const float Mm2m = 1f/1000f;

        public const int FontDPI = 72;
    }
}
