/*
 * Holds the data of a rational spline curve: degree, control points, one weight per control point
 * and a knot vector of ControlPointCount + PolynomialDegree + 1 values. PerformBasicSetup sizes
 * the object and creates fresh, empty lists. SetBoundaryKnots then fills the knot vector with
 * clamped ends, and curve classes add the points and weights. Concatenate joins a second curve
 * that starts where this one ends and rescales both knot vectors into one range from 0 to 1. Clone
 * copies the lists, so a copy can be kept while this object is reset.
 */
using QUADATO.Harness.MathLib.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QUADATO.Harness.MathLib
{
    public class NurbsCurveParameters : ICloneable
    {
        #region Privates

        private int _polynomialDegree;
        private int _controlPointCount;
        private List<Point3> _controlPoints;
        private List<float> _weights;
        private List<float> _knots;

        /// <summary>
        /// CheckConsistency sets this to true once it sees a positive point count and a
        /// non-negative degree; no code here sets it back to false.
        /// </summary>
        private bool _consistent;

        #endregion Privates

        #region Publics

        /// <summary>
        /// Leaves every list null and Consistent false until PerformBasicSetup is called.
        /// </summary>
        public NurbsCurveParameters()
        {
        }

        public NurbsCurveParameters(int polynomialDegree, int controlPointCount)
        {
            PerformBasicSetup(polynomialDegree, controlPointCount);
        }

        public int ControlPointCount
        {
            get { return _controlPointCount; }
            protected set { _controlPointCount = value; }
        }

        public List<Point3> ControlPoints { get { return _controlPoints; } }

        public int WeightCount { get { return _controlPointCount; } }

        public List<float> Weights { get { return _weights; } }

        public List<float> Knots { get { return _knots; } }

        public int PolynomialDegree { get { return _polynomialDegree; } }

        /// <summary>
        /// Example: two control points of degree 1 give 4 knots; seven control points of degree 2
        /// give 10.
        /// </summary>
        public int NumberOfKnots { get { return _controlPointCount + _polynomialDegree + 1; } }

        public int NumberOfBoundaryKnotsForFixedPointBoundaryCondition
        {
            get { return PolynomialDegree + 1; }
        }

        public bool Consistent { get { return _consistent; } }

        private void CheckConsistency()
        {
            if (ControlPointCount > 0 && PolynomialDegree >= 0) // allow only particular polynomial bases at the time
            {
                _consistent = true;
            }
        }

        public void PerformBasicSetup(int polynomialDegree, int numberOfControlPoints)
        {
            _polynomialDegree = polynomialDegree;
            _controlPointCount = numberOfControlPoints;
            _controlPoints = new List<Point3>(_controlPointCount);
            CheckConsistency();
            // The control point list is always replaced. If the sizes are rejected, the weight and
            // knot lists are not created and keep what they held before, which is null on a new
            // object; otherwise both are replaced by empty lists, discarding earlier contents.
            if (!Consistent) { return; }

            _weights = new List<float>();
            _knots = new List<float>();
        }

        /// <summary>
        /// Appends NumberOfKnots values without clearing Knots, so the list must be empty, as it is
        /// right after PerformBasicSetup. The first PolynomialDegree + 1 values are 0, the last
        /// PolynomialDegree + 1 are 1 and any in between stay 0; degree 2 with 3 points gives 0, 0,
        /// 0, 1, 1, 1.
        /// </summary>
        public void SetBoundaryKnots()
        {
            for (int i = 0; i < NumberOfKnots; i++)
            {
                Knots.Add(0);
                if (i < NumberOfBoundaryKnotsForFixedPointBoundaryCondition) Knots[i] = 0;
                if (i > NumberOfKnots - 1 - NumberOfBoundaryKnotsForFixedPointBoundaryCondition) Knots[i] = 1;
            }
        }

        #endregion Publics

        #region NurbsCurve Concatenation

        public object Clone()
        {
            // The copy is sized from ControlPointCount, so it is consistent whenever this object is,
            // and the points are Point3 values, so the new lists share no state with this object.
            var cloned = new NurbsCurveParameters(PolynomialDegree, ControlPointCount);
            if (Consistent)
            {
                cloned._controlPoints.AddRange(_controlPoints);
                cloned._knots.AddRange(_knots);
                cloned._weights.AddRange(_weights);
            }
            return cloned;
        }

        /// <summary>
        /// Append the points of another NURBS curve to this one
        /// </summary>
        /// <param name="other">
        /// the curve to be concatenated with this one
        /// </param>
        /// <returns>
        /// True if concats correctly, false if not
        /// </returns>
        public bool Concatenate(NurbsCurveParameters other)
        {
            // keep in mind that both curves should end and start at the same points, respectively

            if (PolynomialDegree != other.PolynomialDegree ||
                !ControlPoints.Last().EqualsWithEps(other.ControlPoints.First()) ||
                !Weights.Last().EqualsWithEps(other.Weights.First()) ||
                !other.Knots.First().EqualsWithEps(0) ||
                !other.Knots.Last().EqualsWithEps(1))
            {
                return false;
            }

            // Any failed check returns before this point, so a false result leaves both curves
            // untouched. The first point and weight of other are skipped because they repeat this
            // curve's last ones.
            ControlPoints.AddRange(other.ControlPoints.GetRange(1, other.ControlPoints.Count - 1));
            Weights.AddRange(other.Weights.GetRange(1, other.Weights.Count - 1));

            // Each curve contributes NumberOfKnots − 2·PolynomialDegree − 1 intervals, taken from
            // its ControlPointCount and degree; a single degree-1 segment with 4 knots gives 4 − 2
            // − 1 = 1.
            int thisContributionToKnotIntervalCount = NumberOfKnotsWithoutRepetitionsForFixedPointBoundaryConditions() - 1;
            int otherContributionToKnotIntervalCount = other.NumberOfKnotsWithoutRepetitionsForFixedPointBoundaryConditions() - 1;
            int totalKnotIntervalCount = thisContributionToKnotIntervalCount + otherContributionToKnotIntervalCount;

            var newKnots = new List<float>();
            // With a and b the two interval counts, this curve's knots are squeezed into
            // 0..a/(a+b), and other's knots after its first PolynomialDegree + 1 are mapped into
            // a/(a+b)..1. With a = b = 1, this curve's knot 1 becomes 0.5 and other's knot 1 stays
            // 1.
            Knots.ForEach(knot => { newKnots.Add((thisContributionToKnotIntervalCount * knot) / (totalKnotIntervalCount)); });
            // The joint keeps PolynomialDegree knots, one fewer than this curve's clamped end.
            newKnots.RemoveAt(newKnots.Count - 1);
            for (int i = other.NumberOfBoundaryKnotsForFixedPointBoundaryCondition; i < other.NumberOfKnots; i++)
            {
                newKnots.Add((otherContributionToKnotIntervalCount * other.Knots[i] + thisContributionToKnotIntervalCount) / totalKnotIntervalCount);
            }
            // The list is refilled in place, so any reference to Knots held elsewhere sees the
            // joined vector.
            Knots.Clear();
            Knots.AddRange(newKnots);
            ControlPointCount = ControlPoints.Count;

            return true;
        }

        public int NumberOfKnotsWithoutRepetitionsForFixedPointBoundaryConditions()
        {
            return NumberOfKnots - 2 * (NumberOfBoundaryKnotsForFixedPointBoundaryCondition - 1);
        }

        #endregion
    }
}
