/*
 * Types that can produce a sequence of NURBS curve parameter sets.
 */
using System.Collections.Generic;

namespace QUADATO.Harness.MathLib
{
    public interface INURBSConvertible
    {
        IEnumerable<NurbsCurveParameters> ToNURBSParams();
    }
}
