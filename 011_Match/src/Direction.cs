/*
 * Four directions numbered one to four; None aliases Undefined at zero.
 */
namespace Match
{
    public enum Direction
    {
        Undefined = 0,
        None = Undefined,
        Left,
        Up,
        Right,
        Down
    }
}
