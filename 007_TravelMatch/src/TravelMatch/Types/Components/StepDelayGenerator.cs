/*
 * Produces evenly spaced delays: the item at a given index gets index * Step. Count 4 gives 0, 1,
 * 2 and 3 steps, and GetMaxDelay returns the last of these.
 */
using Yuzu;
using Lime;

namespace TravelMatch.Types.Components
{
    public class StepDelayGenerator : IDelayGenerator
    {
        /// <summary>
        /// Delay step (in seconds)
        /// </summary>
        [YuzuMember]
        public float Step { get; set; } = 1f / 30;

        public float GetMaxDelay(int count) => GenerateDelay(count - 1, count);

        public float GenerateDelay(int index, int count) => Step * index;
    }
}
