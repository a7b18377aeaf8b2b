/*
 * Combines indexed polygon meshes into one vertex list, face list and texture-coordinate list.
 * Face arrays are flat: each polygon is a vertex count followed by that many vertex indices, and
 * merging copies the counts and remaps the indices. MergeFlatShell merges the top, bottom, left
 * and right sides of all shells separately, deduplicating points, then runs one more merge without
 * deduplication over the resulting FlatShell. The MergeShells overloads use one ShellMerger per
 * call and feed it the input shells in order. AddFace appends a single polygon to existing arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUADATO.Harness.Common.Extensions;
using QUADATO.Harness.Common.Interfaces;
using QUADATO.Harness.MathLib.DataHolders;
using QUADATO.Harness.MathLib.Interpolation.Flat;
using QUADATO.Harness.MathLib.Lists;

// ReSharper disable once CheckNamespace
namespace QUADATO.Harness.MathLib.Utils
{
    public static class ShellUtils
    {
        public static void MergeFlatShell(out Point3[] outPoints, out Int32[] outFaces,  out TCoord[] outTCoords, IEnumerable<FlatShell> flatShells)
        {

            // Scratch FlatShell whose per-side fields receive the out results of the four side
            // merges below.
            var fs = new FlatShell();
            // Materialized once so the repeated Select calls do not enumerate the source again.
            var flatShellList = flatShells as List<FlatShell> ?? flatShells.ToList();

            // Top
            var pointls = new Point3ListList(flatShellList.Select(fs0 => new Point3List(fs0.VerticesTop)));
            var tcorlist = flatShellList.Select(fs0 => fs0.TextureCoordinatesTop).ToList();
            var facelist = flatShellList.Select(fs0 => fs0.FacesTop).ToList();
            // Passing true makes an identical point that appears in several shells collapse to one
            // vertex within this side.
            MergeShells(out fs.VerticesTop, out fs.FacesTop, out fs.TextureCoordinatesTop, pointls, facelist, tcorlist, true);

            // Bottom
            pointls = new Point3ListList(flatShellList.Select(fs0 => new Point3List(fs0.VerticesBottom)));
            tcorlist = flatShellList.Select(fs0 => fs0.TextureCoordinatesBottom).ToList();
            facelist = flatShellList.Select(fs0 => fs0.FacesBottom).ToList();
            MergeShells(out fs.VerticesBottom, out fs.FacesBottom, out fs.TextureCoordinatesBottom, pointls, facelist, tcorlist, true);

            // Left
            pointls = new Point3ListList(flatShellList.Select(fs0 => new Point3List(fs0.VerticesLeft)));
            tcorlist = flatShellList.Select(fs0 => fs0.TextureCoordinatesLeft).ToList();
            facelist = flatShellList.Select(fs0 => fs0.FacesLeft).ToList();
            MergeShells(out fs.VerticesLeft, out fs.FacesLeft, out fs.TextureCoordinatesLeft, pointls, facelist, tcorlist, true);

            // Right
            pointls = new Point3ListList(flatShellList.Select(fs0 => new Point3List(fs0.VerticesRight)));
            tcorlist = flatShellList.Select(fs0 => fs0.TextureCoordinatesRight).ToList();
            facelist = flatShellList.Select(fs0 => fs0.FacesRight).ToList();
            MergeShells(out fs.VerticesRight, out fs.FacesRight, out fs.TextureCoordinatesRight, pointls, facelist, tcorlist, true);

            // This pass uses false, so points from fs.Vertices are appended without lookup and
            // only face indices are shifted.
            MergeShells(out outPoints, out outFaces, out outTCoords, fs.Vertices, fs.Faces, fs.TextureCoordinates, false);
        }

        public static void MergeShells(out Point3[] outPoints, out Int32[] outFaces, out TCoord[] outTCoords, 
                                        Point3ListList inPoints, List<Int32[]> inFaces, List<TCoord[]> inTCoords, bool useExistingPoints)
        {
            Point3List oPoints;
            List<Int32> oFaces;
            List<TCoord> oTCoords;

            MergeShells(out oPoints, out oFaces, out oTCoords, inPoints, inFaces, inTCoords, useExistingPoints);

            outPoints = oPoints.ToArray();
            outFaces = oFaces.ToArray();
            outTCoords = oTCoords != null ? oTCoords.ToArray() : null;
        }

        public static void MergeShells(out Point3List oPoints, out List<Int32> oFaces, out List<TCoord> oTCoords, 
                                        Point3ListList inPoints, List<Int32[]> inFaces, List<TCoord[]> inTCoords, bool useExistingPoints)
        {
            var faceMerger = new ShellMerger(useExistingPoints);
           
            //merge the geometries:
            for (var j = 0; j < inPoints.Count; j++)
            {
                // Shell j takes its faces and texture coordinates from index j, so inFaces and
                // inTCoords need at least inPoints.Count entries; a null texture entry means that
                // shell adds no coordinates.
                faceMerger.MergeShell(inPoints[j], inFaces[j], inTCoords[j]);
            }

            oPoints = faceMerger.Vertices;
            oFaces = faceMerger.Faces;
            oTCoords = faceMerger.TextureCoordinates;
        }

        public static void AddFace(
          ref Point3[] vertices, ref Int32[] faceIndices,  ref TCoord[] textureCoords, 
          Point3[] faceVertices, Int32[] faceFaceIndices,  TCoord[] faceTextureCoords)
        {
            // The vertex count before appending is the offset for the new polygon's indices.
            var curIndCnt = vertices.Length;

            vertices = vertices.Concat(faceVertices).ToArray();

            // The first entry is kept as the polygon's vertex count and every later entry is
            // shifted: with 4 existing vertices, {3, 0, 1, 2} becomes {3, 4, 5, 6}.
            faceIndices = faceIndices.Concat(
                faceFaceIndices[0].ToOneItemArray().Concat(
                faceFaceIndices.Skip(1).Select(fi => fi + curIndCnt))).ToArray();

            textureCoords = textureCoords.Concat(faceTextureCoords).ToArray();
        }

        /// <summary>
        /// Accumulates output across repeated MergeShell calls; the point map persists between
        /// calls, so a point met in an earlier shell keeps its first index.
        /// </summary>
        public class ShellMerger
        {
            private Point3List _vertices;
            private List<Int32> _faces;
            private List<TCoord> _tcoords;
            private readonly bool _useExisting;
            /// <summary>
            /// Holds each stored point with its output index; filled and read only when
            /// deduplicating.
            /// </summary>
            private readonly Point3ShellMap _map = new Point3ShellMap();
            public ShellMerger(bool useExistingPoints)
            {
                _vertices = new Point3List();
                _faces = new List<Int32>();
                _tcoords = new List<TCoord>();
                _useExisting = useExistingPoints;
            }

            public Point3List Vertices
            {
                get { return _vertices; }
            }

            public List<Int32> Faces
            {
                get { return _faces; }
            }

            public List<TCoord> TextureCoordinates
            {
                get { return _tcoords; }
            }

            public void MergeShell(IEnumerable<Point3> points, IEnumerable<Int32> faces, IEnumerable<TCoord> texCoords = null)
            {
                MergeShell(points.ToArray(), faces.ToArray(), texCoords != null ? texCoords.ToArray() : null);
            }

            public void MergeShell(Point3[] points, Int32[] faces, TCoord[] texCoords = null)
            {
                //check if we are really using existing points
                if (_useExisting)
                {
                    // In both modes each input face entry produces exactly one output entry, so
                    // the capacity grows by faces.Length.
                    _faces.Capacity += faces.Length;

                    // j jumps past a count and its indices to the next count: for {3, 0, 1, 2, 4,
                    // ...} it reads three indices, then moves to j = 4.
                    for (var j = 0; j < faces.Length; j += faces[j] + 1)
                    {
                        _faces.Add(faces[j]); // count polygons at the front
                        for (var l = 1; l <= faces[j]; l++) // for each polygon...
                        {
                            Point3 point = points[faces[j + l]];
                            int resulted_index;
                            // On a point's first occurrence it gets the next output index and the
                            // texture coordinate at the same input index; later matches reuse that
                            // index and keep the first coordinate.
                            if (!_map.TryGetIndex(point, out resulted_index))
                            {
                                resulted_index = _vertices.Count;
                                _map.Add(point, resulted_index);
                                _vertices.Add(point); // store existing points

                                if (texCoords != null) _tcoords.Add(texCoords[faces[j + l]]);
                            }
                            _faces.Add(resulted_index);
                        }
                    }
                }
                else //here we can just add points:
                {
                    // The existing vertex count becomes the offset added to every index of this
                    // shell.
                    var curIndCnt = _vertices.Count;

                    _vertices.AddRange(points);

                    // Texture coordinates stay aligned with vertices only if every merged shell
                    // supplies them, or none does.
                    if (texCoords != null) _tcoords.AddRange(texCoords);

                    _faces.Capacity += faces.Length;

                    for (var j = 0; j < faces.Length; j += faces[j] + 1)
                    {
                        _faces.Add(faces[j]); // count polygons at the front
                        for (var l = 1; l <= faces[j]; l++) // for each polygon...
                        {
                            // With 10 vertices already stored, polygon {3, 0, 1, 2} is stored as
                            // {3, 10, 11, 12}.
                            _faces.Add(faces[j + l] + curIndCnt);
                        }
                    }
                }
            }
        }
    }
}
