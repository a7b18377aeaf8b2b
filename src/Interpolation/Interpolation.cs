/*
 * Static geometry helpers for polycylinder paths: corner rounding with rational quadratic Bézier
 * arcs, and Catmull-Rom, Hermite, Kochanek-Bartels and cubic Bézier evaluation. It also generates
 * knot vectors and Chebyshev nodes, and builds meshes for tubes and curved triangles.
 * InterpolatePolycylinderSegment is the main entry: InterpolationSegmentLogic decides whether a
 * segment is a single Catmull-Rom piece or two parts, each either Catmull-Rom or a rounded arc.
 * Each part is sized from its turning angle and a break angle, and the parts are joined without a
 * duplicated junction point. Rounded parts write the radius they applied back onto the control
 * point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUADATO.Harness.MathLib.Extensions;
using QUADATO.Harness.MathLib.Utils;

namespace QUADATO.Harness.MathLib.Interpolation
{
    public static class Interpolation
    {
        /// <summary>
        /// This ratio bounds the distance of an outer neighbour relative to the inner segment
        /// length, both in TrimLength and in InterpolateCatmullRomEnh.
        /// </summary>
        private const float LEGACY_KMAX = 5;
        private const float LEGACY_KK = 7;

        /// <summary>
        /// Samples half of a rational quadratic Bézier from p0 over p1 to p2. When left is false, t
        /// runs from 0 to 0.5; when it is true, t runs from 0.5 to 1. For example, pointCount 3
        /// with left false gives t = 0, 0.25 and 0.5.
        /// </summary>
        private static Point3[] GenerateArc(Point3 p0, Point3 p1, Point3 p2, float angleRadians, int pointCount, bool left)
        {
            var p = new[] { p0, p1, p2 };

            // p dans le repère pP0pP1 : {1, sin(α/2), 1}
            var w = new[] { 1, MathUtils.Sin(angleRadians / 2f), 1 };

            var n = pointCount - 1;

            var v = 0.5f / n;
            var t = left ? 0.5f : 0; // left point A to P1

            var result = new Point3[pointCount];
            for (var k = 0; k <= n; k++)
            {
                var bot = 0f;
                for (var i = 0; i <= 2; i++)
                    bot += BernsteinQuadratic(i, t) * w[i];

                for (var i = 0; i <= 2; i++)
                    result[k] += p[i] * BernsteinQuadratic(i, t) * w[i];

                // Dividing by the weighted sum of the basis values is the rational normalisation;
                // without it, points would fall inside the circle.
                result[k] /= bot;
                t += v;
            }

            return result;
        }

        private static float BernsteinQuadratic(int i, float t)
        {
            t.Clamp(0, 1);
            switch (i)
            {
                case 0:
                    return ((1 - t) * (1 - t));
                case 1:
                    return (2 * t * (1 - t));
                case 2:
                    return (t * t);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Finds the centre of a fillet of the given radius at corner B. Both legs are offset by
        /// the radius towards the inside of the corner, the shifted lines are intersected in 2D,
        /// and the distance from B to that centre is returned.
        /// </summary>
        public static float GetArc2DDistance(Point3 pA, Point3 pB, Point3 pC, float radius)
        {
            //1st bend point
            var lineBA = new Line(pA, pB);
            var lineBC = new Line(pB, pC);
            var perpB = GetPerpendicular2D(lineBA.Direction);
            // Flips the perpendicular so it points towards BC's direction, which is the inner side
            // of the corner.
            perpB *= MathUtils.Sgn(perpB.DotProduct(lineBC.Direction));
            perpB.Normalize();
            perpB *= radius;
            lineBA.Shift(perpB);
            //2nd bend point
            perpB = GetPerpendicular2D(lineBC.Direction);
            // The sign is negated so this offset points against A→B, again towards the inner side.
            // A shift does not change a line's direction, so using the shifted lineBA is fine.
            perpB *= MathUtils.Sgn(perpB.DotProduct(lineBA.Direction)) * -1;
            perpB.Normalize();
            perpB *= radius;
            lineBC.Shift(perpB);
            //intersecting point
            var ctrPt = Math2D.GetCrossLinesPoint(lineBA.A, lineBA.B, lineBC.A, lineBC.B);
            return Math3D.Distance(pB, ctrPt);
        }

        private static Vector3 GetPerpendicular2D(Vector3 v)
        {
            // Rotates a quarter turn in the XY plane and keeps z unchanged.
            return new Vector3(v.y, -v.x, v.z);
        }

        /// <summary>
        /// Returns pps parameters in [0, 1), clustered towards both ends as 0.5(1 − cos(kπ/pps)),
        /// with the upper half mirrored as 1 − value. For example, pps 4 gives {0, 0.146, 0.5,
        /// 0.854}; 1 itself is never included, and pps must be at least 1 for chs[0] to exist.
        /// </summary>
        public static float[] ComputeChebyshevNodes(int pps)
        {
            var chs = new float[pps];
            var init = 1f / pps;
            var firstParity = (int)Math.Ceiling((pps + 1) / 2.0);
            for (var k = 1; k < firstParity; ++k)
            {
                chs[k] = 0.5f * (1 - MathUtils.Cos(k * init * MathUtils.PI));
                chs[pps - k] = 1 - chs[k];
            }
            chs[0] = 0;
            return chs;
        }

        /// <summary>
        /// Kochanek-Bartels tangent at p1, which weights the incoming and outgoing differences by
        /// tension, continuity and bias. With all three at 0 it reduces to (p2 − p0)/2, the
        /// Catmull-Rom tangent.
        /// </summary>
        public static Vector3 GenerateTangentVec_internal(Point3 p0, Point3 p1, Point3 p2, float tension,
            float continuity, float bias)
        {
            return ((((p1 - p0) * ((1 - tension) * (1 + continuity) * (1 + bias) / 2)) +
                ((p2 - p1) * ((1 - tension) * (1 - continuity) * (1 - bias) / 2)))).ToVector3();
        }

        /// <summary>
        /// Builds a clamped uniform knot vector with degree + 1 zeros, evenly spaced interior knots
        /// and degree + 1 ones. For example, degree 2 with 5 points gives {0, 0, 0, 1/3, 2/3, 1, 1,
        /// 1}. pointCount must exceed degree, or step divides by zero.
        /// </summary>
        public static float[] ComputeKnots(int degree, int pointCount)
        {
            var knots = new float[degree + pointCount + 1];
            var i = 0;

            // knot -> k0…k_p
            for (; i < degree + 1; i++)
                knots[i] = 0;

            var step = 1f / (pointCount - degree);
            // k_p+1 -> k_m-p-1
            for (; i < pointCount; i++)
                knots[i] = step * (i - degree);

            //k_n-p -> k_n
            for (; i < degree + pointCount + 1; i++)
                knots[i] = 1;

            return knots;
        }

        public static Point3[] TransformProfile(Point3[] profile, Vector3Pair orientation, Point3 center)
        {
            var translation = Matrix4.FromTranslation(center.ToVector3());
            // Aligns the profile's local +Y with the orientation normal and its local −Z with the
            // direction, then translates the result to center.
            var rotation = Matrix4.FromRotation(Vector3.UnitY, Vector3.NegativeUnitZ, orientation.Normal,
                orientation.Direction);
            return translation * rotation * profile;
        }

        public static Point3[] TransformProfile(Point3[] profile, Vector3 orientation, Point3 center)
        {
            var translation = Matrix4.FromTranslation(center.ToVector3());
            // Aligns the profile's local Z axis with the orientation vector, so a circle generated
            // around the origin stands across the path at center.
            var rotation = Matrix4.FromRotation(Vector3.UnitZ, orientation);
            return translation * rotation * profile;
        }

        /// <summary>
        /// Builds a tube mesh: a ring of faceCount profile points for each path point, oriented
        /// along the path's tangent, with consecutive rings joined by quads. A null input or fewer
        /// than two points yields empty lists.
        /// </summary>
        public static void ComputePolycylinderShell(Point3[] points, float radius, int faceCount, out List<Point3> shellPoints, out List<int> shellFaces)
        {
            if ((points == null) || (points.Length < 2))
            {
                shellFaces = new List<int>();
                shellPoints = new List<Point3>();
                return;
            }

            //first & last use one point apart
            var trajectVecFrenet = new Vector3[points.Length];
            // The end tangents use one-sided differences, while interior points use the central
            // difference points[i+1] − points[i−1], which smooths the ring orientation at bends.
            trajectVecFrenet[0] = points[1] - points[0];
            trajectVecFrenet[trajectVecFrenet.Length - 1] = points[points.Length - 1] - points[points.Length - 2];
            for (var i = 1; i < trajectVecFrenet.Length - 1; i++)
                trajectVecFrenet[i] = points[i + 1] - points[i - 1];

            shellPoints = new List<Point3>(faceCount * points.Length);
            // Each quad takes five ints: the face type followed by four vertex indices.
            shellFaces = new List<int>((faceCount - 1) * points.Length * 5);

            var pointsOnCircle = Math2D.GeneratePointsOnCircle(Point3.Zero, radius, faceCount);

            for (var i = 0; i < points.Length; i++)
            {
                shellPoints.AddRange(TransformProfile(pointsOnCircle, trajectVecFrenet[i], points[i]));
                if (i > 0)
                {
                    // Quad k joins vertices k and k+1 on ring i−1 to the same vertices on ring i,
                    // and the modulo closes the ring. For example, with faceCount 4 and i = 1, k =
                    // 3 gives the indices 3, 0, 4, 7.
                    var startIndex = (i - 1) * faceCount;
                    for (var k = 0; k < faceCount; k++)
                    {
                        shellFaces.Add((int)SimpleFace.Tetragon);
                        shellFaces.Add(startIndex + k);
                        shellFaces.Add(startIndex + ((k + 1) % faceCount));
                        shellFaces.Add((startIndex + faceCount) + ((k + 1) % faceCount));
                        shellFaces.Add((startIndex + faceCount) + k);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the turning angle between P0→P1 and P1→P2: 0 when going straight and π for a
        /// full reversal. If either leg has zero length, it returns 0.
        /// </summary>
        private static float GetAngle(Point3 P0, Point3 P1, Point3 P2)
        {
            var v1 = new Vector3(P0, P1);
            var v2 = new Vector3(P1, P2);

            if (v1.AllCloseToZero() || v2.AllCloseToZero())
                return 0;

            v1.Normalize();
            v2.Normalize();

            return MathUtils.ACos(v1.DotProduct(v2));
        }

        /// <summary>
        /// Computes where a fillet at p1 starts and ends. A fillet of radius r touches each leg at
        /// distance r/tan(α/2) from p1, so the largest radius that fits a leg of length L is
        /// L·tan(α/2), and RealRadius is the minimum of the request and both legs' limits. For
        /// example, with α = 90° and legs 10 and 4, a requested radius 6 becomes 4, the arc starts
        /// 4 along the first leg and it ends exactly at p2.
        /// </summary>
        public static RoundedCornersSegmentParameters GetRoundedAlgoritmParameters(Point3 p0, Point3 p1, Point3 p2, float radius)
        {
            var roundedCornersSegmentParameters = new RoundedCornersSegmentParameters();
            // A negative radius is treated as 0, so the arc collapses onto p1.
            if (radius < 0)
                radius = 0;
            var v10 = new Vector3(p1, p0);
            var v12 = new Vector3(p1, p2);
            var angleRadians = Math3D.GetAngleFrom2Vectors(v10, v12);
            roundedCornersSegmentParameters.AngleRadians = angleRadians;
            var v10Length = v10.Length;
            var v12Length = v12.Length;
            float lengthFactorP0;
            float lengthFactorP2;
            // Collinear points have no corner to fit. Here the requested radius is kept and both
            // arc ends are placed at the shorter leg's length from p1.
            if ((angleRadians - MathUtils.PI).IsCloseToZero(Constants.EPSILON))
            {
                roundedCornersSegmentParameters.PointsAreInLine = true;
                roundedCornersSegmentParameters.RealRadius = radius;
                var minLength = Math.Min(v10Length, v12Length);
                lengthFactorP0 = GetLengthFactor(v10Length, minLength);
                lengthFactorP2 = GetLengthFactor(v12Length, minLength);
            }
            else
            {
                float tan = (float)Math.Abs(Math.Tan(angleRadians / 2));
                var t1 = v10Length * tan;
                var t2 = v12Length * tan;
                roundedCornersSegmentParameters.RealRadius = MathUtils.Min(radius, t1, t2);
                lengthFactorP0 = GetLengthFactor(t1, roundedCornersSegmentParameters.RealRadius);
                lengthFactorP2 = GetLengthFactor(t2, roundedCornersSegmentParameters.RealRadius);
            }

            roundedCornersSegmentParameters.RealRadiusIsZero = roundedCornersSegmentParameters.RealRadius.IsCloseToZero(Constants.EPSILON);
            if (roundedCornersSegmentParameters.RealRadiusIsZero)
            {
                roundedCornersSegmentParameters.RealRadius = 0;
                roundedCornersSegmentParameters.ArcStart = p1;
                roundedCornersSegmentParameters.ArcEnd = p1;
            }
            else
            {
                roundedCornersSegmentParameters.ArcStart = p1 + v10 * lengthFactorP0;
                roundedCornersSegmentParameters.ArcEnd = p1 + v12 * lengthFactorP2;
            }

            return roundedCornersSegmentParameters;
        }

        /// <summary>
        /// A zero radius yields only the corner point; otherwise the half of the arc is chosen by
        /// IsFirstPart.
        /// </summary>
        private static Point3[] InterpolateRounded(Point3 centralControlPoint, RoundedCornersSegmentParameters parameters, int pointsCount)
        {
            if (parameters.RealRadiusIsZero)
                return new[] { centralControlPoint };
            return GenerateArc(parameters.ArcStart, centralControlPoint, parameters.ArcEnd, parameters.AngleRadians, pointsCount, parameters.IsFirstPart);
        }

        private static float GetLengthFactor(float orginalLength, float wantedLength)
        {
            // A zero-length leg gives a factor of 0 instead of dividing by zero, which leaves the
            // arc end at p1.
            return orginalLength.IsCloseToZero(Constants.EPSILON) ? 0 : (wantedLength / orginalLength);
        }

        // keeps points length, trim control point distance if required
        private static float TrimLength(float dist, float fac)
        {
            // The distance is capped first at √3.5·fac (about 1.87·fac) and then at
            // LEGACY_KMAX·fac. For example, fac 2 and dist 10 give about 3.74.
            var max = MathUtils.Sqrt(fac * fac * 3.5f);
            if (dist > max)
                dist = max;

            max = fac * LEGACY_KMAX;
            return dist > max ? max : dist;
        }

        /// <summary>
        /// Pulls the outer points p0 and p3 in along their direction from pcp1 and pcp2, so each
        /// lies no farther away than TrimLength allows for the pcp1–pcp2 distance. The control
        /// points themselves are not moved, but p0 and p3 are replaced by new instances through
        /// ref.
        /// </summary>
        public static void TrimPoints_Legacy(ref PolycylinderPoint p0, ref PolycylinderControlPoint pcp1, ref PolycylinderControlPoint pcp2, ref PolycylinderPoint p3)
        {
            // first part: trimming the end points
            float pcp1Pcp2Length;
            var tvec0 = new Vector3(pcp1, p0);
            var tvec1 = new Vector3(pcp2, p3);
            var p0Length = tvec0.Length;
            var p2Length = tvec1.Length;

            pcp1Pcp2Length = Math3D.Distance(pcp1, pcp2);

            p0Length = TrimLength(p0Length, pcp1Pcp2Length);
            p2Length = TrimLength(p2Length, pcp1Pcp2Length);

            p0 = (PolycylinderPoint)pcp1 + (Point3)(p0Length * tvec0.ToNormalized());
            p3 = (PolycylinderPoint)pcp2 + (Point3)(p2Length * tvec1.ToNormalized());
        }

        public static int GetPointsPerSegment(Point3 p0, Point3 p1, Point3 p2, Point3 p3, float breakAng)
        {
            var angleIn = GetAngle(p0, p1, p2);
            var angleOut = GetAngle(p1, p2, p3);

            // Splits the total turning at both inner points into break-angle steps, rounds, adds 1
            // and enforces a minimum of 2. For example, angles 0.3 and 0.5 with breakAng 0.2 give
            // 4 + 1 = 5 points.
            var pList = (int)(((angleIn + angleOut) / breakAng) + 0.5f) + 1;

            if (pList < 2)
                pList = 2;
            return pList;
        }

        public static int GetPointsPerSegment(Point3 pointA, Point3 pointB, Point3 pointC, float breakAng)
        {
            var angleIn = GetAngle(pointA, pointB, pointC);

            // This covers a single corner with no +1. For example, angle 0.5 with breakAng 0.2
            // gives 3, and a straight run gives 2.
            var pList = (int)((angleIn / breakAng) + 0.5f);

            return Math.Max(pList, 2);
        } 

        public static Point3[] InterpolateCatmullRomTrimmed(PolycylinderPoint p0, PolycylinderControlPoint pcp1, PolycylinderControlPoint pcp2, PolycylinderPoint p3, int pps)
        {
            TrimPoints_Legacy(ref p0, ref pcp1, ref pcp2, ref p3);

            return InterpolateCatmullRomEnh(p0, pcp1, pcp2, p3, pps, InterpolationSegmentLogic.Tau);
        }

        public static Point3[] InterpolatePolycylinderSegmentLegacy(PolycylinderPoint p0, PolycylinderControlPoint pcp1, PolycylinderControlPoint pcp2, PolycylinderPoint p3, float breakAng, bool forceMiddlePoint = false)
        {
            TrimPoints_Legacy(ref p0, ref pcp1, ref pcp2, ref p3);
            return InterpolatePolycylinderSegment(p0, pcp1, pcp2, p3, breakAng, forceMiddlePoint);
        }

        /// <summary>
        /// The point count of the first part always comes from its first three points. The second
        /// part uses points 1 to 3 when it is Catmull-Rom and points 0 to 2 when it is rounded,
        /// matching the corner each shape bends around.
        /// </summary>
        public static Point3[] InterpolatePolycylinderSegment(PolycylinderPoint p0, PolycylinderControlPoint p1, PolycylinderControlPoint p2, PolycylinderPoint p3, float breakAng, bool forceMiddlePoint = false)
        {
            int numberOfPoints;

            var logic = new InterpolationSegmentLogic(p0, p1, p2, p3, forceMiddlePoint);

            if (logic.InterpolateCatmullRomOnePiece)
            {
                numberOfPoints = GetPointsPerSegment(logic.PointsOnePiece[0], logic.PointsOnePiece[1],
                    logic.PointsOnePiece[2], logic.PointsOnePiece[3], breakAng);
                return InterpolateCatmullRomEnh(logic.PointsOnePiece[0], logic.PointsOnePiece[1], logic.PointsOnePiece[2],
                    logic.PointsOnePiece[3], numberOfPoints, InterpolationSegmentLogic.Tau);
            }

            var add = false;
            Point3[] part1;
            Point3[] part2;
            Point3[] output;

            numberOfPoints = GetPointsPerSegment(logic.PointsFirstPart[0], logic.PointsFirstPart[1], logic.PointsFirstPart[2], breakAng);
            if (logic.FirstPartIsCatmull)
                part1 = InterpolateCatmullRomEnh(logic.PointsFirstPart[0], logic.PointsFirstPart[1], logic.PointsFirstPart[2], logic.PointsFirstPart[3], numberOfPoints, InterpolationSegmentLogic.Tau);
            else
            {
                part1 = InterpolateRounded(logic.PointsFirstPart[1], logic.FirstPartRoundedCornerParameters, numberOfPoints);
                // Records the radius actually fitted at this corner on the control point, since it
                // can be smaller than BendRadius.
                p1.RealRadius = logic.FirstPartRoundedCornerParameters.RealRadius;
            }

            if (logic.SecondPartIsCatmull)
            {
                numberOfPoints = GetPointsPerSegment(logic.PointsSecondPart[1], logic.PointsSecondPart[2], logic.PointsSecondPart[3], breakAng);
                part2 = InterpolateCatmullRomEnh(logic.PointsSecondPart[0], logic.PointsSecondPart[1], logic.PointsSecondPart[2], logic.PointsSecondPart[3], numberOfPoints, InterpolationSegmentLogic.Tau);
            }
            else
            {
                numberOfPoints = GetPointsPerSegment(logic.PointsSecondPart[0], logic.PointsSecondPart[1], logic.PointsSecondPart[2], breakAng);
                part2 = InterpolateRounded(logic.PointsSecondPart[1], logic.SecondPartRoundedCornerParameters, numberOfPoints);
                p2.RealRadius = logic.SecondPartRoundedCornerParameters.RealRadius;
            }

            // If part1 ends where part2 starts, the shared point is dropped once. For example, 5
            // and 4 points sharing a junction give 8.
            if ((part1.Length >= 1) && (part2.Length >= 1))
            {
                //Checks if this is the case, where a rounded edge is followed by a catmull
                var vec = new Vector3(part1[part1.Length - 1], part2[0]);
                add = vec.AllCloseToZero();
            }

            if (add)
            {
                output = new Point3[part1.Length + part2.Length - 1];
                Array.Copy(part1, output, part1.Length);
                Array.Copy(part2, 1, output, part1.Length, part2.Length - 1);
            }
            else
            {
                output = new Point3[part1.Length + part2.Length];
                Array.Copy(part1, output, part1.Length);
                Array.Copy(part2, 0, output, part1.Length, part2.Length);
            }

            return output;
        }

        /// <summary>
        /// Below 2 points the result is empty, and exactly 2 returns only P1 and P2. Otherwise P0
        /// and P3 are slid along their direction so that their distance to P1 and P2 stays between
        /// diffP1/5 and 5·diffP1, and the curve is sampled at t = i/(pCount − 1). For example, with
        /// |P1P2| = 2, a P0 at 20 moves to 10 and a P0 at 0.1 moves to 0.4.
        /// </summary>
        public static Point3[] InterpolateCatmullRomEnh(Point3 P0, Point3 P1, Point3 P2, Point3 P3, int pCount, float Tau)
        {
            int i;
            float size;

            if (pCount < 2)
                return new Point3[0];
            
            if (pCount == 2)
                return new[] { P1, P2 };
            
            // switched absolute to relative distances
            size = LEGACY_KMAX;
            var vP1P0 = new Vector3(P1, P0);
            var vP2P3 = new Vector3(P2, P3);
            var diffP0 = vP1P0.Length;
            var diffP1 = Math3D.Distance(P1, P2);
            var diffP2 = vP2P3.Length;

            // A neighbour that coincides with its inner point has no direction to rescale along,
            // so it is left in place.
            if (diffP0 > 0) // not a same point definition
                if (diffP0 > size * diffP1)
                {
                    vP1P0.Normalize();
                    P0 = P1 + (size * diffP1 * vP1P0.ToPoint3());
                }
                else if (diffP0 * size < diffP1)
                {
                    vP1P0.Normalize();
                    P0 = P1 + ((diffP1 / size) * vP1P0.ToPoint3());
                }

            if (diffP2 > 0)
                if (diffP2 > size * diffP1)
                {
                    vP2P3.Normalize();
                    P3 = P2 + (size * diffP1 * vP2P3.ToPoint3());
                }
                else if (diffP2 * size < diffP1)
                {
                    vP2P3.Normalize();
                    P3 = P2 + ((diffP1 / size) * vP2P3.ToPoint3());
                }

            var res = new Point3[pCount];
            var fMax = pCount - 1;
            for (i = 0; i < pCount - 1; i++)
                res[i] = InterpolateCatmullRom(P0, P1, P2, P3, (float)i / fMax, Tau);

            // The last sample is set to P2 exactly instead of being evaluated at t = 1, so
            // consecutive segments meet without rounding drift.
            res[pCount - 1] = P2;
            return res;
        }

        /// <summary>
        /// Catmull-Rom Spline function
        /// </summary>
        /// <param name="P0">Point P0</param>
        /// <param name="P1">Point P1</param>
        /// <param name="P2">Point P2</param>
        /// <param name="P3">Point P3</param>
        /// <param name="t">we have some temporal steps t where curve is evaluated</param>
        /// <param name="Tau">Tau parameter controls the degree-of-roundness, i.e curvature of the spline segment, round ugly corners too acute!</param>
        /// <returns>Interpolated point of the segment between P1 and P2</returns>
        public static Point3 InterpolateCatmullRom(Point3 P0, Point3 P1, Point3 P2, Point3 P3, float t, float Tau)
        {
            var t2 = t * t;
            var t3 = t2 * t;
            // These weights give P1 at t = 0 and P2 at t = 1 for any Tau. Tau 0.5 is the standard
            // Catmull-Rom curve.
            var res1 = (-Tau * t3) + ((2.0f * Tau) * t2) - (Tau * t);
            var res2 = ((2.0f - Tau) * t3) + ((Tau - 3.0f) * t2) + 1;
            var res3 = ((3.0f - (2.0f * Tau)) * t2) + ((Tau - 2) * t3) + (Tau * t);
            var res4 = (Tau * t3) - (Tau * t2);

            return (P0 * res1) + (P1 * res2) + (P2 * res3) + (P3 * res4);
        }

        public static Point3 InterpolateCatmullRom(Point3 P0, Point3 P1, Point3 P2, Point3 P3, float t)
        {
            // With zero tension, continuity and bias, the tangents are (P2 − P0)/2 and (P3 −
            // P1)/2, which matches the Tau overload at Tau 0.5.
            return InterpolateKBspline(P0, P1, P2, P3, t, 0, 0, 0);
        }

        public static Point3 InterpolateHermite(Point3 P0, Point3 P1, Point3 P2, Point3 P3, float t, float Alpha)
        {
            float t2, t3, s1, s2, s3, s4;
            Point3 T1, T2;
            t2 = t * t; t3 = t2 * t;
            // Cardinal tangents: the central differences scaled by (1 − Alpha)/2, so Alpha 1 gives
            // zero tangents and Alpha 0 gives Catmull-Rom.
            T1 = (P1 - P0 + P2 - P1) * (1 - Alpha) / 2;
            T2 = (P2 - P1 + P3 - P2) * (1 - Alpha) / 2;

            s1 = 2 * t3 - 3 * t2 + 1;
            s2 = t3 - 2 * t2 + t;
            s3 = t3 - t2;
            s4 = -2 * t3 + 3 * t2;
            return P1 * s1 + T1 * s2 + T2 * s3 + P2 * s4;
        }

        public static Point3 InterpolateHermite(Point3 P1, Point3 P2, Vector3 T1, Vector3 T2, float t)
        {
            float t2, t3, s1, s2, s3, s4;
            t2 = t * t;
            t3 = t2 * t;
            // Standard cubic Hermite basis with explicit tangents T1 at P1 and T2 at P2.
            s1 = 2 * t3 - 3 * t2 + 1;
            s2 = -2 * t3 + 3 * t2;
            s3 = t3 - 2 * t2 + t;
            s4 = t3 - t2;

            return P1 * s1 + P2 * s2 + T1 * s3 + T2 * s4;
        }

        //Pt = (1-t)^3P0 + 3t(1-t)^2C0 + 3t^2(1-t)C1 + t^3P1
        // t<0,1>
        public static Point3 InterpolateBezierCurve(Point3 P1, Point3 P2, Vector3 T1, Vector3 T2, float t)
        {
            float t2, t3, s1, s2, s3, s4;
            t2 = t * t;
            t3 = t2 * t;
            // T1 and T2 act as the Bézier control positions C0 and C1, not as tangent directions.
            s1 = -1 * t3 + 3 * t2 - 3 * t + 1;
            s2 = 3 * t3 - 6 * t2 + 3 * t;
            s3 = -3 * t3 + 3 * t2;
            s4 = t3;

            return P1 * s1 + T1 * s2 + T2 * s3 + P2 * s4;
        }

        public static Point3 InterpolateKBspline(Point3 P0, Point3 P1, Point3 P2, Point3 P3, float t, float Tension, float Continuity, float Bias)
        {
            Vector3 T1, T2;
            T1 = GenerateTangentVec_internal(P0, P1, P2, Tension, Continuity, Bias);
            T2 = GenerateTangentVec_internal(P1, P2, P3, Tension, Continuity, Bias);

            return InterpolateHermite(P1, P2, T1, T2, t);
        }

        public static Point3 InterpolateCardinal(Point3 P0, Point3 P1, Point3 P2, Point3 P3, float t, float Tension)
        {
            return InterpolateKBspline(P0, P1, P2, P3, t, Tension, 0, 0);
        }

        /// <summary>
        /// Interpolate Points (linear interpolation) -> point is somewhere between P1 and P2
        /// </summary>
        /// <param name="p1">P1 point</param>
        /// <param name="p2">P2 point</param>
        /// <param name="t">T is in <0.1></param>
        /// <returns>Interpolated point which can be used as a controlling point</returns>
        public static Point3 InterpolatePoints(Point3 p1, Point3 p2, float t)
        {
            // t is not clamped: 0 gives p1, 1 gives p2, and values outside [0, 1] extrapolate
            // along the line.
            return new Point3((t * p2.x) + ((1.0f - t) * p1.x),
                              (t * p2.y) + ((1.0f - t) * p1.y),
                              (t * p2.z) + ((1.0f - t) * p1.z));
        }

        // works with area points ABP+AP4+BCP (ABP & AP4 & BCP point to point (barycentric point))
        // a is location vertex(point) 1 (p1)
        // b is location vertex(point) 2 (p2)

        public static Point3 InterpolatePointsBarycentric(Point3 p1, Point3 p2, Point3 p3, float a, float b)
        {
            // c makes the three weights sum to one, so a = b = 0 returns p3 and a = 1, b = 0
            // returns p1.
            var c = 1.0f - a - b;
            var interpolated = new Vector3((a * p1.x) + (b * p2.x) + (c * p3.x),
                                           (a * p1.y) + (b * p2.y) + (c * p3.y),
                                           (a * p1.z) + (b * p2.z) + (c * p3.z));

            return (Point3)interpolated;
        }

        public static Vector3 InterpolateNormalsBarycentric(Vector3 n1, Vector3 n2, Vector3 n3, float a, float b)
        {
            var c = 1.0f - a - b;
            return new Vector3((a * n1.x) + (b * n2.x) + (c * n3.x),
                               (a * n1.y) + (b * n2.y) + (c * n3.y),
                               (a * n1.z) + (b * n2.z) + (c * n3.z));
        }

        /// <summary>
        /// Builds a spherical triangular patch centred at the origin, with one row per level and
        /// row n holding n + 1 vertices whose blended, normalised normals are scaled by radius. Row
        /// n−1 and row n are joined by 2n − 1 triangles, for level² in total; for example, level 2
        /// gives 6 vertices and 4 triangles. Indices start from the current points.Count, so the
        /// lists can already hold earlier geometry.
        /// </summary>
        public static void TesselateCurvedTriangle(Point3 p1, Point3 p2, Point3 p3, Vector3 n1, Vector3 n2, Vector3 n3, int level, float radius, List<Point3> points, List<int> indices, List<Vector3> normals)
        {
            //TESSELATE: recursively subdivides the triangle into n^2 smaller ones
            //(betweenn the points given by vertex normals) 
            int start = points.Count;
            points.Add((Point3)(n1.ToNormalized() * radius));
            normals.Add(n1.ToNormalized());
            for (var n = 1; n <= level; n++)
            {
                //calculation of points which interpolates the circle
                var left = new Point3(1 - (float)n / level, 0, (float)n / level);
                var right = new Point3(1 - (float)n / level, (float)n / level, 0);

                //i is the position of point to create in this level
                for (var i = 0; i <= n; i++)
                {
                    var pointOnCircle = InterpolatePoints(right, left, (float)i / n);
                    var normal = InterpolateNormalsBarycentric(n1, n2, n3, (pointOnCircle).x, pointOnCircle.y);
                    normal.Normalize();

                    points.Add((Point3)(normal * radius));
                    normals.Add(normal);
                }
                //i is the position of point, what the triangle will be created with
                for (var i = 0; i < n; i++)
                {
                    indices.Add((int)SimpleFace.Triangle);
                    indices.Add(start + i);
                    // The previous row starts at start and this row at start + n, so this triangle
                    // uses one vertex above and two below.
                    indices.Add(start + i + n);
                    indices.Add(start + i + n + 1);

                    if (i < n - 1)
                    {
                        indices.Add((int)SimpleFace.Triangle);
                        indices.Add(start + i);
                        indices.Add(start + i + n + 1);
                        indices.Add(start + i + 1);
                    }
                }
                // Advances start to the first vertex of the row just built, which becomes the
                // upper row in the next pass.
                start = start + n;
            }
        }
    }
}
