/*
 * Contract with one parameterless Randomize call returning nothing.
 */
namespace TravelMatch.Types.Components
{
    public interface IItemRandomizerComponent
    {
        void Randomize();
    }
}
