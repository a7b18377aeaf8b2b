/*
 * Estimates the radius of a circle enclosing a bundle of circles when only their radii are known.
 * GetBundleRadius picks a placing method and a bounding method through GetAlgorithms. The table
 * method scales the root-mean-square radius by a factor. The placement method lays circles out
 * largest first, each tangent to two placed ones, then encloses them around their bounding-box
 * center. Placement uses a square grid of Cell objects held in the static cellSize and cells
 * fields, rebuilt by CreateCells on each run. Each Circle records the cells it overlaps, so
 * collision tests only look at nearby circles.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QUADATO.Harness.MathLib.Algorithms
{
    public static class BundleDiameter
    {
        /// <summary>
        /// Cell edge length and the square grid indexed [x][y]. The center cell at index
        /// cells.Count / 2 covers coordinate 0. Both fields are shared by Cell, Circle and the
        /// placement code.
        /// </summary>
        internal static float cellSize;
        internal static List<List<Cell>> cells;

        internal static Cell GetCell(int x, int y)
        {
            if (x < 0 || x >= cells.Count || y < 0 || y >= cells[x].Count)
                return null;
            return cells[x][y];
        }

        /// <summary>
        /// Circumradius of triangle ABC as abc / (4 * area), with the area from Heron's formula.
        /// Sides 3, 4, 5 give area 6 and radius 60 / 24 = 2.5. Collinear points give zero area and
        /// a non-finite result.
        /// </summary>
        public static float BendRadius(Point3 A, Point3 B, Point3 C)
        {
            var a = Utils.Math3D.DistanceD(B, C);
            var b = Utils.Math3D.DistanceD(A, C);
            var c = Utils.Math3D.DistanceD(A, B);

            var halfSum = (a + b + c) * 0.5;
            return (float) (0.25 * (a * b * c) / System.Math.Sqrt(halfSum * (halfSum - a) * (halfSum - b) * (halfSum - c)));
        }


        public static float GetBundleRadius(BundleDiamAlg alg, float[] radii)
        {
            // With fewer than three circles the sum is returned directly: two touching circles fit
            // in a circle of radius r0 + r1, one circle fits in itself, and none gives 0.
            if (radii.Length < 3) return radii.Sum();
            GetAlgorithms(alg, out var placingAlg, out var boundingAlg);
            var circs = PlaceCircles(placingAlg, radii);
            var bRad = GetBoundingCircle(boundingAlg, circs);
            return bRad.Radius;
        }

        public static void GetAlgorithms(BundleDiamAlg diamAlg, out BundlePlacingAlg placingAlg,
            out BundleBoundingAlg boundingAlg)
        {
            switch (diamAlg)
            {
                case BundleDiamAlg.WirePlacement:
                    placingAlg = BundlePlacingAlg.N2TryAll;
                    boundingAlg = BundleBoundingAlg.Original;
                    break;
                case BundleDiamAlg.TableAprox:
                default:
                    placingAlg = BundlePlacingAlg.NoAlg;
                    boundingAlg = BundleBoundingAlg.TableAprox;
                    break;
            }
        }

        public static List<Circle> PlaceCircles(BundlePlacingAlg alg, IEnumerable<float> radii)
        {
            switch (alg)
            {
                case BundlePlacingAlg.N2TryAll:
                    return PlaceCircles_Original(radii);
                case BundlePlacingAlg.NoAlg:
                    // These circles carry radii only and keep default centers, which suits the
                    // table bounding method because it reads only radii.
                    return radii.Select(rad => new Circle(rad)).ToList();
            }

            return new List<Circle>(0);
        }

        private static List<Circle> PlaceCircles_Original(IEnumerable<float> radii)
        {
            // Sorting largest first means the grid sized from list[0] has cells wider than any
            // circle's diameter.
            var list = radii.OrderBy(r => r).Reverse().ToList();
            if (list.Count == 0) return new List<Circle>(0);
            if (list.Count == 1) return new List<Circle>() {new Circle(list[0])};
            CreateCells(list[0], list.Count);
            var circs = list.Select(rad => new Circle(rad)).ToList();
            //First two circles
            var c0 = circs[0];
            var c1 = circs[1];
            // The second circle touches the first on its right, on the same horizontal line.
            c1.Center.x = c0.Center.x + c0.Radius + c1.Radius;
            c1.Center.y = c0.Center.y;

            c0.Placed = c1.Placed = true;
            // Cells must be computed before AddToCells, which registers the circle's index in each
            // of them.
            c0.UpdateAffectedCells();
            c1.UpdateAffectedCells();
            AddToCells(c0, 0);
            AddToCells(c1, 1);

            for (var i = 2; i < circs.Count; i++)
            {
                var nextCirc = new Circle();
                var minDist = float.MaxValue;
                for (var j = 0; j < i; j++)
                {
                    for (var k = j + 1; k < i; k++)
                    {
                        // Circle i can touch both j and k only if their centers are closer than
                        // r_j + r_k + 2 r_i, so farther pairs are skipped.
                        var mIntersDist = circs[j].Radius + circs[k].Radius + 2 * circs[i].Radius;
                        if (GetDistSQ(circs[j].Center, circs[k].Center) >= mIntersDist * mIntersDist) continue;
                        var outCircs = getPositionBetweenTwoCircs(circs[i], circs[j], circs[k]);
                        // Across all pairs, the winner is the tangent spot nearest the first
                        // circle's center, compared as squared distances, that overlaps no placed
                        // circle.
                        var oneDistSQ = GetDistSQ(outCircs[0].Center, c0.Center);
                        var twoDistSQ = GetDistSQ(outCircs[1].Center, c0.Center);
                        // UpdateAffectedCells always returns true. It sits in the condition so the
                        // candidate's cells exist before checkCollision reads them, and it runs
                        // only for spots closer than the best so far.
                        if (minDist > oneDistSQ && outCircs[0].UpdateAffectedCells() && checkCollision(outCircs[0], circs))
                        {
                            nextCirc = outCircs[0];
                            nextCirc.Placed = true;
                            minDist = oneDistSQ;
                        }

                        if (minDist > twoDistSQ && outCircs[1].UpdateAffectedCells() && checkCollision(outCircs[1], circs))
                        {
                            nextCirc = outCircs[1];
                            nextCirc.Placed = true;
                            minDist = twoDistSQ;
                        }
                    }
                }

                // If no pair gave a free spot, slot i holds a default Circle with radius 0 and
                // Placed false.
                circs[i] = nextCirc;
                AddToCells(nextCirc, i);
            }
            return circs;
        }

        public static Circle GetBoundingCircle(BundleBoundingAlg bAlg, IEnumerable<Circle> circs)
        {
            switch (bAlg)
            {
                case BundleBoundingAlg.TableAprox:
                    return GetBoundingRadius_TableAprox(circs.Select(c => c.Radius).ToArray());
                case BundleBoundingAlg.Original:
                    return GetBoundingRadius_Original(circs);
            }

            return new Circle();
        }

        private static Circle GetBoundingRadius_Original(IEnumerable<Circle> circs)
        {
            var circle = new Circle();
            // The enclosing circle is centered on the midpoint of the box around all circles, then
            // grown to reach each circle's far side. Unit circles at (0,0) and (2,0) give center
            // (1,0) and radius 2. An empty input returns a default Circle.
            var circsArray = circs as Circle[] ?? circs.ToArray();

            var xCoordinates = circsArray.SelectMany(c => new[] {c.Center.x - c.Radius, c.Center.x + c.Radius})
                .ToArray();
            var yCoordinates = circsArray.SelectMany(c => new[] {c.Center.y - c.Radius, c.Center.y + c.Radius})
                .ToArray();

            if (circsArray.Length != 0)
            {
                var minX = xCoordinates.Min();
                var maxX = xCoordinates.Max();
                var minY = yCoordinates.Min();
                var maxY = yCoordinates.Max();
                circle.Center = new Point3(minX + 0.5f * (maxX - minX),
                    minY + 0.5f * (maxY - minY), 0f);
            }

            foreach (var c in circsArray)
            {
                var dist = Utils.MathUtils.Sqrt(GetDistSQ(c.Center, circle.Center));
                if (circle.Radius < c.Radius + dist)
                    circle.Radius = c.Radius + dist;
            }

            return circle;
        }

        private static Circle GetBoundingRadius_TableAprox(float[] radii)
        {
            var count = radii.Length;
            if (count == 0) return new Circle();
            // Radii 1, 1 and 1 give a root-mean-square radius of 1, and three circles take factor
            // ta_facs[2] = 2.2, so the result is 2.2. Beyond 20 circles, a power law in the count
            // replaces the table.
            var maxRadius = Utils.MathUtils.Sqrt(radii.Select(r => r * r).Sum() / count);

            if (count < 21) return new Circle(ta_facs[count - 1] * maxRadius);
            return new Circle(1.2041f * (float) System.Math.Pow(count, 0.5032) * maxRadius);
        }

        private static Circle[] getPositionBetweenTwoCircs(Circle c2place, Circle c1, Circle c2)
        {
            // The new center lies a from c2 and b from c1. k is its distance along the c2-to-c1
            // axis and l its perpendicular offset, and the two results mirror across that axis.
            // With c2 at (0,0), c1 at (2,0) and all radii 1, they are (1, -√3) and (1, √3).
            var outCircles = new[] {new Circle(c2place.Radius), new Circle(c2place.Radius)};
            var a = c2.Radius + c2place.Radius;
            var b = c1.Radius + c2place.Radius;
            var c = Utils.MathUtils.Sqrt(GetDistSQ(c1.Center, c2.Center));
            var k = (a * a - b * b + c * c) / (2 * c);
            var l = Utils.MathUtils.Sqrt(a * a - k * k);

            outCircles[0].Center.X = c2.Center.X + k / c * (c1.Center.X - c2.Center.x) +
                                     l / c * (c1.Center.Y - c2.Center.Y);
            outCircles[0].Center.Y = c2.Center.Y + k / c * (c1.Center.Y - c2.Center.Y) -
                                     l / c * (c1.Center.X - c2.Center.X);

            outCircles[1].Center.X = c2.Center.X + k / c * (c1.Center.X - c2.Center.x) -
                                     l / c * (c1.Center.Y - c2.Center.Y);
            outCircles[1].Center.Y = c2.Center.Y + k / c * (c1.Center.Y - c2.Center.Y) +
                                     l / c * (c1.Center.X - c2.Center.X);

            return outCircles;
        }

        private static bool checkCollision(Circle c, List<Circle> circles)
        {
            foreach (var circle in GetCircsFromCells(c.Cells, circles))
            {
                // A null marks the end of the filled part of the array from GetCircsFromCells, so
                // no overlap was found.
                if (circle == null) return true;
                var dist = GetDistSQ(circle.Center, c.Center);
                // EPSILON is subtracted from the summed radii so that circles which just touch, as
                // tangent placement makes them, do not count as colliding.
                var deltaDist = circle.Radius + c.Radius - Constants.EPSILON;
                if (dist < deltaDist * deltaDist)
                    return false;
            }

            return true;
        }

        private static float GetDistSQ(Point3 p1, Point3 p2)
        {
            var dx = p1.X - p2.X;
            var dy = p1.Y - p2.Y;
            return dx * dx + dy * dy;
        }

        private static void CreateCells(float rad, int count)
        {
            // Cells are 2.2 times the largest radius, so no circle spans more than two cells per
            // axis, and UpdateAffectedCells needs at most four cells.
            cellSize = rad * 2.2f;
            var realCount = count;
            // Forces an odd side length so a center cell exists: count 4 gives a 5 by 5 grid with
            // center index 2.
            realCount += 1 - realCount % 2;
            cells = new List<List<Cell>>(realCount);
            for (var xi = 0; xi < realCount; xi++)
            {
                cells.Add(new List<Cell>(realCount));
                for (var yi = 0; yi < realCount; yi++)
                    cells[xi].Add(new Cell(xi, yi));
            }
        }

        internal static int GetCellIndex(float coord)
        {
            var zero = cells.Count / 2;
            var sign = Math.Sign(coord);
            // Cell zero spans -cellSize/2 to cellSize/2. With cellSize 2.2 and 5 cells, coordinate
            // 3 gives ceil(1.9 / 2.2) = 1, so index 3; 0.5 stays at index 2; -3 gives index 1.
            coord = Math.Abs(coord) - 0.5f * cellSize;
            var pos = (int) Math.Ceiling(coord / cellSize);
            return zero + sign * pos;
        }

        private static IEnumerable<Circle> GetCircsFromCells(IEnumerable<Cell> cc, List<Circle> circles)
        {
            // Collects each circle from the given cells once, using wasUsed. The array is sized
            // for all circles, and unused tail entries stay null. Iteration stops at the first
            // null cell, because a Circle's cell array is filled from the front.
            var circCount = circles.Count;
            var wasUsed = new bool[circCount];
            var arr = new Circle[circCount];
            var i = 0;

            foreach (var c in cc)
            {
                if (c == null) break;
                foreach (var index in c.Indices)
                {
                    if (wasUsed[index])
                        continue;

                    wasUsed[index] = true;
                    arr[i++] = circles[index];
                }
            }


            return arr;
        }

        private static void AddToCells(Circle c, int index)
        {
            foreach (var cell in c.Cells)
            {
                if (cell == null)
                    return;
                cell.Indices.Add(index);
            }
        }

        private static readonly float[] ta_facs =
            {1, 2, 2.2f, 2.4f, 2.7f, 2.9f, 3, 3.3f, 3.8f, 4, 4.15f, 4.3f, 4.45f, 4.6f, 4.8f, 5, 5.15f, 5.3f, 5.45f, 5.6f};
    }

    /// <summary>
    /// One grid square that holds the indices of circles overlapping it and finds its neighbours
    /// through BundleDiameter.GetCell, with y growing toward Top.
    /// </summary>
    internal class Cell
    {
        private readonly List<int> _circs;
        private readonly int _x, _y;
        private Cell _left, _right, _top, _bottom;

        public Cell(int x, int y)
        {
            _circs = new List<int>(50);
            _x = x;
            _y = y;
        }

        public List<int> Indices

        {
            get { return _circs; }
        }

        public int X
        {
            get { return _x; }
        }

        public int Y
        {
            get { return _y; }
        }

        public Cell GetNeightbourLeft()
        {
            return _left ?? (_left = BundleDiameter.GetCell(_x - 1, _y));
        }

        public Cell GetNeightbourRight()
        {
            return _right ?? (_right = BundleDiameter.GetCell(_x + 1, _y));
        }

        public Cell GetNeightbourTop()
        {
            return _top ?? (_top = BundleDiameter.GetCell(_x, _y + 1));
        }

        public Cell GetNeightbourBottom()
        {
            return _bottom ?? (_bottom = BundleDiameter.GetCell(_x, _y - 1));
        }

        public float GetBoundLeft()
        {
            var zero = BundleDiameter.cells.Count / 2;
            // Cell x spans (x - zero ± 0.5) * cellSize, matching GetCellIndex. With 5 cells of
            // size 2.2, cell 3 runs from 1.1 to 3.3.
            return (_x - zero - 0.5f) * BundleDiameter.cellSize;
        }

        public float GetBoundRight()
        {
            var zero = BundleDiameter.cells.Count / 2;
            return (_x - zero + 0.5f) * BundleDiameter.cellSize;
        }

        public float GetBoundTop()
        {
            var zero = BundleDiameter.cells.Count / 2;
            return (_y - zero + 0.5f) * BundleDiameter.cellSize;
        }

        public float GetBoundBottom()
        {
            var zero = BundleDiameter.cells.Count / 2;
            return (_y - zero - 0.5f) * BundleDiameter.cellSize;
        }
    }

    public class Circle
    {
        public Point3 Center;
        public float Radius;
        public bool Placed;
        private Cell[] _cells;

        public Circle()
        {
            Placed = false;
        }

        public Circle(float radius) : this()
        {
            Radius = radius;
        }

        internal IEnumerable<Cell> Cells
        {
            get { return _cells; }
        }

        /// <summary>
        /// Replaces the cell list with the circle's home cell plus each neighbour whose boundary
        /// the circle crosses, sides first, then the diagonal where two crossed sides meet. Always
        /// returns true.
        /// </summary>
        public bool UpdateAffectedCells()
        {
            _cells = new Cell[4];
            var cellX = BundleDiameter.GetCellIndex(Center.X);
            var cellY = BundleDiameter.GetCellIndex(Center.Y);
            var i = 0;
            var mCell = _cells[i++] = BundleDiameter.GetCell(cellX, cellY);

            var left = Center.X - Radius < mCell.GetBoundLeft();
            var right = Center.X + Radius > mCell.GetBoundRight();
            var top = Center.Y + Radius > mCell.GetBoundTop();
            var bottom = Center.y - Radius < mCell.GetBoundBottom();
            if (left)
                _cells[i++] = mCell.GetNeightbourLeft();
            if (right)
                _cells[i++] = mCell.GetNeightbourRight();
            if (top)
                _cells[i++] = mCell.GetNeightbourTop();
            if (bottom)
                _cells[i++] = mCell.GetNeightbourBottom();
            if (top & left)
                _cells[i++] = mCell.GetNeightbourTop().GetNeightbourLeft();
            if (top & right)
                _cells[i++] = mCell.GetNeightbourTop().GetNeightbourRight();
            if (bottom & left)
                _cells[i++] = mCell.GetNeightbourBottom().GetNeightbourLeft();
            if (bottom & right)
                _cells[i++] = mCell.GetNeightbourBottom().GetNeightbourRight();

            return true;
        }
    }
}
