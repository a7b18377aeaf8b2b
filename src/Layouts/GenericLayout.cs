/*
 * Base for layouts that collect LayoutItem objects and then assign their positions through a
 * subclass hook. ComputeLayout reruns ComputeLayoutInner unless a finished result is cached and
 * every item still has a valid position. Enumeration yields nothing until a computation has
 * finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace QUADATO.Harness.MathLib.Layouts
{
  public abstract class GenericLayout : IEnumerable<LayoutItem>, IEnumerable
  {
    private readonly List<LayoutItem> _layoutItems;
    protected bool _computed;

    protected GenericLayout(Point3 origin)
    {
      this.LayoutOrigin = origin;
      this._layoutItems = new List<LayoutItem>();
    }

    protected Point3 LayoutOrigin { get; private set; }

    protected IEnumerable<LayoutItem> LayoutItems => this._layoutItems;

    public void AddRange(IEnumerable<LayoutItem> items) => this._layoutItems.AddRange(items);

    public void Add(LayoutItem item) => this._layoutItems.Add(item);

    public void ResetLayout()
    {
      this._computed = false;
      this._layoutItems.ForEach(li => li.Position = Point3.Invalid);
    }

    public void ComputeLayout()
    {
      // A previous run is reused only if it finished and every item still has a valid position; an
      // item added after computing stays at Point3.Invalid, so the next call lays out all items
      // again.
      if (this._computed && this._layoutItems.All(li => li.Position.IsValid()))
        return;
      this.ComputeLayoutInner();
      this._computed = true;
    }

    protected abstract void ComputeLayoutInner();

    /// <summary>
    /// Before ComputeLayout has finished, or after ResetLayout, enumeration is empty instead of
    /// exposing items without assigned positions.
    /// </summary>
    public IEnumerator<LayoutItem> GetEnumerator() => (this._computed ? this._layoutItems : Enumerable.Empty<LayoutItem>()).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
  }
}
