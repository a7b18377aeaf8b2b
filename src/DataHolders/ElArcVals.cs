/*
 * Extends the circular arc holder to an ellipse whose axes are stored as offset vectors from
 * Center, with start and end kept as fractions of a full turn. Points, polylines and NURBS
 * parameters are all built from Center plus those offsets. Transforms move the center but only
 * rotate and scale the offsets. Serialized absolute axis points under the removed field names are
 * turned into offsets by the registered handlers.
 */
using System;
using QUADATO.Harness.Common.Extensions;
using QUADATO.Harness.Common.Persistence;
using QUADATO.Harness.MathLib.Extensions;
using QUADATO.Harness.MathLib.Lists;
using QUADATO.Harness.MathLib.Utils;

namespace QUADATO.Harness.MathLib.DataHolders
{
	/// <summary>
	/// Holds the values for an elliptic arc
	/// </summary>
	[Serializable]
	[SerializedClass("eavals")]
	public class ElArcVals : ArcVals, ICustomSerializable
	{
		[Serialized("majOff")]
		private Vector3 _majorOffset;

		[Serialized("minOff")]
		private Vector3 _minorOffset;

		/// <summary>
		/// Routes the removed "maj" and "min" Point3 fields through the Major and Minor setters,
		/// which store them as offsets from Center.
		/// </summary>
		public ElArcVals()
		{
			this.AddRemovedField("maj", typeof (Point3), value=> Major = (Point3)value);
			this.AddRemovedField("min", typeof (Point3), value=> Minor = (Point3)value);
		}

		public ElArcVals(Point3 center, Vector3 majorOffset, Vector3 minorOffset, double start, double end)
			: this()
		{
			Center = center;
			_majorOffset = majorOffset;
			_minorOffset = minorOffset;
			// If start and end match, within epsilon or after narrowing to float, the arc becomes
			// the full ellipse from 0 to 1; for example, start 0.3 and end 0.3 yield 0 and 1.
			if (!start.EqualsWithEps(end) && (float)start != (float)end)
			{
				Start = (float)start;
				End = (float)end;
			}
			else
			{
				Start = 0.0f;
				End = 1.0f;
			}
		}

		public Point3 Major
		{
			get { return Center + MajorOffset; }
			// This setter is ignored while Center is invalid, because the offset is measured from
			// Center, so Center must be set first.
			set { if (Center.IsValid()) _majorOffset = (value - Center).ToVector3(); }
		}

		public Point3 Minor
		{
			get { return Center + MinorOffset; }
			set { if (Center.IsValid()) _minorOffset = (value - Center).ToVector3(); }
		}

		public Vector3 MajorOffset
		{
			get { return _majorOffset; }
			set { _majorOffset = value; }
		}

		public Vector3 MinorOffset
		{
			get { return _minorOffset; }
			set { _minorOffset = value; }
		}

		#region method overrides

		public override void FlipPointsHorizontal(Point3 center)
		{
			base.FlipPointsHorizontal(center);
		}

		public override void FlipPointsVertical(Point3 center)
		{
			base.FlipPointsVertical(center);
		}

		public override void TransformBy(Matrix4 m)
		{
			base.TransformBy(m);
			// The translation is cleared so the offsets, being directions, are only rotated and
			// scaled; the base call has already moved Center.
			m.Translation = Vector3.Zero;
			MajorOffset = m*MajorOffset;
			MinorOffset = m*MinorOffset;
		}

		protected override void TransformStartEnd(Matrix4 m)
		{
			// Start and end are relative so they do not need to be transformed
		}

		public override Point3 StartPoint
		{
			get { return GetPointAt(Start); }
		}

		public override Point3 EndPoint
		{
			get { return GetPointAt(End); }
		}

		private Point3 GetPointAt(float turn)
		{
			var angle = turn*(float)(Math.PI * 2);
			// Parametric point on the ellipse: turn 0 gives Center + MajorOffset, turn 0.25 gives
			// Center + MinorOffset, and turn 0.5 gives Center - MajorOffset.
			return Center + (float)Math.Cos(angle)*MajorOffset + (float)Math.Sin(angle)*MinorOffset;
		}

		/// <summary>
		/// converts the elliptic arc to polyline approximation
		/// </summary>
		/// <returns></returns>
		public override Point3[] ToLine()
		{
			var rotation =
				Matrix4.FromRotation(Vector3.UnitX, Vector3.UnitY, MajorOffset.ToNormalized(), MinorOffset.ToNormalized());
			var translation = Matrix4.FromTranslation(Center.ToVector3());
			// Generates the points around the origin, then applies translation*rotation. The
			// rotation is built from the unit X and Y axes and the normalized offset directions,
			// and the translation places the points around Center.
			return
				Math2D.GenerateEllipticalArcPoints(Point3.Zero, MinorOffset.Length, MajorOffset.Length,
					_start*(float)(Math.PI * 2),
					_end*(float)(Math.PI * 2), 2).ToPoint3List().ToTransformed(translation*rotation).
					ToArray();
		}

		#endregion

		#region ICustomSerializable implementation

		public void BeforeSerialize()
		{
		}

		public void AfterSerialize()
		{
		}

		public void BeforeDeserialize()
		{
		}

		public void AfterDeserialize()
		{
			// Rederives each offset from its absolute point when that point is valid.
			if (Minor.IsValid())
				_minorOffset = (Minor - Center).ToVector3();
			if (Major.IsValid())
				_majorOffset = (Major - Center).ToVector3();	
		}

		public bool ShouldSerialize(string fieldName)
		{
			return true;
		}
		
		public override System.Collections.Generic.IEnumerable<NurbsCurveParameters> ToNURBSParams()
		{
			// The sweep is a fraction of a turn, wrapped past 1: start 0.75 and end 0.25 give
			// (0.25 + 1 - 0.75) % 1 = 0.5. Equal ends give 0, which is treated as a full turn.
			float angle = (End + 1 - Start) % 1f;
			float start = Start;
			if (angle.EqualsWithEps(0f))
				angle = 1.0f;

			angle *= (float)(Math.PI * 2);
			start *= (float)(Math.PI * 2);

			var arc = new NurbsEllipticArc(Center, MajorOffset, MinorOffset,
				angle, start, NurbsEllipticArcType.Composed);

			return arc.CurveParameters.Enumerate();
		}
		
		#endregion
	}
}
