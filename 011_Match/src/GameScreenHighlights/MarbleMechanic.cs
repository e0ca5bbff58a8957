/*
 * Defines a one-hit-point item-layer piece whose ItemKind selects its goal type, its goal cost and
 * its palette symbol. Every hit passes through it. Removal scores the bonus marble score unless a
 * DesertMechanic was consumed or the reason is a match, a shovel or the default reason.
 */
namespace Match.GameScreenHighlights
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Lime;
    using Match.GameScreenHighlights;
    using Match.ScreensAndDialogs.GameScreen;

    public class MarbleMechanic : Mechanic
    {
        public readonly ItemKind Kind;

        public MarbleMechanic(ItemKind kind)
        {
            Layer = Layer.Item;
            HitPoints = 1;
            Kind = kind;
        }

        public override bool IsAllowedToHitThrough(Mechanic blockingMechanic, HitReason reason)
        {
            return true;
        }

        public override GameScreen.GoalType GetGoalType()
        {
            // Marble1 to Marble3 map to Tech, Art and Sci; Marble4 to Marble11 map to Marble00 to
            // Marble07, shifted by four; any other kind gives None.
            return Kind switch {
                ItemKind.Marble1 => GameScreen.GoalType.Tech,
                ItemKind.Marble2 => GameScreen.GoalType.Art,
                ItemKind.Marble3 => GameScreen.GoalType.Sci,
                ItemKind.Marble4 => GameScreen.GoalType.Marble00,
                ItemKind.Marble5 => GameScreen.GoalType.Marble01,
                ItemKind.Marble6 => GameScreen.GoalType.Marble02,
                ItemKind.Marble7 => GameScreen.GoalType.Marble03,
                ItemKind.Marble8 => GameScreen.GoalType.Marble04,
                ItemKind.Marble9 => GameScreen.GoalType.Marble05,
                ItemKind.Marble10 => GameScreen.GoalType.Marble06,
                ItemKind.Marble11 => GameScreen.GoalType.Marble07,
                _ => GameScreen.GoalType.None
            };
        }

        /// <summary>
        /// Only the first three kinds have a level-dependent cost. The callback returns a level
        /// index for the matching goal type, and the cost is read from costFromLevel at that index,
        /// so the index must fall within the array. Every other kind costs 1.
        /// </summary>
        public override int GetRemoveScoreGoal(int[] costFromLevel, Func<GameScreen.GoalType, int> getResourceLevelByGoalType)
        {
            switch (Kind) {
            case ItemKind.Marble1: {
                int idx = getResourceLevelByGoalType(GameScreen.GoalType.Tech);
                return costFromLevel[idx];
            }
            case ItemKind.Marble2: {
                int idx = getResourceLevelByGoalType(GameScreen.GoalType.Art);
                return costFromLevel[idx];
            }
            case ItemKind.Marble3: {
                int idx = getResourceLevelByGoalType(GameScreen.GoalType.Sci);
                return costFromLevel[idx];
            }
            default:
                return 1;
            }
        }

        public override int GetRemoveScore(List<Mechanic> consumedMechanics, BoardConfig config, HitReason reason)
        {
            // A consumed DesertMechanic cancels the score whatever the reason.
            if (consumedMechanics.Any(m => m is DesertMechanic)) {
                return 0;
            }
            switch (reason)
            {
                // default(HitReason) is the enum's zero value, and like Match and Shovel it scores
                // nothing.
                case default(HitReason):
                case HitReason.Match:
                case HitReason.Shovel:
                    return 0;
            }

            return config.BonusKillMarbleScore;
        }

        public override Mechanic Clone()
        {
            return new MarbleMechanic(Kind) {
                HitPoints = HitPoints,
            };
        }

        public override (char? symbol, string extra) ToChar(int armour, int chain, IntVector2 position)
        {
            // The palette index is the kind's numeric value plus one.
            return (GetPaletteSymbol(armour, chain, (int)Kind + 1), null);
        }
    }
}
