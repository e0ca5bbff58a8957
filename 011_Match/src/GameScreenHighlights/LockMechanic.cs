/*
 * Models a lock over an item whose hit points are the lock state. It refuses hits, stops them
 * passing through, and is described by level while above zero.
 */
using System.Collections.Generic;
using Match.ScreensAndDialogs.GameScreen;
using Lime;
namespace Match.GameScreenHighlights;

public class LockMechanic : Mechanic
{
    public LockMechanic(int lockState) 
    {
        HitPoints = lockState;
        
        this.Layer = Layer.OverItem;
    }

    /// <summary>
    /// Used only by Clone, which therefore copies the layer as well as hit points, because this
    /// constructor sets neither.
    /// </summary>
    private LockMechanic() { }

    public override bool IsAllowedToHitThrough(Mechanic blockingMechanic, HitReason reason) => false;

    public override GameScreen.GoalType GetGoalType() => GameScreen.GoalType.None;

    public override bool IsReceivingHits(List<Mechanic> consumedMechanics, HitReason reason) => false;
    
    public override Mechanic Clone() => new LockMechanic {
        HitPoints = this.HitPoints,
        Layer = this.Layer,
    };

    public override (char? symbol, string? extra) ToChar(int armour, int chain, IntVector2 position) {
        var extra = HitPoints > 0 ? WrapExtra($"lock lv{HitPoints}", position) : null;
        return (null, extra);
    }
}
