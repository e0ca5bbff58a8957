/*
 * Placeholder for the bonus slot of a cell with no item or no known bonus: zero hit points, bonus
 * layer, no goal and no text, and it stops hits passing through.
 */
using Match.ScreensAndDialogs.GameScreen;
using Lime;
namespace Match.GameScreenHighlights;

public class EmptyBonusMechanic : Mechanic
{
    public EmptyBonusMechanic() {
        this.HitPoints = 0;
        this.Layer = Layer.Bonus;
    }

    public override (char? symbol, string? extra) ToChar(int armour, int chain, IntVector2 position) => (null, null);

    public override bool IsAllowedToHitThrough(Mechanic blockingMechanic, HitReason reason) => false;

    public override GameScreen.GoalType GetGoalType() => GameScreen.GoalType.None;

    public override Mechanic Clone() => new EmptyBonusMechanic {
        HitPoints = this.HitPoints,
    };
}
