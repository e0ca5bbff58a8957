using System;
using System.CodeDom.Compiler;
using ProtoBuf;
using Yuzu;

namespace Match
{
	[ProtoContract]
	public class AdvertisementData : ICloneable
	{
		[YuzuMember]
		[ProtoMember(1)]
		public DateTime LastSeenDateTime = DateTime.MinValue;

		[YuzuMember]
		[ProtoMember(2)]
		public int SeenTodayCount;

		[YuzuBeforeSerialization]
		public void BeforeYuzuSerialization()
		{
			LastSeenDateTime = DateTimeConverter.ConvertUtcDateTimeToUnspecified(LastSeenDateTime);
		}

		public bool IsLimitedByViews(int viewsPerDay, int cooldown)
		{
			var durationSinceLastSeen = TimeServer.GetTime() - LastSeenDateTime;
			return
				(durationSinceLastSeen.TotalDays < 1 && SeenTodayCount >= viewsPerDay) ||
				durationSinceLastSeen.TotalSeconds < cooldown;
		}

		[GeneratedCode("DeepCloneGenerator", "0.0.1")]
		public AdvertisementData DeepClone()
		{
			return (AdvertisementData)MemberwiseClone();
		}

		[GeneratedCode("DeepCloneGenerator", "0.0.1")]
		object ICloneable.Clone()
		{
			return DeepClone();
		}
	}
}
