/*
 * Models the per-cell carpet state, where zero hit points means the cell already has carpet; the
 * producer passes 0 when HasCarpet is set. It refuses hits and never lets them through, and ToChar
 * reports text only for carpeted cells.
 */
using System.Collections.Generic;
using Match.ScreensAndDialogs.GameScreen;
using Lime;
namespace Match.GameScreenHighlights;

public class CarpetCellMechanic : Mechanic
{
    public CarpetCellMechanic(int hitPoints) {
        HitPoints = hitPoints;
        Layer = Layer.Carpet;
    }

    public override bool IsAllowedToHitThrough(Mechanic blockingMechanic, HitReason reason) => false;

    public override GameScreen.GoalType GetGoalType() => GameScreen.GoalType.Carpet;

    public override bool IsReceivingHits(List<Mechanic> consumedMechanics, HitReason reason) => false;

    public override Mechanic Clone() => new CarpetCellMechanic(HitPoints);

    public override (char? symbol, string? extra) ToChar(int armour, int chain, IntVector2 position) {
        var extra = HitPoints == 0 ? WrapExtra("carpet", position) : null;
        return (null, extra);
    }
}
