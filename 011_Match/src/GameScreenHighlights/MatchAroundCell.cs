/*
 * Models an over-item cover with two breakable sides, vertical and horizontal, that falls only
 * when both are broken. A line bonus breaks its own side first and then the other, a match breaks
 * nothing, and any other hit reason breaks both. HitPoints stays at 999 while either side holds
 * and drops to 0 once both are broken.
 */
namespace Match.GameScreenHighlights
{
    using Lime;
    using Match.ScreensAndDialogs.GameScreen;

    public class MatchAroundCell : Mechanic
    {
        public bool VerticalBroken;
        public bool HorizontalBroken;

        public MatchAroundCell(bool verticalBroken, bool horizontalBroken)
        {
            VerticalBroken = verticalBroken;
            HorizontalBroken = horizontalBroken;
            Layer = Layer.OverItem;
            // Here HitPoints acts as a flag: 999 while either side holds, 0 if both start broken.
            HitPoints = VerticalBroken && HorizontalBroken ? 0 : 999;
        }

        public override bool IsAllowedToHitThrough(Mechanic blockingMechanic, HitReason reason)
        {
            // Only line bonuses, earthquakes and shovels pass through this cover.
            switch (reason) {
            case HitReason.VerticalLineBonus:
            case HitReason.HorizontalLineBonus:
            case HitReason.Earthquake:
            case HitReason.Shovel:
                return true;
            default:
                return false;
            }
        }

        public override GameScreen.GoalType GetGoalType()
        {
            return GameScreen.GoalType.MatchAround;
        }

        public override bool IsReceivingAroundHits()
        {
            return true;
        }

        public override bool IsAllowedToSpreadCarpet(HitReason reason)
        {
            return reason == HitReason.SonicWave;
        }

        public override void Hit(HitReason reason)
        {
            switch (reason) {
            // A second horizontal line hit breaks the vertical side, so two horizontal bonuses
            // remove the cover.
            case HitReason.HorizontalLineBonus:
                if (!HorizontalBroken) {
                    HorizontalBroken = true;
                }
                else {
                    VerticalBroken = true;
                }
                break;
            case HitReason.VerticalLineBonus:
                if (!VerticalBroken) {
                    VerticalBroken = true;
                }
                else {
                    HorizontalBroken = true;
                }
                break;
            // A match reaches the cell as an around hit but leaves both sides intact.
            case HitReason.Match:
                break;
            default:
                VerticalBroken = true;
                HorizontalBroken = true;
                break;
            }

            if (VerticalBroken && HorizontalBroken) {
                HitPoints = 0;
            }
        }

        public override Mechanic Clone()
        {
            return new MatchAroundCell(VerticalBroken, HorizontalBroken) {
                HitPoints = HitPoints,
            };
        }

        public override (char? symbol, string extra) ToChar(int armour, int chain, IntVector2 position)
        {
            return (null, null);
        }
    }
}
