/*
 * Snapshots a conveyor belt as an ordered list of cell positions and directions, so the belt can
 * be cloned and written out as a tagged Base64 string. The belt constructor creates one
 * ConveyorMechanic for each entry of the belt's chain, in chain order. The copy constructor
 * rebuilds every entry, so a clone shares no entries with its source.
 */
using System.Collections.Generic;
using Yuzu;

namespace Match.GameScreenHighlights.AdditionalMechanics
{
    public class ConveyorBeltMechanic : IAdditionalMechanic
    {
        private List<ConveyorMechanic> conveyorChain = new List<ConveyorMechanic>();

        public ConveyorBeltMechanic(BoardItems.ConveyorBelt belt)
        {
            foreach (var conveyor in belt.ConveyorChain)
            {
                conveyorChain.Add(new ConveyorMechanic(conveyor));
            }
        }

        public ConveyorBeltMechanic(ConveyorBeltMechanic other)
        {
            foreach (var conveyorMechanic in other.conveyorChain)
            {
                conveyorChain.Add(new ConveyorMechanic(conveyorMechanic));
            }
        }

        // ReSharper disable once UnusedParameter.Local
        public string ToString(BoardModel model)
        {
            var bitStream = new BitStream(0);
            // The count is written first, then X, Y and direction for each conveyor; anything that
            // decodes the string must read the fields in this order.
            bitStream.WriteDimension(conveyorChain.Count);
            foreach (var conveyor in conveyorChain)
            {
                bitStream.WriteDimension(conveyor.Position.X);
                bitStream.WriteDimension(conveyor.Position.Y);
                // Direction is written as its integer value with a width of 8, unlike the position
                // fields.
                bitStream.WriteInt((int)conveyor.Direction, 8);
            }

            var bytes = bitStream.GetBytes();
            return "Conveyor: " + Toolbox.ToBase64Sensible(bytes);
        }

        public IAdditionalMechanic Clone()
        {
            return new ConveyorBeltMechanic(this);
        }
    }

    public class ConveyorMechanic
    {
        public Lime.IntVector2 Position;
        public BoardItems.ConveyorDirection Direction;

        public ConveyorMechanic(BoardItems.Conveyor conveyor)
        {
            Position = conveyor.Cell.Position;
            Direction = conveyor.Direction;
        }

        public ConveyorMechanic(ConveyorMechanic other)
        {
            Position = other.Position;
            Direction = other.Direction;
        }
    }
}
