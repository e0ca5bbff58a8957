/*
 * Declares four booster kinds, numbered zero to three in declaration order.
 */
using Lime;

namespace Match.ScreensAndDialogs.StartLevelDialog
{
    public enum BoosterType
    {
        Energy,
        Lightning,
        Kites,
        PlasmaBall
    }
}
