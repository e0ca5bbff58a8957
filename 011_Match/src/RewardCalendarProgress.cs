using System;
using System.CodeDom.Compiler;
using ProtoBuf;
using Yuzu;

namespace Match
{
    [ProtoContract]
    public class RewardCalendarProgress : ICloneable
    {
        [YuzuMember, ProtoMember(1)] public int Progression;
        [YuzuMember, ProtoMember(2)] public DateTime LastClaim;
        [YuzuMember, ProtoMember(3)] public bool FirstRewardClaimed;
        [YuzuMember, ProtoMember(4)] public bool SecondRewardClaimed;
        [YuzuMember, ProtoMember(5)] public bool ThirdRewardClaimed;

        public bool AllFirstThreeRewardsClaimed => FirstRewardClaimed && SecondRewardClaimed && ThirdRewardClaimed;

        [YuzuBeforeSerialization]
        public void BeforeYuzuSerialization() {
            LastClaim = DateTimeConverter.ConvertUtcDateTimeToUnspecified(LastClaim);
        }

        [GeneratedCode("DeepCloneGenerator", "0.0.1")]
        public RewardCalendarProgress DeepClone()
        {
            return (RewardCalendarProgress) MemberwiseClone();
        }
        [GeneratedCode("DeepCloneGenerator", "0.0.1")]
        object ICloneable.Clone()
        {
            return DeepClone();
        }
    }
}
