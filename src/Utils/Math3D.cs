using System;
using System.Collections.Generic;
using System.Linq;
using QUADATO.Harness.MathLib.Extensions;
using QUADATO.Harness.MathLib.Lists;

namespace QUADATO.Harness.MathLib.Utils
{
    public static class Math3D
    {
        public static float GetAngleAndAxis(Vector3 v1, Vector3 v2, out Vector3 axis, Vector3 suggestedAxis)
        {
            // normalize the vectors
            v1.Normalize(); v2.Normalize();
            // cross them to determine the rotation axis
            axis = v1.CrossProduct(v2);
            if (axis.Length.IsCloseToZero(Constants.EPSILON))
            {
                axis = suggestedAxis;
            }
            axis.Normalize();
            float absX = MathUtils.Abs(axis.X);
            float absY = MathUtils.Abs(axis.Y);
            float absZ = MathUtils.Abs(axis.Z);
            // pick a major axis and sign it appropriately
            if (absX >= absY && absX >= absZ)
            {
                axis *= MathUtils.Sgn(axis.X);
            }
            else if (absY >= absX && absY >= absZ)
            {
                axis *= MathUtils.Sgn(axis.Y);
            }
            else
            {
                axis *= MathUtils.Sgn(axis.Z);
            }

            // transform the vectors into a space in which the axis is Z so we can ToAngle it
            Matrix4 xform = Matrix4.FromRotation(axis, Vector3.UnitZ);
            v1 = xform * v1; v2 = xform * v2;
            if (v1.DotProduct(v2).EqualsWithEps(-1)) return Constants.PI;
            return AngleUtils.AngleWrapToPi((float)Math2D.GetAngleFrom2VectorsD(v1, v2));
        }

        public static float GetAngle(Vector3 v1, Vector3 v2, Vector3 axis)
        {
            var result = GetAngleAndAxis(v1, v2, out Vector3 computedAxis, axis);
            // adjust the basic angle according to the sign of the computed axis relative to the provided one
            float sign = MathUtils.Sgn(computedAxis.DotProduct(axis));
            return sign * result;
        }
        public static float GetAngleFrom2Vectors(Vector3 v1, Vector3 v2)
        {
            v1.Normalize();
            v2.Normalize();

            return MathUtils.ACos(v1.DotProduct(v2));
        }
        public static float GetAngleFrom2Vectors(Vector3 v1, Vector3 v2, Vector3 axis)
        {
            v1.Normalize();
            v2.Normalize();
            axis.Normalize();
            return (axis.DotProduct(v1.CrossProduct(v2)) < 0 ? -1 : 1) * MathUtils.ACos(v1.DotProduct(v2));
        }

        public static float GetAngleFrom3Points(Point3 center, Point3 pointA, Point3 pointB)
        {
            Vector3 v1 = new Vector3(center, pointA);
            Vector3 v2 = new Vector3(center, pointB);
            return GetAngleFrom2Vectors(v1, v2);
        }

        /// <summary>
        /// Check for collinearity.
        /// </summary>
        /// <param name="pointA"></param>
        /// <param name="pointB"></param>
        /// <param name="pointC"></param>
        /// <returns>True if BA <-> BC is close to collinear (180.0 degrees).</returns>
        public static bool ArePointsCollinear(Point3 pointA, Point3 pointB, Point3 pointC)
        {
            Vector3 v1 = new Vector3(pointB, pointA);
            Vector3 v2 = new Vector3(pointB, pointC);
            v1.Normalize();
            v2.Normalize();
            return v1.DotProduct(v2).EqualsWithEps(-1f);
        }

        /// <summary>
        /// Calculates Tangent vector that is perpendicular to normal with direction of the U axis of the texture mapped to given triangle
        /// </summary>
        /// <param name="position1"></param>
        /// <param name="position2"></param>
        /// <param name="position3"></param>
        /// <param name="u1"></param>
        /// <param name="v1"></param>
        /// <param name="u2"></param>
        /// <param name="v2"></param>
        /// <param name="u3"></param>
        /// <param name="v3"></param>
        /// <returns></returns>
        public static Vector3 CalculateTangentSpaceVector(Vector3 position1, Vector3 position2, Vector3 position3,
                                                          float u1, float v1, float u2, float v2, float u3, float v3)
        {
            Vector3 side0 = position1 - position2;
            Vector3 side1 = position3 - position1;
            Vector3 normal = side1.CrossProduct(side0);
            normal.Normalize();

            float deltaV0 = v1 - v2;
            Vector3 dv0 = side1 * deltaV0;
            Vector3 dv1 = side0 * (v3 - v1);
            Vector3 tangent = dv1 - dv0;
            tangent.Normalize();

            float deltaU0 = u1 - u2;
            Vector3 du0 = side1 * deltaU0;
            Vector3 du1 = side0 * (u3 - u1);
            Vector3 binormal = du1 - du0;
            binormal.Normalize();

            Vector3 crossProduct = tangent.CrossProduct(binormal);
            if (crossProduct.DotProduct(normal) < 0.0f)
            {
                tangent = -tangent;
                binormal = -binormal;
            }

            return tangent;
        }

        #region Comparech
        public static bool VectorEqual(Vector3 a, Vector3 b) => VectorEqual(a, b, Constants.EPSILON);
        public static bool VectorEqual(Vector3 a, Vector3 b, float tolerance) =>
            a.X.EqualsWithEps(b.X, tolerance) &&
            a.Y.EqualsWithEps(b.Y, tolerance) &&
            a.Z.EqualsWithEps(b.Z, tolerance);

        public static bool PointEqual(Point3 a, Point3 b) => PointEqual(a, b, Constants.EPSILON);
        public static bool PointEqual(Point3 a, Point3 b, float tolerance) =>
            a.X.EqualsWithEps(b.X, tolerance) &&
            a.Y.EqualsWithEps(b.Y, tolerance) &&
            a.Z.EqualsWithEps(b.Z, tolerance);
        #endregion

        /// <summary>
        /// Tests whether the point is inside the triangle.
        /// </summary>
        /// <returns>True if the point is inside the triangle, false otherwise.</returns>
        /// <param name="px">Px.</param>
        /// <param name="py">Py.</param>
        /// <param name="ax">Ax.</param>
        /// <param name="ay">Ay.</param>
        /// <param name="bx">Bx.</param>
        /// <param name="by">By.</param>
        /// <param name="cx">Cx.</param>
        /// <param name="cy">Cy.</param>
        public static bool PointInTri2D(float px, float py, float ax, float ay, float bx, float by, float cx, float cy)
        {

            bool w0 = (bx - ax) * (py - by) - (by - ay) * (px - bx) >= 0.0;
            bool w1 = (cx - bx) * (py - cy) - (cy - by) * (px - cx) >= 0.0;
            bool w2 = (ax - cx) * (py - ay) - (ay - cy) * (px - ax) >= 0.0;

            if (w1 != w0 || w2 != w0)
            {
                return false;
            }

            return true;
        }

        public static Point3 GetFurthestPoint(Point3 Base, params Point3[] Points)
        {
            if (Points.Length == 0)
            {
                return Point3.Invalid;
            }

            Point3 Max = Points[0];
            float Dist = Math3D.Distance(Base, Max);

            for (int i = 1, c = Points.Length; i < c; i++)
            {
                float TestDist = Math3D.Distance(Base, Points[i]);
                if (TestDist > Dist)
                {
                    Max = Points[i];
                    Dist = TestDist;
                }
            }

            return Max;
        }

        public static Point3 GetNearestPoint(Point3 Base, params Point3[] Points)
        {
            if (Points.Length == 0)
            {
                return Point3.Invalid;
            }

            Point3 Min = Points[0];
            float Dist = Math3D.Distance(Base, Min);

            for (int i = 1, c = Points.Length; i < c; i++)
            {
                float TestDist = Math3D.Distance(Base, Points[i]);
                if (TestDist < Dist)
                {
                    Min = Points[i];
                    Dist = TestDist;
                }
            }

            return Min;
        }

        public static float GetPointToLineDistance(Point3 Point, Point3 A, Point3 B)
        {
            var AP = new Vector3(A, Point);
            var AB = new Vector3(A, B);
            AB.Normalize();

            return (AP - AB * AB.DotProduct(AP)).Length;
        }

        public static bool PointOnLine(Point3 A, Point3 B, Point3 C)
        {
            var AB = new Vector3(A, B).ToNormalized();
            var BC = new Vector3(B, C).ToNormalized();

            Vector3 S = AB - BC;
            Vector3 T = AB + BC;

            return S.Length < Constants.EPSILON || T.Length < Constants.EPSILON || (AB.IsZero() || BC.IsZero());
        }

        /// <summary>
        /// Determines if a given point is on a line segment.
        /// </summary>
        /// <param name="firstEndpoint">The first endpoint of the line segment</param>
        /// <param name="secondEndpoint">The second endpoint of the line segment</param>
        /// <param name="testedPoint">The point that needs to be verified for being on the line segment</param>
        /// <returns>True if the point lies on the line segment. False if not.</returns>
        public static bool PointOnLineSegment(Point3 firstEndpoint, Point3 secondEndpoint, Point3 testedPoint, float hitTolerance = Constants.EPSILON)
        {
            Vector3 dirLine = secondEndpoint - firstEndpoint;
            Vector3 dirPoint = testedPoint - firstEndpoint;
            var isPointOnLine = dirLine.CrossProduct(dirPoint).AllCloseToZero() && dirLine.DotProduct(dirPoint) >= 0;
            return isPointOnLine && dirLine.Length + Math.Abs(hitTolerance) >= dirPoint.Length;
        }

        /// <summary>
        /// Check if a point is located within a triangle in space. The triangle does not have to lie on medium planes.
        /// </summary>
        /// <param name="pA">First point defining the triangle.</param>
        /// <param name="pB">Second point defining the triangle.</param>
        /// <param name="pC">Third point defining the triangle.</param>
        /// <param name="pX">Point to be verified if is in the triangle bounds.</param>
        /// <param name="eps">Tolerance to be taken into account when checking if the point is within the triangle.</param>
        /// <param name="planeEps">Tolerance for the allowed distance between the checked point and the triangle's plane.</param>
        /// <returns></returns>
        public static bool IsPointInTriangle(Point3 pA, Point3 pB, Point3 pC, Point3 pX, float eps, float planeEps)
        {
            // is gets more complicated in 3D
            // first, make a plane out of the triangle.
            Plane planeOfTriangle = new Plane(pA, pB, pC);
            // find the transform needed to align this triangle's plane to the Z=0 plane
            Matrix4 toZPlane = Matrix4.FromRotation(planeOfTriangle.Normal, planeOfTriangle.Normal.z >= 0.0f ? Vector3.UnitZ : Vector3.NegativeUnitZ);
            // transform the points
            pA = toZPlane * pA;
            pB = toZPlane * pB;
            pC = toZPlane * pC;
            pX = toZPlane * pX;
            // The transformed triangle points should all share the same z
            float checkedZDelta = pX.z - pA.z;
            // is the point's Z distance from the plane withing the tolerance value?
            if (checkedZDelta < -planeEps || checkedZDelta > planeEps)
            {
                // No it isn't
                return false;
            }
            // Are the remaining coordinates inside the triangle?
            double[] baryCoords = Math3D.ToBaryCentric2D(pX.ToPoint2(), pA.ToPoint2(), pB.ToPoint2(), pC.ToPoint2());
            double lowEps = -eps;
            double highEps = 1f + eps;

            return baryCoords != null && baryCoords.Length >= 2 &&
                    baryCoords[0] > lowEps && baryCoords[0] < highEps &&
                    baryCoords[1] > lowEps && baryCoords[1] < highEps &&
                    baryCoords[0] + baryCoords[1] > lowEps && baryCoords[0] + baryCoords[1] < highEps;
        }

        /// <summary>
        /// Checks if a given point is located in a given plane.
        /// </summary>
        /// <param name="pl">Plane to be checked.</param>
        /// <param name="pt">Point to check.</param>
        /// <param name="eps">Tolerance of measurement.</param>
        /// <returns>Returns true if the point is close enough to lie on the plane, or false if not.</returns>
        public static bool IsPointInPlane(Plane pl, Point3 pt, float eps = Constants.EPSILON)
        {
            float Distance = (pl.A * pt.x + pl.B * pt.y + pl.C * pt.z + pl.D);
            return Distance.EqualsWithEps(0.0f, eps);
        }

        /// <summary>
        /// Computes the barycentric coordinates of a 2D point relative to a 2D triangle.
        /// </summary>
        /// <param name="pX">The 2D point to be verified.</param>
        /// <param name="pOrigin">The triangle's origin.</param>
        /// <param name="p1">Second vertex of the triangle.</param>
        /// <param name="p2">Third vertex of the triangle.</param>
        /// <returns></returns>
        public static double[] ToBaryCentric2D(Point2 pX, Point2 pOrigin, Point2 p1, Point2 p2)
        {
            double[] ret = new double[2];
            double denX = p1.x - pOrigin.x;
            double denY = p1.y - pOrigin.y;
            double den2X = p2.x - pOrigin.x;
            double den2Y = p2.y - pOrigin.y;
            double target0X = pX.x - pOrigin.x;
            double target0Y = pX.y - pOrigin.y;

            ret[1] = (denX * target0Y - denY * target0X) / (denX * den2Y - denY * den2X);
            ret[0] = Math.Abs(denX) >= Math.Abs(denY)
                ? (target0X - ret[1] * den2X) / denX
                : (target0Y - ret[1] * den2Y) / denY;

            return ret;
        }

        /// <summary>
        /// Calculates the distance between two position vectors A and B.
        /// </summary>
        /// <param name="A">The first position vector.</param>
        /// <param name="B">The second positon vector.</param>
        /// <returns>
        /// Returns the distance between A and B.
        /// </returns>
        public static double DistanceD(Point3 A, Point3 B)
        {
            double vectorXDimension, vectorYDimension, vectorZDimension;

            vectorXDimension = A.x - B.x;
            vectorYDimension = A.y - B.y;
            vectorZDimension = A.z - B.z;

            return Math.Sqrt(vectorXDimension * vectorXDimension +
                             vectorYDimension * vectorYDimension +
                             vectorZDimension * vectorZDimension);
        }

        /// <summary>
        /// Calculates the distance between two position vectors A and B.
        /// </summary>
        /// <param name="A">The first position vector.</param>
        /// <param name="B">The second positon vector.</param>
        /// <returns>
        /// Returns the distance between A and B.
        /// </returns>
        public static float Distance(Point3 A, Point3 B)
        {
            return (float)DistanceD(A, B);
        }

        public static double DistanceD(IPoint3 A, IPoint3 B)
        {
            return DistanceD(A.Coordinates, B.Coordinates);
        }
        public static float Distance(IPoint3 A, IPoint3 B)
        {
            return (float)DistanceD(A.Coordinates, B.Coordinates);
        }

        /// <summary>
        /// Calculates the squared distance between two position vectors A and B.
        /// </summary>
        /// <param name="A">The first position vector.</param>
        /// <param name="B">The second positon vector.</param>
        /// <returns>
        /// Returns the squared distance between A and B.
        /// </returns>
        public static float DistanceSquared(Point3 A, Point3 B)
        {
            double vectorXDimension, vectorYDimension, vectorZDimension;

            vectorXDimension = A.x - B.x;
            vectorYDimension = A.y - B.y;
            vectorZDimension = A.z - B.z;

            return (float)(vectorXDimension * vectorXDimension +
                           vectorYDimension * vectorYDimension +
                           vectorZDimension * vectorZDimension);
        }

        public static Point3 GetRelativePoint(IPoint3 fromPoint, IPoint3 toPoint, float d)
        {
            return GetRelativePoint(fromPoint.Coordinates, toPoint.Coordinates, d);
        }

        /// <summary>
        /// Calculates the position vector on the line from fromPoint through toPoint.
        /// The parameter d is the distance from fromPoint towards toPoint.
        /// </summary>
        public static Point3 GetRelativePoint(Point3 fromPoint, Point3 toPoint, float d)
        {
            return GetRelativePoint(fromPoint, new Vector3(fromPoint, toPoint), d);
        }

        /// <summary>
        /// Calculates the position vector pointing in the direction of <paramref name="dir"/> starting from fromPoint.
        /// The parameter d is the distance from fromPoint in the given direction.
        /// </summary>
        public static Point3 GetRelativePoint(Point3 fromPoint, Vector3 dir, float d)
        {
            return fromPoint + (dir.ToPoint3() / dir.Length) * d;
        }



        /// <summary>
        /// Projects <paramref name="pointC"/> onto the plane that passes through <paramref name="pointA"/>
        /// and is perpendicular to the line through <paramref name="pointA"/> and <paramref name="pointB"/>.
        /// </summary>
        /// <param name="pointA">
        /// The point the plane passes through.
        /// </param>
        /// <param name="pointB">
        /// A point defining the plane's normal together with pointA.
        /// </param>
        /// <param name="pointC">
        /// The point to project.
        /// </param>
        /// <returns>
        /// Returns the projected point, or an invalid point when pointA and pointB coincide.
        /// </returns>
        public static Point3 Get3rdSquarePoint(Point3 pointA, Point3 pointB, Point3 pointC)
        {
            float argX, argY, argZ, lengthSquared;
            float resultX, resultY, resultZ;


            argX = pointA.x - pointB.x;
            argY = pointA.y - pointB.y;
            argZ = pointA.z - pointB.z;

            lengthSquared = argX * argX +
                            argY * argY +
                            argZ * argZ;

            if (lengthSquared != 0.0f)
            {
                resultX = (argX * argX * pointA.x + argY * argY * pointC.x + argZ * argZ * pointC.x +
                           argX * argY * (pointA.y - pointC.y) + argX * argZ * (pointA.z - pointC.z)) / lengthSquared;

                resultY = (argX * argX * pointC.y + argY * argY * pointA.y + argZ * argZ * pointC.y +
                           argX * argY * (pointA.x - pointC.x) + argY * argZ * (pointA.z - pointC.z)) / lengthSquared;

                resultZ = (argX * argX * pointC.z + argY * argY * pointC.z + argZ * argZ * pointA.z +
                           argX * argZ * (pointA.x - pointC.x) + argY * argZ * (pointA.y - pointC.y)) / lengthSquared;

                return new Point3(resultX, resultY, resultZ);
            }
            else
                return Point3.Invalid;
        }

        /// <summary>
        /// Tests whether the vectors provided are perpendicular to one another.
        /// </summary>
        /// <remarks>The vectors do not have to be normalized for this to work.</remarks>
        /// <returns>True if the vectors are perpendicular, false otherwise.</returns>
        public static bool VectorsPerpendicular(Vector3 v1, Vector3 v2)
        {
            return v1.ToNormalized().DotProduct(v2.ToNormalized()).IsCloseToZero(Constants.EPSILON);
        }

        public static bool VectorsColinear(Vector3 v1, Vector3 v2)
        {
            Vector3 V1 = v1.ToNormalized(), V2 = v2.ToNormalized();
            return VectorEqual(V1, V2) || VectorEqual(V1, -V2);
        }
        public static bool VectorsOpposite(Vector3 v1, Vector3 v2)
        {
            Vector3 V1 = v1.ToNormalized(), V2 = v2.ToNormalized();
            return VectorEqual(V1, -V2);
        }

        public static Point3 GetUpperRightPoint(Point3List points)
        {
            if (points.Count == 0) return Point3.Zero;

            Point3 referencePoint  = new Point3(points.Min(p => p.x), points.Min(p => p.y), points.Min(p => p.z));
            Point3 urPoint = points[0];
            float urDistance = DistanceSquared(urPoint, referencePoint);

            foreach (Point3 pointToCheck in points)
            {
                if (pointToCheck.x >= urPoint.x && pointToCheck.y >= urPoint.y)
                {
                    urPoint = pointToCheck;
                    urDistance = DistanceSquared(urPoint, referencePoint);
                }
                else if (pointToCheck.x > urPoint.x || pointToCheck.y > urPoint.y)
                {
                    //this code only runs if the pointtocheck is closer to urpoint in one direction but not both, so a distance check is necessary
                    float tempDistance = DistanceSquared(pointToCheck, referencePoint);
                    if (tempDistance > urDistance)
                    {
                        urPoint = pointToCheck;
                        urDistance = tempDistance;
                    }
                }

            }


            return urPoint;
        }

        /// <summary>
        /// Do vector projection by projection <paramref name="point"/> onto <paramref name="plane"/>
        /// </summary>
        /// <param name="point">Point to project.</param>
        /// <param name="plane">Target plane.</param>
        /// <returns>Projected point.</returns>
        public static Point3 ProjectPointToPlane(Point3 point, Plane plane)
        {
            float normalX = plane.Normal.X;
            float normalY = plane.Normal.Y;
            float normalZ = plane.Normal.Z;
            Point3 planePoint = plane.Point;
            float dX = point.x - planePoint.X;
            float dY = point.y - planePoint.Y;
            float dZ = point.z - planePoint.Z;
            float dist = dX * normalX + dY * normalY + dZ * normalZ;
            return new Point3(planePoint.X + dX - normalX * dist, planePoint.Y + dY - normalY * dist, planePoint.Z + dZ - normalZ * dist);
        }

        public static Point3 ProjectPointToPlane(Point3 Point, Vector3 PlaneNormal, Point3 PlanePoint)
        {
            float pnX = PlanePoint.x;
            float pnY = PlanePoint.y;
            float pnZ = PlanePoint.z;

            float pX = Point.x;
            float pY = Point.y;
            float pZ = Point.z;

            float dX = pX - pnX;
            float dY = pY - pnY;
            float dZ = pZ - pnZ;

            float dnX = PlaneNormal.X;
            float dnY = PlaneNormal.Y;
            float dnZ = PlaneNormal.Z;

            float dist = dX * dnX + dY * dnY + dZ * dnZ;

            return new Point3(
                pnX + dX - dnX * dist,
                pnY + dY - dnY * dist,
                pnZ + dZ - dnZ * dist
                );
        }

        public static Point3 ProjectPointToRay(Point3 WorldLoc, Ray clipRay)
        {
            float rayX = clipRay.Origin.x;
            float rayY = clipRay.Origin.y;
            float rayZ = clipRay.Origin.z;

            float tempX = WorldLoc.x - rayX;
            float tempY = WorldLoc.y - rayY;
            float tempZ = WorldLoc.z - rayZ;

            float dX = clipRay.Direction.X;
            float dY = clipRay.Direction.Y;
            float dZ = clipRay.Direction.Z;


            float dist = tempX * dX + tempY * dY + tempZ * dZ;

            return new Point3(
                rayX + dX * dist,
                rayY + dY * dist,
                rayZ + dZ * dist
                );
        }

        /// <summary>
        /// Projects <paramref name="Vector"/> onto the plane with the normal <paramref name="PlaneNormal"/>.
        /// </summary>
        /// <param name="Vector"></param>
        /// <param name="PlaneNormal"></param>
        /// <returns></returns>
        public static Vector3 ProjectVectorToPlane(Vector3 Vector, Vector3 PlaneNormal)
        {
            float tX = Vector.x;
            float tY = Vector.y;
            float tZ = Vector.z;

            float dX = PlaneNormal.X;
            float dY = PlaneNormal.Y;
            float dZ = PlaneNormal.Z;

            float dist = tX * dX + tY * dY + tZ * dZ;

            return new Vector3(
                tX - dX * dist,
                tY - dY * dist,
                tZ - dZ * dist
                );
        }

        /// <summary>
        /// Projects the direction and normal of a vector pair to a plane.
        /// </summary>
        /// <param name="v3p"></param>
        /// <param name="planeNormal"></param>
        /// <returns></returns>
        public static Vector3Pair ProjectVectorPairToPlane(Vector3Pair v3p, Vector3 planeNormal)
        {
            return new Vector3Pair(ProjectVectorToPlane(v3p.Direction,planeNormal),ProjectVectorToPlane(v3p.Normal,planeNormal));
        }

        public static Point3 IntersectRayAndPlane(Ray r, Plane p, bool honorRayOrientation = false)
        {
            float denominator = p.Normal.DotProduct(r.Direction);
            float numerator = -(p.Normal.DotProduct(r.Origin) + p.Constant);
            float t = numerator / denominator;
            if (honorRayOrientation && t < 0)
            {
                return Point3.Invalid;
            }
            else
                return r.GetPointOnRay(t);
        }

        public static Point3[] IntersectLineAndCircle(Point3 PointA, Point3 PointB, Point3 Center, float Radius)
        {
            // this algorithm works best with relatively large radii and relatively small offsets

            // scale up by 1000, then remove offset to get better accuracy in computing
            PointA.X *= 1000; PointA.Y *= 1000;
            PointB.X *= 1000; PointB.Y *= 1000;
            Radius *= 1000;
            Center.X *= 1000; Center.Y *= 1000;
            PointA.X -= Center.x; PointA.Y -= Center.y;
            PointB.X -= Center.x; PointB.Y -= Center.y;

            float radius_squared = Radius * Radius;

            // algorithm taken from http://mathworld.wolfram.com/Circle-LineIntersection.html
            float dX = (PointB.x - PointA.x);
            float dY = (PointB.y - PointA.y);
            float det = PointA.x * PointB.y - PointB.x * PointA.y;
            float det_squared = det * det;
            float dr_squared = dX * dX + dY * dY;
            float discriminant = radius_squared * dr_squared - det_squared;

            bool TangentialIntersection = discriminant.IsCloseToZero(Constants.EPSILON);
            if (!TangentialIntersection)
            {
                // two possible solutions
                if (discriminant < 0)
                {
                    // no solutions
                    return new Point3[] { };
                }
            }

            float negativeDet = -1.0f * det;

            float IntersectionPoint1X;
            float IntersectionPoint2X;
            float IntersectionPoint1Y;
            float IntersectionPoint2Y;

            if (!TangentialIntersection)
            {
                // algorithm continues
                float nd = MathUtils.Sqrt(discriminant);

                float sgn = (MathUtils.Sgn(dY) >= 0 ? 1 : -1);
                float absDy = System.Math.Abs(dY);

                IntersectionPoint1X = (det * dY + sgn * dX * nd) / dr_squared; // x1
                IntersectionPoint2X = (det * dY - sgn * dX * nd) / dr_squared; // x2
                IntersectionPoint1Y = (negativeDet * dX + absDy * nd) / dr_squared; // y1 
                IntersectionPoint2Y = (negativeDet * dX - absDy * nd) / dr_squared; // y2

                // remove offset
                IntersectionPoint1X += Center.x;
                IntersectionPoint2X += Center.x;
                IntersectionPoint1Y += Center.y;
                IntersectionPoint2Y += Center.y;

                return new Point3[] { new Point3(IntersectionPoint1X / 1000, IntersectionPoint1Y / 1000, 0), new Point3(IntersectionPoint2X / 1000, IntersectionPoint2Y / 1000, 0) };
            }
            else
            {
                // remove offset
                IntersectionPoint1X = det * dY / dr_squared + Center.x;
                IntersectionPoint1Y = negativeDet * dX / dr_squared + Center.y;
                //scale down
                return new Point3[] { new Point3(IntersectionPoint1X / 1000, IntersectionPoint1Y / 1000, 0) };
            }
        }

        public static bool IsPointOnRay(Ray r, Point3 p, float eps = Constants.EPSILON, bool honorRayOrientation = false)
        {
            Vector3 pInRayFrame = new Vector3(r.Origin, p);
            if (pInRayFrame.AllCloseToZero())
                return true;
            pInRayFrame.Normalize();
            float dot = r.Direction.DotProduct(pInRayFrame);
            return dot.EqualsWithEps(1.0f, eps) ||
                   !honorRayOrientation && dot.EqualsWithEps(-1.0f, eps);
        }

        public static bool IsPointOnRayBeyondPoint(Ray Ray, Point3 BorderPoint, Point3 ExaminedPoint)
        {
            // if this is not true exit early to avoid tedious computations
            if (!Math3D.IsPointOnRay(Ray, ExaminedPoint, honorRayOrientation: true))
            {
                return false;
            }
            // see if the examined point is beyond the border point
            return Math3D.Distance(Ray.Origin, BorderPoint) <= Math3D.Distance(Ray.Origin, ExaminedPoint);
        }

        public static Point3 IntersectTwoLines(Point3 a, Point3 b, Point3 c, Point3 d)
        {
            var V1 = new Vector3(a, b).ToNormalized();
            var V2 = new Vector3(c, d).ToNormalized();

            // A line is defined by the origin point and a directional vector.
            // We create a plane that goes through one of the points using one line's directional vector as the plane' normal,
            // then calculate the collision between the other line and this plane. This is effectively the point on the other line that is at the
            // shortest distance from this line. If the two lines are parallel, this approach is not going to work quite as well. We lose quite
            // a few signs, so we create a normal to these lines as well.

            var VN = V1.CrossProduct(V2).ToNormalized();

            var Plane = new Plane(c, VN.CrossProduct(V2));

            return Math3D.IntersectRayAndPlane(new Ray(a, V1), Plane);
        }

        /// <summary>
        /// Align a <paramref name="value"/> to the grid of cell size <paramref name="gridCellSize"/>.
        /// </summary>
        /// <param name="value">Input value to align.</param>
        /// <param name="gridCellSize">Size of grid to align to.</param>
        /// <returns>Returns aligned <paramref name="value"/>.</returns>
        public static Point3 AlignToGrid(Point3 value, float gridCellSize)
        {
            return AlignToGrid(value, new Point3(gridCellSize, gridCellSize, gridCellSize));
        }

        /// <summary>
        /// Align a <paramref name="value"/> to the grid of cell size <paramref name="gridCellSize"/>.
        /// </summary>
        /// <param name="value">Input value to align.</param>
        /// <param name="gridCellSize">Size of grid to align to.</param>
        /// <returns>Returns aligned <paramref name="value"/>.</returns>
        public static Point3 AlignToGrid(Point3 value, Point3 gridCellSize)
        {
            return AlignToGrid(value, gridCellSize, Point3.Zero);
        }

        /// <summary>
        /// Align a <paramref name="value"/> to the grid of cell size <paramref name="gridCellSize"/>.
        /// </summary>
        /// <param name="value">Input value to align.</param>
        /// <param name="gridCellSize">Size of grid to align to.</param>
        /// <returns>Returns aligned <paramref name="value"/>.</returns>
        public static Point3 AlignToGrid(Point3 value, Point3 gridCellSize, Point3 gridOrigin)
        {
            if (!gridOrigin.IsValid())
            {
                gridOrigin = Point3.Zero;
            }

            return new Point3(
                AlignToGrid(value.x, gridCellSize.x, gridOrigin.x),
                AlignToGrid(value.y, gridCellSize.y, gridOrigin.y),
                AlignToGrid(value.z, gridCellSize.z, gridOrigin.z));
        }

        /// <summary>
        /// Align a value on a given axis to the grid.
        /// </summary>
        /// <param name="value">The value on a given axis to align to the grid.</param>
        /// <param name="gridSize">The size of the grid in current axis.</param>
        /// <param name="origin">The offset of the grid placement.</param>
        /// <returns></returns>
        public static float AlignToGrid(float value, float gridSize, float origin)
        {
            if (!gridSize.IsValid() || gridSize.EqualsWithEps(0.0f) || !origin.IsValid() || !value.IsValid())
            {
                return value;
            }
            return MathUtils.Round((value - origin) / gridSize) * gridSize + origin;
        }

        /// <summary>
        /// Useful for testing IFCTriangleProvider - OK for small datasets.
        /// </summary>
        /// <param name="facelist"></param>
        /// <returns></returns>
        public static Int32[] TriangulateConvex(Int32[] facelist)
        {
            var Faces = new List<Int32>(facelist);
            var Triangles = new List<Int32>(Faces.Count);

            int NumPoints = 1;
            for (int i = 0; i < Faces.Count; i += NumPoints + 1)
            {
                NumPoints = Faces[i];
                if (NumPoints == 3)
                    Triangles.AddRange(Faces.GetRange(i, NumPoints + 1));
                else
                {
                    for (int j = 2; j < NumPoints; j++)
                    {
                        Triangles.AddRange(new[] { 3, Faces[i + 1], Faces[i + j], Faces[i + j + 1] });
                    }
                }
            }
            return Triangles.ToArray();
        }

        public static void TranslatePoints(Point3[] pts, Vector3 translation)
        {
            TranslatePoints(pts, translation.x, translation.y, translation.z);
        }

        public static void TranslatePoints(Point3[] pts, float x, float y, float z)
        {
            for (int i = 0; i < pts.Length; i++)
            {
                pts[i].x += x;
                pts[i].y += y;
                pts[i].z += z;
            }
        }

        public static void ScalePoints(Point3[] pts, Vector3 scale)
        {
            ScalePoints(pts, scale.x, scale.y, scale.z);
        }

        public static void ScalePoints(Point3[] pts, float x, float y, float z)
        {
            for (int i = 0; i < pts.Length; i++)
            {
                pts[i].x *= x;
                pts[i].y *= y;
                pts[i].z *= z;
            }
        }

        public static void TransformPoints(Point3[] pts, Matrix4 m)
        {
            for (int i = 0; i < pts.Length; i++)
            {
                pts[i] = m * pts[i];
            }
        }

        /// <summary>
        /// Maps the points (<paramref name="radius"/>, 0, 0) and (-<paramref name="radius"/>, 0, 0) using the
        /// <paramref name="providerMatrix"/> and returns half the distance between the mapped points.
        /// </summary>
        /// <param name="radius">Radius of the volume to transform.</param>
        /// <param name="providerMatrix">Matrix used to transform the distance.</param>
        /// <returns>Size of the transformed radius.</returns>
        public static float ComputeTransformedRadius(float radius, Matrix4 providerMatrix)
        {
            // spawn a point
            Point3 ptA = new Point3(radius, 0, 0);
            // make a -1.0 * the first point
            Point3 ptB = -1.0f * ptA;
            // compute distance from one transformed point to the other
            return 0.5f * Distance(providerMatrix * ptA, providerMatrix * ptB);
        }

        public static void NormalizeManhattan(this ref Point3 point)
        {
            if (point.x < -1f) point.x = -1f;
            if (point.x > 1f) point.x = 1f;
            if (point.y < -1f) point.y = -1f;
            if (point.y > 1f) point.y = 1f;
            if (point.z < -1f) point.z = -1f;
            if (point.z > 1f) point.z = 1f;
        }
    }
}
