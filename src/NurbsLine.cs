/*
 * Models a straight segment as a spline whose two control points are its end points, with clamped
 * knots and all weights 1; with degree 1 the knots are 0, 0, 1, 1.
 */
namespace QUADATO.Harness.MathLib
{
    public class NurbsLine : NurbsCurve
    {
        public NurbsLine()
        {
        }

        public NurbsLine(Point3 start, Point3 end, int polynomialDegree = 1)
        {
            _curveParameters = new NurbsCurveParameters(polynomialDegree, 2);
            CurveParameters.ControlPoints.Add(start);
            CurveParameters.ControlPoints.Add(end);
            Calculate();
        }

        #region Curve weights barycentrics

        protected override void SetWeights()
        {
            for (int i = 0; i < CurveParameters.WeightCount; i++)
            {
                CurveParameters.Weights.Add(1);
            }
        }

        #endregion Curve weights barycentrics

        /// <summary>
        /// Both calls append to the lists, so running ComputeCurve a second time adds another set
        /// of knots and weights.
        /// </summary>
        public override void ComputeCurve()
        {
            CurveParameters.SetBoundaryKnots();
            SetWeights();
        }
    }
}
