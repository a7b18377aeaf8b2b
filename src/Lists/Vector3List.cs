using QUADATO.Harness.MathLib.Attributes;
using System.Collections.Generic;

namespace QUADATO.Harness.MathLib.Lists
{
	[BinSer(1001)]
	public class Vector3List : List<Vector3>
	{
	}
}
