/*
 * Defines an item-layer trash piece with levels 1 to 3 held in HitPoints. Line bonuses,
 * earthquakes, waterfalls, shovels and color bombs pass through it. A color bomb clears all levels
 * at once, and other reasons use the base hit. The hit score depends on the current level and the
 * removal score on the reason.
 */
namespace Match.GameScreenHighlights
{
    using System;
    using System.Collections.Generic;
    using Lime;
    using Match.ScreensAndDialogs.GameScreen;

    public class TrashMechanic : Mechanic
    {
        public TrashMechanic(int hitPoints)
        {
            HitPoints = hitPoints;
            Layer = Layer.Item;
        }

        public override bool IsAllowedToHitThrough(Mechanic blockingMechanic, HitReason reason)
        {
            switch (reason) {
            case HitReason.VerticalLineBonus:
            case HitReason.HorizontalLineBonus:
            case HitReason.Earthquake:
            case HitReason.Waterfall:
            case HitReason.Shovel:
            case HitReason.ColorBomb:
                return true;
            default:
                return false;
            }
        }

        public override GameScreen.GoalType GetGoalType()
        {
            return GameScreen.GoalType.Trash;
        }

        /// <summary>
        /// Reads the current HitPoints: levels 2 and 3 have their own hit scores, and any other
        /// value, including level 1, scores nothing on a hit.
        /// </summary>
        public override int GetHitScore(BoardConfig config, HitReason reason)
        {
            switch (HitPoints)
            {
            case 2: return config.RemoveTrashLv2ItemScore;
            case 3: return config.RemoveTrashLv3ItemScore;
            default: return 0;
            }
        }

        public override void Hit(HitReason reason)
        {
            if (reason == HitReason.ColorBomb) {
                HitPoints = 0;
                return;
            }

            base.Hit(reason);
        }

        public override (char? symbol, string extra) ToChar(int armour, int chain, IntVector2 position)
        {
            int symbolIndex;
            // Levels 1 to 3 map to palette indices 13 to 15, and any other value maps to 0.
            switch (HitPoints) {
            case 1:
                symbolIndex = Math.Abs(-13);
                break;
            case 2:
                symbolIndex = Math.Abs(-14);
                break;
            case 3:
                symbolIndex = Math.Abs(-15);
                break;
            default:
                symbolIndex = Math.Abs(0);
                break;
            }
            return (GetPaletteSymbol(armour, chain, symbolIndex), null);
        }

        /// <summary>
        /// Removal by earthquake, waterfall, sonic wave or color bomb pays the wall hit score; any
        /// other reason, including shovel, pays the level 1 trash score.
        /// </summary>
        public override int GetRemoveScore(List<Mechanic> consumedMechanics, BoardConfig config, HitReason reason)
        {
            switch (reason) {
            case HitReason.Earthquake:
            case HitReason.Waterfall:
            case HitReason.SonicWave:
            case HitReason.ColorBomb:
                return config.HitWallScore;
            default:
                return config.RemoveTrashLv1ItemScore;
            }
        }

        public override bool IsReceivingAroundHits()
        {
            return true;
        }

        public override Mechanic Clone()
        {
            return new TrashMechanic(HitPoints);
        }
    }
}
