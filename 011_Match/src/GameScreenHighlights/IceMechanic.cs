/*
 * Models layered ice over an item: hit points are the ice level, hits from neighbouring cells
 * count, and removal adds a wall bonus for most reasons.
 */
using System.Collections.Generic;
using Match.ScreensAndDialogs.GameScreen;
using Lime;
namespace Match.GameScreenHighlights;

public class IceMechanic : Mechanic
{
    public IceMechanic(int hitPoints) {
        this.HitPoints = hitPoints;
        
        this.Layer = Layer.OverItem;
    }

    /// <summary>
    /// Tiles and wrapped candy beneath ice are never reachable. For empty, match, shovel, booster,
    /// collateral and sonic-wave hits, other targets are reached only at zero; colour bombs reach
    /// them at any level; any other non-shovel reason reaches line and area bombs only at zero.
    /// </summary>
    public override bool IsAllowedToHitThrough(Mechanic targetMechanic, HitReason reason) {
        if (reason is HitReason.Empty or HitReason.Match or HitReason.Shovel or HitReason.Booster or HitReason.Collateral or HitReason.SonicWave) {
            if (targetMechanic is not WrappedCandyMechanic && targetMechanic is not TileMechanic) {
                return this.HitPoints == 0;
            }
        }
        
        if (reason == HitReason.ColorBomb) {
            if (targetMechanic is not WrappedCandyMechanic && targetMechanic is not TileMechanic) {
                return true;
            }
        }

        if (reason != HitReason.Shovel) {
            if (targetMechanic is HorizontalLineMechanic or VerticalLineMechanic or AreaBombMechanic) {
                return this.HitPoints == 0;
            }
        }

        return false;
    }

    public override void Hit(HitReason reason) {
        // Sonic wave and colour bomb clear every level at once, while other reasons remove one.
        // Example: ice at level 3 drops to 2 after a match but to 0 after a sonic wave.
        if (reason == HitReason.SonicWave || reason == HitReason.ColorBomb) {
            this.HitPoints = 0;
            return;
        }

        this.HitPoints--;
    }

    public override GameScreen.GoalType GetGoalType() => GameScreen.GoalType.Ice;

    public override int GetRemoveScore(List<Mechanic> consumedMechanics, BoardConfig config, HitReason reason) {
        // Removal by an undefined or match reason scores ice only; any other reason adds the wall
        // score too.
        return config.DestroyIceScore + (reason is HitReason.Undefined or HitReason.Match ? 0 : config.DestroyWallScore);
    }

    public override bool IsReceivingAroundHits() => true;

    public override Mechanic Clone() => new IceMechanic(this.HitPoints);

    public override (char? symbol, string? extra) ToChar(int armour, int chain, IntVector2 position) {
        var extra = HitPoints > 0 ? WrapExtra($"ice lv{HitPoints}", position) : null;
        return (null, extra);
    }
}
