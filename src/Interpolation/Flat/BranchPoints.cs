/*
 * Keeps a branch's points in its own list and returns that same list as the trajectory, so the
 * interpolator argument plays no part here. Before returning, each point's Length is set to the
 * straight-line distance to the point after it.
 */
using System.Collections.Generic;
using System.Linq;
using QUADATO.Harness.MathLib.Utils;

namespace QUADATO.Harness.MathLib.Interpolation.Flat
{
    public class BranchPoints : BranchPointsBase
    {
        private List<FlatPoint> _points;

        public BranchPoints(BranchInfo branchInfo, IEnumerable<FlatPoint> collection) : base(branchInfo)
        {
            _points = collection.ToList();
        }

        public override void Add(FlatPoint point)
        {
            _points.Add(point);
        }

        public override void AddRange(IEnumerable<FlatPoint> points)
        {
            _points.AddRange(points);
        }

        public override IEnumerable<FlatPoint> GetTrajectory(InterpolatorBase interpolator)
        {
            // For points P0, P1, P2, P0.Length becomes |P0P1| and P1.Length becomes |P1P2|. The
            // last point's Length is left unchanged, and a list with fewer than two points is
            // returned untouched.
            for (var i = 1; i < _points.Count; i++)
                _points[i - 1].Length = Math3D.Distance(_points[i - 1],_points[i]);

            return _points;
        }

        public override void Clear()
        {
            _points.Clear();
        }

        public override IEnumerator<FlatPoint> GetEnumerator()
        {
            return _points.GetEnumerator();
        }
    }
}
