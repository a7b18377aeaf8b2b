/*
 * Compares floats with the tolerance of EqualsWithEps, serving both ordering and hashed
 * collections through one shared instance.
 */
using System.Collections.Generic;

#nullable disable warnings

using QUADATO.Harness.MathLib.Extensions;

namespace QUADATO.Harness.MathLib.Utils
{
    public class FloatComparer : IComparer<float>, IEqualityComparer<float>
    {
        #region Singleton
        private static FloatComparer _instance;
        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public static FloatComparer Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new FloatComparer();
                }

                return _instance;
            }
        }

        #endregion

        public bool Equals(float a, float b)
        {
            return a.EqualsWithEps(b);
        }

        public int GetHashCode(float obj)
        {
            // Equals is tolerant, so values that count as equal may differ in every bit: one hash for all
            return 0;
        }

        public int Compare(float x, float y)
        {
            // Values within tolerance order as equal; otherwise plain greater-than decides the
            // sign.
            return Equals(x, y) ? 0 : x > y ? 1 : -1;
        }
    }
}
