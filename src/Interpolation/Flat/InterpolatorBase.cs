using System;
using System.Collections.Generic;
using System.Linq;

using QUADATO.Harness.Common.Extensions;
using QUADATO.Harness.MathLib.DataHolders;

namespace QUADATO.Harness.MathLib.Interpolation.Flat
{
    /// <summary>
    /// Base class for interpolation algorithms, provides interpolated cross-section information for each <see cref="FlatControlPoint"/>.
    /// Default implementation returns constant cross section according to size contained in the point.
    /// </summary>
    public class InterpolatorBase
    {
        public static InterpolatorBase SimpleInterpolator = new InterpolatorBase();

        /// <summary>
        /// Computes the trajectory for the FlatPoint, depending on the fold type of this point.
        /// In required, interpolates trajectory between points and splits/bends the point interpolation trajectory.
        /// </summary>
        /// <param name="fp">The input point to evaluate the trajectory for.</param>
        public IEnumerable<FlatPoint> GetPointTrajectoryIn(FlatControlPoint fp)
        {
            if (fp == null) { return Enumerable.Empty<FlatPoint>(); }
            FoldType foldType = fp.Type;
            foldType &= ~FoldType.Split; // remove split from type to cast shorter

            return foldType == FoldType.TerminalPoint || foldType == FoldType.Plain ? fp.FlatPointIn.ToOneItemArray() : GetPointTrajectory(fp);
        }


        /// <summary>
        /// Computes the trajectory for the FlatPoint, depending on the fold type of this point.
        /// In required, interpolates trajectory between points and splits/bends the point interpolation trajectory.
        /// </summary>
        /// <param name="fp">The input point to evaluate the trajectory for.</param>
        public IEnumerable<FlatPoint> GetPointTrajectoryOut(FlatControlPoint fp)
        {
            FoldType foldType = fp.Type;
            foldType &= ~FoldType.Split; // remove split from type to cast shorter

            return foldType == FoldType.TerminalPoint || foldType == FoldType.Plain ? fp.FlatPointOut.ToOneItemArray() : GetPointTrajectory(fp);
        }

        /// <summary>
        /// Computes the trajectory for the FlatPoint, depending on the fold type of this point.
        /// In required, interpolates trajectory between points and splits/bends the point interpolation trajectory.
        /// </summary>
        protected virtual IEnumerable<FlatPoint> GetPointTrajectory(FlatControlPoint fp)
        {
            return fp.InterpolatedSelf.EmptyIfNull();
        }


        /// <summary>
        /// Computes the interpolated trajectory of segment between two <see cref="FlatPoint"/> instances.
        /// </summary>
        /// <param name="fp0">The first <see cref="FlatPoint"/>.</param>
        /// <param name="fp1">Second point.</param>
        /// <param name="fp2">Third point.</param>
        /// <param name="fp3">Fourth point.</param>
        public virtual IEnumerable<FlatPoint> GetSegmentTrajectory(FlatControlPoint fp0, FlatControlPoint fp1, FlatControlPoint fp2, FlatControlPoint fp3)
        {
            return fp1.Interpolated.EmptyIfNull();
        }

        /// <summary>
        /// Evaluates the trajectory of the whole path and produces a GL model of it.
        /// </summary>
        public FlatShell GetBranchShell(BranchPointsBase pts) { return GetBranchShell(pts, this); }

        /// <summary>
        /// Computes a GL model of the whole flat path.
        /// </summary>
        /// <param name="pts">The collection of points for which to compute the GL model.</param>
        static FlatShell GetBranchShell(BranchPointsBase pts, InterpolatorBase instance)
        {
            FlatPoint[] fpa0 = pts.GetTrajectory(instance).ToArray();
            FlatShell result = new FlatShell();
            int segmentationCount = fpa0.Length * 2;

            result.InitArrays(segmentationCount);

            float startNumber = (float)pts.BranchInfo.StartIndex / pts.BranchInfo.TotalCount;
            float partN = (float)pts.BranchInfo.Count / pts.BranchInfo.TotalCount;

            TCoord tmin = new TCoord(startNumber, 0.5f), tmax = new TCoord(startNumber + partN, 0.5f);
            for (int pind = 0; pind < fpa0.Length; pind++)
            {
                int ind = 2 * pind;
                FlatPoint fp = fpa0[pind];
                // Top
                result.VerticesTop[ind] = fp.PointsTop[0];
                result.VerticesTop[ind + 1] = fp.PointsTop[1];

                result.TextureCoordinatesTop[ind] = tmin;
                result.TextureCoordinatesTop[ind + 1] = tmax;

                // Bottom
                result.VerticesBottom[ind] = fp.PointsBottom[0];
                result.VerticesBottom[ind + 1] = fp.PointsBottom[1];

                result.TextureCoordinatesBottom[ind] = tmax;
                result.TextureCoordinatesBottom[ind + 1] = tmin;

                // Left
                result.VerticesLeft[ind] = fp.PointsLeft[0];
                result.VerticesLeft[ind + 1] = fp.PointsLeft[1];

                result.TextureCoordinatesLeft[ind] = tmin;
                result.TextureCoordinatesLeft[ind + 1] = tmin;

                // Right
                result.VerticesRight[ind] = fp.PointsRight[0];
                result.VerticesRight[ind + 1] = fp.PointsRight[1];

                result.TextureCoordinatesRight[ind] = tmax;
                result.TextureCoordinatesRight[ind + 1] = tmax;
            }

            return result;
        }
    }
}
