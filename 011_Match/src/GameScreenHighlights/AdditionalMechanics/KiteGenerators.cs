/*
 * Snapshots kite generator positions and states, and separately a list of target positions, as
 * additional mechanics that can be cloned and serialized. KiteGenerators copies each controller's
 * cell position and state into a private KiteGenerator record when it is built, so later changes
 * on the board do not reach the snapshot. KiteGeneratorTargets copies the position list it is
 * given. Both write an element count and then each element's fields into a BitStream, and prefix
 * the Base64 result with their own tag.
 */
using System.Collections.Generic;
using Yuzu;

namespace Match.GameScreenHighlights.AdditionalMechanics
{
    public class KiteGenerators : IAdditionalMechanic
    {
        private class KiteGenerator
        {
            public Lime.IntVector2 Position;
            public PlayBoard.KiteGeneratorController.KiteGeneratorState State;

            public KiteGenerator(PlayBoard.KiteGeneratorController generator)
            {
                Position = generator.Item.cell.Position;
                State = generator.State;
            }

            public KiteGenerator(KiteGenerator other)
            {
                Position = other.Position;
                State = other.State;
            }
        }

        private List<KiteGenerator> kiteGenerators;

        /// <param name="generators">Kite generators of the PlayBoard</param>
        public KiteGenerators(List<PlayBoard.KiteGeneratorController> generators)
        {
            kiteGenerators = new List<KiteGenerator>(generators.Count);
            foreach (var generator in generators)
            {
                kiteGenerators.Add(new KiteGenerator(generator));
            }
        }

        /// <summary>
        /// Copies every record into new entries, so the clone and the source can be changed
        /// independently.
        /// </summary>
        public KiteGenerators(KiteGenerators other)
        {
            kiteGenerators = new List<KiteGenerator>(other.kiteGenerators.Count);
            foreach (var generator in other.kiteGenerators)
            {
                kiteGenerators.Add(new KiteGenerator(generator));
            }
        }

        // ReSharper disable once UnusedParameter.Local
        public string ToString(BoardModel model)
        {
            var bitStream = new BitStream(0);
            // The layout is the count, then X, Y and the state as an integer for each generator;
            // the state uses WriteDimension, not the width-8 WriteInt that the conveyor direction
            // uses.
            bitStream.WriteDimension(kiteGenerators.Count);
            foreach (var generator in kiteGenerators)
            {
                bitStream.WriteDimension(generator.Position.X);
                bitStream.WriteDimension(generator.Position.Y);
                bitStream.WriteDimension((int)generator.State);
            }

            var bytes = bitStream.GetBytes();
            return "KiteGenerator: " + Toolbox.ToBase64Sensible(bytes);
        }

        public IAdditionalMechanic Clone()
        {
            return new KiteGenerators(this);
        }
    }

    public class KiteGeneratorTargets : IAdditionalMechanic
    {
        private List<Lime.IntVector2> positions;

        public KiteGeneratorTargets(List<Lime.IntVector2> positions)
        {
            // The list is copied, so the caller can reuse or change its own list afterwards.
            this.positions = new List<Lime.IntVector2>(positions);
        }

        public KiteGeneratorTargets(KiteGeneratorTargets other)
        {
            positions = new List<Lime.IntVector2>(other.positions);
        }

        // ReSharper disable once UnusedParameter.Local
        public string ToString(BoardModel model)
        {
            var bitStream = new BitStream(0);
            // Same layout as the generators but without the state field: the count, then X and Y
            // for each position.
            bitStream.WriteDimension(positions.Count);
            foreach (var position in positions)
            {
                bitStream.WriteDimension(position.X);
                bitStream.WriteDimension(position.Y);
            }

            var bytes = bitStream.GetBytes();
            return "KiteGeneratorTargets: " + Toolbox.ToBase64Sensible(bytes);
        }

        public IAdditionalMechanic Clone()
        {
            return new KiteGeneratorTargets(this);
        }
    }
}
