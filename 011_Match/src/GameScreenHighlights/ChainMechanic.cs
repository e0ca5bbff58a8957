/*
 * Models a chain over an item that keeps hits from reaching what lies beneath until its own hit
 * points reach zero, with rules that depend on both the hit reason and the target.
 */
using System.Collections.Generic;
using Match.BoardItems;
using Match.ScreensAndDialogs.GameScreen;
using HitReason = Match.GameScreenHighlights.HitReason;
using Lime;
namespace Match.GameScreenHighlights;

public class ChainMechanic : Mechanic
{
    public ChainMechanic(int hitPoints) {
        this.HitPoints = hitPoints;

        this.Layer = Layer.OverItem;
    }

    /// <summary>
    /// Whatever the reason, a tile, bonus or marble target is reachable only once the chain is at
    /// zero. Trash and generators share that rule for empty, match, booster, collateral and
    /// colour-bomb hits, and flash bombs share it for shovel hits; every other combination is
    /// blocked. Example: a chain at 1 hit by a match over a marble returns false.
    /// </summary>
    public override bool IsAllowedToHitThrough(Mechanic targetMechanic, HitReason reason) {
        if (reason is HitReason.Empty or HitReason.Match or HitReason.Booster or HitReason.Collateral || reason == HitReason.ColorBomb) {
            if (targetMechanic is TileMechanic || targetMechanic is TrashMechanic || targetMechanic is GeneratorMechanic) {
                return this.HitPoints == 0;
            }
        }

        if (reason == HitReason.Shovel) {
            if (targetMechanic is BonusMechanic || targetMechanic is FlashBombMechanic) {
                return this.HitPoints == 0;
            }
        }

        if (targetMechanic is TileMechanic or BonusMechanic or MarbleMechanic) {
            return this.HitPoints == 0;
        }

        return false;
    }

    public override GameScreen.GoalType GetGoalType() => GameScreen.GoalType.None;

    public override int GetRemoveScore(List<Mechanic> consumedMechanics, BoardConfig config, HitReason reason) {
        // Removal by earthquake scores as a wall; every other reason scores as ice.
        return reason == HitReason.Earthquake ? config.DestroyWallScore : config.DestroyIceScore;
    }

    public override (char? symbol, string? extra) ToChar(int armour, int chain, IntVector2 position) {
        // Only a chain at exactly 2 hit points is described, as a double chain.
        var extra = this.HitPoints == 2 ? WrapExtra("double chain", position) : null;
        return (null, extra);
    }

    public override Mechanic Clone() => new ChainMechanic(HitPoints);
}
