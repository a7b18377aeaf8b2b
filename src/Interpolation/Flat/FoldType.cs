/*
 * Bit flags for fold kinds: Split is bit 0, and each Up variant equals its Down counterpart plus
 * the FoldUp bit.
 */
using System;

namespace QUADATO.Harness.MathLib.Interpolation.Flat
{
    [Flags]
    public enum FoldType
    {
        Plain = 0b0000000000000000,
        Split = 0b0000000000000001,
        FoldUp = 0b0000000000000010,
        SimpleFoldUp = 0b0000000000000110,
        SimpleFoldDown = 0b0000000000000100,
        DoubleFoldUp = 0b0000000000001010,
        DoubleFoldDown = 0b0000000000001000,
        TerminalPoint = 0b0000000000010000
    }
}
