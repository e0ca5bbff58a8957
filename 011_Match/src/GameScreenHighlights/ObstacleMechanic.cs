/*
 * Defines an over-item wall with hit points that scores on every hit and again on removal. Line
 * bonuses, earthquakes, waterfalls and shovels pass through it, and every other reason is refused.
 * Line bonuses, earthquakes and shovels also wipe it out in one hit, while a waterfall goes
 * through the base hit.
 */
namespace Match.GameScreenHighlights
{
    using System.Collections.Generic;
    using Lime;
    using Match.ScreensAndDialogs.GameScreen;

    public class ObstacleMechanic : Mechanic
    {
        public ObstacleMechanic(int hitPoints)
        {
            HitPoints = hitPoints;
            Layer = Layer.OverItem;
        }

        public override bool IsAllowedToHitThrough(Mechanic blockingMechanic, HitReason reason)
        {
            switch (reason) {
            case HitReason.VerticalLineBonus:
            case HitReason.HorizontalLineBonus:
            case HitReason.Earthquake:
            case HitReason.Waterfall:
            case HitReason.Shovel:
                return true;
            default:
                return false;
            }
        }

        public override GameScreen.GoalType GetGoalType()
        {
            return GameScreen.GoalType.Obstacle;
        }

        public override int GetHitScore(BoardConfig config, HitReason reason)
        {
            return config.HitWallScore;
        }

        public override int GetRemoveScore(List<Mechanic> consumedMechanics, BoardConfig config, HitReason reason)
        {
            return config.DestroyWallScore;
        }

        public override bool IsReceivingAroundHits()
        {
            return true;
        }

        /// <summary>
        /// These four reasons clear every hit point at once, so a three-point wall hit by a shovel
        /// goes straight to 0; all other reasons fall to the base handling.
        /// </summary>
        public override void Hit(HitReason reason)
        {
            switch (reason) {
            case HitReason.VerticalLineBonus:
            case HitReason.HorizontalLineBonus:
            case HitReason.Earthquake:
            case HitReason.Shovel:
                HitPoints = 0;
                return;
            }

            base.Hit(reason);
        }

        /// <summary>
        /// Hit points 1 to 3 map to palette indices 16 to 18, a destroyed wall shows nothing, and
        /// any other count throws SwitchExpressionException.
        /// </summary>
        public override (char? symbol, string extra) ToChar(int armour, int chain, IntVector2 position)
        {
            if (HitPoints == 0) {
                return (null, null);
            }
            int b;
            switch (HitPoints) {
            case 1: b = 1; break;
            case 2: b = 2; break;
            case 3: b = 3; break;
            default: throw new System.Runtime.CompilerServices.SwitchExpressionException(HitPoints);
            }
            return (GetPaletteSymbol(armour, chain, b + 15), null);
        }

        public override Mechanic Clone()
        {
            return new ObstacleMechanic(HitPoints);
        }
    }
}
