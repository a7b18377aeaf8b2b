using System;
using QUADATO.Harness.Common.Extensions;
using QUADATO.Harness.Common.Persistence;
using QUADATO.Harness.MathLib.Extensions;
using QUADATO.Harness.MathLib.Utils;

namespace QUADATO.Harness.MathLib.DataHolders
{
	/// <summary>
	/// Holds the values for an arc
	/// </summary>
	[Serializable]
	[SerializedClass("arcvals")]
	public class ArcVals : INURBSConvertible, IWithRemovedFields
	{
		[Serialized("centr")]
		public Point3 Center = Point3.Invalid;

		[Serialized("rad")]
		public float Radius;

		[Serialized("s")]
		protected float _start;

		[Serialized("e")]
		protected float _end;

		private readonly RemovedFieldHandler _removedFieldHandler = new RemovedFieldHandler();

		/// <summary>
		/// end angle
		/// </summary>
		public float End
		{
			get { return _end.EqualsWithEps(0) ? 1 : _end; }
			set { _end = value; }
		}

		/// <summary>
		/// start angle
		/// </summary>
		public float Start
		{
			get { return _start; }
			set { _start = value; }
		}

		public bool AngleTooSmall
		{
			get
			{
				var diff = MathUtils.Abs(_start - _end);
				return diff != 0 && diff < 1.0 / 1800;
			}
		}

		#region Methods

		/// <summary>
		/// flips the points/angles of the arc
		/// </summary>
		public virtual void FlipPointsHorizontal(Point3 center)
		{
			FlipArcHorizontal(center, ref Center, ref _start, ref _end);
		}

		/// <summary>
		/// flips the points/angles of the arc
		/// </summary>
		public virtual void FlipPointsVertical(Point3 center)
		{
			FlipArcVertical(center, ref Center, ref _start, ref _end);
		}

		/// <summary>
		/// Transforms the arc points with the given matrix
		/// </summary>
		public virtual void TransformBy(Matrix4 m)
		{
			Center = m * Center;
			Radius = Radius * GetScale(m);

			TransformStartEnd(m);
		}

		protected virtual void TransformStartEnd(Matrix4 m)
		{
			_start = TransformArcAngle(_start, m);
			_end = TransformArcAngle(_end, m);
		}

		/// <summary>
		/// returns the starting point of the arc
		/// </summary>
		/// <returns></returns>
		public virtual Point3 StartPoint
		{
			get { return Point3.FromPolarCoordinates(Radius, _start*(float)(Math.PI * 2)) + Center; }
		}

		/// <summary>
		/// returns the ending point of the arc
		/// </summary>
		/// <returns></returns>
		public virtual Point3 EndPoint
		{
			get { return Point3.FromPolarCoordinates(Radius, End*(float)(Math.PI * 2)) + Center; }
		}


		/// <summary>
		/// Converts the arc to a polyline approximation
		/// </summary>
		/// <returns></returns>
		public virtual Point3[] ToLine()
		{
			return Utils.Math2D.GenerateArcPoints(Center, Radius, _start*(float)(Math.PI * 2), _end*(float)(Math.PI * 2), 2);
		}

		/// <summary>
		/// Converts the arc to NURBS
		/// </summary>
		public virtual System.Collections.Generic.IEnumerable<NurbsCurveParameters> ToNURBSParams()
		{
			float angle = (End + 1 - Start) % 1f;
			float start = Start;
			if (angle.EqualsWithEps(0f))
				angle = 1.0f;

			angle *= (float)(Math.PI * 2);
			start *= (float)(Math.PI * 2);

			var arc = new NurbsEllipticArc(Center,
				new Vector3(Radius, 0f, 0f), new Vector3(0f, Radius, 0f),
				angle, start, NurbsEllipticArcType.Composed);

			return arc.CurveParameters.Enumerate();
		}

		public IVersionDeserializer RemovedFieldHandler { get { return _removedFieldHandler; }}
		#endregion


		#region Static methods

		/// <summary>
		/// Flips the given points horizontally across the center point
		/// </summary>
		/// <param name="center"></param>
		/// <param name="pts"></param>
		public static void FlipPointsHorizontal(Point3 center, Point3[] pts)
		{
			if (!center.IsValid())
				return;
			for (int i = 0; i < pts.Length; i++)
				FlipPointHorizontal(center, ref pts[i]);
		}

		/// <summary>
		/// Flips the given point vertically across the center point
		/// </summary>
		/// <param name="center"></param>
		/// <param name="pts"></param>
		public static void FlipPointsVertical(Point3 center, Point3[] pts)
		{
			if (!center.IsValid())
				return;
			for (int i = 0; i < pts.Length; i++)
				FlipPointVertical(center, ref pts[i]);
		}

		public static void FlipPointHorizontal(Point3 center, ref Point3 pt)
		{
			if (!pt.IsValid())
				return;
			pt.Y = 2 * center.Y - pt.Y;
		}

		public static void FlipPointVertical(Point3 center, ref Point3 pt)
		{
			if (!pt.IsValid())
				return;
			pt.X = 2 * center.X - pt.X;
		}

		/// <summary>
		/// Flips an arc represented by a center and 2 angles (start and end in [0;1])
		/// across the given center
		/// </summary>
		public static void FlipArcHorizontal(Point3 flipCenter, ref Point3 arcCenter, ref float start, ref float end)
		{
			FlipPointHorizontal(flipCenter, ref arcCenter);
			if (start.EqualsWithEps(0) && end.EqualsWithEps(1))
				return;
			start = 1 - start;
			end = 1 - end;
			if (start < 0f) start += 1;
			if (end < 0f) end += 1;
			float swap = start;
			start = end;
			end = swap;
		}

		/// <summary>
		/// Flips an arc represented by a center and 2 angles (start and end in [0;1])
		/// across the given center
		/// </summary>
		public static void FlipArcVertical(Point3 flipCenter, ref Point3 arcCenter, ref float start, ref float end)
		{
			FlipPointVertical(flipCenter, ref arcCenter);
			if (start.EqualsWithEps(0) && end.EqualsWithEps(1))
				return;
			start = 0.5f - start;
			end = 0.5f - end;
			if (start < 0f) start += 1;
			if (end < 0f) end += 1;
			float swap = start;
			start = end;
			end = swap;
		}

		/// <summary>
		/// Fits the angle + k * 2 * PI where 0 <= angle <= 2 * PI
		/// </summary>
		/// <param name="ang"></param>
		public static float FitAngle(float ang)
		{
			return (AngleUtils.AngleWrapTo2Pi(ang));
		}

		/// <summary>
		/// returns the rotation from the matrix around the z axis
		/// </summary>
		/// <returns></returns>
		public static float Get2DRotation(Matrix4 m)
		{
			return m.Rotation.Z; 
		}

		/// <summary>
		/// Gets the uniform scale factor of the matrix
		/// </summary>
		/// <param name="m"></param>
		/// <returns></returns>
		public static float GetScale(Matrix4 m)
		{
			return MathUtils.Abs(m.Scale.X);
		}

		/// <summary>
		/// transforms an angle with the given (expected planar) matrix
		/// </summary>
		public static float TransformArcAngle(float ang, Matrix4 m)
		{
			return (FitAngle((float)(Math.PI * 2) * ang + ArcVals.Get2DRotation(m)) / (float)(Math.PI * 2)) % 1f;
		}
		#endregion
	}
}
