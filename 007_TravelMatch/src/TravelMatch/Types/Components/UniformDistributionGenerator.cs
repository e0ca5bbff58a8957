using Yuzu;
using Lime;

namespace TravelMatch.Types.Components
{
    public class UniformDistributionGenerator : IDelayGenerator
    {
        /// <summary>
        /// Дельта следующего заспавенного объекта
        /// </summary>
        [YuzuMember]
        public float DelayMean { get; set; } = 0.5f;

        /// <summary>
        /// Дисперсия, on [DelayMean - 0.5 * DelayDispersion, DelayMean + 0.5 * DelayDispersion]
        /// В кадрах.
        /// </summary>
        [YuzuMember]
        public float DelayDispersion { get; set; } = 1f;

        public float GetMaxDelay(int count) => (float)(1d / 30 * count * (DelayMean + 0.5f * DelayDispersion));

        /// <summary>
        /// The range scales with count and is converted from frames to seconds at 30 fps.
        /// </summary>
        public float GenerateDelay(int index, int count) => (float)(1d / 30 * Mathf.Abs(Mathf.UniformRandom(count * DelayMean, count * DelayDispersion)));
    }
}
