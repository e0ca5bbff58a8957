/*
 * Defines the vertical line bomb bonus. It sits on the bonus layer with one hit point, lets every
 * hit pass, pays the line bomb score on removal and supplies a VerticalExplosive.
 */
namespace Match.GameScreenHighlights
{
    using System.Collections.Generic;
    using Lime;
    using Match.ScreensAndDialogs.GameScreen;

    public class VerticalLineMechanic : BonusMechanic
    {
        /// <summary>
        /// Each instance builds its own explosive at construction, so a clone gets a fresh one
        /// rather than sharing it.
        /// </summary>
        public override Explosive Explosive { get; } = new VerticalExplosive();

        public VerticalLineMechanic()
        {
            HitPoints = 1;
            Layer = Layer.Bonus;
        }

        public override bool IsAllowedToHitThrough(Mechanic blockingMechanic, HitReason reason)
        {
            return true;
        }

        public override GameScreen.GoalType GetGoalType()
        {
            return GameScreen.GoalType.LineBomb;
        }

        public override int GetRemoveScore(List<Mechanic> consumedMechanics, BoardConfig config, HitReason reason)
        {
            return config.FireLineBombScore;
        }

        public override Mechanic Clone()
        {
            return new VerticalLineMechanic {
                HitPoints = HitPoints
            };
        }

        public override (char? symbol, string extra) ToChar(int armour, int chain, IntVector2 position)
        {
            // Shown only as extra text while its hit point remains, for example "Extra: vertical
            // bomb at 2x6".
            var extra = HitPoints > 0 ? WrapExtra("vertical bomb", position) : null;
            return (null, extra);
        }
    }
}
