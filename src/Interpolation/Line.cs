/*
 * Mutable segment from A to B used to offset the legs of a corner when locating a fillet centre.
 * Direction is the normalised A→B, and both setters keep the current length.
 */
using QUADATO.Harness.MathLib.Utils;

namespace QUADATO.Harness.MathLib.Interpolation
{
    
    internal class Line
    {
        public Point3 A;
        public Point3 B;

        public Line(Point3 a, Point3 b)
        {
            this.A = a;
            this.B = b;
        }

        public Point3 Origin
        {
            get { return A; }
            set
            {
                // The direction is read from the old A and B before A changes; setting A first
                // would turn the segment towards the old B.
                var len = Math3D.Distance(A, B);
                B = value + (Direction * len);
                A = value;
            }
        }

        public Vector3 Direction
        {
            get
            {
                return new Vector3(A, B).ToNormalized();
            }
            set
            {
                var len = Math3D.Distance(A, B);
                // value is applied unnormalised, so a vector that is not unit length scales the
                // segment.
                B = A + (value.ToPoint3() * len);
            }
        }

        public void Shift(Vector3 translation)
        {
            var transPoint = translation.ToPoint3();                        
            A += transPoint;
            B += transPoint;
        }
    }
}
