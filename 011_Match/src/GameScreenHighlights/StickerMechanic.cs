/*
 * Defines an item-layer sticker that lets no hit pass through it. A shovel removes it in one hit,
 * and other reasons go through the base hit. Removal by earthquake, waterfall, shovel or sonic
 * wave pays the destroyed wall score; any other reason pays the sticker blocker score.
 */
namespace Match.GameScreenHighlights
{
    using System.Collections.Generic;
    using Lime;
    using Match.ScreensAndDialogs.GameScreen;

    public class StickerMechanic : Mechanic
    {
        public StickerMechanic(int hitPoints)
        {
            HitPoints = hitPoints;
            Layer = Layer.Item;
        }

        public override bool IsAllowedToHitThrough(Mechanic blockingMechanic, HitReason reason)
        {
            return false;
        }

        public override GameScreen.GoalType GetGoalType()
        {
            return GameScreen.GoalType.Sticker;
        }

        public override int GetRemoveScore(List<Mechanic> consumedMechanics, BoardConfig config, HitReason reason)
        {
            switch (reason) {
            case HitReason.Earthquake:
            case HitReason.Waterfall:
            case HitReason.Shovel:
            case HitReason.SonicWave:
                return config.DestroyWallScore;
            default:
                return config.RemoveStickerBlockerScore;
            }
        }

        public override bool IsReceivingAroundHits()
        {
            return true;
        }

        public override void Hit(HitReason reason)
        {
            if (reason == HitReason.Shovel) {
                HitPoints = 0;
                return;
            }
            base.Hit(reason);
        }

        public override Mechanic Clone()
        {
            return new StickerMechanic(HitPoints);
        }

        public override (char? symbol, string extra) ToChar(int armour, int chain, IntVector2 position)
        {
            // A sticker appears only as extra text, such as "Extra: sticker lv2 at 1x4", and drops
            // out of the output at 0 hit points.
            var extra = HitPoints > 0 ? WrapExtra($"sticker lv{HitPoints}", position) : null;
            return (null, extra);
        }
    }
}
