/*
 * Measures every item by the diameter of its bounding sphere on all three axes, so its rotation
 * does not change the spacing.
 */
namespace QUADATO.Harness.MathLib.Layouts
{
	public class VectorLayoutBS : VectorLayout
	{
		public VectorLayoutBS(Vector3 direction, Point3 layoutOrigin)
			: base(direction, layoutOrigin)
		{
		}

		protected override float GetItemDepth(LayoutItem li) => li.BoundingSphere.radius * 2f;

		protected override float GetItemHeight(LayoutItem li) => li.BoundingSphere.radius * 2f;

		protected override float GetItemWidth(LayoutItem li) => li.BoundingSphere.radius * 2f;
	}
}
