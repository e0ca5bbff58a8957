using System;
using System.Collections.Generic;
using System.Linq;
using Yuzu;
using ProtoBuf;
using System.CodeDom.Compiler;

namespace Match
{
    [ProtoContract]
    public class MarbleEventProgress : ICloneable
    {
        [YuzuMember, ProtoMember(1)] public string EventName;
        [YuzuMember, ProtoMember(2)] public UnlockRange UnlockRange;

        [YuzuMember, ProtoMember(3)] public int Marble = 0;
        [YuzuMember, ProtoMember(4)] public int[] Thresholds;
        [YuzuMember, ProtoMember(12)] public int StageCount = 3;

        [YuzuMember, ProtoMember(5)] public int Collected = 0;
        [YuzuMember, ProtoMember(6)] public List<RewardList> Rewards;
        // Remembers how many marbles event badge was showed with
        [YuzuMember, ProtoMember(7)] public int LastSeenCollected = 0;
        [YuzuMember, ProtoMember(8)] public int LevelsPlayed = 0;
        [YuzuMember, ProtoMember(9)] public PopupProgress PopupProgress;
        [YuzuMember, ProtoMember(10)] public bool EndMessageShown = false;
        [YuzuMember, ProtoMember(11)] public bool EventDialogSeen = false;

        public bool AssetsAvailableOnInit = false;

        [GeneratedCode("DeepCloneGenerator", "0.0.1")]
        public MarbleEventProgress DeepClone()
        {
            var clone = (MarbleEventProgress)MemberwiseClone();
            if (Thresholds != null)
            {
                clone.Thresholds = new int[Thresholds.Length];
                Thresholds.CopyTo(clone.Thresholds, 0);
            }
            if (Rewards != null)
            {
                clone.Rewards = new List<RewardList>(Rewards.Count);
                foreach (var reward in Rewards)
                {
                    clone.Rewards.Add(reward?.DeepClone());
                }
            }
            clone.PopupProgress = PopupProgress?.DeepClone();
            return clone;
        }

        [GeneratedCode("DeepCloneGenerator", "0.0.1")]
        object ICloneable.Clone()
        {
            return DeepClone();
        }
    }
}
