/*
 * Builds an elliptic arc as a degree-2 rational spline. It first makes a circular arc of radius 1
 * in the XY plane, starting at (1, 0, 0), from one quadratic piece or three equal pieces joined
 * end to end. It then rotates the arc by the starting angle, stretches it by the lengths of the
 * two axis vectors and places it at the center along those axes. All inputs are fixed at
 * construction, and the constructor runs the whole computation through Calculate.
 */
using System;
using System.Linq;
using QUADATO.Harness.MathLib.Extensions;
using static System.Math;

namespace QUADATO.Harness.MathLib
{
    public class NurbsEllipticArc : NurbsCurve
    {
        public const int SimpleArcControlPointCount = 3; // Implementation imperative
        /// <summary>
        /// Three pieces of 3 points share their joining points, giving 3 + 2·2 = 7 control points.
        /// </summary>
        public const int ComposedArcControlPointCount = SimpleArcControlPointCount + 2 * (SimpleArcControlPointCount - 1);
        public const int ComposedArcElementsCount = 3; // Implementation imperative
        public const int PolynomialDegree = 2;

        #region Privates

        private readonly Point3 _center;
        private readonly Vector3 _primaryDirection;
        private readonly Vector3 _secondaryDirection;
        private readonly float _angularSpan;
        private readonly float _startingAngle;
        private readonly NurbsEllipticArcType _arcType;

        #endregion

        public NurbsEllipticArc()
        {
            _arcType = NurbsEllipticArcType.Undefined;
            // An undefined arc gets parameters whose lists are all null.
            _curveParameters = new NurbsCurveParameters();
        }

        public NurbsEllipticArc(Point3 center, Vector3 majorAxis, Vector3 minorAxis, float angularSpan, float startingAngle = 0.0f, NurbsEllipticArcType type = NurbsEllipticArcType.Composed)
        {
            _center = center;
            _primaryDirection = majorAxis;
            _secondaryDirection = minorAxis;
            _angularSpan = angularSpan;
            _startingAngle = startingAngle;
            _arcType = type;
            // The Undefined type gives 0 points, which leaves the parameters without weight or
            // knot lists.
            _curveParameters = new NurbsCurveParameters(PolynomialDegree, ControlPointCountForArcType(ArcType));
            Calculate();
        }

        public NurbsEllipticArcType ArcType { get { return _arcType; } }

        public override void ComputeCurve()
        {
            ComputeArc(ArcType, _angularSpan, _startingAngle);
            // Order of transformations is relevant
            OrientCurve(_startingAngle);
            // Scaling runs after the rotation and before placement, so the starting angle is
            // measured on the unit circle and the stretch acts along local X and Y before the
            // curve is moved to the axes.
            ScaleCurve(_primaryDirection.Length, _secondaryDirection.Length);
            PositionCurve(_center, _primaryDirection, _secondaryDirection);
        }

        #region Curve weights barycentrics

        /// <summary>
        /// Even indices are piece end points with weight 1; odd indices are middle points weighted
        /// by the cosine of half a piece's angle span/3. For a span of π each piece covers π/3,
        /// giving a middle weight of cos(π/6) ≈ 0.866.
        /// </summary>
        protected override void SetWeights()
        {
            for (int i = 0; i < CurveParameters.WeightCount; i++)
            {
                if (i % 2 == 0)
                    CurveParameters.Weights.Add(1);
                if (i % 2 == 1)
                    CurveParameters.Weights.Add((float)Cos(_angularSpan / 6));
            }
        }

        #endregion Curve weights barycentrics

        /// <summary>
        /// Inside the clamped ends each value is written twice and the loop skips the second slot.
        /// The composed arc's 10 knots become 0, 0, 0, 1/3, 1/3, 2/3, 2/3, 1, 1, 1, with a double
        /// knot where two pieces meet.
        /// </summary>
        protected override void SetInnerKnots()
        {
            int counter = 0;
            for (int i = 0; i < CurveParameters.NumberOfKnots; i++)
            {
                if (i >= CurveParameters.NumberOfBoundaryKnotsForFixedPointBoundaryCondition &&
                    i <= CurveParameters.NumberOfKnots - 1 - CurveParameters.NumberOfBoundaryKnotsForFixedPointBoundaryCondition)
                {
                    counter++;
                    CurveParameters.Knots[i] = counter / ((float)ComposedArcElementsCount);
                    CurveParameters.Knots[++i] = counter / ((float)ComposedArcElementsCount);
                }
            }
        }

        private int ControlPointCountForArcType(NurbsEllipticArcType type)
        {
            switch (type)
            {
                case NurbsEllipticArcType.Simple:
                    return SimpleArcControlPointCount;
                case NurbsEllipticArcType.Composed:
                    return ComposedArcControlPointCount;
                default:
                    return 0;
            }
        }

        public bool ComputeSimpleCircularArc(float angularSpan)
        {
            // A span within 1e-05 of zero, a negative span or one above the limit returns false
            // before anything is changed.
            if (angularSpan.IsCloseToZero(Constants.EPSILON) || angularSpan <= 0 || angularSpan > 2.0944265766016654)
            {
                return false;
            }
            // Resets the parameters to 3 points with empty lists, dropping any previous arc.
            CurveParameters.PerformBasicSetup(CurveParameters.PolynomialDegree, SimpleArcControlPointCount);
            // calculate auxiliary quantities for points and weights
            double tanAng = Tan(angularSpan / 2);
            // The sine and cosine of the full span come from the half-angle tangent t: sin =
            // 2t/(1+t²), cos = (1−t²)/(1+t²).
            float sinAng = (float)(2 * tanAng / (1 + tanAng * tanAng));
            float cosAng = (float)((1 - tanAng * tanAng) / (1 + tanAng * tanAng));
            // set control points
            CurveParameters.ControlPoints.Add(new Point3(1, 0, 0));
            // The middle point is where the tangents at both ends meet. For a span of π/2, t = 1,
            // the points are (1,0,0), (1,1,0) and (0,1,0), and the middle weight is cos(π/4) ≈
            // 0.707.
            CurveParameters.ControlPoints.Add(new Point3(1, (float)tanAng, 0));
            CurveParameters.ControlPoints.Add(new Point3(cosAng, sinAng, 0));
            // set weights
            CurveParameters.Weights.Add(1);
            CurveParameters.Weights.Add((float)Cos(angularSpan / 2));
            CurveParameters.Weights.Add(1);
            CurveParameters.SetBoundaryKnots();
            return true;
        }

        public bool ComputeComposedCircularArc(float angularSpan)
        {
            // The sign of angularSpan is dropped, so each of the three pieces spans a positive
            // third of it.
            float partialAngularSpan = (float)Abs(angularSpan / ComposedArcElementsCount);

            if (!ComputeSimpleCircularArc(partialAngularSpan))
            {
                return false;
            }
            // The first piece is copied before PerformBasicSetup empties the lists.
            var previousArc = (NurbsCurveParameters)CurveParameters.Clone();

            CurveParameters.PerformBasicSetup(CurveParameters.PolynomialDegree, ComposedArcControlPointCount);
            CurveParameters.ControlPoints.AddRange(previousArc.ControlPoints);
            // Each rotated copy skips its first point, which coincides with the end point already
            // added; for a span of π the copies are rotated by π/3 and 2π/3.
            CurveParameters.ControlPoints.AddRange(previousArc.ControlPoints.Skip(1).Select((p) => { return Matrix4.FromRotation(partialAngularSpan, Vector3.UnitZ) * p; }));
            CurveParameters.ControlPoints.AddRange(previousArc.ControlPoints.Skip(1).Select((p) => { return Matrix4.FromRotation(2 * partialAngularSpan, Vector3.UnitZ) * p; }));
            // Weights and boundary knots go into the fresh empty lists, and then the inner knots
            // overwrite the zeros left between the clamped ends.
            SetWeights();
            CurveParameters.SetBoundaryKnots();
            SetInnerKnots();
            return true;
        }

        public void ComputeArc(NurbsEllipticArcType type, float angularSpan, float startingAngle)
        {
            // The Undefined type leaves the parameters unchanged; a span that the type cannot take
            // throws.
            switch (type)
            {
                case NurbsEllipticArcType.Simple:
                    if (!ComputeSimpleCircularArc(angularSpan))
                        throw new ArgumentOutOfRangeException(nameof(angularSpan));
                    break;

                case NurbsEllipticArcType.Composed:
                    if (!ComputeComposedCircularArc(angularSpan))
                        throw new ArgumentOutOfRangeException(nameof(angularSpan));
                    break;
            }
        }

        #region Geometric transformations

        public virtual void OrientCurve(float startingAngle)
        {
            Matrix4 transform = Matrix4.FromRotation(startingAngle, Vector3.UnitZ);
            TransformControlPoints(transform);
        }

        public virtual void ScaleCurve(float scaleX, float scaleY)
        {
            Matrix4 transform = Matrix4.FromScale(new Vector3(scaleX, scaleY, 1));
            TransformControlPoints(transform);
        }

        public virtual void PositionCurve(Point3 origin, Vector3 primaryDirection, Vector3 secondaryDirection)
        {
            // The rotation is applied first and the translation to origin last.
            Matrix4 transform =
                Matrix4.FromTranslation(origin.ToVector3())
                * Matrix4.FromRotation(Vector3.UnitX, Vector3.UnitY, primaryDirection, secondaryDirection);
            TransformControlPoints(transform);
        }

        #endregion Geometric transformations
    }
}
