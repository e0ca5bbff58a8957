/*
 * Four diagonal neighbours numbered one to four, with Undefined at zero.
 */
namespace Match
{
    public enum Diagonal
    {
        Undefined = 0,
        LeftTop,
        RightTop,
        RightBottom,
        LeftBottom
    }
}
