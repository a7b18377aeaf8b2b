/*
 * A serializable list of quaternions with flattening to floats, copying and matrix transformation;
 * each of these returns new data.
 */
using QUADATO.Harness.Common.Persistence;
using System;
using System.Collections.Generic;

namespace QUADATO.Harness.MathLib.Lists
{
	[Serializable]
	[SerializedClass("quatlist")]
	public class QuaternionList : List<Quaternion>
	{
		public QuaternionList()
		{
		}

		public QuaternionList(IEnumerable<Quaternion> pts)
			: base(pts)
		{
		}

		public float[] ToRealArray()
		{
			// Four floats per quaternion, in x, y, z, w order.
			float[] reals = new float[4 * this.Count];
			for (int index = 0; index < this.Count; ++index)
			{
				reals[index * 4] = this[index].x;
				reals[index * 4 + 1] = this[index].y;
				reals[index * 4 + 2] = this[index].z;
				reals[index * 4 + 3] = this[index].w;
			}
			return reals;
		}

		public QuaternionList Clone()
		{
			QuaternionList quaternionList = new QuaternionList();
			foreach (Quaternion quaternion in this)
				quaternionList.Add(quaternion);
			return quaternionList;
		}

		public QuaternionList Transform(Matrix4 transform)
		{
			QuaternionList quaternionList = new QuaternionList();
			foreach (Quaternion quaternion in this)
				quaternionList.Add((Quaternion) transform * quaternion);
			return quaternionList;
		}
	}
}
