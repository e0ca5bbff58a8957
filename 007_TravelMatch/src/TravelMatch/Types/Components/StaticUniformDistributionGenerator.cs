/*
 * Delay generator that draws a uniform value from DelayMean and DelayDispersion, independent of
 * index and count. It takes the absolute value so that no delay is negative.
 */
using Yuzu;
using Lime;

namespace TravelMatch.Types.Components
{
    public class StaticUniformDistributionGenerator : IDelayGenerator
    {
        [YuzuMember]
        public float DelayMean { get; set; } = 0.5f;

        [YuzuMember]
        public float DelayDispersion { get; set; } = 1f;

        public float GetMaxDelay(int count) => DelayMean + 0.5f * DelayDispersion;

        public float GenerateDelay(int index, int count) => Mathf.Abs(Mathf.UniformRandom(DelayMean, DelayDispersion));
    }
}
