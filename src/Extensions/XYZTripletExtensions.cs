namespace QUADATO.Harness.MathLib.Extensions
{
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// Provides utilities for working with <see href="IEnumerables{IXYZTriplet}"/>.
	/// </summary>
	public static class XYZTripletExtensions
	{
		/// <summary>
		/// Sums an <see href="IEnumerables{IXYZTriplet}"/> producing a single
		/// <see href="IXYZTriplet"/> as a result.
		/// </summary>
		/// <typeparam name="T">The type of triplets in the enumerable.</typeparam>
		/// <param name="triplets">The original input.</param>
		/// <returns>The resulting sum.</returns>
		public static T Sum<T>(this IEnumerable<T> triplets) where T: IXYZTriplet
		{
			var seed = default(T);
			foreach (var triplet in triplets)
			{
				seed.X += triplet.X;
				seed.Y += triplet.Y;
				seed.Z += triplet.Z;
			}

			return seed;
		}

		/// <summary>
		/// Averages an <see href="IEnumerables{IXYZTriplet}"/> producing a single
		/// <see href="IXYZTriplet"/> as a result.
		/// </summary>
		/// <typeparam name="T">The type of triplets in the enumerable.</typeparam>
		/// <param name="triplets">The original input.</param>
		/// <returns>The resulting average.</returns>
		public static T Average<T>(this IEnumerable<T> triplets) where T: IXYZTriplet
		{
			var tArray = triplets as T[] ?? triplets.ToArray();

			var seed = tArray.Sum();
			var length = tArray.Length;
			seed.X = seed.X / length;
			seed.Y = seed.Y / length;
			seed.Z = seed.Z / length;

			return seed;
		}
	}
}
