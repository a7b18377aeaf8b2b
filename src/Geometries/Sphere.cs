using System;
using QUADATO.Harness.Common.Persistence;

namespace QUADATO.Harness.MathLib.Geometries
{
	[SerializedClass("m_sphere")]
	public struct Sphere
	{
		public static Sphere Invalid = new Sphere(Point3.Invalid, float.NaN);

		[Serialized("center")]
		public Point3 center;

		[Serialized("radius")]
		public float radius;

		public Sphere(Point3 center, float radius)
		{
			this.center = center;
			this.radius = radius;
		}

		public override string ToString()
		{
			if (IsValid())
				return String.Format("center={0} radius={1}", center, radius);
			else
				return "Invalid";
		}

		/// <summary>
		/// Tells if the object is Valid
		/// </summary>
		public bool IsValid()
		{
			return center.IsValid() && !float.IsNaN(radius);
		}

		/// <summary>
		/// Tells if the sphere is empty (has a valid position, radius is 0)
		/// </summary>
		public bool IsEmpty()
		{
			return radius == 0f;
		}

		/// <summary>
		/// Adds the given sphere to this one to form a minimum bounding sphere
		/// containing both of them
		/// </summary>
		/// <param name="sphere"></param>
		public void Add(Sphere sphere)
		{
			if (!sphere.IsValid())
				return;

			if (!IsValid())
			{
				center = sphere.center;
				radius = sphere.radius;
				return;
			}

			Vector3 delta = (sphere.center - center).ToVector3();
			if (delta.Length == 0f)
			{
				if (sphere.radius > radius)
					radius = sphere.radius;
				return;
			}

			if (delta.Length + radius <= sphere.radius)
			{
				center = sphere.center;
				radius = sphere.radius;
				return;
			}

			if (delta.Length + sphere.radius > radius)
			{
				// make sure we still contain the first sphere
				Vector3 minusPoint = this.center.ToVector3() - (delta) * (this.radius / delta.Length);

				// make sure we contain the given sphere
				Vector3 plusPoint = sphere.center.ToVector3() + (delta) * (sphere.radius / delta.Length);

				center = ((minusPoint + plusPoint) * 0.5f).ToPoint3();
				radius = (plusPoint - center.ToVector3()).Length;
			}
		}
	}
}
