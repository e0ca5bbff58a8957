/*
 * Models a one-hit generator on the item layer that blocks both hits through itself and carpet
 * spread, yet receives hits from neighbouring cells. It is described as a generator only while it
 * has hit points; Clone copies hit points and the constructor sets the layer.
 */
using Match.ScreensAndDialogs.GameScreen;
using Lime;
namespace Match.GameScreenHighlights;

public class GeneratorMechanic : Mechanic
{
    public GeneratorMechanic() {
        this.HitPoints = 1;
        this.Layer = Layer.Item;
    }
    
    public override bool IsAllowedToHitThrough(Mechanic blockingMechanic, HitReason reason) => false;
    
    public override GameScreen.GoalType GetGoalType() => GameScreen.GoalType.Generator;

    public override bool IsReceivingAroundHits() => true;
    
    public override bool IsAllowedToSpreadCarpet(HitReason reason) => false;
    
    public override (char? symbol, string? extra) ToChar(int armour, int chain, IntVector2 position) {
        var extra = HitPoints > 0 ? WrapExtra("generator", position) : null;
        return (null, extra);
    }
    
    public override Mechanic Clone() => new GeneratorMechanic {
        HitPoints = this.HitPoints,
    };
}
