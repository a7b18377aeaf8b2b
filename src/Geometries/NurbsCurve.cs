using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using QUADATO.Harness.Common;
using QUADATO.Harness.Common.Extensions;
using QUADATO.Harness.MathLib.Extensions;
using QUADATO.Harness.MathLib.Interpolation;
using Log = QUADATO.Harness.Common.Log;

namespace QUADATO.Harness.MathLib.Geometries
{
    /// <summary>
    /// The cartesian representation of the NURBS curve. 
    /// 
    /// @defgroup NurbsCueve Works with the NURBS curve.
    /// @ingroup math
    /// @brief Works with the NURBS curve.
    /// \n\n
    /// This class represents the NURBS curve in the cartesian coordinates and provides the methods for the interpolation definition. The NURBS curve is described by the following quantities: \n
    /// - Degree - the degree of the polynomials. \n
    /// - Control points - the association points. \n
    /// - Knots - the helper sequence of knots. \n
    /// - Weights - the weights for the control points.
    /// \n\n
    /// Please follow the rules to use this class:
    /// - Count of the knots is the sum of points count and order: \f$ #knots = #points + degree + 1 \f$
    /// - The knots are ascendingly ordered.
    /// - The multiplicity of the knots cannot be greater then the order \f$ (degree + 1)\f$.
    /// - In the case of multiplicity "n" of the internal knot, must be \f$ (degree-(n-1))\f$ duplicit segments of control polygon near the corresponding control point.
    /// - Usually, the multiplicities of the end knots are \f$ (degree+1)\f$ so the end knots specify exactly first and last control point.
    /// - However, the well known situation is when the first and last control point coincide. In that case there might be only \f$ (degree)\f$ multiplicity of the end knot to keep \f$ C^1 \f$ continuity.
    /// - Count of the weights is equal to the count of the control points.
    /// - Weights must be strictly positive.
    /// - Bigger weight means that the curve passes closer to the corresponding control point.
    /// - Since 2.4: StartParameter and EndParameter should be in range <0;1> because of HOOPS representation.
    /// @{
    /// </summary>
    public class NurbsCurve : ICloneable
    {
        /// <summary>
        /// Control points for curve. Minimum number of points is Order + 1.
        /// </summary>
        protected Point3[] _controlPoints;

        /// <summary>
        /// Weights of each control points. There has to be equal number of weights to number of control points.
        /// </summary>
        protected float[] _weights;

        /// <summary>
        /// Non-strictly ascending knots which span the parametric interval [0,1]. Number must be greater than degree.
        /// </summary>
        protected float[] _knots;

        /// <summary>
        /// Degree of NURBS basis polynomials. Negative value or Zero value are invalid.
        /// </summary>
        private readonly int _degree;

        public NurbsCurve(IEnumerable<Point3> controlPoints,
            IEnumerable<float> weights,
            IEnumerable<float> knots,
            int degree)
        {
            _controlPoints = controlPoints.EmptyIfNull().ToArray();
            _weights = weights.EmptyIfNull().ToArray();
            _knots = knots.EmptyIfNull().ToArray();
            _degree = degree;
        }

        public NurbsCurve(NurbsCurve template)
            : this(template.ControlPoints, template.Weights, template.Knots, template.Degree)
        {
        }

        /// <summary>
        /// Order of NURBS interpolation. Order is degree + 1. Degree has to be greater than 0.
        /// </summary>
        public int Order
        {
            get { return _degree + 1; }
        }

        public int Degree
        {
            get { return _degree; }
        }


        public IReadOnlyList<Point3> ControlPoints
        {
            get { return _controlPoints.AsReadOnly(); }
        }

        public IReadOnlyList<float> Weights
        {
            get { return _weights.AsReadOnly(); }
        }

        public IReadOnlyList<float> Knots
        {
            get { return _knots.AsReadOnly(); }
        }

        public virtual object Clone()
        {
            return new NurbsCurve(this);
        }

        /// <summary>
        /// Verifies that the curve is valid and interpolating can't fail. The basic checks only involves count verification.
        /// </summary>
        /// <returns>Returns True whether the curve is valid for interpolation.</returns>
        public virtual bool IsValid()
        {
            bool? ctrlPointWarn = Check(() => _controlPoints == null, "Control points are undefined");
            if (ctrlPointWarn.HasValue) { return ctrlPointWarn.Value; }

            bool? weightsWarn = Check(() => _weights == null, "Weights are undefined");
            if (weightsWarn.HasValue) { return weightsWarn.Value; }

            bool? knotWarn = Check(() => _knots == null, "Knots are undefined");
            if (knotWarn.HasValue) { return knotWarn.Value; }

            // count checks
            bool? weightWarn = Check(() => _controlPoints.Length != _weights.Length, string.Format("Wrong Weights count ({0} expected {1})", _weights.Length, _controlPoints.Length));
            if (weightWarn.HasValue) { return weightWarn.Value; }

            bool? knotWarn2 = Check(() => _controlPoints.Length + Order != _knots.Length, string.Format("Wrong Knots count ({0} expected {1})", _knots.Length, _controlPoints.Length + Order));
            if (knotWarn2.HasValue) { return knotWarn2.Value; }

            bool? ascendingWarn = Check(() => AnyDescending(_knots), "Knots contains descending value");
            if (ascendingWarn.HasValue) { return ascendingWarn.Value; }

            return true;
        }

        public NurbsCurve Heal()
        {
            return GetHealer()?.TryHeal();
        }

        protected bool? Check(Func<bool> failCondition, string message)
        {
            if (failCondition?.Invoke() == true)
            {
                Log.Warn("NurbsCurve validation: " + message);
                return false;
            }
            return null;
        }

        protected virtual Healer GetHealer()
        {
            return new Healer(this);
        }

        static private bool AnyDescending(IEnumerable<float> seq)
        {
            float? prev = null;
            foreach (float item in seq)
            {
                if (prev == null)
                {
                    prev = item;
                    continue;
                }

                if (prev.Value > item)
                {
                    return true;
                }

                prev = item;
            }

            return false;
        }

        protected class Healer
        {
            protected NurbsCurve _params;

            public Healer(NurbsCurve nurbsCurve)
            {
                _params = nurbsCurve;
            }

            public virtual NurbsCurve TryHeal()
            {
                NurbsCurve result = _params.Clone() as NurbsCurve;
                if (result == null) { return _params; }

                var descendingKnots = AnyDescending(_params.Knots);
                if (TestHealCondition(descendingKnots, "Descending knots"))
                {
                    Array.Sort(result._knots);
                }

                return result;
            }

            protected bool TestHealCondition(bool condition, string message)
            {
                if (!condition) { return false; }

                Log.Warn("NurbsCurve Healing: " + message);
                return true;
            }
        }
    }


}
