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

		/// <summary>The payer grade last given to the player; null while none is known.</summary>
		[YuzuMember, ProtoMember(4)]
		public int? PayerGrade;

		[YuzuMember, ProtoMember(5)]
		public Lime.ProtoDateTime LastTimeUpdatedPayerGrade = new Lime.ProtoDateTime();

		/// <summary>The purchase revenue the grade is judged on: what the rolling window of daily purchase values holds.</summary>
		public double GetRevenueForCurrentGrade() => PurchasesValueStats.UpdateEntriesAndGetTotalValue(TimeServer.GetTime());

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
			other.LastTimeUpdatedPayerGrade = (Lime.ProtoDateTime)this.LastTimeUpdatedPayerGrade?.Clone();
			return other;
		}

		[GeneratedCode("DeepCloneGenerator", "0.0.1")]
		object ICloneable.Clone()
		{
			return this.DeepClone();
		}
	}

}
