/*
 * Models the kite bonus on the bonus layer with one hit point; it lets hits through and scores the
 * kite value on removal. It derives from Mechanic rather than BonusMechanic, so it keeps the base
 * CanProduceNewHits answer of false and has no explosive.
 */
using System.Collections.Generic;
using Match.ScreensAndDialogs.GameScreen;
using Lime;
namespace Match.GameScreenHighlights;

public class KiteMechanic : Mechanic
{
    public KiteMechanic() {
        this.HitPoints = 1;
        this.Layer = Layer.Bonus;
    }

    public override bool IsAllowedToHitThrough(Mechanic blockingMechanic, HitReason reason) => true;

    public override GameScreen.GoalType GetGoalType() => GameScreen.GoalType.None;

    public override int GetRemoveScore(List<Mechanic> consumedMechanics, BoardConfig config, HitReason reason) {
        return config.FireKiteScore;
    }
    
    public override Mechanic Clone() => new KiteMechanic {
        HitPoints = this.HitPoints,
    };

    public override (char? symbol, string? extra) ToChar(int armour, int chain, IntVector2 position) {
        var extra = HitPoints > 0 ? WrapExtra("kite", position) : null;
        return (null, extra);
    }
}
