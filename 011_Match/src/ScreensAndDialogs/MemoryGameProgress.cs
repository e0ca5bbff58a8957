using ProtoBuf;
using System;
using System.CodeDom.Compiler;
using Yuzu;

namespace Match.ScreensAndDialogs
{
	[ProtoContract]
	public class MemoryGameProgress : ICloneable
	{
		[YuzuMember][ProtoMember(1)]
		public int TimesCompleted;
		[YuzuMember][ProtoMember(2)]
		public int TimesPlayed;
		[YuzuMember][ProtoMember(3)]
		public int NextBonusCardCooldown;
		[YuzuMember][ProtoMember(4)]
		public int CountOfGamesSinceLastTimeBonusFound = -1;
		
		[GeneratedCode("DeepCloneGenerator", "0.0.1")]
		public MemoryGameProgress DeepClone()
		{
			return (MemoryGameProgress)this.MemberwiseClone();
		}
		
		[GeneratedCode("DeepCloneGenerator", "0.0.1")]
		object ICloneable.Clone() => DeepClone();
	}
}
