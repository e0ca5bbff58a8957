using System;
using Lime;
using ProtoBuf;
using System.Collections.Generic;
using Match.Events.VIPAccount.IAP;
using System.CodeDom.Compiler;

namespace Match.Events.VIPAccount.SpinTheWheel
{
    [ProtoContract]
    public class Progress : ICloneable
    {
        [ProtoMember(1), Yuzu.YuzuMember]
        public UnlockRange UnlockRange;

        [ProtoMember(2), Yuzu.YuzuMember]
        public bool ActivationHandled;

        [ProtoMember(3), Yuzu.YuzuMember]
        public List<ChestBonus> ReceivedRewards = new List<ChestBonus>();

        [ProtoMember(4), Yuzu.YuzuMember]
        public PopupProgress PopupProgress = new PopupProgress();

        [ProtoMember(5), Yuzu.YuzuMember]
        public List<ChestBonusConfig> BasicRewards;

        [ProtoMember(6), Yuzu.YuzuMember]
        public List<ChestBonusConfig> MediumRewards;

        [ProtoMember(7), Yuzu.YuzuMember]
        public List<ChestBonusConfig> AdvancedRewards;

        [ProtoMember(8), Yuzu.YuzuMember]
        public List<ChestBonusConfig> HighRewards;

        [ProtoMember(9), Yuzu.YuzuMember]
        public List<ChestBonusConfig> PremiumRewards;

        [ProtoMember(10), Yuzu.YuzuMember]
        public int RewardsClaimedCount;

        [ProtoMember(11), Yuzu.YuzuMember]
        public ProtoDateTime LastChancesDropDateTime;

        [ProtoMember(12), Yuzu.YuzuMember]
        public int PurchasesCount;

        [ProtoMember(13), Yuzu.YuzuMember]
        public bool KillSwitchEnabled;

        [ProtoMember(14), Yuzu.YuzuMember]
        public ProtoDateTime LastRewardClaimDate;

        [ProtoMember(15), Yuzu.YuzuMember]
        public bool WasLivesIncreasedOutsideActivationFlow;

        public bool IsActive() => !KillSwitchEnabled && UnlockRange.IsEffectiveInclusive(TimeServer.GetTime());

        [GeneratedCode("DeepCloneGenerator", "0.0.1")]
        public Progress DeepClone() {
        var _DeepClone = (Progress)this.MemberwiseClone();
        if (ReceivedRewards != null) {
            _DeepClone.ReceivedRewards = new System.Collections.Generic.List<global::Match.ChestBonus>(ReceivedRewards.Count);
            foreach (var __val1 in ReceivedRewards) {
                _DeepClone.ReceivedRewards.Add(__val1?.DeepClone());
            }
        }
        _DeepClone.PopupProgress = PopupProgress?.DeepClone();
        if (BasicRewards != null) {
            _DeepClone.BasicRewards = new System.Collections.Generic.List<ChestBonusConfig>(BasicRewards.Count);
            foreach (var __val1 in BasicRewards) {
                _DeepClone.BasicRewards.Add(__val1?.DeepClone());
            }
        }
        if (MediumRewards != null) {
            _DeepClone.MediumRewards = new System.Collections.Generic.List<ChestBonusConfig>(MediumRewards.Count);
            foreach (var __val1 in MediumRewards) {
                _DeepClone.MediumRewards.Add(__val1?.DeepClone());
            }
        }
        if (AdvancedRewards != null) {
            _DeepClone.AdvancedRewards = new System.Collections.Generic.List<ChestBonusConfig>(AdvancedRewards.Count);
            foreach (var __val1 in AdvancedRewards) {
                _DeepClone.AdvancedRewards.Add(__val1?.DeepClone());
            }
        }
        if (HighRewards != null) {
            _DeepClone.HighRewards = new System.Collections.Generic.List<ChestBonusConfig>(HighRewards.Count);
            foreach (var __val1 in HighRewards) {
                _DeepClone.HighRewards.Add(__val1?.DeepClone());
            }
        }
        if (PremiumRewards != null) {
            _DeepClone.PremiumRewards = new System.Collections.Generic.List<ChestBonusConfig>(PremiumRewards.Count);
            foreach (var __val1 in PremiumRewards) {
                _DeepClone.PremiumRewards.Add(__val1?.DeepClone());
            }
        }
        if (LastChancesDropDateTime != null) {
            _DeepClone.LastChancesDropDateTime = (global::Lime.ProtoDateTime)LastChancesDropDateTime.Clone();
        }
        if (LastRewardClaimDate != null) {
            _DeepClone.LastRewardClaimDate = (global::Lime.ProtoDateTime)LastRewardClaimDate.Clone();
        }
        return _DeepClone;
    }

        [GeneratedCode("DeepCloneGenerator", "0.0.1")]
        object System.ICloneable.Clone() {
            return DeepClone();
        }
    }
}
