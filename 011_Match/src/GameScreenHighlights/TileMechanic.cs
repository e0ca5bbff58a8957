/*
 * Defines an under-item tile that lets hits pass through and pays the destroyed armour score when
 * removed. It refuses a hit when an IceMechanic is among the consumed mechanics or the reason is a
 * sonic wave, and it draws no symbol.
 */
namespace Match.GameScreenHighlights
{
    using System.Collections.Generic;
    using System.Linq;
    using Lime;
    using Match.ScreensAndDialogs.GameScreen;

    public class TileMechanic : Mechanic
    {
        public TileMechanic(int hitPoints)
        {
            HitPoints = hitPoints;
            Layer = Layer.UnderItem;
        }

        public override bool IsAllowedToHitThrough(Mechanic blockingMechanic, HitReason reason)
        {
            return true;
        }

        public override GameScreen.GoalType GetGoalType()
        {
            return GameScreen.GoalType.Tile;
        }

        public override int GetRemoveScore(List<Mechanic> consumedMechanics, BoardConfig config, HitReason reason)
        {
            return config.DestroyArmourScore;
        }

        public override bool IsReceivingHits(List<Mechanic> consumedMechanics, HitReason reason)
        {
            // Consumed ice is checked first; either it or a sonic wave makes the tile refuse the
            // hit, and any other case accepts it.
            var iceMechanic = consumedMechanics.OfType<IceMechanic>().Any();
            if (iceMechanic) {
                return false;
            }

            if (reason == HitReason.SonicWave) {
                return false;
            }

            return true;
        }

        public override (char? symbol, string extra) ToChar(int armour, int chain, IntVector2 position)
        {
            return (null, null);
        }

        public override Mechanic Clone()
        {
            return new TileMechanic(HitPoints);
        }
    }
}
