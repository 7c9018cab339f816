/*
 * Each flag is its own bit (1, 2, 4, 8), so modes combine with bitwise OR; for example, Horizontal
 * | Down is 9.
 */
using System;

namespace TELSALIA.Utils.Tree
{
    [Flags]
    public enum SweepMode
    {
        Horizontal = 1 << 0,
        Vertical = 1 << 1,
        Up = 1 << 2,
        Down = 1 << 3
    }
}
