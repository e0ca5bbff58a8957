/*
 * Delay generator whose delays ignore both index and count. Each delay is a normal draw around
 * DelayMean with spread DelayDispersion, clamped to 0..MaxDelay, so the defaults give 0..5.
 * GetMaxDelay always returns MaxDelay.
 */
using Yuzu;
using Lime;

namespace TravelMatch.Types.Components
{
    public class StaticNormalDistributionGenerator : IDelayGenerator
    {
        [YuzuMember]
        public float DelayMean { get; set; } = 3f;

        [YuzuMember]
        public float DelayDispersion { get; set; } = 2f;

        [YuzuMember]
        public float MaxDelay { get; set; } = 5f;

        public float GetMaxDelay(int count) => MaxDelay;

        public float GenerateDelay(int index, int count)
        {
            var minDelay = 0f;
            var maxDelay = MaxDelay;
            return Mathf.Clamp(Mathf.NormalRandom(DelayMean, DelayDispersion), minDelay, maxDelay);
        }
    }
}
