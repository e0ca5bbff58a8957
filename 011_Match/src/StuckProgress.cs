using ProtoBuf;
using System;
using Yuzu;
using System.CodeDom.Compiler;

namespace Match
{
	[ProtoContract]
	public class StuckProgress : ICloneable
	{
		[YuzuMember]
		[ProtoMember(2)]
		public Lime.ProtoDateTime LastUnstuck = new Lime.ProtoDateTime();

		[YuzuMember]
		[ProtoMember(1)]
		public int ClaimedPlus5MovesSinceLastStuck;

		[YuzuMember]
		[ProtoMember(3)]
		public int DaysWithoutWin;

		public void Unstuck()
		{
			this.ClaimedPlus5MovesSinceLastStuck = 0;
			this.DaysWithoutWin = 0;
			this.LastUnstuck = TimeServer.GetTime(false);
		}

		[GeneratedCode("DeepCloneGenerator", "0.0.1")]
		public StuckProgress DeepClone()
		{
			var other = (StuckProgress)this.MemberwiseClone();
			if (this.LastUnstuck != null) other.LastUnstuck = (Lime.ProtoDateTime)this.LastUnstuck.Clone();
			return other;
		}

		[GeneratedCode("DeepCloneGenerator", "0.0.1")]
		object ICloneable.Clone()
		{
			return this.DeepClone();
		}
	}
}
