using System;
using System.CodeDom.Compiler;
using ProtoBuf;
using Yuzu;

namespace TrialLifeLifter
{
    [ProtoContract]
    public class Progress : ICloneable
    {
        [YuzuMember, ProtoMember(1)]
        public Match.UnlockRange? UnlockRange;

        [YuzuMember, ProtoMember(2)]
        public DateTime? FirstTimeAcceptedDate;

        [YuzuMember, ProtoMember(3)]
        public Match.UnlockRange LastUnlockRange;

        [YuzuMember, ProtoMember(4)]
        public bool Completed;

        [YuzuMember, ProtoMember(5)]
        public bool LivesAttractionAnimationRequested;

        [YuzuMember, ProtoMember(6)]
        public Match.UnlockRange LastActivatedUnlockRange;

        [YuzuMember, ProtoMember(7)]
        public bool ShouldPlayFullPurchaseAni;

        [YuzuMember, ProtoMember(8)]
        public Match.UnlockRange TrialEndedUnlockRange;

        [YuzuMember, ProtoMember(9)]
        public Match.UnlockRange AfterEventDiscountEndedUnlockRange;

        [YuzuMember, ProtoMember(10)]
        public bool TrialEndedHandled;

        [YuzuMember, ProtoMember(11)]
        public bool AfterEventDiscountEndedHandled;

        [YuzuMember, ProtoMember(12)]
        public int LivesSpent;

        [YuzuMember, ProtoMember(13)]
        public DateTime LastTimeShown;

        [YuzuMember, ProtoMember(14)]
        public bool ActivationHandled;

        [YuzuMember, ProtoMember(15)]
        public bool PurchaseHandleRequested;

        [YuzuMember, ProtoMember(16)]
        public bool DelayBadgeAppearance;

        [YuzuMember, ProtoMember(17)]
        public bool IsRequestedIntroduction;

        // Yuzu
        [YuzuBeforeSerialization]
        public void BeforeYuzuSerialization()
        {
            FirstTimeAcceptedDate = Match.DateTimeConverter.ConvertUtcDateTimeToUnspecified(FirstTimeAcceptedDate);
            LastTimeShown = Match.DateTimeConverter.ConvertUtcDateTimeToUnspecified(LastTimeShown);
        }

        // Deep Clone
        [GeneratedCode("DeepCloneGenerator", "0.0.1")]
        public Progress DeepClone()
        {
            return (Progress)MemberwiseClone();
        }

        // Deep Clone
        [GeneratedCode("DeepCloneGenerator", "0.0.1")]
        object ICloneable.Clone()
        {
            return DeepClone();
        }
    }
}
