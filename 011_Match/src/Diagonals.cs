/*
 * Combinable flag form of Diagonal.
 */
using System;

namespace Match
{
    [Flags]
    public enum Diagonals
    {
        None = 0,
        /// <summary>
        /// Shifting by the Diagonal value minus one gives LeftTop 1, RightTop 2, RightBottom 4 and
        /// LeftBottom 8.
        /// </summary>
        LeftTop = 1 << ((int)Diagonal.LeftTop - 1),
        RightTop = 1 << ((int)Diagonal.RightTop - 1),
        RightBottom = 1 << ((int)Diagonal.RightBottom - 1),
        LeftBottom = 1 << ((int)Diagonal.LeftBottom - 1),
    }
}
