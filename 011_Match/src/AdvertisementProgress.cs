using System;
using System.CodeDom.Compiler;
using ProtoBuf;
using Yuzu;

namespace Match
{
	[ProtoContract]
	public class AdvertisementProgress : ICloneable
	{
		[YuzuMember]
		[ProtoMember(1)]
		public ActivityTracker VoluntaryViewsTracker = new ActivityTracker();

		/// <summary>Ad revenue counted for the payer grade; progress records no ad revenue, so there is none.</summary>
		public double GetRevenueForCurrentGrade() => 0;

		[GeneratedCode("DeepCloneGenerator", "0.0.1")]
		public AdvertisementProgress DeepClone()
		{
			var clone = (AdvertisementProgress)MemberwiseClone();
			clone.VoluntaryViewsTracker = VoluntaryViewsTracker?.DeepClone();
			return clone;
		}

		[GeneratedCode("DeepCloneGenerator", "0.0.1")]
		object ICloneable.Clone()
		{
			return DeepClone();
		}
	}
}
