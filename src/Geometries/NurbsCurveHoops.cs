/*
 * Adds a start and end parameter to the NURBS curve and makes validation stricter. The extra
 * checks are: no more than Order equal knots in a row, not all weights near zero, start not after
 * end, both parameters in [0,1], and knots that reach both 0 and 1. The static IsValid and
 * AssureValid build a curve from raw data; AssureValid falls back to Heal, which goes through the
 * overridden GetHealer to HealerHoops. HealerHoops runs the base knot sorting first, then rebuilds
 * or rescales knots and repairs the parameter range on a copy. NormalizeKnotInterval rescales in
 * place.
 */
using System.Collections.Generic;
using System.Linq;
using QUADATO.Harness.Common;
using QUADATO.Harness.Common.Extensions;
using QUADATO.Harness.MathLib.Extensions;
using QUADATO.Harness.MathLib.Interpolation;
using QUADATO.Harness.MathLib.Lists;

namespace QUADATO.Harness.MathLib.Geometries
{

    /// <summary>
    /// @class NurbsCurveHoops
    /// @ingroup NurbsCueve MathLib
    /// @brief This class represents the NURBS curve in the cartesian coordinates with extended features for an analogical class from the HOOPS Exchange Library impelmentation.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("S={_start} E={_end}")]
    public class NurbsCurveHoops : NurbsCurve
    {
        /// <summary>
        /// Represents the first valid value for the curve parametrization.
        /// </summary>
        protected float _start;

        /// <summary>
        /// Represents the last valid value for the curve parametrization.
        /// </summary>
        protected float _end;

        /// <summary>
        /// Builds a throwaway curve only to run the instance IsValid on it; nothing is repaired.
        /// </summary>
        public static bool IsValid(int degree,
            Point3List controlPoints,
            RealList weights,
            RealList knots,
            float parameterStart,
            float parameterEnd)
        {
            var nurbs = new NurbsCurveHoops(controlPoints,
                weights,
                knots,
                degree,
                parameterStart,
                parameterEnd);

            return nurbs.IsValid();
        }

        /// <summary>
        /// Returns the curve as built when it is valid. Otherwise it returns the result of Heal,
        /// cast back to this type, without running IsValid again.
        /// </summary>
        public static NurbsCurveHoops AssureValid(int degree,
            IEnumerable<Point3> controlPoints,
            IEnumerable<float> weights,
            IEnumerable<float> knots,
            float parameterStart,
            float parameterEnd)
        {
            var nurbs = new NurbsCurveHoops(controlPoints,
                weights,
                knots,
                degree,
                parameterStart,
                parameterEnd);

            if (!nurbs.IsValid()) { return nurbs.Heal() as NurbsCurveHoops; }
            return nurbs;
        }

        /// <summary>
        /// Start and end are stored as given and are checked only later, by IsValid.
        /// </summary>
        public NurbsCurveHoops(IEnumerable<Point3> controlPoints,
            IEnumerable<float> weights,
            IEnumerable<float> knots,
            int degree,
            float start,
            float end) : base(controlPoints, weights, knots, degree)
        {
            _start = start;
            _end = end;
        }

        /// <summary>
        /// The base constructor copies the template's lists into new arrays, so a clone owns its
        /// knots and the healer can sort or rescale them in place without touching the template.
        /// </summary>
        public NurbsCurveHoops(NurbsCurveHoops template) : base(template)
        {
            _start = template._start;
            _end = template._end;
        }

        public float StartParametrization
        {
            get { return _start; }
        }

        public float EndParametrization
        {
            get { return _end; }
        }

        public override object Clone()
        {
            return new NurbsCurveHoops(this);
        }

        /// <summary>
        /// Verifies that the curve is valid and interpolating can't fail. The basic checks only involve count verification.
        /// </summary>
        /// <returns>Returns True whether the curve is valid for interpolation.</returns>
        public override bool IsValid()
        {
            // The base checks come first, so the checks below can rely on non-null arrays,
            // matching counts and non-descending knots.
            if (!(base.IsValid())) { return false; }

            // Runs of equal knots are counted only between neighbours, so this depends on the
            // ascending order the base check guarantees.
            int knotMultiplicity = GetMaximalMultiplicity(_knots);

            bool? knotWarn = Check(() => knotMultiplicity > Order, string.Format("Knot multiplicity is grater than Order ({0}, expected at most {1})", knotMultiplicity, Order));
            if (knotWarn.HasValue) { return knotWarn.Value; }

            // The check fails only when every weight is near zero; a single zero weight still
            // passes.
            bool? weightsWarn = Check(() => _weights.All(w => w.IsCloseToZero()), "All weights are zero");
            if (weightsWarn.HasValue) { return weightsWarn.Value; }

            bool? paramWarn = Check(() => _start > _end, string.Format("Start parameter is greater than end parameter {0} > {1}", _start, _end));
            if (paramWarn.HasValue) { return paramWarn.Value; }

            bool? paramRangeWarn1 = Check(() => _start < 0 || _start > 1, string.Format("Start parameter is not in [0,1]: {0}.", _start));
            if (paramRangeWarn1.HasValue) { return paramRangeWarn1.Value; }

            bool? paramRangeWarn2 = Check(() => _end < 0 || _end > 1, string.Format("End parameter is not in [0,1]: {0}", _end));
            if (paramRangeWarn2.HasValue) { return paramRangeWarn2.Value; }

            bool? noramliseWarn = Check(() => !AreKnotsNormalizedToZeroOneInterval(Knots), "Knots do not span fully [0,1], needs to be normalized to [0,1]. ");
            if (noramliseWarn.HasValue) { return noramliseWarn.Value; }

            return true;
        }

        /// <summary>
        /// True only if some knot is near zero and not negative, and some knot is near one and not
        /// above it. For example, {0,0,0.5,1,1} passes, while {0.2,0.5,0.8} fails.
        /// </summary>
        private static bool AreKnotsNormalizedToZeroOneInterval(IReadOnlyList<float> knots)
        {
            bool atLeastZero = false;
            foreach (float kot in knots)
            {
                if (kot.IsCloseToZero() && kot >= 0) { atLeastZero = true; }
            }

            bool atLeastOne = false;
            foreach (float kot in knots)
            {
                if (kot.EqualsWithEps(1) && kot <= 1) { atLeastOne = true; }
            }

            return atLeastZero && atLeastOne;
        }

        /// <summary>
        /// Makes the base Heal use the extended healer.
        /// </summary>
        protected override Healer GetHealer()
        {
            return new HealerHoops(this);
        }

        /// <summary>
        /// Returns the longest run of adjacent equal knots, compared with a tolerance argument of
        /// zero. For example, {0,0,0,0.5,1,1,1} gives 3. A list with one knot gives 0, because the
        /// loop never runs.
        /// </summary>
        private static int GetMaximalMultiplicity(IReadOnlyList<float> knots)
        {
            if (knots.IsNullOrEmpty()) { return 0; }

            float lastKnot = knots[0];
            int currentMultiplicity = 1;
            int maxMultiplicity = 0;
            for (int i = 1; i < knots.Count; i++)
            {
                if (lastKnot.EqualsWithEps(knots[i], 0f))
                {
                    currentMultiplicity++;
                }
                else
                {
                    currentMultiplicity = 1;
                }

                if (maxMultiplicity < currentMultiplicity)
                {
                    maxMultiplicity = currentMultiplicity;
                }

                lastKnot = knots[i];
            }

            return maxMultiplicity;
        }

        public void NormalizeKnotInterval()
        {
            // LINQ Min and Max throw InvalidOperationException on an empty knot list.
            float minKnot = Knots.Min();
            float maxKnot = Knots.Max();
            
            // When all knots are equal there is no interval to rescale by, so nothing changes and
            // a division by zero is avoided.
            if (maxKnot == minKnot)
            {
                return;
            }

            // Example: knots {2,2,4,6,6} with start 3 and end 5 give an interval of 4. Start
            // becomes 0.25, end becomes 0.75 and the knots become {0,0,0.5,1,1}.
            float interval = maxKnot - minKnot;

            _start = (_start - minKnot) / interval;
            // The parameters are clamped to [0,1] after mapping because they may lie outside the
            // old knot range. The knots are not clamped, since the minimum and maximum map exactly
            // to 0 and 1.
            _start = System.Math.Max(System.Math.Min(_start, 1), 0);

            _end = (_end - minKnot) / interval;
            _end = System.Math.Max(System.Math.Min(_end, 1), 0);

            for (int i = 0; i < _knots.Length; i++)
            {
                _knots[i] = (_knots[i] - minKnot) / interval;
            }
        }

        protected class HealerHoops : Healer
        {
            public HealerHoops(NurbsCurveHoops nurbsCurve) : base(nurbsCurve)
            {
            }

            public override NurbsCurve TryHeal()
            {
                // The base healing has already sorted the knots on one copy, and this clones that
                // copy again. A failed cast leaves the original curve as the answer.
                var result = base.TryHeal()?.Clone() as NurbsCurveHoops;

                if (result == null) { return _params; }

                if (TestHealCondition(GetMaximalMultiplicity(result.Knots) > result.Order,
                    "Maximal multiplicity -> generating new knots"))
                {
                    // Normalizing before the knots are replaced maps the parameters through the
                    // old knot range. Replacing first would rescale them against the generated
                    // knots instead.
                    result.NormalizeKnotInterval();
                    // The new knot vector comes from Interpolation.ComputeKnots, using only the
                    // degree and the number of control points.
                    result._knots = Interpolation.Interpolation.ComputeKnots(result.Degree, result.ControlPoints.Count);
                }

                // This also re-checks knots generated in the step above; rescaling happens only if
                // they do not already reach 0 and 1.
                if (TestHealCondition(!AreKnotsNormalizedToZeroOneInterval(result.Knots),
                    "Normalization of knots to [0,1]. "))
                {
                    result.NormalizeKnotInterval();
                    foreach (float knot in result.Knots)
                    {
                        RedPillMod.Assert(knot >= 0 && knot <= 1,
                            "alex.doe",
                            "Nurbs knot is not in [0,1]. ");
                    }
                }
                
                // Example: start 0.8 and end 0.2 become start 0.2 and end 0.8.
                if (TestHealCondition(result.StartParametrization > result.EndParametrization,
                    "Exchanging start, end parameters"))
                {
                    float tmp = result._end;
                    result._end = result._start;
                    result._start = tmp;
                }

                // Clamps each parameter only on the side where it can leave [0,1] after the swap.
                result._start = System.Math.Max(result._start, 0);
                result._end = System.Math.Min(result._end, 1);

                // A collapsed range, such as 0.5 to 0.5, is reset to the full interval 0 to 1.
                if (result.StartParametrization == result.EndParametrization)
                {
                    result._start = 0;
                    result._end = 1f;
                }

                // Post-conditions for the repaired curve are asserted from here on: ordered
                // parameters inside [0,1] and knots normalized within [0,1].
                RedPillMod.Assert(result.StartParametrization < result.EndParametrization,
                    "alex.doe",
                    "Start parameter is not lesser than Ending one. ");

                RedPillMod.Assert(AreKnotsNormalizedToZeroOneInterval(result.Knots),
                    "alex.doe",
                    "Knots not normalized. ");

                RedPillMod.Assert(result.StartParametrization >= 0 && result.StartParametrization <= 1,
                    "alex.doe",
                    "Nurbs start parameter is not in [0,1]. ");

                RedPillMod.Assert(result.EndParametrization >= 0 && result.EndParametrization <= 1,
                    "alex.doe",
                    "Nurbs end parameter is not in [0,1]. ");

                foreach (float knot in result.Knots)
                {
                    RedPillMod.Assert(knot >= 0 && knot <= 1,
                        "alex.doe",
                        "Nurbs knot is not in [0,1]. ");
                }

                return result;
            }
        }
    }
}
