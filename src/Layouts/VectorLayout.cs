/*
 * Places items one after another along a normalized direction, starting at the layout origin;
 * subclasses supply each item's extent on every axis.
 */
namespace QUADATO.Harness.MathLib.Layouts
{
  public abstract class VectorLayout : GenericLayout
  {
    protected readonly float _scale;
    private readonly Vector3 _direction = Vector3.Invalid;

    protected VectorLayout(Vector3 direction, Point3 layoutOrigin)
      : base(layoutOrigin)
    {
      this._direction = direction.ToNormalized();
    }

    public Vector3 Direction => this._direction;

    protected override void ComputeLayoutInner()
    {
      Point3 start = this.LayoutOrigin;
      foreach (LayoutItem layoutItem in this.LayoutItems)
      {
        // Each axis extent is scaled by the matching direction component and halved, so the centre
        // lies half an extent past the current start and the next start a full extent past it.
        // With direction (1,0,0), origin (0,0,0) and widths 2 then 4, the centres land at (1,0,0)
        // and (4,0,0).
        Point3 halfSize = new Point3(0.5f * this._direction.x * this.GetItemWidth(layoutItem), 0.5f * this._direction.y * this.GetItemHeight(layoutItem), 0.5f * this._direction.z * this.GetItemDepth(layoutItem));
        layoutItem.Position = start + halfSize;
        start = layoutItem.Position + halfSize;
      }
    }

    protected abstract float GetItemHeight(LayoutItem li);

    protected abstract float GetItemWidth(LayoutItem li);

    protected abstract float GetItemDepth(LayoutItem li);
  }
}
