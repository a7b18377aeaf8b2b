/*
 * Holds the ordered control points of one branch of a flat layout and turns them into a trajectory
 * by running an interpolator over each consecutive pair. Split points are first swapped for their
 * counterpart that belongs to this branch, looked up by the branch ID. Each pair then adds three
 * things in turn: the outgoing trajectory of its first point, the inner points of the segment
 * curve, and finally the incoming trajectory of the last point. While walking, GetTrajectory
 * writes each resolved point's Length, so calling it changes the points it visits.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using QUADATO.Harness.Common.Extensions;
using QUADATO.Harness.MathLib.Lists;

namespace QUADATO.Harness.MathLib.Interpolation.Flat
{
    public class BranchControlPoints : BranchPointsBase
    {
        List<FlatControlPoint> _points;

        public BranchControlPoints(BranchInfo branchInfo) : base(branchInfo)
        {
            _points = new List<FlatControlPoint>();
        }

        public BranchControlPoints(BranchInfo branchInfo, IEnumerable<FlatControlPoint> collection) : base(branchInfo)
        {
            _points = collection.ToList();
        }

        public override void Add(FlatPoint point)
        {
            // The cast throws InvalidCastException for any FlatPoint that is not a
            // FlatControlPoint, whereas AddRange below drops such points without an error.
            _points.Add((FlatControlPoint)point);
        }

        public override void AddRange(IEnumerable<FlatPoint> points)
        {
            _points.AddRange(points.OfType<FlatControlPoint>());
        }

        public override IEnumerable<FlatPoint> GetTrajectory(InterpolatorBase interpolator)
        {
            IEnumerable<FlatPoint> result = new FlatPoint[] { };
            // A null interpolator falls back to the shared simple interpolator, so callers may
            // pass null.
            interpolator = interpolator ?? InterpolatorBase.SimpleInterpolator;

            // A split point is shared by several branches, so it is replaced by the
            // branch-specific point for BranchInfo.ID; ordinary points pass through unchanged.
            var operatingSpace = _points
                .Select(fp => fp.IsSplitPoint ? fp.SplitInfo.GetBranchPoint(BranchInfo.ID) : fp)
                .ToArray();
            if (operatingSpace.Length == 0)
                return result;

            for (var i = 0; i < operatingSpace.Length - 1; ++i)
            {
                result = result.Concat(interpolator.GetPointTrajectoryOut(operatingSpace[i]));

                // This is called on the next point before its segment is computed, but its
                // returned points are not added here; the only incoming trajectory that is
                // appended is the last point's, after the loop.
                interpolator.GetPointTrajectoryIn(operatingSpace[i + 1]);

                // Neighbours that fall outside the array are passed as null. For example, with
                // three points segment 0 receives (null, p0, p1, p2) and segment 1 receives (p0,
                // p1, p2, null).
                var section = interpolator.GetSegmentTrajectory(
                    i > 0 ? operatingSpace[i - 1] : null,
                    operatingSpace[i],
                    operatingSpace[i + 1],
                    i < operatingSpace.Length - 2 ? operatingSpace[i + 2] : null);

                result = result.Concat(section.Skip(1, 1));

                // A point's Length is half its own point length, plus the segment length, plus
                // half the next point's length. For example, point lengths 2 and 4 with a section
                // of length 10 give 1 + 10 + 2 = 13.
                operatingSpace[i].Length = (.5 * operatingSpace[i].GetPointLenght()) +
                    Point3List.ComputeLength(section) +
                    (.5 * operatingSpace[i + 1].GetPointLenght());
            }

            result = result.Concat(interpolator.GetPointTrajectoryIn(operatingSpace[operatingSpace.Length - 1]));
            // The final point has no following segment, so its Length is reset to 0.
            operatingSpace[operatingSpace.Length - 1].Length = 0;

            return result;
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
