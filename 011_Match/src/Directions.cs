/*
 * Flags built from Direction by shifting its value minus one: Left 1, Up 2, Right 4, Down 8.
 */
using System;

namespace Match
{
    [Flags]
    public enum Directions
    {
        None = 0,
        Left = 1 << ((int)Direction.Left - 1),
        Up = 1 << ((int)Direction.Up - 1),
        Right = 1 << ((int)Direction.Right - 1),
        Down = 1 << ((int)Direction.Down - 1)
    }
}
