/*
 * Lists special anniversary gifts; None is zero, the default value.
 */
namespace Match
{
    public enum AnniversarySpecialGift
    {
        None,
        PassportBadge,
    }
}
