/*
 * Names bonus kinds; None is zero, so default-initialized fields read None.
 */
namespace Match
{
    public enum BonusType
    {
        None,
        HorizontalBomb,
        VerticalBomb,
        AreaBomb,
        Kite,
    }
}
