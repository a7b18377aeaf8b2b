/*
 * A serializable dictionary that maps string keys to 2D point lists and adds no behaviour of its
 * own.
 */
using QUADATO.Harness.Common.Persistence;
using System;
using System.Collections.Generic;

namespace QUADATO.Harness.MathLib.Lists
{
	[Serializable]
	[SerializedClass("p2lstdic")]
	public class Point2ListDictionary : Dictionary<string, Point2List>
	{
	}
}
