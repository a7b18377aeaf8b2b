/*
 * Pairs a hit flag with a distance so an intersection test returns both as one value.
 */
#nullable disable warnings

using QUADATO.Harness.Common.Interfaces;
using System.Collections.Concurrent;

namespace QUADATO.Harness.MathLib.Utils
{
    public struct IntersectResult
    {
        public bool Hit;
        public float Distance;
        public IntersectResult(bool hit, float distance)
        {
            Hit = hit;
            Distance = distance;
        }
    }
}
