/*
 * Enumerates break kinds, from Default at zero through SunshinePowerUp at seventeen; values follow
 * declaration order, so reordering changes their numbers.
 */
namespace Match
{
    public enum BreakType
    {
        Default,
        Earthquake,
        Waterfall,
        Kite,
        SonicWave,
        ColorBomb,
        Shovel,
        FlashBomb,
        Tornado,
        FlashBombFinish,
        Cloud,
        Oasis,
        Sunshine,
        HiddenObjectRelease,
        Walker,
        KiteGenerator,
        Match,
        SunshinePowerUp,
    }
}
