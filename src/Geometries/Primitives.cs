/*
 * Builds polygon meshes for simple solids and surfaces, from boxes and extruded or revolved
 * profiles to a tessellated sphere. Each builder returns its vertices as a Point3 array and its
 * faces as one flat int array. In that array each face is its vertex count followed by that many
 * vertex indices, so a quad takes five ints. Rings of points on circles come from
 * Math2D.GeneratePointsOnCircle and are copied into preallocated arrays at fixed offsets, which
 * the face loops then address by arithmetic. Where a face would point the wrong way for a negative
 * height or a mirrored input, most builders reverse each face's index order instead of moving the
 * points.
 */
using QUADATO.Harness.MathLib.DataHolders;
using QUADATO.Harness.MathLib.Extensions;
using QUADATO.Harness.MathLib.Interpolation;
using QUADATO.Harness.MathLib.Lists;
using QUADATO.Harness.MathLib.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using static QUADATO.Harness.MathLib.Utils.MathUtils;

namespace QUADATO.Harness.MathLib.Geometries
{
    /// <summary>
    /// The methods share no state; each fills its out arrays only from its own arguments. Several
    /// store the same positions more than once, so that faces meeting at a sharp edge or at a cap
    /// reference different vertex indices.
    /// </summary>
    public static class Primitives
    {
        /// <summary>
        /// Builds an axis-aligned box from two opposite corners a and b, given in either order. The
        /// 24 points form six groups of four, one group per face, in the order z = a.z, z = b.z, x
        /// = a.x, x = b.x, y = a.y, y = b.y, so no two faces share an index. Corner a is point 0
        /// and corner b is point 6.
        /// </summary>
        public static void CreateBox(Point3 a, Point3 b, out Point3[] outPoints, out int[] outFaces)
        {
            var ps = new Point3List();

            ps.Add(new Point3(a.x, a.y, a.z));
            ps.Add(new Point3(b.x, a.y, a.z));
            ps.Add(new Point3(b.x, b.y, a.z));
            ps.Add(new Point3(a.x, b.y, a.z));

            ps.Add(new Point3(a.x, a.y, b.z));
            ps.Add(new Point3(b.x, a.y, b.z));
            ps.Add(new Point3(b.x, b.y, b.z));
            ps.Add(new Point3(a.x, b.y, b.z));

            ps.Add(new Point3(a.x, a.y, a.z));
            ps.Add(new Point3(a.x, b.y, a.z));
            ps.Add(new Point3(a.x, b.y, b.z));
            ps.Add(new Point3(a.x, a.y, b.z));

            ps.Add(new Point3(b.x, a.y, a.z));
            ps.Add(new Point3(b.x, b.y, a.z));
            ps.Add(new Point3(b.x, b.y, b.z));
            ps.Add(new Point3(b.x, a.y, b.z));

            ps.Add(new Point3(a.x, a.y, a.z));
            ps.Add(new Point3(b.x, a.y, a.z));
            ps.Add(new Point3(b.x, a.y, b.z));
            ps.Add(new Point3(a.x, a.y, b.z));

            ps.Add(new Point3(a.x, b.y, a.z));
            ps.Add(new Point3(b.x, b.y, a.z));
            ps.Add(new Point3(b.x, b.y, b.z));
            ps.Add(new Point3(a.x, b.y, b.z));

            outPoints = ps.ToArray();

            // Winding order depends on the orientation of the diagonal
            Vector3 dir = new Vector3(a, b);
            // Stays null only when no sign pattern below matches, as when a component of the
            // diagonal is NaN.
            outFaces = null;
            // Swapping a and b along one axis mirrors the box and turns every face inside out, so
            // the list depends on how many components of b − a are negative: none or two selects
            // the first list, one or three the second. A zero component passes both >= and <=, so
            // the first matching test decides. Example: a = (0,0,0) and b = (1,1,−1) give one
            // negative component and the second list.
            if ((dir.x >= 0 && dir.y >= 0 && dir.z >= 0) ||
                (dir.x <= 0 && dir.y <= 0 && dir.z >= 0) ||
                (dir.x <= 0 && dir.y >= 0 && dir.z <= 0) ||
                (dir.x >= 0 && dir.y <= 0 && dir.z <= 0))
            {
                outFaces = new int[]
                {
                    4,3,2,1,0,
                    4,4,5,6,7,
                    4,11,10,9,8,

                    4,12,13,14,15,
                    4,16,17,18,19,
                    4,23,22,21,20,
                };
            }
            else if ((dir.x >= 0 && dir.y >= 0 && dir.z <= 0) ||
                (dir.x <= 0 && dir.y <= 0 && dir.z <= 0) ||
                (dir.x <= 0 && dir.y >= 0 && dir.z >= 0) ||
                (dir.x >= 0 && dir.y <= 0 && dir.z >= 0))
            {
                // Same six quads as the first list, with each face's index order reversed.
                outFaces = new int[]
                {
                    4,0,1,2,3,
                    4,7,6,5,4,
                    4,8,9,10,11,

                    4,15,14,13,12,
                    4,19,18,17,16,
                    4,20,21,22,23,
                };
            }
        }

        /// <summary>
        /// Builds a cone whose base circle of the given radius lies at z = 0 and whose tip lies at
        /// z = height on the z axis. Side rings are stacked from the base upward, and then the base
        /// ring is stored once more for a flat cap. The point array therefore holds numLayers + 1
        /// rings, and the face array holds the side quads followed by one cap polygon.
        /// </summary>
        public static void CreateCone(float radius, float height, int numsides, out Point3[] outPoints, out int[] outFaces)
        {
            // Do tapered layer by layer, with radii decrementing by factors of two
            int numLayers = numsides / 4;
            // The side uses numsides / 4 rings, with at least two: the base ring and the tip ring.
            // Example: numsides = 16 gives four rings.
            if (numLayers < 2)
                numLayers = 2;
            int numPointsInLayer = numsides;
            // Each ring has numsides points, raised to four for smaller inputs.
            if (numPointsInLayer < 4)
                numPointsInLayer = 4;

            Point3[] ps = new Point3[(numLayers + 1) * numPointsInLayer];
            // Holds numLayers − 1 bands of numPointsInLayer quads at five ints each, plus the cap
            // polygon: its count and numPointsInLayer indices.
            int[] fs = new int[numPointsInLayer + 1 + 5 * (numLayers - 1) * numPointsInLayer];

            Point3 pt = new Point3();
            for (int i = 0; i < numLayers; i++)
            {
                // d = 1 − 1/2^i places ring i at z = height·d with radius radius·(1 − d), so each
                // step halves the remaining distance to the tip. Example with four layers: d = 0,
                // 0.5, 0.75 and then 1 (forced below), giving radii r, r/2, r/4 and 0 at z = 0,
                // h/2, 3h/4 and h.
                float d = (float)(1.0 - 1.0 / Math.Pow(2, i));
                // Forcing d to 1 puts the last ring exactly at the tip with radius zero. All its
                // points coincide, so each quad of the top band has two coincident corners.
                if (i == numLayers - 1)
                    d = 1.0f;
                pt.z = height * d;
                Array.Copy(Math2D.GeneratePointsOnCircle(pt, radius - radius * d, numPointsInLayer), 0, ps, i * numPointsInLayer, numPointsInLayer);
            }

            // Last layer is at z = 0
            pt.z = 0;
            // Stored apart from ring 0, which holds the same positions, so that the cap shares no
            // indices with the side.
            Array.Copy(Math2D.GeneratePointsOnCircle(pt, radius, numPointsInLayer), 0, ps, numLayers * numPointsInLayer, numPointsInLayer);

            // Faces
            fs[5 * (numLayers - 1) * numPointsInLayer] = numPointsInLayer;
            // The quad for band i and step j uses ring i at j and j + 1, then ring i + 1 at j + 1
            // and j; the modulo closes the ring after the last point. For a negative height the
            // same four indices go into the slots in reverse order, which reverses the facing of
            // every side quad.
            for (int i = 0; i < numLayers - 1; i++)
                for (int j = 0; j < numPointsInLayer; j++)
                {
                    fs[(i * numPointsInLayer + j) * 5 + 0] = 4;
                    if (height < 0)
                    {
                        fs[(i * numPointsInLayer + j) * 5 + 3] = i * numPointsInLayer + j;
                        fs[(i * numPointsInLayer + j) * 5 + 2] = i * numPointsInLayer + (j + 1) % numPointsInLayer;
                        fs[(i * numPointsInLayer + j) * 5 + 1] = (i + 1) * numPointsInLayer + (j + 1) % numPointsInLayer;
                        fs[(i * numPointsInLayer + j) * 5 + 4] = (i + 1) * numPointsInLayer + j;
                    }
                    else
                    {
                        fs[(i * numPointsInLayer + j) * 5 + 4] = i * numPointsInLayer + j;
                        fs[(i * numPointsInLayer + j) * 5 + 1] = i * numPointsInLayer + (j + 1) % numPointsInLayer;
                        fs[(i * numPointsInLayer + j) * 5 + 2] = (i + 1) * numPointsInLayer + (j + 1) % numPointsInLayer;
                        fs[(i * numPointsInLayer + j) * 5 + 3] = (i + 1) * numPointsInLayer + j;
                    }
                }
            // The cap indices cover the stored base copy, starting at numLayers·numPointsInLayer.
            // They run back to front for a non-negative height and in stored order for a negative
            // one, which matches the flip of the side quads. Example: four points with height > 0
            // give b+3, b+2, b+1, b, where b is the copy's start.
            for (int i = 0; i < numPointsInLayer; i++)
            {
                if (height < 0)
                    fs[(numLayers - 1) * numPointsInLayer * 5 + i + 1] = numLayers * numPointsInLayer + i;
                else
                    fs[(numLayers - 1) * numPointsInLayer * 5 + (numPointsInLayer - 1 - i) + 1] = numLayers * numPointsInLayer + i;
            }

            outPoints = ps;
            outFaces = fs;
        }

        /// <summary>
        /// Builds a closed cylinder around the z axis from z = 0 to z = height. Four rings are
        /// stored: bottom and top at 0 and numsides for the side quads, and copies of bottom and
        /// top at 2·numsides and 3·numsides for the two caps.
        /// </summary>
        public static void CreateCylinder(float radius, float height, int numsides, out Point3[] outPoints, out int[] outFaces)
        {
            Point3[] ps = new Point3[numsides * 4];
            // Holds numsides side quads at five ints each, then two cap polygons of numsides + 1
            // ints each.
            int[] fs = new int[numsides * 5 + 2 * (numsides + 1)];

            // Generate the point arrays: numsides for each cap and numsides*2 for the body
            Point3[] bottomPs = Math2D.GeneratePointsOnCircle(new Point3(0, 0, 0), radius, numsides);
            Array.Copy(bottomPs, 0, ps, 0, numsides);
            Array.Copy(bottomPs, 0, ps, numsides * 2, numsides);
            Point3[] topPs = Math2D.GeneratePointsOnCircle(new Point3(0, 0, height), radius, numsides);
            Array.Copy(topPs, 0, ps, numsides, numsides);
            Array.Copy(topPs, 0, ps, numsides * 3, numsides);

            // Generate the face arrays
            fs[numsides * 5] = numsides;
            // The bottom cap fills entries 5·numsides through 6·numsides, so the top cap's count
            // goes right after it. Example: numsides = 8 puts the two counts at 40 and 49, with
            // the bottom cap's indices at 41 to 48.
            fs[numsides * 6 + 1] = numsides;
            for (int i = 0; i < numsides; i++)
            {
                fs[i * 5] = 4;
                // A negative height puts the top ring below the bottom one, so every side quad
                // gets its indices in reverse order. The two caps also swap which of them is
                // listed back to front, which keeps them winding opposite to each other.
                if (height < 0)
                {
                    fs[i * 5 + 3] = i;
                    fs[i * 5 + 2] = (i + 1) % numsides;
                    fs[i * 5 + 1] = numsides + (i + 1) % numsides;
                    fs[i * 5 + 4] = numsides + i;

                    fs[numsides * 5 + i + 1] = numsides * 2 + i;
                    fs[numsides * 6 + i + 2] = numsides * 3 + (numsides - i - 1);
                }
                else
                {
                    fs[i * 5 + 4] = i;
                    fs[i * 5 + 1] = (i + 1) % numsides;
                    fs[i * 5 + 2] = numsides + (i + 1) % numsides;
                    fs[i * 5 + 3] = numsides + i;

                    fs[numsides * 5 + i + 1] = numsides * 2 + (numsides - i - 1);
                    fs[numsides * 6 + i + 2] = numsides * 3 + i;
                }
            }

            outPoints = ps;
            outFaces = fs;
        }

        /// <summary>
        /// Builds the upper half of a sphere of the given radius centred at the origin. One flat
        /// polygon closes the open base and another closes the highest ring. numsides must be at
        /// least 2: with fewer, numLayers is 0, the array sizes go negative and the allocation
        /// throws.
        /// </summary>
        public static void CreateHemisphere(float radius, int numsides, out Point3[] outPoints, out int[] outFaces)
        {
            // This creates points along a circle for each layer of the half sphere
            int numLayers = numsides / 2;
            int numPointsInLayer = numsides;
            Point3[] ps = new Point3[(numLayers + 1) * numPointsInLayer];
            int[] fs = new int[(numPointsInLayer + 1) * 2 + 5 * (numLayers - 1) * numPointsInLayer];

            Point3 pt = new Point3();
            for (int i = 0; i < numLayers; i++)
            {
                // Layer i sits at elevation angle i·(π/2)/numLayers, so the angles stop one step
                // short of π/2 and no ring lies on the pole. Example: numsides = 8 gives four
                // rings at 0°, 22.5°, 45° and 67.5°, each with radius r·cos and height r·sin of
                // its angle.
                float ang = i * 0.5f * (float)Math.PI / numLayers;
                pt.z = radius * MathUtils.Sin(ang);
                Array.Copy(Math2D.GeneratePointsOnCircle(pt, radius * (float)Math.Cos(ang), numPointsInLayer), 0, ps, i * numPointsInLayer, numPointsInLayer);
            }

            // Duplicate the base layer for the bottom cap
            Array.Copy(ps, 0, ps, numLayers * numPointsInLayer, numPointsInLayer);

            // Faces
            for (int i = 0; i < numLayers - 1; i++)
                for (int j = 0; j < numPointsInLayer; j++)
                {
                    // The quad between ring i and ring i + 1 is written as (i+1, j), (i, j), (i,
                    // j+1), (i+1, j+1), with the modulo closing each ring.
                    fs[(i * numPointsInLayer + j) * 5 + 0] = 4;
                    fs[(i * numPointsInLayer + j) * 5 + 2] = i * numPointsInLayer + j;
                    fs[(i * numPointsInLayer + j) * 5 + 3] = i * numPointsInLayer + (j + 1) % numPointsInLayer;
                    fs[(i * numPointsInLayer + j) * 5 + 4] = (i + 1) * numPointsInLayer + (j + 1) % numPointsInLayer;
                    fs[(i * numPointsInLayer + j) * 5 + 1] = (i + 1) * numPointsInLayer + j;
                }

            // Bottom and top cap polygons
            fs[5 * (numLayers - 1) * numPointsInLayer] = numPointsInLayer;
            // The top cap's count follows the bottom cap's numPointsInLayer + 1 entries.
            fs[5 * (numLayers - 1) * numPointsInLayer + numPointsInLayer + 1] = numPointsInLayer;
            for (int i = 0; i < numPointsInLayer; i++)
            {
                // The bottom cap reads the duplicated base ring back to front, and the top cap
                // reads the highest ring (numLayers − 1) in stored order, so the two caps wind in
                // opposite directions.
                fs[(numLayers - 1) * numPointsInLayer * 5 + i + 1] = numPointsInLayer * numLayers + (numPointsInLayer - i - 1);
                fs[(numLayers - 1) * numPointsInLayer * 5 + i + 1 + numPointsInLayer + 1] = numPointsInLayer * (numLayers - 1) + i;
            }

            outPoints = ps;
            outFaces = fs;
        }

        /// <summary>
        /// Builds a sphere from an icosahedron: each of its 20 triangles is tessellated at the
        /// given level by Interpolation.TesselateCurvedTriangle. The points that neighbouring
        /// triangles produce along their shared edges are then merged. Normals come back alongside
        /// the points and are reduced together with them.
        /// </summary>
        public static void CreateSphere(float radius, int level, out Point3[] outPoints, out int[] outFaces, out Vector3[] outNormals)
        {
            // The inverse of the golden ratio
            float subdvisionFactor = (float)(2.0 / (1.0 + Math.Sqrt(5.0)));

            // 12 original points
            Point3[] points = new Point3[12]
            {
                new Point3(0, 1, subdvisionFactor),
                new Point3(1, subdvisionFactor, 0),
                new Point3(subdvisionFactor, 0, 1),

                new Point3(0, -1, -subdvisionFactor),
                new Point3(-1, -subdvisionFactor, 0),
                new Point3(-subdvisionFactor, 0, -1),

                new Point3(0, 1, -subdvisionFactor),
                new Point3(1, -subdvisionFactor, 0),
                new Point3(subdvisionFactor, 0, -1),

                new Point3(0, -1, subdvisionFactor),
                new Point3(-1, subdvisionFactor, 0),
                new Point3(-subdvisionFactor, 0, 1)
            };

            // 20 triangles
            int[] prevFaces = new int[]
            {
                0, 6, 10,
                0, 10, 11,
                0, 11, 2,
                0, 2,  1,
                0, 1,  6,
                3, 9,  4,
                3, 4,  5,
                3, 5,  8,
                3, 8,  7,
                3, 7,  9,
                2, 9,  7,
                2, 7,  1,
                1, 7,  8,
                1, 8,  6,
                6, 8,  5,
                6, 5,  10,
                10, 5, 4,
                10, 4, 11,
                11, 4, 9,
                11, 9, 2
            };

            // Calculate number of vertices (triangular numbers)
            int numVertices = (level + 1) * (level + 2) / 2;

            // Start loop triangles
            List<Point3> curPoints = new List<Point3>(numVertices);
            // Reserves level² small triangles per original face, times 20 faces, at four ints each
            // (a count plus three indices). The point capacity only covers one tessellated
            // triangle, (level + 1)(level + 2)/2 points, and the lists grow past it. Example:
            // level 4 gives 15 points and 1280 ints.
            List<int> curFaces = new List<int>(level * level * 20 * 4);
            List<Vector3> curNormals = new List<Vector3>(numVertices);

            // For each corner, the normal passed is the vector from the origin to that corner. All
            // three lists are appended to in place, one triangle after another.
            for (int i = 0; i < 20; i++)
                Interpolation.Interpolation.TesselateCurvedTriangle(points[prevFaces[i * 3]], points[prevFaces[i * 3 + 1]], points[prevFaces[i * 3 + 2]],
                    new Vector3(Point3.Zero, points[prevFaces[i * 3]]), new Vector3(Point3.Zero, points[prevFaces[i * 3 + 1]]), new Vector3(Point3.Zero, points[prevFaces[i * 3 + 2]]),
                    level, radius, curPoints, curFaces, curNormals);

            // Remove the vertices duplicated along the shared triangle edges

            List<Point3> uniqPts = new List<Point3>(curPoints.Count);
            List<int> uniqFaces = new List<int>(curFaces.Count);
            List<Vector3> uniqNs = new List<Vector3>(curNormals.Count);
            // cpFaces maps each raw point index to its index in uniqPts, and −1 marks a point that
            // is not yet mapped.
            int[] cpFaces = new int[curPoints.Count];
            for (int i = 0; i < cpFaces.Length; i++) cpFaces[i] = -1;

            // Quadratic pass: point i, if unmapped, becomes a new unique point at index
            // uniqPts.Count, and every later equal point that is still unmapped is mapped to that
            // same index. Example: raw points A, B, A', where A' equals A, map to 0, 1, 0. Only A
            // and B are kept, together with the normals of their first occurrences.
            for (int i = 0; i < curPoints.Count; i++)
            {
                int index = uniqPts.Count;

                for (int j = i + 1; j < curPoints.Count; j++)
                {
                    if (Math3D.PointEqual(curPoints[i], curPoints[j]) && cpFaces[j] == -1)
                        cpFaces[j] = index;
                }

                if (cpFaces[i] == -1)
                {
                    cpFaces[i] = index;
                    uniqPts.Add(curPoints[i]);
                    uniqNs.Add(curNormals[i]);
                }
            }
            // Faces are read in groups of four, a count and then three raw indices. The count is
            // written as 3, and each index is replaced through cpFaces.
            for (int i = 0; i < curFaces.Count; i++)
            {
                if (i % 4 == 0)
                    uniqFaces.Add(3);
                else
                    uniqFaces.Add(cpFaces[curFaces[i]]);
            }
            outPoints = uniqPts.ToArray();
            outFaces = uniqFaces.ToArray();
            outNormals = uniqNs.ToArray();
        }

        /// <summary>
        /// Builds a hollow cylinder between radiusIn and radiusOut from z = 0 to z = height. Each
        /// radius gets four rings laid out as in the cylinder (bottom, top, bottom copy, top copy):
        /// outer rings in ps1 and inner rings in ps2. ps2 is appended after ps1, so inner indices
        /// are offset by numvertsingroup = 4·numsides.
        /// </summary>
        public static void CreateTube(float radiusIn, float radiusOut, float height, int numsides, out Point3[] outPoints, out int[] outFaces)
        {
            int numfacesingroup = numsides * 5;
            int numvertsingroup = numsides * 4;
            Point3[] ps1 = new Point3[numvertsingroup];
            Point3[] ps2 = new Point3[numvertsingroup];
            // Holds four groups of numsides quads: the outer wall, the inner wall, the top annulus
            // and the bottom annulus.
            int[] fs = new int[numfacesingroup * 4];

            // Create points for the outer and inner walls
            Point3 pt0 = new Point3(0.0f, 0.0f, 0.0f);
            {
                Point3[] pts = Math2D.GeneratePointsOnCircle(pt0, radiusOut, numsides);
                Array.Copy(pts, 0, ps1, 0, numsides);
                Array.Copy(pts, 0, ps1, numsides * 2, numsides);
            }
            {
                Point3[] pts = Math2D.GeneratePointsOnCircle(pt0, radiusIn, numsides);
                Array.Copy(pts, 0, ps2, 0, numsides);
                Array.Copy(pts, 0, ps2, numsides * 2, numsides);
            }
            Point3 pt = new Point3(0.0f, 0.0f, height);
            {
                Point3[] pts = Math2D.GeneratePointsOnCircle(pt, radiusOut, numsides);
                Array.Copy(pts, 0, ps1, numsides, numsides);
                Array.Copy(pts, 0, ps1, numsides * 3, numsides);
                pts = Math2D.GeneratePointsOnCircle(pt, radiusIn, numsides);
                Array.Copy(pts, 0, ps2, numsides, numsides);
                Array.Copy(pts, 0, ps2, numsides * 3, numsides);
            }

            // Faces
            for (int i = 0; i < numsides; i++)
            {
                fs[i * 5] = 4;
                fs[numfacesingroup + i * 5] = 4;
                // The inner wall follows the outer wall's pattern with the index order reversed,
                // so it winds opposite to the outer wall. A negative height reverses every quad in
                // all four groups.
                if (height < 0)
                {
                    fs[i * 5 + 3] = i;
                    fs[i * 5 + 2] = (i + 1) % numsides;
                    fs[i * 5 + 1] = numsides + (i + 1) % numsides;
                    fs[i * 5 + 4] = numsides + i;
                    fs[numfacesingroup + i * 5 + 4] = numvertsingroup + i;
                    fs[numfacesingroup + i * 5 + 1] = numvertsingroup + (i + 1) % numsides;
                    fs[numfacesingroup + i * 5 + 2] = numvertsingroup + numsides + (i + 1) % numsides;
                    fs[numfacesingroup + i * 5 + 3] = numvertsingroup + numsides + i;

                    // Each top-annulus quad joins the top copy of the outer ring (from 3·numsides)
                    // to the top copy of the inner ring (from 3·numsides + 4·numsides).
                    fs[numfacesingroup * 2 + i * 5] = 4;
                    fs[numfacesingroup * 2 + i * 5 + 3] = 3 * numsides + numvertsingroup + i;
                    fs[numfacesingroup * 2 + i * 5 + 4] = 3 * numsides + numvertsingroup + (i + 1) % numsides;
                    fs[numfacesingroup * 2 + i * 5 + 1] = 3 * numsides + (i + 1) % numsides;
                    fs[numfacesingroup * 2 + i * 5 + 2] = 3 * numsides + i;

                    // Each bottom-annulus quad joins the bottom copies of the two rings, at
                    // 2·numsides and 2·numsides + 4·numsides.
                    fs[numfacesingroup * 3 + i * 5] = 4;
                    fs[numfacesingroup * 3 + i * 5 + 2] = 2 * numsides + numvertsingroup + i;
                    fs[numfacesingroup * 3 + i * 5 + 1] = 2 * numsides + numvertsingroup + (i + 1) % numsides;
                    fs[numfacesingroup * 3 + i * 5 + 4] = 2 * numsides + (i + 1) % numsides;
                    fs[numfacesingroup * 3 + i * 5 + 3] = 2 * numsides + i;
                }
                else
                {
                    fs[i * 5 + 4] = i;
                    fs[i * 5 + 1] = (i + 1) % numsides;
                    fs[i * 5 + 2] = numsides + (i + 1) % numsides;
                    fs[i * 5 + 3] = numsides + i;
                    fs[numfacesingroup + i * 5 + 3] = numvertsingroup + i;
                    fs[numfacesingroup + i * 5 + 2] = numvertsingroup + (i + 1) % numsides;
                    fs[numfacesingroup + i * 5 + 1] = numvertsingroup + numsides + (i + 1) % numsides;
                    fs[numfacesingroup + i * 5 + 4] = numvertsingroup + numsides + i;

                    fs[numfacesingroup * 2 + i * 5] = 4;
                    fs[numfacesingroup * 2 + i * 5 + 3] = 3 * numsides + numvertsingroup + i;
                    fs[numfacesingroup * 2 + i * 5 + 2] = 3 * numsides + numvertsingroup + (i + 1) % numsides;
                    fs[numfacesingroup * 2 + i * 5 + 1] = 3 * numsides + (i + 1) % numsides;
                    fs[numfacesingroup * 2 + i * 5 + 4] = 3 * numsides + i;

                    fs[numfacesingroup * 3 + i * 5] = 4;
                    fs[numfacesingroup * 3 + i * 5 + 4] = 2 * numsides + numvertsingroup + i;
                    fs[numfacesingroup * 3 + i * 5 + 1] = 2 * numsides + numvertsingroup + (i + 1) % numsides;
                    fs[numfacesingroup * 3 + i * 5 + 2] = 2 * numsides + (i + 1) % numsides;
                    fs[numfacesingroup * 3 + i * 5 + 3] = 2 * numsides + i;
                }
            }

            Point3List ps = new Point3List();
            ps.AddRange(ps1);
            ps.AddRange(ps2);

            outPoints = ps.ToArray();
            outFaces = fs;
        }

        /// <summary>
        /// Builds one quad of sizeX by sizeY centred on the origin in the z = 0 plane. Its texture
        /// coordinates run from 0 to 1 across it, corner by corner in the same order as the points.
        /// </summary>
        public static void CreatePlane(float sizeX, float sizeY, out Point3[] outPoints, out int[] outFaces, out TCoord[] texCoords)
        {
            float hsx = (float)(0.5 * sizeX);
            float hsy = (float)(0.5 * sizeY);
            List<Point3> pns = new List<Point3>();
            pns.Add(new Point3(-hsx, -hsy, 0));
            pns.Add(new Point3(+hsx, -hsy, 0));
            pns.Add(new Point3(+hsx, +hsy, 0));
            pns.Add(new Point3(-hsx, +hsy, 0));

            outPoints = pns.ToArray();
            outFaces = new int[]
            {
                4, 0, 1, 2, 3
            };
            texCoords = new TCoord[]
            {
                new TCoord(0, 0),
                new TCoord(1, 0),
                new TCoord(1, 1),
                new TCoord(0, 1)
            };
        }

        /// <summary>
        /// Extrudes a closed polygon along z: the input points form the bottom as given, and copies
        /// with the same X and Y and z set to height form the top. Six copies of the outline are
        /// stored (bottom, top, bottom, top for the walls, then bottom, top for the caps), so walls
        /// and caps never share an index. With fewer than three points, both outputs are returned
        /// null.
        /// </summary>
        public static void CreateProtrusion(Point3[] crossSection, float height, out Point3[] outPoints, out int[] outFaces)
        {
            outPoints = null;
            outFaces = null;
            int numPoints = crossSection.Length;

            // <3 points - no area
            if (numPoints < 3)
                return;

            // A negative signed area and a non-positive height each reverse the winding, and
            // together they cancel, hence the XOR below. A height of exactly zero counts as
            // non-positive.
            bool crossClock = Math2D.SignedPolygonArea(crossSection) < 0;
            bool heightPositive = height > 0;

            outPoints = new Point3[numPoints * 6];
            // Holds numPoints wall quads plus two cap polygons; the top cap's count sits at
            // 6·numPoints + 1, after the bottom cap.
            outFaces = new int[numPoints * 5 + 2 * (numPoints + 1)];

            // Points
            Array.Copy(crossSection, 0, outPoints, 0, numPoints);
            Array.Copy(crossSection, 0, outPoints, numPoints * 2, numPoints);
            Array.Copy(crossSection, 0, outPoints, numPoints * 4, numPoints);
            Point3[] topPoints = new Point3[numPoints];
            for (int i = 0; i < crossSection.Length; i++)
            {
                topPoints[i] = new Point3(crossSection[i].X, crossSection[i].Y, height);
            }
            Array.Copy(topPoints, 0, outPoints, numPoints, numPoints);
            Array.Copy(topPoints, 0, outPoints, numPoints * 3, numPoints);
            Array.Copy(topPoints, 0, outPoints, numPoints * 5, numPoints);

            // Faces
            outFaces[numPoints * 5] = numPoints;
            outFaces[numPoints * 6 + 1] = numPoints;

            for (int i = 0; i < numPoints; i++)
            {
                outFaces[i * 5] = 4;
                // Each wall quad takes its point i from copies 2 and 3 and its point i + 1 from
                // copies 0 and 1, so adjacent walls never share an index. Example: with numPoints
                // = 4 and the XOR true, wall 0 is 5, 1, 8, 12.
                if (crossClock ^ heightPositive)
                {
                    outFaces[i * 5 + 3] = numPoints * 2 + i;
                    outFaces[i * 5 + 2] = (i + 1) % numPoints;
                    outFaces[i * 5 + 1] = numPoints + (i + 1) % numPoints;
                    outFaces[i * 5 + 4] = numPoints * 3 + i;

                    // The bottom cap comes from copy 4 and the top cap from copy 5, with one of
                    // them back to front so the two wind opposite ways.
                    outFaces[numPoints * 5 + i + 1] = numPoints * 4 + i;
                    outFaces[numPoints * 6 + i + 2] = numPoints * 5 + (numPoints - i - 1);
                }
                else
                {
                    outFaces[i * 5 + 4] = numPoints * 2 + i;
                    outFaces[i * 5 + 1] = (i + 1) % numPoints;
                    outFaces[i * 5 + 2] = numPoints + (i + 1) % numPoints;
                    outFaces[i * 5 + 3] = numPoints * 3 + i;

                    outFaces[numPoints * 5 + i + 1] = numPoints * 4 + (numPoints - i - 1);
                    outFaces[numPoints * 6 + i + 2] = numPoints * 5 + i;
                }
            }
        }

        /// <summary>
        /// Revolves a profile given in the XZ plane (x as distance from the axis, z as height)
        /// around the z axis from startAngle to endAngle, in radians. The points are numsides rings
        /// plus one ring at endAngle; that whole set is then repeated at offset csrOff, and a
        /// partial revolution also appends a start ring and an end ring for its caps. Each side
        /// quad takes profile point j from the first set and point j + 1 from the second.
        /// </summary>
        public static void CreateRevolvedProtrusion(Point3List crossSection, float startAngle, float endAngle, int numsidesFull, out Point3[] outPoints, out int[] outFaces, Func<Point3[], int[], int[]> triangulation)
        {
            outPoints = null;
            outFaces = null;

            // <3 points - no area
            if (crossSection.Count < 3)
                return;

            float angleSum = endAngle - startAngle;
            // A difference that is a multiple of 2π, including zero, counts as a full turn. A full
            // turn is closed by wrapping ring indices instead of adding end caps.
            bool isFullCircle = (angleSum % (float)(Math.PI * 2)).EqualsWithEps(0f);
            // When both ends of the profile lie on the axis, the closing edge between them runs
            // along the axis and gets no face, and the bands touching the axis become triangles.
            bool hasOnAxisStart = crossSection[0].x.IsCloseToZero()
                && crossSection[crossSection.Count - 1].x.IsCloseToZero();

            // The swap keeps angleSum non-negative, so rings always run from the smaller angle to
            // the larger.
            if (angleSum < 0)
            {
                var tmp = endAngle;
                endAngle = startAngle;
                startAngle = tmp;
                angleSum = -angleSum;
            }

            // Ensure a counter-clockwise polygon
            var csX0Z = crossSection.Select(p => new Point3(p.x, p.z, 0)).ToArray();
            // The orientation test treats x and z as 2D coordinates; a positive signed area
            // reverses the profile.
            if (Math2D.SignedPolygonArea(csX0Z) > 0)
                crossSection.Reverse();

            // A partial turn gets sides in proportion to its angle, rounded up. Subtracting
            // EPSILON first stops an exact multiple from rounding up one extra through float
            // error. Example: angleSum = π and numsidesFull = 12 give 6 − ε, so 6 sides.
            var numsides = isFullCircle ? numsidesFull : (int)Math.Ceiling(angleSum / (float)(Math.PI * 2) * numsidesFull - Constants.EPSILON);

            // Points
            Point3List ptList = new Point3List(numsides * crossSection.Count);

            int crossCount = crossSection.Count;

            // x = cos(tr) * x1d
            // y = sin(tr) * x1d
            // z = z1d
            for (int i = 0; i < numsides; i++)
            {
                // Rings 0 to numsides − 1 are spaced evenly from startAngle; the closing ring
                // below is computed from endAngle itself.
                float transRot = i * angleSum / numsides + startAngle;
                float sx = Sin(transRot);
                float cx = Cos(transRot);
                for (int j = 0; j < crossCount; j++)
                {
                    ptList.Add(new Point3(cx * crossSection[j].x, sx * crossSection[j].x, crossSection[j].z));
                }
            }

            // For a full turn this ring coincides with ring 0, and the face loops never reference
            // it because they wrap to ring 0 instead.
            float rot = endAngle;
            float sx2 = Sin(rot);
            float cx2 = Cos(rot);
            for (int j = 0; j < crossCount; j++)
            {
                ptList.Add(new Point3(cx2 * crossSection[j].x, sx2 * crossSection[j].x, crossSection[j].z));
            }
            // Reserves room for the repeated set and the two cap rings, then copies all (numsides
            // + 1)·crossCount points once more; that count is csrOff below.
            ptList.Capacity = 2 * ptList.Count + 2 * crossCount;
            for (int i = 0; i < (numsides + 1) * crossCount; i++)
            {
                ptList.Add(ptList[i]);
            }

            if (!isFullCircle)
            {
                // The start cap takes ring 0, the ring at startAngle, from the first set.
                for (int i = 0; i < crossCount; i++)
                {
                    ptList.Add(ptList[i]);
                }
                // At the first step Count is 2·csrOff + k, so Count − 2k is 2·csrOff − k, the
                // start of the repeated set's endAngle ring, and the read index advances by one
                // with each point added. The start cap therefore uses 2·csrOff to 2·csrOff + k −
                // 1, and the end cap uses the next k points.
                for (int i = 0; i < crossCount; i++)
                {
                    ptList.Add(ptList[ptList.Count - (2 * crossSection.Count)]);
                }
            }

            outPoints = ptList.ToArray();

            // Faces
            int k = crossSection.Count;
            int csrOff = (numsides + 1) * crossSection.Count;

            List<int> faces;

            if (hasOnAxisStart)
            {
                // Each ring gets k − 3 quads for the profile edges from point 1 to point k − 2,
                // plus two triangles of four ints each for the edges that touch the axis points 0
                // and k − 1. Example: k = 5 gives 2 quads and 2 triangles, 18 ints per ring.
                faces = new List<int>(new int[((k - 3) * 5 + 4 + 4) * numsides]);

                for (int j = 1; j < k - 2; j++)
                {
                    for (int i = 0; i < numsides; i++)
                    {
                        // This is the quad for profile edge j to j + 1 between ring i and the next
                        // ring, which wraps to ring 0 on a full turn. Offsets start at j − 1
                        // because edge 0 is covered by a triangle.
                        int offSet = (j + i * (k - 3) - 1) * 5;
                        faces[offSet] = 4;
                        faces[offSet + 1] = j + k * i;
                        faces[offSet + 4] = j + k * i + 1 + csrOff;
                        faces[offSet + 3] = j + k * (isFullCircle ? (i + 1) % numsides : i + 1) + csrOff + 1;
                        faces[offSet + 2] = j + k * (isFullCircle ? (i + 1) % numsides : i + 1);
                    }
                }
                for (int i = 0; i < numsides; i++)
                {
                    // The triangles follow all the quads. The first fans from index 0 (point 0 of
                    // ring 0), since every ring's point 0 lies on the axis at the same position.
                    // The second uses index k − 1 the same way, joined to point k − 2 of ring i
                    // and of the next ring.
                    var offset = i * 8 + numsides * (k - 3) * 5;
                    faces[offset] = 3;
                    faces[offset + 1] = 0;
                    faces[offset + 3] = i * k + 1 + csrOff;
                    faces[offset + 2] = (isFullCircle ? (i + 1) % numsides : i + 1) * k + 1 + csrOff;

                    faces[offset + 4] = 3;
                    faces[offset + 5] = (isFullCircle ? (i + 1) % numsides + 1 : i + 2) * k - 2;
                    faces[offset + 7] = (i + 1) * k - 2;
                    faces[offset + 6] = k - 1;
                }
            }
            else
            {
                // Every profile edge, including the closing edge from point k − 1 back to 0, gets
                // one quad per ring: k·numsides quads in all.
                faces = new List<int>(new int[k * numsides * 5]);

                for (int j = 0; j < k; j++)
                {
                    for (int i = 0; i < numsides; i++)
                    {
                        int offSet = (j + i * k) * 5;
                        faces[offSet] = 4;

                        faces[offSet + 1] = j + k * i;
                        faces[offSet + 4] = (j + 1) % k + k * i + csrOff;
                        faces[offSet + 3] = (j + 1) % k + k * (isFullCircle ? (i + 1) % numsides : i + 1) + csrOff;
                        faces[offSet + 2] = j + k * (isFullCircle ? (i + 1) % numsides : i + 1);
                    }
                }
            }

            // End caps of a partial revolution
            if (!isFullCircle && triangulation != null)
            {
                int curFace = 0;
                // Holds two polygons of k indices, with their counts at 0 and k + 1: the start cap
                // in stored order and the end cap back to front, so they wind in opposite ways.
                // Example: k = 3 gives 3, s, s+1, s+2, 3, s+5, s+4, s+3, with s = 2·csrOff.
                var newTriFaces = new int[k * 2 + 2];
                newTriFaces[0] = newTriFaces[k + 1] = k;

                // k to 0 for inverse face direction
                for (int i = k - 1; i >= 0; i--)
                {
                    newTriFaces[++curFace] = csrOff * 2 + k - i - 1;
                    newTriFaces[curFace + k + 1] = csrOff * 2 + k + i;
                }

                // The callback receives all output points and the two cap polygons, and its result
                // is appended unchanged, so it has to return the same count-prefixed layout.
                // Without a callback a partial revolution stays open at both ends, although the
                // cap points are still in outPoints.
                faces.AddRange(triangulation(outPoints, newTriFaces));
            }

            outFaces = faces.ToArray();
        }

        /// <summary>
        /// Builds a torus around the z axis as a (numsides + 1) by (numsides + 1) grid of vertices
        /// with normals and texture coordinates, followed by numsides² quads. The last row and
        /// column repeat the first positions at angle 2π, so u can span the full 0 to 1 and the
        /// seam's two sides have separate indices.
        /// </summary>
        public static void CreateTorus(float majorRadius, float minorRadius, int numsides, out Point3[] outPoints, out int[] outFaces, out Vector3[] outNormals, out TCoord[] outTextureCoords)
        {
            int nReps = numsides;
            int nRadSegs = numsides;

            outNormals = new Vector3[(nReps + 1) * (nRadSegs + 1)];
            outPoints = new Point3[outNormals.Length];
            outTextureCoords = new TCoord[outNormals.Length];

            const double _2pi = Math.PI * 2.0;
            for (int nRep = 0; nRep <= nReps; nRep++)
            {
                // Create a single ring of vertices at the prescribed angle
                double phi = nRep * (_2pi / nReps);
                // This is the centre of the tube's cross-section circle at this angle; each normal
                // is the direction from it to the vertex.
                Point3 cpoint = new Point3((float)(majorRadius * Math.Cos(phi)), (float)(majorRadius * Math.Sin(phi)), 0.0f);

                for (int nSide = 0; nSide <= nRadSegs; nSide++)
                {
                    // theta starts at π, so nSide = 0 lies on the inner side of the tube, at
                    // distance majorRadius − minorRadius from the axis.
                    double theta = nSide * (_2pi / nRadSegs) + Math.PI;
                    int index = nRep * (nRadSegs + 1) + nSide;

                    outPoints[index].x = (float)((majorRadius + minorRadius * Math.Cos(theta)) * Math.Cos(phi));
                    outPoints[index].y = (float)((majorRadius + minorRadius * Math.Cos(theta)) * Math.Sin(phi));
                    outPoints[index].z = (float)(minorRadius * Math.Sin(theta));

                    outNormals[index] = outPoints[index] - cpoint;
                    outNormals[index].Normalize();

                    outTextureCoords[index].u = (float)nSide / nRadSegs;
                    // Along the ring, v grows to majorRadius/minorRadius in total, the ratio of
                    // the two circumferences, while u spans 0 to 1 around the tube. Example: R = 3
                    // and r = 1 give v from 0 to 3.
                    outTextureCoords[index].v = majorRadius * nRep / (minorRadius * nReps);
                    outTextureCoords[index].w = 1.0f;
                }
            }

            outFaces = new int[nReps * nRadSegs * 5];
            int c = 0;
            // Each quad joins columns nSide and nSide + 1 of rings nRep and nRep + 1. Rows are
            // nRadSegs + 1 long because of the repeated seam vertex.
            for (int nRep = 0; nRep < nReps; nRep++)
            {
                for (int nSide = 0; nSide < nRadSegs; nSide++)
                {
                    outFaces[c++] = 4;
                    outFaces[c++] = (nRep + 1) * (nRadSegs + 1) + nSide;
                    outFaces[c++] = (nRep + 1) * (nRadSegs + 1) + nSide + 1;
                    outFaces[c++] = nRep * (nRadSegs + 1) + nSide + 1;
                    outFaces[c++] = nRep * (nRadSegs + 1) + nSide;
                }
            }
        }

        /// <summary>
        /// Turns a polygon into two faces a tiny distance apart: the points shifted by EPSILON
        /// along the plane's normal, then the same points in reverse order shifted the opposite
        /// way. Both faces list their indices in ascending order, so the reversal makes them wind
        /// opposite ways; there are no side faces. With fewer than three points it returns false
        /// and leaves both outputs null.
        /// </summary>
        public static bool CreateFacePrism(Point3List _points, Plane _plane, out Point3[] vertices, out int[] indices)
        {
            vertices = null;
            indices = null;

            if (_points.Count < 3)
                return false;

            var norm = (_plane.Normal * Constants.EPSILON).ToPoint3();
            Point3List pts = new Point3List(_points.Count * 2);
            List<int> faces = new List<int>();

            foreach (var p in _points)
                pts.Add(p + norm);

            foreach (var p in Enumerable.Reverse(_points))
                pts.Add(p - norm);

            faces.Add(_points.Count);
            for (int i = 0; i < _points.Count; i++)
                faces.Add(i);
            faces.Add(_points.Count);
            for (int i = _points.Count; i < _points.Count * 2; i++)
                faces.Add(i);

            indices = faces.ToArray();
            vertices = pts.ToArray();

            return true;
        }

        /// <summary>
        /// Builds a sphere of the given radius with its polar caps cut off, keeping polar angles
        /// from 0.2π to 0.8π, and closes both ends with flat polygons. Rings 0 to numLayers form
        /// the body, and two more rings at the heights of the first and last body rings are stored
        /// for the caps. A radius of zero or less is replaced by EPSILON.
        /// </summary>
        public static void CreateBarrel(float radius, int numsides, out Point3[] outPoints, out int[] outFaces)
        {
            const float coneFactor = 0.2f;
            if (radius <= 0)
                radius = Constants.EPSILON;

            // This is the fraction of the half-turn that the body spans: 1 − 2·0.2 = 0.6.
            float heightMod = 1.0f - (2 * coneFactor);

            int numLayers = numsides / 2;
            int ptsInLayer = numsides;

            outPoints = new Point3[(numLayers + 3) * ptsInLayer];
            outFaces = new int[(ptsInLayer + 1) * 2 + 5 * numLayers * ptsInLayer];

            Point3 p = Point3.Zero;
            for (int i = 0; i <= numLayers; i++)
            {
                // This is the polar angle of ring i, with z = r·cos and ring radius = r·sin of it.
                // Example: numsides = 8 gives four layers and angles 0.2π, 0.35π, 0.5π, 0.65π and
                // 0.8π; the middle ring lies at z = 0 with the full radius.
                var angle = (coneFactor + (heightMod * i / numLayers)) * (float)Math.PI;
                p.z = radius * MathUtils.Cos(angle);
                Array.Copy(Math2D.GeneratePointsOnCircle(p, radius * MathUtils.Sin(angle), ptsInLayer), 0, outPoints, i * ptsInLayer, ptsInLayer);
            }

            // The cap rings go after the numLayers + 1 body rings. The first lies at +r·cos(0.2π),
            // the same height as ring 0; the second lies at its negative, which matches the last
            // ring because cos(0.8π) = −cos(0.2π).
            int offset = (numLayers + 1) * ptsInLayer;
            p.z = radius * MathUtils.Cos(coneFactor * (float)Math.PI);
            Array.Copy(Math2D.GeneratePointsOnCircle(p, radius * MathUtils.Sin(coneFactor * (float)Math.PI), ptsInLayer), 0, outPoints, offset, ptsInLayer);
            p.z *= -1;
            Array.Copy(Math2D.GeneratePointsOnCircle(p, radius * MathUtils.Sin(coneFactor * (float)Math.PI), ptsInLayer), 0, outPoints, offset + ptsInLayer, ptsInLayer);

            for (int i = 0; i < numLayers; i++)
            {
                for (int j = 0; j < ptsInLayer; j++)
                {
                    outFaces[(i * ptsInLayer + j) * 5 + 0] = 4;
                    outFaces[(i * ptsInLayer + j) * 5 + 1] = i * ptsInLayer + j;
                    outFaces[(i * ptsInLayer + j) * 5 + 4] = i * ptsInLayer + (j + 1) % ptsInLayer;
                    outFaces[(i * ptsInLayer + j) * 5 + 3] = (i + 1) * ptsInLayer + (j + 1) % ptsInLayer;
                    outFaces[(i * ptsInLayer + j) * 5 + 2] = (i + 1) * ptsInLayer + j;
                }
            }

            // The cap polygons follow the numLayers·ptsInLayer quads. offset is moved to the
            // second cap ring, so the first cap reads offset − ptsInLayer + i in stored order and
            // the second reads its own ring back to front.
            int faceOffset = 5 * numLayers * ptsInLayer;
            outFaces[faceOffset] = ptsInLayer;
            outFaces[faceOffset + ptsInLayer + 1] = ptsInLayer;
            offset += ptsInLayer;
            for (int i = 0; i < ptsInLayer; i++)
            {
                faceOffset = numLayers * ptsInLayer * 5 + i + 1;
                outFaces[faceOffset] = offset - ptsInLayer + i;
                outFaces[faceOffset + ptsInLayer + 1] = offset + ptsInLayer - i - 1;
            }
        }

        /// <summary>
        /// Builds a width × depth × height block standing on z = 0 and centred in x and y, with a
        /// rectangular step cut from its top +y edge: above z = ptTop it only reaches y = cHeight
        /// instead of halfDepth. The 12 corner positions are stored three times: copy 0 (indices
        /// 0–11) serves the faces whose normals point along z, copy 1 (12–23) those along y, and
        /// copy 2 (24–35) those along x. As a result, faces that meet at an angle never share an
        /// index.
        /// </summary>
        public static void CreateFlatPin(float width, float height, float depth, out Point3[] outPoints, out int[] outFaces, out TCoord[] outTCoords)
        {
            float chamferFrac = 0.1f;   // Fraction of height cut off to give tapering tip
            float pchamferFrac = 0.1f;  // Fraction of half depth cut off to give flat end

            int faceOffset = 12;
            outPoints = new Point3[3 * faceOffset];
            outTCoords = new TCoord[3 * faceOffset];

            float halfDepth = 0.5f * depth;
            float halfWidth = 0.5f * width;
            float btTop = height;
            // Example: depth 2 and height 10 give cHeight = 0.9 and ptTop = 9, so the step is 0.1
            // deep in y and 1 tall in z.
            float cHeight = (1.0f - pchamferFrac) * halfDepth;
            float ptTop = (1.0f - chamferFrac) * height;

            outPoints[0] = new Point3(-halfWidth, -halfDepth, 0);
            // Texture u is 0 on the −x side and 1 on the +x side, and v is 0.5 everywhere.
            outTCoords[0] = new TCoord(0.0f, 0.5f);
            outPoints[1] = new Point3(halfWidth, -halfDepth, 0);
            outTCoords[1] = new TCoord(1.0f, 0.5f);
            outPoints[2] = new Point3(halfWidth, halfDepth, 0);
            outTCoords[2] = new TCoord(1.0f, 0.5f);
            outPoints[3] = new Point3(-halfWidth, halfDepth, 0);
            outTCoords[3] = new TCoord(0.0f, 0.5f);

            // Points 4–7 form the ledge at z = ptTop, running from y = cHeight out to halfDepth.
            outPoints[4] = new Point3(-halfWidth, cHeight, ptTop);
            outTCoords[4] = new TCoord(0.0f, 0.5f);
            outPoints[5] = new Point3(halfWidth, cHeight, ptTop);
            outTCoords[5] = new TCoord(1.0f, 0.5f);
            outPoints[6] = new Point3(halfWidth, halfDepth, ptTop);
            outTCoords[6] = new TCoord(1.0f, 0.5f);
            outPoints[7] = new Point3(-halfWidth, halfDepth, ptTop);
            outTCoords[7] = new TCoord(0.0f, 0.5f);

            // Points 8–11 form the top at z = height, running from y = −halfDepth to cHeight.
            outPoints[8] = new Point3(-halfWidth, -halfDepth, btTop);
            outTCoords[8] = new TCoord(0.0f, 0.5f);
            outPoints[9] = new Point3(halfWidth, -halfDepth, btTop);
            outTCoords[9] = new TCoord(1.0f, 0.5f);
            outPoints[10] = new Point3(halfWidth, cHeight, btTop);
            outTCoords[10] = new TCoord(1.0f, 0.5f);
            outPoints[11] = new Point3(-halfWidth, cHeight, btTop);
            outTCoords[11] = new TCoord(0.0f, 0.5f);

            // Duplicate the twelve base points twice
            Array.Copy(outPoints, 0, outPoints, faceOffset, faceOffset);
            Array.Copy(outPoints, 0, outPoints, faceOffset * 2, faceOffset);

            // The faces below, in order: the bottom, the top, the −y side, and the +y side below
            // the ledge. Then come two quads for the L-shaped −x side split along the edge from
            // point 0 to point 4, two for the +x side, the vertical step face at y = cHeight, and
            // the ledge.
            Array.Copy(outTCoords, 0, outTCoords, faceOffset, faceOffset);
            Array.Copy(outTCoords, 0, outTCoords, faceOffset * 2, faceOffset);

            // Faces
            outFaces = new int[]
            {
                4,0,3,2,1,
                4,8,9,10,11,
                4,12,13,21,20,
                4,14,15,19,18,
                4,24,28,31,27,
                4,24,32,35,28,
                4,25,29,34,33,
                4,25,26,30,29,
                4,17,16,23,22,
                4,4,5,6,7
            };
        }
    }
}
