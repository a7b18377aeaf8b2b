/*
 * Turns flat control points into sequences of FlatPoint cross-sections. Each control point yields
 * a short trajectory chosen by its fold type: two nudged copies for a split, five points around a
 * simple fold, and two chained simple folds for a double fold. Each segment between two control
 * points is filled by a trimmed Catmull-Rom spline, along which orientations are interpolated and
 * turned to follow the curve. Both kinds of result are stored on the control point on first
 * request and reused afterwards, and the break angle sets how finely segments are divided.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using QUADATO.Harness.Common.Extensions;
using QUADATO.Harness.MathLib.Utils;

namespace QUADATO.Harness.MathLib.Interpolation.Flat
{
    public class Interpolator : InterpolatorBase
    {
        /// <summary>
        /// Largest allowed turn between neighbouring samples; segment point counts grow as it
        /// shrinks.
        /// </summary>
        readonly float _bAng;

        public Interpolator(float breakAngle)
        {
            _bAng = breakAngle;
        }

        /// <summary>
        /// The result is cached in InterpolatedSelf, so it is computed once per control point;
        /// ComputeDoubleBendTrajectory also calls this for its two temporary points.
        /// </summary>
        protected override IEnumerable<FlatPoint> GetPointTrajectory(FlatControlPoint fp)
        {
            // Special collecting of branch points
            return fp.InterpolatedSelf ?? (fp.InterpolatedSelf = ComputePointTrajectory(fp));
        }

        /// <summary>
        /// Computes the interpolated trajectory of single point.
        /// </summary>
        /// <param name="fp">The FlatPoint to evaluate trajectory for.</param>
        FlatPoint[] ComputePointTrajectory(FlatControlPoint fp)
        {
            // Types are matched exactly; any value not listed, including plain and terminal
            // points, gets an empty trajectory.
            switch (fp.Type)
            {
                case FoldType.Split: return ComputeSplitTrajectory(fp);
                case FoldType.SimpleFoldDown:
                case FoldType.SimpleFoldUp: return ComputeBendTrajectory(fp);
                case FoldType.DoubleFoldDown:
                case FoldType.DoubleFoldUp: return ComputeDoubleBendTrajectory(fp);
                default: return new FlatPoint[0];
            }
        }

        public override IEnumerable<FlatPoint> GetSegmentTrajectory(FlatControlPoint fp0, FlatControlPoint fp1,
                                                                FlatControlPoint fp2, FlatControlPoint fp3)
        {
            // The result is cached on the segment's starting point fp1, so each control point
            // stores the segment that leaves it.
            return fp1.Interpolated ?? (fp1.Interpolated = ComputeSegmentTrajectory(fp0, fp1, fp2, fp3));
        }

        /// <summary>
        /// Computes the interpolated trajectory of segment between two <see cref="FlatPoint"/> instances.
        /// </summary>
        /// <param name="fp0">The first <see cref="FlatPoint"/>.</param>
        /// <param name="fp1">Second point.</param>
        /// <param name="fp2">Third point.</param>
        /// <param name="fp3">Fourth point.</param>
        FlatPoint[] ComputeSegmentTrajectory(FlatControlPoint fp0, FlatControlPoint fp1, FlatControlPoint fp2, FlatControlPoint fp3)
        {
            return InterpolateFlatPathSegment(fp0, fp1, fp2, fp3, _bAng);
        }

        /// <summary>
        /// Computes the interpolated trajectory of splitted point.
        /// </summary>
        /// <param name="fp">The point to interpolate.</param>
        static FlatPoint[] ComputeSplitTrajectory(FlatControlPoint fp)
        {
            // Because the first point is not drawn, it shouldn't have any height, therefore both its points have to be
            // moved slightly sideways not to overlap in the same place.

            FlatPoint fPnt1 = new FlatPoint(fp), fPnt2 = new FlatPoint(fp);
            Point3 delta = (Point3)(fp.OrientationIn.Direction * Constants.EPSILON);
            fPnt1.Coordinates -= delta;
            fPnt2.Coordinates += delta;
            return new[] { fPnt1, fPnt2 };
        }

        /// <summary>
        /// Builds a double fold as two simple folds in a row. The first uses the real point and
        /// incoming orientation with the negated outgoing pair. The second starts from the first
        /// fold's exit, moved along that exit's normal by height plus bend radius (with or against
        /// it by BendUp), and its radius is grown by half the height. The second trajectory's first
        /// point is skipped when joining, so 5 + 5 points give 9.
        /// </summary>
        FlatPoint[] ComputeDoubleBendTrajectory(FlatControlPoint fp)
        {
            bool bendUp = fp.FoldInfo.BendUp;
            FoldType firstPointFoldType = bendUp ? FoldType.SimpleFoldUp : FoldType.SimpleFoldDown;
            //To protect input point
            var newInputPoint = new FlatControlPoint(firstPointFoldType, fp.Coordinates, fp.OrientationIn, fp.Width, fp.Height) { OrientationOut = (-1.0f) * fp.OrientationOut };
            newInputPoint.FoldInfo.BendRad = fp.FoldInfo.BendRad;
            newInputPoint.FoldInfo.BendUp = bendUp;
            FlatPoint[] fpArr1 = GetPointTrajectory(newInputPoint).ToArray();
            OrientedPoint orie = newInputPoint.OrientedPointOut;
            Point3 newpoint = orie.Coordinates + ((bendUp ? 1 : -1) * (fp.Height + fp.FoldInfo.BendRad)) * orie.Orientation.Normal;
            var newInputPoint2 = new FlatControlPoint(firstPointFoldType, newpoint, orie.Orientation, fp.Width, fp.Height) { OrientationOut = (-1.0f) * orie.Orientation };
            newInputPoint2.FoldInfo.BendRad = fp.FoldInfo.BendRad + 0.5f * fp.Height;
            newInputPoint2.FoldInfo.BendUp = bendUp;
            FlatPoint[] fpArr2 = GetPointTrajectory(newInputPoint2).ToArray();
            FlatPoint[] result = new FlatPoint[fpArr1.Length + fpArr2.Length - 1];
            Array.Copy(fpArr1, result, fpArr1.Length);
            Array.Copy(fpArr2, 1, result, fpArr1.Length, fpArr2.Length - 1);

            return result;
        }

        /// <summary>
        /// Computes the interpolated trajectory of bent point.
        /// </summary>
        /// <param name="fp">The point to interpolate.</param>
        static FlatPoint[] ComputeBendTrajectory(FlatControlPoint fp)
        {
            const float eps = Constants.EPSILON;
            Point3 point = fp.Coordinates;
            Vector3Pair orientIn = fp.OrientationIn,
                        orientOut = fp.OrientationOut;
            float flatWidth = fp.Width,
                  flatHeight = fp.Height;

            // An unfolded point, or one whose directions already agree, needs no bend and yields a
            // single cross-section.
            if (!fp.IsFolded || orientIn.Direction.DirectionEquals(orientOut.Direction, eps))
            {
                return new[] { new FlatPoint(point, orientIn, flatWidth, flatHeight) };
            }

            float bendRadius = fp.FoldInfo.BendRad;
            bool upBend = fp.FoldInfo.BendUp;

            // A radius below EPSILON is raised to EPSILON so the arc keeps a nonzero radius.
            if (bendRadius < eps) bendRadius = eps;

            Vector3Pair kVec;
            ComputeKvector(orientIn, orientOut, upBend, out kVec);

            // Get point for 2nd point of newPointList
            Point3 newKPoint = point + ((bendRadius + flatHeight * 0.5f + eps) * kVec.Normal).ToPoint3();
            // to get the correct direction of normal
            Vector3 koridirection = kVec.Normal;
            // koridirection keeps the unflipped k normal for the curve orientations below; only
            // the apex pair's normal is flipped for up bends.
            if (upBend) kVec.Normal *= -1;

            // Bend axis
            Vector3 axis = FlatUtils.GetBendAxis(orientIn, orientOut);

            // Compute new flat widht
            float angBetween = MathUtils.Tan(GetAngOnPlaneInHalfPI(orientIn.Direction, orientOut.Direction, kVec.Direction) * 0.5f);
            // sqrt(1+tan²) is the secant, so the width grows by 1/cos of half the fold angle.
            // Because that angle is folded into 0..90°, a 90° turn gives the widest case, width·√2
            // ≈ 1.41·width.
            float fBendWidth = MathUtils.Sqrt(flatWidth * flatWidth * (1 + angBetween * angBetween));

            // Get point for 1st point of newPointList
            float fTransAng = MathUtils.Sin(GetAngOnPlaneInHalfPI(Math3D.ProjectVectorToPlane(orientIn.Direction, axis),
                                                Math3D.ProjectVectorToPlane(orientOut.Direction, axis), axis));
            // This is the cotangent of the angle between the incoming direction and the bend axis.
            // At 45° it is 1, which pulls the start point back by half the width; it nears zero as
            // the direction turns perpendicular to the axis.
            float tanOIn = 1.0f / MathUtils.Tan(GetAngOnPlaneInHalfPI(orientIn.Direction, axis, orientIn.Normal));

            Point3 qPoint = point;

            // The start point retreats along the incoming direction by the width term less a
            // height term from the fold's turn. It then moves by radius plus half height against
            // the normal for up bends, and with it otherwise.
            qPoint -= orientIn.Direction * (tanOIn * flatWidth * 0.5f - fTransAng * flatHeight * 0.5f + eps);
            qPoint += orientIn.Normal * (upBend ? -1 : 1) * (bendRadius + flatHeight * 0.5f);

            // Get point for 3rd point of newPointList
            float tanOOut = 1.0f / MathUtils.Tan(GetAngOnPlaneInHalfPI(orientOut.Direction, axis, orientOut.Normal));

            Point3 rPoint = point;

            rPoint += orientOut.Direction * (tanOOut * flatWidth * 0.5f - fTransAng * flatHeight * 0.5f + eps);
            rPoint += orientOut.Normal * (upBend ? -1 : 1) * (bendRadius + flatHeight * 0.5f);

            // Points for curve construction
            Point3 curvePointFrom = point + (upBend ? -1 : 1) * (bendRadius + flatHeight * 0.5f) * orientIn.Normal;
            Point3 curvePointTo = point + (upBend ? -1 : 1) * (bendRadius + flatHeight * 0.5f) * orientOut.Normal;

            // Orientations for curve points
            Vector3Pair curveOrientationFrom = orientIn;
            // Curve points keep their side's normal but take the k direction projected into their
            // normal plane, with opposite signs at the two ends.
            curveOrientationFrom.Direction = Math3D.ProjectVectorToPlane(koridirection, curveOrientationFrom.Normal);
            Vector3Pair curveOrientationTo = orientOut;
            curveOrientationTo.Direction = Math3D.ProjectVectorToPlane(-koridirection, curveOrientationTo.Normal);

            // Order along the path: start, curve entry, apex, curve exit, end; the three middle
            // points use the widened fold width.
            return new[] {
                new FlatPoint(qPoint, orientIn, flatWidth, flatHeight),
                new FlatPoint(curvePointFrom, curveOrientationFrom, fBendWidth, flatHeight),
                new FlatPoint(newKPoint, kVec, fBendWidth, flatHeight),
                new FlatPoint(curvePointTo, curveOrientationTo, fBendWidth, flatHeight),
                new FlatPoint(rPoint, orientOut, flatWidth, flatHeight)
            };
        }

        /// <summary>
        /// Interpolates the flat path segment.
        /// </summary>
        /// <param name="fp0">The fp0.</param>
        /// <param name="fp1">The fp1.</param>
        /// <param name="fp2">The fp2.</param>
        /// <param name="fp3">The fp3.</param>
        /// <param name="breakAng">Allowable break-angle in polycylinders.</param>
        static FlatPoint[] InterpolateFlatPathSegment(FlatControlPoint fp0, FlatControlPoint fp1,
                                                      FlatControlPoint fp2, FlatControlPoint fp3,
                                                      float breakAng)
        {

            float width = fp1.Width, height = fp1.Height;
            Vector3Pair vo12out = fp1.OrientationOut,
                        vo12in = fp2.OrientationIn;
            float edgeToSpline = 0;

            PolycylinderControlPoint P1 = new PolycylinderControlPoint(fp1.CoordinatesOut, true, 0f),
                                     P2 = new PolycylinderControlPoint(fp2.CoordinatesIn, true, 0f);

            // Phantom end points set the spline tangents. P0 lies behind P2 along fp1's outgoing
            // direction by the fp0–fp2 distance, and P3 lies ahead of P1 along fp2's incoming
            // direction by the fp1–fp3 distance. A missing neighbour falls back to one unit from
            // the near end.
            PolycylinderPoint P0 = (fp0 != null) ? (PolycylinderPoint)((Point3)P2 - (vo12out.Direction * Math3D.Distance(fp0, fp2)).ToPoint3())
                                                : (PolycylinderPoint)((Point3)P1 - (vo12out.Direction).ToPoint3());
            PolycylinderPoint P3 = (fp3 != null) ? ((PolycylinderPoint)P1 + (vo12in.Direction * Math3D.Distance(fp1, fp3)).ToPoint3())
                                                : ((PolycylinderPoint)P2 + (vo12in.Direction).ToPoint3());


            // The count is the larger of what the curve's bending needs and what the twist between
            // the end normals needs, so both are sampled against the break angle.
            int segmentationCount = Math.Max(Interpolation.GetPointsPerSegment(P0, P1, P2, P3, breakAng), //Only path polycylinder points
                GetPointsPerHelix(fp1.OrientedPointOut, fp2.OrientedPointIn, breakAng));

            Point3[] intPoints = Interpolation.InterpolateCatmullRomTrimmed(P0, P1, P2, P3, segmentationCount);

            int pointCount = intPoints.Length;


            Vector3Pair oInterp;
            FlatPoint[] ret = new FlatPoint[pointCount];
            // Chebyshev nodes give each sample's blend parameter, and edgeToSpline is carried by
            // reference from one sample to the next.
            float[] chebysevNodes = Interpolation.ComputeChebyshevNodes(pointCount);
            for (int i = 1; i < pointCount - 1; i++)
            {
                oInterp = OrientedPoint.InterpolateOrientation(fp1.OrientedPointOut, fp2.OrientedPointIn, chebysevNodes[i], ref edgeToSpline);
                // Each interior orientation is turned to follow the chord between its two
                // neighbours, a central difference of the sampled curve.
                oInterp = FlatUtils.AlignOrientationPair(oInterp.Orientation, new Vector3(intPoints[i - 1], intPoints[i + 1]));
                ret[i] = new FlatPoint(intPoints[i], oInterp, width, height);
            }
            // The ends keep the exact control coordinates and orientations, only turned onto the
            // first and last chords.
            vo12out = FlatUtils.AlignOrientationPair(vo12out, new Vector3(intPoints[0], intPoints[1]));
            vo12in = FlatUtils.AlignOrientationPair(vo12in, new Vector3(intPoints[pointCount - 2], intPoints[pointCount - 1]));
            // compute orientations at the ends to fit output flat points end direction
            ret[0] = new FlatPoint(fp1.CoordinatesOut, vo12out, width, height);
            ret[pointCount - 1] = new FlatPoint(fp2.CoordinatesIn, vo12in, width, height);
            return ret;
        }

        /// <summary>
        /// Computes Bi-normal with respect to torsion alignment of orientation vectors of <see cref="FlatPoint"/>
        /// </summary>
        /// <param name="vecIn">Orientation vector for previoues <see cref="FlatPoint"/></param>
        /// <param name="vecOut">Orientation vector of successive <see cref="FlatPoint"/></param>
        public static void ComputeKvector(Vector3Pair vecIn, Vector3Pair vecOut, bool bendUp, out Vector3Pair kVec)
        {
            // With in (1,0,0) and out (0,1,0), the k normal is (1,-1,0)/√2. The k direction is the
            // change of normal, reversed for up bends and made perpendicular to that k normal, and
            // both vectors are then normalized.
            kVec = new Vector3Pair();

            kVec.Normal = vecIn.Direction - vecOut.Direction;
            kVec.Normal.Normalize();

            kVec.Direction = (vecOut.Normal - vecIn.Normal) * (bendUp ? -1 : 1);
            kVec.Direction = Math3D.ProjectVectorToPlane(kVec.Direction, kVec.Normal);

            kVec.Normalize();
        }

        /// <summary>
        /// Returns the angle between v1 and v2 after projecting both into the plane. The result is
        /// folded into 0..π/2 by flipping v2 when they point apart, so 120° becomes 60°.
        /// </summary>
        static float GetAngOnPlaneInHalfPI(Vector3 v1, Vector3 v2, Vector3 planeNormal)
        {
            if (!Math3D.VectorsPerpendicular(v1, planeNormal))
            {
                v1 = Math3D.ProjectVectorToPlane(v1, planeNormal);
            }

            if (!Math3D.VectorsPerpendicular(v2, planeNormal))
            {
                v2 = Math3D.ProjectVectorToPlane(v2, planeNormal);
            }

            v1.Normalize();
            v2.Normalize();

            if (v1.DotProduct(v2) < 0.0f)
            {
                v2 *= -1.0f;
            }

            return MathUtils.ACos(v1.DotProduct(v2));
        }

        /// <summary>
        /// Compute number of points per segment in case of helix polycylinder; Intended for interpolation using catmull-rom spline!
        /// </summary>
        static int GetPointsPerHelix(OrientedPoint op1, OrientedPoint op2, float breakAng)
        {
            Vector3 orie1 = op1.Orientation.Direction, orie2 = op2.Orientation.Direction;
            Vector3 distVec = new Vector3(op1.Coordinates, op2.Coordinates);

            distVec.Normalize();

            // Each end direction is rotated onto the chord between the points and the same
            // rotation is applied to its normal, so the signed angle about the chord measures only
            // the twist.
            Matrix4 trans1 = Matrix4.FromRotation(orie1, distVec),
                    trans2 = Matrix4.FromRotation(orie2, distVec);

            float rotAngle = Math3D.GetAngle(trans1 * op1.Orientation.Normal,
                trans2 * op2.Orientation.Normal, distVec);

            if (rotAngle < 0)
            {
                rotAngle *= -1;
            }

            // The absolute twist is divided by the break angle, 1.5 is added and the sum
            // truncated. A twist of 0.6 with a break angle of 0.25 gives 3, and no twist gives 1.
            return (int)(rotAngle / breakAng + 1.5);
        }
    }
}
