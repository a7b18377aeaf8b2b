using QUADATO.Harness.MathLib.Algorithms;
using Xunit;

namespace QUADATO.Harness.MathLib.Tests
{
    public class AlgorithmTests
    {
        [Fact]
        public void GreatestCommonDivisorOfIntsAndFloats()
        {
            Assert.Equal(6, GreatesCommonDivisor.GreatestCommonDivisor(12, 18));
            Assert.Equal(0.5f, GreatesCommonDivisor.GreatestCommonDivisor(1.5f, 0.5f), 5);
        }
    }
}
