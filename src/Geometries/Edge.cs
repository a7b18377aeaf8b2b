/*
 * Edge is a mutable value type that holds two 3D vertices. From them it derives a direction
 * vector, a ray from the start vertex and a two-element array.
 */
using QUADATO.Harness.MathLib.Extensions;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using QUADATO.Harness.Common;

namespace QUADATO.Harness.MathLib.Geometries
{
	/// <summary>
	/// Contains two vertices
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "MathLib")]
	[DebuggerDisplay("[{Start} to {End}]")]
	public struct Edge
	{
		/// <summary>
		/// Sentinel edge whose endpoints are both Point3.Invalid.
		/// </summary>
		public static readonly Edge Invalid = new Edge(
			Point3.Invalid, Point3.Invalid);

		private Point3 _start;                       ///< first vertex
		private Point3 _end;                         ///< second vertex

		public Edge(Point3 start, Point3 end)
		{
			_start = start;
			_end = end;
        }

		public Point3 Start
		{
			get
			{
				return _start;
			}
			set
			{
				_start = value;
			}
		}

		public Point3 End
		{
			get
			{
				return _end;
			}
			set
			{
				_end = value;
			}
		}

		public Vector3 Direction
		{
			get
			{
				// The vector is built from the two vertices in Start, End order.
				return new Vector3(_start, _end);
			}
		}

		public bool IsValid()
		{
			return _start.IsValid() && _end.IsValid();
		}

		public Ray ToRay()
		{
			// The ray's origin is Start and its direction is the Direction property.
			return new Ray(_start, Direction);
		}

		public Point3[] ToArray()
		{
			// Each call returns a new two-element array with Start first, so replacing its slots
			// does not change the edge.
			return new[] { _start, _end };
		}

		public override string ToString()
		{
			// Formatting happens only when both vertices pass IsValid; otherwise the text is just
			// "Invalid".
			if (!IsValid())
			{
				return "Invalid";
			}

			return string.Format("start={0} end={1}", _start, _end);
		}
	}

}
