/*
 * Tags a class or struct with an integer binary-serialization ID and a version byte. The ID is
 * either given directly or taken from a name's hash code, and the version is 1 unless one is
 * passed. The constants are predefined type IDs; the attribute itself does not read them.
 */
using System;

namespace QUADATO.Harness.MathLib.Attributes
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = false, AllowMultiple = false)]
	public class BinSerAttribute : Attribute
	{
		public const int VECTOR3 = 1000;
		public const int VECTOR3List = 1001;
		public const int VECTOR2 = 1010;
		public const int VECTOR2List = 1011;
		public const int POINT3 = 1002;
		public const int POINT3List = 1003;
		public const int POINT2 = 1004;
		public const int POINT2NEW = 1010;
		public const int POINT2List = 1005;
		public const int MATRIX4 = 1006;
		public const int MATRIX3 = 1007;
		public const int COLOR = 1008;
		public const int POINT3VisiblilityList = 1009;
		public const int VALUEHOLDER = 2000;

		public const int FONT = 5000;

		public int ID;
		public byte Version;

		/// <summary>
		/// The ID is name.GetHashCode(), so names with equal hash codes produce the same ID.
		/// </summary>
		public BinSerAttribute(string name)
			: this(name.GetHashCode(), 1)
		{
		}

		public BinSerAttribute(string name, byte version)
			: this(name.GetHashCode(), version)
		{
		}

		public BinSerAttribute(int id, byte version)
		{
			this.ID = id;
			this.Version = version;
		}

		public BinSerAttribute(int id)
			: this(id, 1)
		{
		}
	}
}
