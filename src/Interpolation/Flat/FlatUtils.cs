/*
 * Holds stateless geometry helpers for flat path points, where each orientation is a Vector3Pair
 * of a travel direction and a normal. They build triangle-strip index lists and carry a normal
 * forward from one path point to the next. They also derive the incoming and outgoing pairs of a
 * fold, pick the axis a fold bends around, tell up folds from down ones, and rotate a pair onto a
 * new direction.
 */
using System;

using QUADATO.Harness.MathLib.Extensions;
using QUADATO.Harness.MathLib.Utils;

namespace QUADATO.Harness.MathLib.Interpolation.Flat
{
    public static class FlatUtils
    {
        /// <summary>
        /// Default pair pointing along negative Z, with its normal along positive Y.
        /// </summary>
        public static readonly Vector3Pair DefaultOrientation = new Vector3Pair(Vector3.NegativeUnitZ,
                                                                                Vector3.UnitY);
        /// <summary>
        /// Returns n-2 faces of four ints each: the count 3, then three vertex indices, with the
        /// winding swapped on every odd triangle. For 4 vertices the result is 3,0,1,2, 3,1,3,2;
        /// fewer than 3 vertices give an empty array.
        /// </summary>
        public static int[] GetTriangleStipeFaces(int vertexCount)
        {
            if (vertexCount < 2)
            {
                return new int[0];
            }
            int numberOfTriangles = vertexCount - 2;
            int[] faces = new int[numberOfTriangles * 4];
            for (int i = 0; i < numberOfTriangles; i++)
            {
                int fi = i * 4, orderInd = i % 2;

                faces[fi] = 3;
                faces[fi + 1] = i;
                faces[fi + 2] = i + 1 + orderInd;
                faces[fi + 3] = i + 2 - orderInd;
            }

            return faces;
        }

        /// <summary>
        /// Computes the orientation of the flat point. Applies parallel transport on Normal in vector direction.
        /// </summary>
        public static Vector3Pair ComputeOrientation(Point3 prevPoint, Vector3Pair prevOrient, Point3 point)
        {
            Vector3Pair curOrient = new Vector3Pair();
            Vector3 normal;

            Plane prevOrientationPlane;

            Vector3 diffVec = new Vector3(prevPoint, point);
            curOrient.Direction = diffVec.ToNormalized();
            prevOrientationPlane = new Plane(prevPoint, prevOrient.GetPerpendicularVector());

            Vector3 dirProj = Math3D.ProjectVectorToPlane(curOrient.Direction, prevOrientationPlane.Normal);
            // Projecting a unit vector keeps its length at 1 only when the new direction already
            // lies in the plane, so the flag is set when the path leaves that plane.
            bool isColinear = !RealExtension.EqualsWithEps(dirProj.LengthSquared, 1.0f);
            // Parallel transport: the previous normal is rotated about the plane normal by the
            // angle that turns the previous direction onto the projected one.
            normal = Matrix4.FromRotation(Math3D.GetAngle(prevOrient.Direction, dirProj, prevOrientationPlane.Normal), prevOrientationPlane.Normal) *
                 prevOrient.Normal;
            normal.Normalize();

            if (isColinear)
            {
                // Off the plane, the normal is rebuilt perpendicular to the new direction from the
                // plane normal crossed with the rotated normal. Its sign is then chosen so that
                // its in-plane part agrees with the rotated normal.
                diffVec = prevOrientationPlane.Normal;
                diffVec = diffVec.CrossProduct(normal);
                diffVec = diffVec.ToNormalized().CrossProduct(curOrient.Direction);
                curOrient.Normal = diffVec.ToNormalized();
                curOrient.Normal *= MathUtils.Sgn(Math3D.ProjectVectorToPlane(curOrient.Normal, prevOrientationPlane.Normal).DotProduct(normal));
            }
            else
            {
                curOrient.Normal = normal;
            }
            return curOrient;

        }

        /// <summary>
        /// Computes orientation pairs for specified FlatPoint.
        /// </summary>
        /// <param name="orIn">The orientation on input.</param>
        /// <param name="orOut">The orientation on output.</param>
        public static void ComputeOrientations(FoldType pointType, Vector3 v1, Vector3 v2, out Vector3Pair orIn, out Vector3Pair orOut)
        {
            orIn = Vector3Pair.Invalid;
            orOut = Vector3Pair.Invalid;

            // The Split bits are cleared so a split point takes the branch of its fold kind; any
            // type matching no case leaves both outputs as Vector3Pair.Invalid.
            pointType &= ~FoldType.Split;

            switch (pointType)
            {
                case FoldType.SimpleFoldUp:
                case FoldType.SimpleFoldDown:
                    {
                        orIn = new Vector3Pair(v1, v1.CrossProduct(v2)); orIn.Normalize();
                        orOut = new Vector3Pair(v2, -orIn.Normal); orOut.Normalize();
                    }

                    break;
                case FoldType.DoubleFoldDown:
                case FoldType.DoubleFoldUp:
                    {
                        orIn = new Vector3Pair(v1, v1.CrossProduct(v2)); orIn.Normalize();
                        // The outgoing direction keeps only the part of v2 perpendicular to v1.
                        orOut = new Vector3Pair(Math3D.ProjectVectorToPlane(v2, v1), orIn.Normal);
                        orOut.Normalize();
                    }
                    break;
                case FoldType.Plain:
                case FoldType.Split:
                case FoldType.TerminalPoint:
                    {
                        // With v1=(1,0,0) and v2=(0,1,0), the direction becomes (1,1,0)/√2 and the
                        // normal (1,-1,0)/√2.
                        orIn = new Vector3Pair(v1 + v2, v1 - v2); orIn.Normalize();
                        orOut = orIn;
                    }
                    break;
            }

        }

        /// <summary>
        /// Creates bend axis for 2 specified orientation pairs.
        /// </summary>
        /// <param name="orientationIn">Orientation to bent from.</param>
        /// <param name="orientationOut">Orientation to bend to.</param>
        public static Vector3 GetBendAxis(Vector3Pair orientationIn, Vector3Pair orientationOut)
        {

            // Colinear normals with colinear directions give normal × direction, and colinear
            // normals with turning directions give the unit bisector of the two directions.
            // Otherwise the axis is the cross product of the two normals.
            return Math3D.VectorsColinear(orientationIn.Normal, orientationOut.Normal)
                ? Math3D.VectorsColinear(orientationIn.Direction, orientationOut.Direction) ?
                    orientationIn.Normal.CrossProduct(orientationIn.Direction).ToNormalized()
                : (orientationIn.Direction.ToNormalized() + orientationOut.Direction.ToNormalized()).ToNormalized()
                : orientationIn.Normal.CrossProduct(orientationOut.Normal).ToNormalized();
        }

        public static bool GetFoldUpFromOrientations(Vector3Pair orientationIn, Vector3Pair orientationOut)
        {
            // A fold counts as up when the outgoing direction leans toward the incoming normal by
            // more than EPSILON.
            return orientationIn.Normal.DotProduct(orientationOut.Direction) > Constants.EPSILON;
        }

        /// <summary>
        /// Aligns the pair for direction.
        /// </summary>
        /// <param name="pair">The pair.</param>
        /// <param name="direction">The direction.</param>
        internal static Vector3Pair AlignOrientationPair(Vector3Pair pair, Vector3 direction)
        {
            // The first rotation turns the direction onto the target about the pair's
            // perpendicular vector. The second, about the already rotated normal, removes what
            // remains, and the product of the two is applied to both vectors of the pair.
            Matrix4 rotMat = Matrix4.FromRotation(pair.Direction, direction, pair.GetPerpendicularVector());
            return Matrix4.FromRotation(rotMat * pair.Direction, direction, rotMat * pair.Normal) * rotMat * pair;

        }
    }
}
