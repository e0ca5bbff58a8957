/*
 * Models a cornerstone item with int.MaxValue hit points on the item layer. It accepts hits, and
 * lets them pass, only when the reason is empty, match or waterfall; other reasons are refused and
 * stopped. Clone copies hit points and relies on the constructor for the layer, and ToChar draws
 * palette entry 12 for the cell's armour and chain.
 */
using System.Collections.Generic;
using Match.BoardItems;
using Match.ScreensAndDialogs.GameScreen;
using HitReason = Match.GameScreenHighlights.HitReason;
using Lime;
namespace Match.GameScreenHighlights;

public class CornerstoneItemMechanic : Mechanic
{
    public CornerstoneItemMechanic() {
        this.HitPoints = int.MaxValue;
        this.Layer = Layer.Item;
    }

    public override bool IsAllowedToHitThrough(Mechanic blockingMechanic, HitReason reason) {
        return reason is HitReason.Empty or HitReason.Match or HitReason.Waterfall;
    }

    public override GameScreen.GoalType GetGoalType() => GameScreen.GoalType.Cornerstone;

    public override bool IsReceivingHits(List<Mechanic> consumedMechanics, HitReason reason) {
        return reason is HitReason.Empty or HitReason.Match or HitReason.Waterfall;
    }
    
    public override Mechanic Clone()  => new CornerstoneItemMechanic {
        HitPoints = this.HitPoints,
    };

    public override (char? symbol, string? extra) ToChar(int armour, int chain, IntVector2 position) {
        return (GetPaletteSymbol(armour, chain, 12), null);
    }
}
