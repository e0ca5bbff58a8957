/*
 * Defines an empty mechanic with goal type None that lets every hit through, accepts around hits
 * and shows palette symbol 0.
 */
namespace Match.GameScreenHighlights
{
    using Lime;
    using Match.ScreensAndDialogs.GameScreen;

    public class NoneMechanic : Mechanic
    {
        public override bool IsAllowedToHitThrough(Mechanic blockingMechanic, HitReason reason)
        {
            return true;
        }

        public override GameScreen.GoalType GetGoalType()
        {
            return GameScreen.GoalType.None;
        }

        public override bool IsReceivingAroundHits()
        {
            return true;
        }

        public override (char? symbol, string extra) ToChar(int armour, int chain, IntVector2 position)
        {
            return (GetPaletteSymbol(armour, chain, 0), null);
        }

        public override Mechanic Clone()
        {
            // Layer is copied as well, because the constructor does not set one.
            return new NoneMechanic {
                HitPoints = HitPoints,
                Layer = Layer,
            };
        }
    }
}
