/*
 * Values 1 to 8 run counterclockwise from the first quadrant; quadrants are odd and axes are even.
 */
namespace QUADATO.Harness.MathLib
{
    internal enum VectorQuadrant
    {
        First = 0b_0001,
        Second = 0b_0011,
        Third = 0b_0101,
        Fourth = 0b_0111,
        PositiveYAxis = 0b_0010,
        NegativeXAxis = 0b_0100,
        NegativeYAxis = 0b_0110,
        PositiveXAxis = 0b_1000
    }
}
