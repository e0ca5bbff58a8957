/*
 * Represents one cell of a baking mold as an over-item mechanic that stops hits passing through
 * and blocks carpet spread, yet still takes hits from neighbouring cells. Its hit points come from
 * the cell's blocker. When originallyBlocked equals 11, the cell is instead flagged empty and
 * given int.MaxValue hit points, so one-point hits cannot realistically use it up. Clone copies
 * all four fields through the private constructor.
 */
using Match.ScreensAndDialogs.GameScreen;
using Lime;
namespace Match.GameScreenHighlights;

public class BakingMoldCellMechanic : Mechanic
{
    public bool IsEmpty;
    public int  OriginallyBlocked;
        
    public BakingMoldCellMechanic(Cell cell) {
        int hp = cell.GetBlockerHitPoints();
        
        if (cell.originallyBlocked == 11) {
            IsEmpty = true;
            HitPoints = int.MaxValue;
        } else {
            HitPoints = hp;
        }

        this.Layer = Layer.OverItem;

        OriginallyBlocked = cell.originallyBlocked;
    }

    private BakingMoldCellMechanic() { }

    public override bool IsAllowedToHitThrough(Mechanic blockingMechanic, HitReason reason) => false;

    public override GameScreen.GoalType GetGoalType() => GameScreen.GoalType.BakingMold;

    public override bool IsReceivingAroundHits() => true;

    public override bool IsAllowedToSpreadCarpet(HitReason reason) => false;
    
    public override Mechanic Clone() => new BakingMoldCellMechanic {
        HitPoints = this.HitPoints,
        IsEmpty = this.IsEmpty,
        OriginallyBlocked = this.OriginallyBlocked,
        Layer = this.Layer,
    };
    
    public override (char? symbol, string? extra) ToChar(int armour, int chain, IntVector2 position) => (null, null);
}
