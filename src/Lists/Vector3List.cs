/*
 * A plain list of 3D vectors marked for binary serialization.
 */
using QUADATO.Harness.MathLib.Attributes;
using System.Collections.Generic;

namespace QUADATO.Harness.MathLib.Lists
{
	[BinSer(BinSerAttribute.VECTOR3List)]
	public class Vector3List : List<Vector3>
	{
	}
}
