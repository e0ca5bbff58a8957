/*
 * A line bomb whose blast shape comes from a HorizontalExplosive, reached through
 * BonusMechanic.ProduceNewHits. It starts with one hit point on the bonus layer, lets hits
 * through, and scores the line-bomb value whatever was consumed or why. Clone builds a fresh
 * instance, so it gets its own explosive and layer from the constructor and copies only hit
 * points.
 */
using System.Collections.Generic;
using Match.ScreensAndDialogs.GameScreen;
using Lime;
namespace Match.GameScreenHighlights;

public class HorizontalLineMechanic : BonusMechanic
{
    public override Explosive Explosive { get; } = new HorizontalExplosive();

    public HorizontalLineMechanic() {
        this.HitPoints = 1;
        this.Layer = Layer.Bonus;
    }

    public override bool IsAllowedToHitThrough(Mechanic blockingMechanic, HitReason reason) => true;

    public override GameScreen.GoalType GetGoalType() => GameScreen.GoalType.LineBomb;

    public override int GetRemoveScore(List<Mechanic> consumedMechanics, BoardConfig config, HitReason reason) {
        return config.FireLineBombScore;
    }
    
    public override Mechanic Clone() => new HorizontalLineMechanic {
        HitPoints = this.HitPoints,
    };

    public override (char? symbol, string? extra) ToChar(int armour, int chain, IntVector2 position) {
        var extra = this.HitPoints > 0 ? WrapExtra("horizontal bomb", position) : null;
        return (null, extra);
    }
}
