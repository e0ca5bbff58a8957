/*
 * A stronger desert variant that keeps desert's pass-through and scoring rules. It ignores shovel
 * hits entirely and refuses waterfall hits before desert's own receiving check runs. While it has
 * hit points it is described as deep desert, and it always draws palette entry 0.
 */
using System.Collections.Generic;
using Match.BoardItems;
using Lime;
namespace Match.GameScreenHighlights;

public class DeepDesertMechanic : DesertMechanic
{
    public DeepDesertMechanic() {
        this.HitPoints = 1;
        this.Layer = Layer.OverItem;
    }
    
    public override void Hit(HitReason reason) {
        if (reason != HitReason.Shovel) {
            base.Hit(reason);
        }
    }

    public override  bool IsReceivingHits(List<Mechanic> consumedMechanics, HitReason reason) => reason != HitReason.Waterfall && base.IsReceivingHits(consumedMechanics, reason);

    public override Mechanic Clone() => new DeepDesertMechanic {
        HitPoints = this.HitPoints,
    };

    public override (char? symbol, string? extra) ToChar(int armour, int chain, IntVector2 position) {
        var extra = this.HitPoints > 0 ? WrapExtra("deep desert", position) : null;
        return (GetPaletteSymbol(armour, chain, 0), extra);
    }
}
