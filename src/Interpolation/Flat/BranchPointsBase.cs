/*
 * Abstract collection of the flat points of one branch. It fixes the branch info at construction
 * and leaves adding, clearing, enumeration and trajectory building to subclasses.
 */
using System.Collections;
using System.Collections.Generic;

namespace QUADATO.Harness.MathLib.Interpolation.Flat
{
    public abstract class BranchPointsBase : IEnumerable<FlatPoint>
    {
        public BranchInfo BranchInfo { get; private set; }

        protected BranchPointsBase(BranchInfo branchInfo)
        {
            BranchInfo = branchInfo;
        }

        public abstract void Add(FlatPoint point);

        public abstract void AddRange(IEnumerable<FlatPoint> points);

        public abstract IEnumerable<FlatPoint> GetTrajectory(InterpolatorBase interpolator = null);

        public abstract void Clear();

        public abstract IEnumerator<FlatPoint> GetEnumerator();

        /// <summary>
        /// The non-generic enumerator forwards to the generic one, so both forms of enumeration
        /// yield the same sequence.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
