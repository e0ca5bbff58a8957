/*
 * Defines an over-item walker cell that keeps its remaining steps in HitPoints. Only earthquakes
 * and shovels pass through it, and it accepts around hits. An earthquake hit pays the destroyed
 * wall score, any other hit scores nothing, and the cell draws no symbol.
 */
namespace Match.GameScreenHighlights
{
    using Lime;
    using Match.ScreensAndDialogs.GameScreen;

    public class WalkerMechanicCell : Mechanic
    {
        public WalkerMechanicCell(int stepsLeft)
        {
            // The step count lives in HitPoints, and Clone carries it over the same way.
            HitPoints = stepsLeft;
            Layer = Layer.OverItem;
        }

        public override bool IsAllowedToHitThrough(Mechanic blockingMechanic, HitReason reason)
        {
            if (reason == HitReason.Earthquake || reason == HitReason.Shovel) {
                return true;
            }

            return false;
        }

        public override GameScreen.GoalType GetGoalType()
        {
            return GameScreen.GoalType.Walker;
        }

        public override bool IsReceivingAroundHits()
        {
            return true;
        }

        public override int GetHitScore(BoardConfig config, HitReason reason)
        {
            if (reason == HitReason.Earthquake) {
                return config.DestroyWallScore;
            }

            return 0;
        }

        public override Mechanic Clone()
        {
            return new WalkerMechanicCell(HitPoints);
        }

        public override (char? symbol, string extra) ToChar(int armour, int chain, IntVector2 position)
        {
            return (null, null);
        }
    }
}
