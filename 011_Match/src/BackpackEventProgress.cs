using System;
using System.CodeDom.Compiler;
using ProtoBuf;
using Yuzu;

namespace Match {
	[ProtoContract]
	public class BackpackEventProgress : ICloneable {
		[YuzuMember]
		[ProtoMember(1)]
		public UnlockRange UnlockRange;
		[YuzuMember]
		[ProtoMember(2)]
		public int Streak;
		[YuzuMember]
		[ProtoMember(3)]
		public int LastSeenStreak;
		[YuzuMember]
		[ProtoMember(4)]
		public bool LevelStarted;
		[YuzuMember]
		[ProtoMember(5)]
		public PopupProgress PopupProgress;
		[YuzuMember]
		[ProtoMember(6)]
		public DateTime BackpackMapTutorialShownDate;
		[YuzuMember]
		[ProtoMember(7)]
		public DateTime BackpackStartLevelTutorialShownDate;
		[YuzuMember]
		[ProtoMember(8)]
		public CityDifficulty CityDifficulty;

		[YuzuBeforeSerialization]
		public void BeforeYuzuSerialization() {
			BackpackMapTutorialShownDate = DateTimeConverter.ConvertUtcDateTimeToUnspecified(BackpackMapTutorialShownDate);
			BackpackStartLevelTutorialShownDate = DateTimeConverter.ConvertUtcDateTimeToUnspecified(BackpackStartLevelTutorialShownDate);
		}

		[GeneratedCode("DeepCloneGenerator", "0.0.1")]
		public BackpackEventProgress DeepClone() {
			var __result = (BackpackEventProgress)MemberwiseClone();
			__result.PopupProgress = PopupProgress == null ? null : (PopupProgress)PopupProgress.DeepClone();
			return __result;
		}

		[GeneratedCode("DeepCloneGenerator", "0.0.1")]
		object ICloneable.Clone() {
			return DeepClone();
		}
	}

}
