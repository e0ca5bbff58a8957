using System;
using System.CodeDom.Compiler;
using ProtoBuf;
using TravelMatch.Types;
using Yuzu;

namespace Match
{
    [ProtoContract]
    public class MagicHatProgress : ICloneable
	{
        [YuzuMember]
        [ProtoMember(1)]
        public DateTime ActivationTime;
		
        [YuzuMember]
        [ProtoMember(2)]
        public int CurrentMultiplierIndex;

        [YuzuMember]
        [ProtoMember(3)]
		public bool LevelStarted;

        [YuzuMember]
        [ProtoMember(4)]
        public DateTime CompletionTime;
        
        [YuzuMember]
        [ProtoMember(5)]
        public DateTime CompletedMessageShownTime;

        [YuzuMember]
        [ProtoMember(6)]
        public PopupProgress PopupProgress = new PopupProgress();
        
        [YuzuMember]
        [ProtoMember(7)]
        public bool CompletedByPassAllLevels;

        [GeneratedCode("DeepCloneGenerator", "0.0.1")]
        public MagicHatProgress DeepClone()
        {
            var clone = (MagicHatProgress)MemberwiseClone();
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
