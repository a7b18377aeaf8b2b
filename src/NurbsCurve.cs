/*
 * Base for curves whose data lives in a NurbsCurveParameters object. Subclasses fill that object
 * in ComputeCurve, which Calculate runs, and can move all control points with one matrix.
 */
namespace QUADATO.Harness.MathLib
{
    public abstract class NurbsCurve
    {
        protected NurbsCurveParameters _curveParameters;

        public abstract void ComputeCurve();

        #region Curve weights barycentrics

        protected abstract void SetWeights();

        #endregion Curve weights barycentrics

        #region Curve Parameters

        public NurbsCurveParameters CurveParameters { get { return _curveParameters; } }

        #endregion Curve Parameters

        #region Geometric transformations

        protected void TransformControlPoints(Matrix4 transform)
        {
            // Loops to ControlPointCount rather than the list length, so the list must hold at
            // least that many points; each point is replaced by its transformed value.
            for (int i = 0; i < CurveParameters.ControlPointCount; i++)
            {
                CurveParameters.ControlPoints[i] = transform * CurveParameters.ControlPoints[i];
            }
        }

        #endregion Geometric transformations

        #region Internals

        public void Calculate()
        {
            ComputeCurve();
        }

        #endregion Internals

        #region Protecteds

        protected virtual void SetInnerKnots() { }

        #endregion Protecteds
    }
}
