/*
 * Wraps an arbitrary object with the bounding box, bounding sphere, rotation and position that a
 * layout needs; Position starts as Point3.Invalid and can only be set from inside the assembly.
 */
using QUADATO.Harness.MathLib.Geometries;

namespace QUADATO.Harness.MathLib.Layouts
{
  public class LayoutItem
  {
    private readonly object _object;

    public LayoutItem(object item, Box boundingBox)
      : this(item, boundingBox, Vector3.Zero)
    {
    }

    public LayoutItem(object item, Box boundingBox, Vector3 rotation)
    {
      this._object = item;
      this.Position = Point3.Invalid;
      this.BoundingBox = boundingBox;
      // The sphere is derived from the box once, here; Normalize later keeps its radius but moves
      // its centre to the origin.
      this.BoundingSphere = boundingBox.ToSphere();
      this.Rotation = rotation;
    }

    public Box BoundingBox { get; private set; }

    public Sphere BoundingSphere { get; private set; }

    public Vector3 Rotation { get; private set; }

    public Point3 Position { get; internal set; }

    public object Item => this._object;

    /// <summary>
    /// Recentres the box on the origin while keeping its size; for example, a box from (2,0,0) to
    /// (6,2,2) becomes (-2,-1,-1) to (2,1,1).
    /// </summary>
    public void Normalize()
    {
      float halfWidth = this.BoundingBox.Width * 0.5f;
      float halfHeight = this.BoundingBox.Height * 0.5f;
      float halfDepth = this.BoundingBox.Depth * 0.5f;
      this.BoundingBox = new Box(new Point3(-halfWidth, -halfHeight, -halfDepth), new Point3(halfWidth, halfHeight, halfDepth));
      this.BoundingSphere = new Sphere(Point3.Zero, this.BoundingSphere.radius);
    }
  }
}
