/*
 * Models a one-hit desert layer over an item. It decides per target and reason whether hits reach
 * what lies beneath, takes hits from neighbouring cells, and scores a wall hit only for booster
 * and collateral removal.
 */
using System.Collections.Generic;
using Match.BoardItems;
using Match.ScreensAndDialogs.GameScreen;
using HitReason = Match.GameScreenHighlights.HitReason;
using Lime;
namespace Match.GameScreenHighlights;

public class DesertMechanic : Mechanic
{
    public DesertMechanic() {
        this.HitPoints = 1;
        this.Layer = Layer.OverItem;
    }

    /// <summary>
    /// Any reason other than match reaches a tile or marble, and reaches a bonus unless the reason
    /// is shovel. A shovel reaches a bonus, flash bomb or blocker bomb only once the desert is at
    /// zero. Trash, generators and none mechanics are reached for every reason. So a match aimed at
    /// a tile returns false, while a booster aimed at it returns true.
    /// </summary>
    public override bool IsAllowedToHitThrough(Mechanic targetMechanic, HitReason reason) {
        if (reason != HitReason.Match) {
            if (targetMechanic is TileMechanic || (targetMechanic is BonusMechanic && reason != HitReason.Shovel) || targetMechanic is MarbleMechanic) {
                return true;
            }
        }

        if (reason == HitReason.Shovel) {
            if (targetMechanic is BonusMechanic || targetMechanic is FlashBombMechanic || targetMechanic is BlockerBombComplexMechanic) {
                return this.HitPoints == 0;
            }
        }
        
        if (targetMechanic is TrashMechanic || targetMechanic is GeneratorMechanic || targetMechanic is NoneMechanic) {
            return true;
        }

        return false;
    }

    public override GameScreen.GoalType GetGoalType() => GameScreen.GoalType.Desert;

    public override bool IsReceivingAroundHits() => true;

    public override int GetRemoveScore(List<Mechanic> consumedMechanics, BoardConfig config, HitReason reason) {
        if (reason is HitReason.Booster or HitReason.Collateral) {
            return config.HitWallScore;
        }

        return 0;
    }

    public override Mechanic Clone() => new DesertMechanic {
        HitPoints = this.HitPoints,
    };

    public override (char? symbol, string? extra) ToChar(int armour, int chain, IntVector2 position) {
        var extra = this.HitPoints > 0 ? WrapExtra("desert", position) : null;
        return (null, extra);
    }
}
