/*
 * Converts a WPF Point3D to the library's Point3, scaling each double coordinate by factor before
 * narrowing it to float.
 */
using System.Windows.Media.Media3D;

namespace QUADATO.Harness.MathLib.Extensions
{
	public static class Extensions
	{
		public static Point3 ToPoint3(this Point3D point3D, float factor = 1f)
		{
			return new Point3((float)(point3D.X * factor), (float)(point3D.Y * factor), (float)(point3D.Z * factor));
		}
	}
}
