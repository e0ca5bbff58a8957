/*
 * Delay generator that draws each item's delay from a normal distribution whose center and spread
 * grow with the item count. The draw is clipped at zero and at a count-based maximum, then scaled
 * by 1/30. The index argument is not used.
 */
using Yuzu;
using Lime;

namespace TravelMatch.Types.Components
{
    public class NormalDistributionGenerator : IDelayGenerator
    {
        /// <summary>
        /// Delay mean
        /// </summary>
        [YuzuMember]
        public float DelayMean { get; set; } = 0.5f;

        /// <summary>
        /// Delay dispersion
        /// </summary>
        [YuzuMember]
        public float DelayDispersion { get; set; } = 0.25f;

        public float GetMaxDelay(int count) => (float)(1d / 30 * count * (2 * DelayDispersion + DelayMean));

        public float GenerateDelay(int index, int count)
        {
            var minDelay = 0f;
            // With count 10 and the default settings, the draw centers on 5 with spread 2.5 and is
            // clamped to 0..10. After scaling this gives 0..1/3, which equals GetMaxDelay(10).
            var maxDelay = 2 * count * DelayDispersion + count * DelayMean;
            return (float)(1d / 30 * Mathf.Clamp(
                Mathf.NormalRandom(count * DelayMean, count * DelayDispersion),
                minDelay, maxDelay));
        }
    }
}
