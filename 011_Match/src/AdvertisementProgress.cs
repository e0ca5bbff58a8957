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
