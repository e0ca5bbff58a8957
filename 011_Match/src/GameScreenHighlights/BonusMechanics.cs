/*
 * Defines the shared base for bonus items that explode, and the area bomb built on it. A
 * BonusMechanic answers true to CanProduceNewHits and forwards ProduceNewHits to its Explosive, so
 * the blast shape lives in the Explosive and each subclass only supplies one. AreaBombMechanic
 * starts with one hit point on the bonus layer, lets hits through and scores the 3x3 bomb value.
 */
using System.Collections.Generic;
using System.Linq;
using Match.ScreensAndDialogs.GameScreen;
using Lime;
namespace Match.GameScreenHighlights;

public abstract class BonusMechanic : Mechanic
{
    public abstract Explosive Explosive { get; }

    public override bool CanProduceNewHits() => true;

    public override List<HitEntry> ProduceNewHits(BoardModel model, IntVector2 position) => Explosive.ProduceNewHits(model, position);
}

public class AreaBombMechanic : BonusMechanic
{
    public override Explosive Explosive { get; } = new AreaExplosive();

    public AreaBombMechanic() {
        this.HitPoints = 1;
        this.Layer = Layer.Bonus;
    }

    public override bool IsAllowedToHitThrough(Mechanic blockingMechanic, HitReason reason) => true;
    
    /// <summary>
    /// A colour-bomb hit is refused when an ice mechanic is among the consumed mechanics; every
    /// other case accepts the hit.
    /// </summary>
    public override bool IsReceivingHits(List<Mechanic> consumedMechanics, HitReason reason) {
        if (reason == HitReason.ColorBomb) {
            if (consumedMechanics.Any(m => m is IceMechanic)) {
                return false;
            }
        }

        return true;
    }
    
    public override GameScreen.GoalType GetGoalType() => GameScreen.GoalType.AreaBomb;

    public override int GetRemoveScore(List<Mechanic> consumedMechanics, BoardConfig config, HitReason reason) {
        return config.Fire3x3BombScore;
    }
    
    public override Mechanic Clone() => new AreaBombMechanic {
        HitPoints = this.HitPoints,
        Layer = this.Layer,
    };

    public override (char? symbol, string? extra) ToChar(int armour, int chain, IntVector2 position) {
        var extra = this.HitPoints > 0 ? WrapExtra("area bomb", position) : null;
        return (null, extra);
    }
}
