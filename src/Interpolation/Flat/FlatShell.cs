/*
 * Holds the mesh of a flat path as four side strips, top, bottom, left and right, each with its
 * own vertices, texture coordinates and face indices. InitArrays sizes every strip for the same
 * vertex count. Vertices, Faces and TextureCoordinates then gather the four strips, always in the
 * order top, bottom, left, right.
 */
using System.Collections.Generic;
using QUADATO.Harness.MathLib.DataHolders;
using QUADATO.Harness.MathLib.Lists;

namespace QUADATO.Harness.MathLib.Interpolation.Flat
{
    public class FlatShell
    {
        public Point3[] VerticesTop;
        public Point3[] VerticesBottom;
        public Point3[] VerticesLeft;
        public Point3[] VerticesRight;

        public int[] FacesTop;
        public int[] FacesBottom;
        public int[] FacesLeft;
        public int[] FacesRight;

        public TCoord[] TextureCoordinatesTop;
        public TCoord[] TextureCoordinatesBottom;
        public TCoord[] TextureCoordinatesLeft;
        public TCoord[] TextureCoordinatesRight;

        public void InitArrays(int vertexCnt)
        {
            VerticesTop = new Point3[vertexCnt];
            VerticesBottom = new Point3[vertexCnt];
            VerticesLeft = new Point3[vertexCnt];
            VerticesRight = new Point3[vertexCnt];

            TextureCoordinatesTop = new TCoord[vertexCnt];
            TextureCoordinatesBottom = new TCoord[vertexCnt];
            TextureCoordinatesLeft = new TCoord[vertexCnt];
            TextureCoordinatesRight = new TCoord[vertexCnt];

            // All four face fields point to one shared index array from
            // FlatUtils.GetTriangleStipeFaces, so editing one strip's faces edits all four.
            FacesTop = FacesBottom = FacesLeft = FacesRight = FlatUtils.GetTriangleStipeFaces(vertexCnt);
        }

        /// <summary>
        /// New collections on each read, built from the current fields, so their entries are null
        /// before InitArrays.
        /// </summary>
        public Point3ListList Vertices =>
            new Point3ListList(4) {new Point3List(VerticesTop), new Point3List(VerticesBottom), new Point3List(VerticesLeft), new Point3List(VerticesRight)};


        public List<int[]> Faces => new List<int[]>(4) {FacesTop, FacesBottom, FacesLeft, FacesRight};

        public List<TCoord[]> TextureCoordinates => new List<TCoord[]>(4)
        {
            TextureCoordinatesTop,
            TextureCoordinatesBottom,
            TextureCoordinatesLeft,
            TextureCoordinatesRight
        };
    }
}
