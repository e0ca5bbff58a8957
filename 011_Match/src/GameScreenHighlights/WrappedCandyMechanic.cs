/*
 * Defines an item-layer wrapped candy that pays the same score on hit and on removal, together
 * with a text codec for all wrapped candies on the board. A shovel always passes through it, while
 * line bonuses, earthquakes and color bombs pass only when the blocking mechanic is a
 * TileMechanic. TryEncode packs each live candy's position and hit points into a Base64 bit
 * stream, and TryDecode turns such a stream into a sorted, readable list.
 */
namespace Match.GameScreenHighlights
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Lime;
    using Match.ScreensAndDialogs.GameScreen;

    public class WrappedCandyMechanic : Mechanic
    {
        public WrappedCandyMechanic(int hitPoints)
        {
            HitPoints = hitPoints;
            Layer = Layer.Item;
        }

        public override bool IsAllowedToHitThrough(Mechanic blockingMechanic, HitReason reason)
        {
            return reason == HitReason.Shovel ||
                   ((reason == HitReason.VerticalLineBonus ||
                     reason == HitReason.HorizontalLineBonus ||
                     reason == HitReason.Earthquake ||
                     reason == HitReason.ColorBomb) &&
                    blockingMechanic is TileMechanic);
        }

        public override GameScreen.GoalType GetGoalType()
        {
            return GameScreen.GoalType.WrappedCandy;
        }

        public override int GetHitScore(BoardConfig config, HitReason reason)
        {
            return config.HitWrappedCandyScore;
        }

        public override int GetRemoveScore(List<Mechanic> consumedMechanics, BoardConfig config, HitReason reason)
        {
            return config.HitWrappedCandyScore;
        }

        public override bool IsReceivingAroundHits()
        {
            return true;
        }

        public override Mechanic Clone()
        {
            return new WrappedCandyMechanic(HitPoints);
        }

        public override (char? symbol, string extra) ToChar(int armour, int chain, IntVector2 position)
        {
            return (null, null);
        }

        /// <summary>
        /// Scans column by column, keeping item-layer candies with hit points above zero; with
        /// none, it returns null instead of an empty record.
        /// </summary>
        public static string TryEncode(BoardModel model)
        {
            var bs = new BitStream(0);
            var positions = new List<IntVector2>();
            for (int w = 0; w < model.Width; w++) {
                for (int h = 0; h < model.Height; h++) {
                    var mi = model.GetCellSafe(w, h);
                    if (mi != null) {
                        var m = mi[Layer.Item];
                        if (m is WrappedCandyMechanic mechanic && m.HitPoints > 0) {
                            positions.Add(new IntVector2(w, h));
                        }
                    }
                }
            }
            if (!positions.Any()) {
                return null;
            }
            // Layout: the count, then X, Y and hit points for each candy, all written with
            // WriteDimension, which is the order TryDecode reads them back.
            bs.WriteDimension(positions.Count);
            foreach (var position in positions) {
                if (model.GetCellSafe(position)[Layer.Item] is WrappedCandyMechanic item) {
                    bs.WriteDimension(position.X);
                    bs.WriteDimension(position.Y);
                    bs.WriteDimension(item.HitPoints);
                }
            }
            return Match.Toolbox.ToBase64Sensible(bs.GetBytes());
        }

        /// <summary>
        /// Returns the count on the first line, then one value tuple per line sorted by Y and then
        /// X, so candies at 3x1 and 0x2 list 3x1 first. The input is trimmed before Base64
        /// decoding.
        /// </summary>
        public static string TryDecode(string s)
        {
            var bs = new BitStream(Match.Toolbox.FromBase64Sensible(s.Trim()));
            int count = bs.ReadDimension();
            var pairs = new List<(IntVector2, int)>(count);
            for (int i = 0; i < count; i++) {
                // C# evaluates arguments left to right, so X, Y and hit points are read in the
                // order TryEncode wrote them.
                pairs.Add((new IntVector2(bs.ReadDimension(), bs.ReadDimension()), bs.ReadDimension()));
            }
            pairs.Sort((lhs, rhs) => lhs.Item1.Y != rhs.Item1.Y ? lhs.Item1.Y.CompareTo(rhs.Item1.Y) : lhs.Item1.X.CompareTo(rhs.Item1.X));
            return count.ToString() + "\n" + string.Join('\n', pairs);
        }
    }
}
