/*
 * Builds 4x4 affine matrices that move points into a base given by an origin and three vectors, or
 * that flatten points along a direction. It also projects single points onto a plane by moving
 * them along a direction until they meet it. ComputeParallelProjector chains three
 * steps, applied right to left: the base change, a matrix that zeroes the third coordinate, and
 * the way back. The shorter ProjectPointOntoPlane overloads all end in the three-argument one.
 */
using System;
using QUADATO.Harness.Common;
using static System.Math;

using QUADATO.Harness.MathLib;

namespace QUADATO.Harness.MathLib
{
    public static class ParallelProjection
    {
        public static Matrix4 ComputeTransformToNewBase(Point3 baseOrigin, Vector3 baseVector1, Vector3 baseVector2, Vector3 baseVector3)
        {
            var changeOfBaseFromThisBaseToNewBase = new Matrix3(baseVector1, baseVector2, baseVector3);
            // The three base vectors must be linearly independent, or this inverse does not exist.
            var changeOfBaseFromNewBaseToThisBase = changeOfBaseFromThisBaseToNewBase.Inverse();
            var transform = (Matrix4)changeOfBaseFromNewBaseToThisBase;
            // The translation is minus the inverse applied to the origin, so baseOrigin itself
            // maps to the zero point of the new base.
            transform.Translation = -changeOfBaseFromNewBaseToThisBase * baseOrigin.ToVector3();

            return transform;
        }

        public static Matrix4 ComputeParallelProjector(Point3 baseOrigin, Vector3 tangentVector1, Vector3 tangentVector2, Vector3 direction)
        {
            Matrix4 transformToNewBase = ComputeTransformToNewBase(baseOrigin, tangentVector1, tangentVector2, direction);

            var matrixFrom = (Matrix4)new Matrix3(tangentVector1, tangentVector2, direction);
            matrixFrom.Translation = baseOrigin.ToVector3();

            // Keeps the first two coordinates and zeroes the third, which in the new base is the
            // component along direction.
            var projectionMatrix = (Matrix4)new Matrix3(Vector3.UnitX, Vector3.UnitY, Vector3.Zero);

            return matrixFrom * projectionMatrix * transformToNewBase;
        }

        public static Matrix4 ComputeParallelProjector()
        {
            return (Matrix4)new Matrix3(Vector3.UnitX, Vector3.UnitY, Vector3.Zero);
        }

        public static Point3 ProjectPointOntoPlane(Point3 point, Plane plane, Vector3 direction)
        {
            // compute the vector between the point values that need to be shifted
            // and an arbitrary point of the plane to which the
            // shift is done.
            Vector3 difference = point - plane.Point;
            // Normalizing makes distance below the signed length of the way along direction to
            // the plane.
            direction.Normalize();
            float distance = plane.Normal.DotProduct(difference) / plane.Normal.DotProduct(direction);
            // Example: point (1, 2, 5) and a plane through the origin with normal (0, 0, 1) give
            // offset (1, 2, 5), distance 5, remaining offset (1, 2, 0) and result (1, 2, 0).
            Vector3 finalDifference = difference - distance * direction;
            return plane.Point + finalDifference;
        }

        public static Point3 ProjectPointOntoPlane(Point3 point, Plane plane)
        {
            return ProjectPointOntoPlane(point, plane, plane.Normal);
        }

        /// <summary>
        /// Projects along Z onto the XY plane through the origin.
        /// </summary>
        public static Point3 ProjectPointOntoPlane(Point3 point)
        {
            return ProjectPointOntoPlane(point,
                new Plane(Point3.Zero, Vector3.UnitZ));
        }
    }
}
