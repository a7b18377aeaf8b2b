/*
 * Checks the bundle-diameter, hatching, greatest-common-divisor, animator and layout routines.
 * Each fact feeds small hand-built inputs and compares the result with values worked out by hand.
 * The facts share no state. The Xs and Ys helpers reduce point lists to sorted, distinct, rounded
 * coordinates, so hatch results can be compared without depending on point order. The Near helper
 * comes from CurveAndCableTests through a static import.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QUADATO.Harness.MathLib.Algorithms;
using QUADATO.Harness.MathLib.Animation;
using QUADATO.Harness.MathLib.Geometries;
using QUADATO.Harness.MathLib.Layouts;
using QUADATO.Harness.MathLib.Lists;
using QUADATO.Harness.MathLib.Utils;
using Xunit;
using static QUADATO.Harness.MathLib.Tests.CurveAndCableTests;

namespace QUADATO.Harness.MathLib.Tests
{
    public class AlgorithmTests
    {
        private const float Pi = (float)Math.PI;

        [Fact]
        public void BundleRadiusPlacesWiresWithoutOverlap()
        {
            // wire placement puts three equal wires in a triangle and bounds them around the centre of their box
            Assert.Equal(1 + Math.Sqrt(1.75), BundleDiameter.GetBundleRadius(BundleDiamAlg.WirePlacement, new float[] { 1, 1, 1 }), 4);
            // The table approximation gives 2.2 where wire placement gives 1 + √1.75 ≈ 2.3229 for
            // the same wires. With radius-1 circles centred at (0,0), (2,0) and (1,√3), the box
            // centre is (1, √3/2), which is √1.75 from each centre; adding the radius 1 gives the
            // bound.
            Assert.Equal(2.2f, BundleDiameter.GetBundleRadius(BundleDiamAlg.TableAprox, new float[] { 1, 1, 1 }), 5);
            // Inputs are radii. Touching circles of radius 1.2 and 0.8 span x from −1.2 to 2.8, so
            // the box centre is at 0.8, which is 0.8 + 1.2 = 2 from the far edge of the first
            // circle.
            Assert.Equal(2f, BundleDiameter.GetBundleRadius(BundleDiamAlg.WirePlacement, new[] { 1.2f, 0.8f }));

            // One radius-2 circle with six radius-1 circles, and every circle must end up placed.
            var circles = BundleDiameter.PlaceCircles(BundlePlacingAlg.N2TryAll, new float[] { 2, 1, 1, 1, 1, 1, 1 });
            Assert.All(circles, c => Assert.True(c.Placed));
            // Checks every pair for overlap, allowing 1e-4 for float rounding.
            for (var i = 0; i < circles.Count; i++)
                for (var j = i + 1; j < circles.Count; j++)
                    Assert.True(Math3D.Distance(circles[i].Center, circles[j].Center) >= circles[i].Radius + circles[j].Radius - 1e-4f);
            // The bounding circle computed from the placed circles must enclose each one fully,
            // with the same tolerance.
            var bound = BundleDiameter.GetBoundingCircle(BundleBoundingAlg.Original, circles);
            Assert.All(circles, c => Assert.True(Math3D.Distance(c.Center, bound.Center) + c.Radius <= bound.Radius + 1e-4f));

            // The circle through (0,0), (1,0) and (0,1) has the hypotenuse √2 as its diameter, so
            // the expected radius is √2 / 2 = √0.5.
            Assert.Equal(Math.Sqrt(0.5), BundleDiameter.BendRadius(Point3.Zero, Point3.UnitX, Point3.UnitY), 5);
        }

        /// <summary>
        /// Rounds to three decimals before Distinct so float noise does not split one hatch line
        /// into two positions.
        /// </summary>
        private static float[] Xs(IEnumerable<Point3> points) => points.Select(p => (float)Math.Round(p.x, 3)).Distinct().OrderBy(x => x).ToArray();
        private static float[] Ys(IEnumerable<Point3> points) => points.Select(p => (float)Math.Round(p.y, 3)).Distinct().OrderBy(y => y).ToArray();

        [Fact]
        public void HatchingLinesFillTheProfile()
        {
#pragma warning disable 612
            var centred = Hatching.GenerateLinePoints(new Point3(10, 0, 0), 4, new[] { 1f }, 0);
#pragma warning restore 612
            Assert.Equal(14, centred.Count);
            Assert.Equal(new[] { 8f, 12f }, Xs(centred));

            // the six boundary points of a 2 x 2 square: middle left, bottom left, bottom right, middle right, top right, top left
            var hexagon = new Point3List(new Point3(-1, 0, 0), new Point3(-1, -1, 0), new Point3(1, -1, 0), new Point3(1, 0, 0), new Point3(1, 1, 0), new Point3(-1, 1, 0));
            // Angle π/2 with spacing 0.5 gives vertical lines at x −0.5, 0 and 0.5, each clipped
            // to the edges y −1 and 1. That makes three lines of two points, and no line lies on
            // the edges x ±1.
            var vertical = Hatching.GenerateLinePoints(hexagon, Point3.Zero, 0.5f, Pi / 2, 0, false);
            Assert.Equal(6, vertical.Count);
            Assert.Equal(new[] { -0.5f, 0, 0.5f }, Xs(vertical));
            Assert.Equal(new[] { -1f, 1f }, Ys(vertical));
            // Angles π/2 and −π/2 must give identical lists, order included.
            Assert.Equal(vertical, Hatching.GenerateLinePoints(hexagon, Point3.Zero, 0.5f, -Pi / 2, 0, false));
            // Angle π turns the lines horizontal. With the final flag set, angle 0 gives vertical
            // lines at the same x positions as π/2.
            Assert.Equal(new[] { -0.5f, 0, 0.5f }, Ys(Hatching.GenerateLinePoints(hexagon, Point3.Zero, 0.5f, Pi, 0, false)));
            Assert.Equal(new[] { -0.5f, 0, 0.5f }, Xs(Hatching.GenerateLinePoints(hexagon, Point3.Zero, 0.5f, 0, 0, true)));

            // a profile whose right (first three points) and left (last three points) sides are cut flat
            var profile = new Point3List(new Point3(1, -1, 0), new Point3(1, 0, 0), new Point3(1, 1, 0), new Point3(-1, 1, 0), new Point3(-1, 0, 0), new Point3(-1, -1, 0));
            var centres = new Point3List(Point3.Zero, Point3.Zero, Point3.Zero, Point3.Zero);
            var radii = new List<float> { 0, 0, 0, 0 };
            // Zero corner radii leave the corners square, and the positions match the simpler
            // overload's result for the square.
            var across = Hatching.GenerateLinePoints(profile, centres, radii, Pi / 2, 0.5f, true, true, false, false);
            Assert.Equal(new[] { -0.5f, 0, 0.5f }, Xs(across));
            Assert.Equal(new[] { -1f, 1f }, Ys(across));
            var flat = Hatching.GenerateLinePoints(profile, centres, radii, 0, 0.5f, true, true, false, false);
            Assert.Equal(new[] { -0.5f, 0, 0.5f }, Ys(flat));
            // Angles 0 and π must hatch the same rows.
            Assert.Equal(Ys(flat), Ys(Hatching.GenerateLinePoints(profile, centres, radii, Pi, 0.5f, true, true, false, false)));

            // a 4 x 2 rectangle with corners of radius 0.5: the right side from the bottom edge up, the left side its mirror through the centre;
            // the bottom right corner runs across the angle 0
            var right = new[] { new Point3(1.5f, -1, 0), new Point3(2, -0.5f, 0), new Point3(2, -0.25f, 0), new Point3(2, 0, 0), new Point3(2, 0.25f, 0), new Point3(2, 0.5f, 0), new Point3(1.5f, 1, 0) };
            var rounded = new Point3List(right.Concat(right.Select(p => p * -1)));
            var corners = new Point3List(new Point3(1.5f, -0.5f, 0), new Point3(1.5f, 0.5f, 0), new Point3(-1.5f, 0.5f, 0), new Point3(-1.5f, -0.5f, 0));
            var cornerRadii = new List<float> { 0.5f, 0.5f, 0.5f, 0.5f };
            // Rows 0.35 apart start at y −0.65, one spacing above the bottom edge. That row
            // crosses the corner circle centred at (1.5, −0.5) with a y offset of −0.15, so x =
            // 1.5 + √(0.25 − 0.0225) ≈ 1.977. The row at −0.3 already meets the straight sides at
            // x ±2.
            var rows = Hatching.GenerateLinePoints(rounded, corners, cornerRadii, 0, 0.35f, false, false, false, false);
            Assert.Equal(new[] { -1.977f, 1.977f }, Xs(rows.Where(p => Math.Abs(p.y + 0.65f) < 1e-3f)));
            Assert.Equal(new[] { -2f, 2f }, Xs(rows.Where(p => Math.Abs(p.y + 0.3f) < 1e-3f)));
            // The column at x 1.6 is 0.1 right of the corner centre, so it ends at y = 0.5 +
            // √(0.25 − 0.01) ≈ 0.99 rather than at the edge y 1.
            var columns = Hatching.GenerateLinePoints(rounded, corners, cornerRadii, Pi / 2, 0.3f, false, false, false, false);
            Assert.Equal(new[] { -0.99f, 0.99f }, Ys(columns.Where(p => Math.Abs(p.x - 1.6f) < 1e-3f)));

            // far from the origin a 1e-5 step no longer moves a row that runs along the right side's horizontal top edge
            var notched = new Point3List(new[] { new Point3(1, -1, 0), new Point3(1, 0, 0), new Point3(0.5f, 0, 0), new Point3(-1, 1, 0), new Point3(-1, 0, 0), new Point3(-1, -1, 0) }
                .Select(p => p + new Point3(0, 1000000, 0)));
            // Wait(5000) returns false if the call has not finished within five seconds, so a call
            // that never ends fails the test instead of blocking it. Near y 1e6, adjacent floats
            // are 0.0625 apart.
            Assert.True(Task.Run(() => Hatching.GenerateLinePoints(notched, centres, radii, 0, 0.5f, true, true, false, false)).Wait(5000));
        }

        [Fact]
        public void GreatestCommonDivisorOfIntsAndFloats()
        {
            Assert.Equal(6, GreatesCommonDivisor.GreatestCommonDivisor(12, 18));
            // The sign of an input does not carry into the result: 12 and −18 still give 6.
            Assert.Equal(6, GreatesCommonDivisor.GreatestCommonDivisor(12, -18));
            // The float overload finds 0.5 as the largest value dividing both 1.5 and 0.5, checked
            // to five decimals.
            Assert.Equal(0.5f, GreatesCommonDivisor.GreatestCommonDivisor(1.5f, 0.5f), 5);
        }

        [Fact]
        public void AnimatorsEaseToTheTarget()
        {
            var vector = new Vector3Animator();
            // Animates from 0 to 10 over 2 time units. Update adds elapsed time, so after 1 the
            // progress is 0.5 and the eased value is exactly half.
            vector.Start(Vector3.Zero, new Vector3(10, 0, 0), 2);
            vector.Update(1);
            Assert.Equal(new Vector3(5, 0, 0), vector.ResultValue);
            vector.Update(0.5f);
            // After 1.5 of 2 the progress is 0.75, and 6t⁵ − 15t⁴ + 10t³ at t = 0.75 equals
            // 0.896484375, the fraction expected here.
            Assert.Equal(10 * 0.896484375f, vector.ResultValue.x, 4);
            // Overshooting the duration clamps the value to the target and ends the animation.
            vector.Update(5);
            Assert.Equal(new Vector3(10, 0, 0), vector.ResultValue);
            Assert.False(vector.IsAnimating);

            var number = new FloatAnimator();
            number.Start(1, 3, 1);
            // After Stop, an update leaves the result at 0, not at the start value 1.
            number.Stop();
            number.Update(0.5f);
            Assert.Equal(0, number.ResultValue);
            // A zero duration lands on the target with the first update.
            number.Start(1, 3, 0);
            number.Update(0.1f);
            Assert.Equal(3, number.ResultValue);

            var turn = new QuaternionAnimator();
            turn.Start(Quaternion.Identity, Quaternion.CreateFromAxisAngle(Vector3.UnitZ, Pi / 2), 1);
            // Halfway through a quarter turn about Z, the angle is π/4.
            turn.Update(0.5f);
            Assert.Equal(Pi / 4, turn.ResultValue.Angle, 4);
        }

        [Fact]
        public void LayoutsPlaceItemsAlongTheDirection()
        {
            // Items line up along x from (0,5,0). The direction's length of 2 does not scale the
            // spacing, since the first box, 2 wide, is centred at x 1.
            var layout = new VectorLayoutBB(new Vector3(2, 0, 0), new Point3(0, 5, 0));
            layout.Add(new LayoutItem("a", new Box(Point3.Zero, new Point3(2, 1, 1))));
            // Turning b by π/2 about Z swaps its 4 × 2 footprint, so it takes 2 along x and is
            // centred at 2 + 1 = 3.
            layout.Add(new LayoutItem("b", new Box(Point3.Zero, new Point3(4, 2, 1)), new Vector3(0, 0, Pi / 2)));
            // Added items appear in the enumeration only after ComputeLayout.
            Assert.Empty(layout);
            layout.ComputeLayout();
            Assert.Equal(new[] { new Point3(1, 5, 0), new Point3(3, 5, 0) }, layout.Select(li => li.Position));

            layout.Add(new LayoutItem("c", new Box(Point3.Zero, new Point3(2, 2, 2))));
            // Recomputing after the third add places c after a (0 to 2) and b (2 to 4), so c is
            // centred at 5.
            layout.ComputeLayout();
            Near(new Point3(5, 5, 0), layout.Last().Position);

            var spheres = new VectorLayoutBS(Vector3.UnitY, Point3.Zero);
            spheres.Add(new LayoutItem("a", new Box(Point3.Zero, new Point3(2, 1, 2))));
            // The sphere variant uses the box's bounding sphere. The 2 × 1 × 2 box has diagonal 3,
            // so the radius is 1.5 and the item sits at that distance along +Y.
            spheres.ComputeLayout();
            Assert.Equal(new Point3(0, 1.5f, 0), spheres.Single().Position);
            // ResetLayout clears the computed items.
            spheres.ResetLayout();
            Assert.Empty(spheres);
        }
    }
}
