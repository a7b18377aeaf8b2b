/*
 * Keeps four 3D vertices in the order given. It derives a center, bounds-checked indexed access, a
 * conversion from a box's XY extent and a transformation by a matrix.
 */
using QUADATO.Harness.MathLib.Extensions;
using QUADATO.Harness.MathLib.Geometries;
using System.Linq;

namespace QUADATO.Harness.MathLib.Geometries
{
    public class Rectangle
    {
        private readonly Point3[] _vertices;

        private Rectangle()
        {
            _vertices = new Point3[4];
        }

        public Rectangle(Point3 pointA, Point3 pointB, Point3 pointC, Point3 pointD)
        {
            _vertices = new[] { pointA, pointB, pointC, pointD };
        }

        public Point3 Center
        {
            // The center is the average of the four stored vertices.
            get { return MathLib.Extensions.XYZTripletExtensions.Average(_vertices); }
        }

        public Point3 this[int index]
        {
            get
            {
                // An out-of-range index returns Point3.Invalid instead of throwing; valid indices
                // are 0 to 3.
                if (index < 0 || index >= _vertices.Length) { return Point3.Invalid; }
                return _vertices[index];
            }
        }

        /// <summary>
        /// Box as Rectangle creator. Box needs be planar axis aligned.
        /// </summary>
        public static explicit operator Rectangle(Box bbox)
        {
            Point3 min = bbox.min;
            Point3 max = bbox.max;

            // Only x and y of the box corners are used; all four vertices get z = 0, in the order
            // min-min, max-min, max-max, min-max.
            return new Rectangle(new Point3(min.x, min.y, 0),
                                 new Point3(max.x, min.y, 0),
                                 new Point3(max.x, max.y, 0),
                                 new Point3(min.x, max.y, 0));
        }

        public static Rectangle operator *(Matrix4 trans, Rectangle rect)
        {
            // The private constructor supplies an empty four-slot array. The loop fills it with
            // each vertex transformed by trans, and rect itself is not changed.
            Rectangle res = new Rectangle();
            for (int i = 0; i < 4; i++)
            {
                res._vertices[i] = trans * rect[i];
            }

            return res;
        }
    }

}
