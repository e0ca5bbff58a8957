/*
 * Four booster kinds numbered zero to three, with Energy as the default.
 */
namespace Match
{
    public enum BoosterType
    {
        Energy,
        Lightning,
        Kites,
        PlasmaBall
    }
}
