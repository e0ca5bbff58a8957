using ProtoBuf;
using System;
using Yuzu;
using System.CodeDom.Compiler;

namespace Match
{
	[ProtoContract]
	public class PurchasesProgress : ICloneable
	{
		[YuzuMember]
		[ProtoMember(1)]
		public PurchasesValueStats PurchasesValueStats = new PurchasesValueStats();

		[YuzuMember, ProtoMember(2)]
		public double PurchasesValueTotal;

		[YuzuMember, ProtoMember(3)]
		public int NumTransactions;

		public double PurchasesValueAverage => PurchasesValueTotal / NumTransactions;

		public void TrackPurchase(DateTime now, double value)
		{
			PurchasesValueStats.UpdateEntriesAndAddValue(now, value);
			this.PurchasesValueTotal += value;
			this.NumTransactions++;
		}

		[GeneratedCode("DeepCloneGenerator", "0.0.1")]
		public PurchasesProgress DeepClone()
		{
			var other = (PurchasesProgress)this.MemberwiseClone();
			other.PurchasesValueStats = this.PurchasesValueStats != null ? this.PurchasesValueStats.DeepClone() : default(PurchasesValueStats);
			return other;
		}

		[GeneratedCode("DeepCloneGenerator", "0.0.1")]
		object ICloneable.Clone()
		{
			return this.DeepClone();
		}
	}

}
