/*
 * Persisted state of one resource building: its type, level, whether it is built and when
 * resources were last collected. It has a memberwise clone and field-by-field equality.
 */
using System;
using System.Collections.Generic;
using Yuzu;

namespace Match
{
	[ProtoBuf.ProtoContract]
	public class ResourceBuilding : ICloneable, IDeepEquals<ResourceBuilding>
	{
		[YuzuMember]
		[ProtoBuf.ProtoMember(1)]
		public ResourceBuildingType Type;

		[YuzuMember]
		[ProtoBuf.ProtoMember(2)]
		public DateTime LastResourcesCollectedTime;

		[YuzuMember]
		[ProtoBuf.ProtoMember(3)]
		public int Level;

		[YuzuMember]
		[ProtoBuf.ProtoMember(4)]
		public bool AlreadyBuilt;

		[YuzuBeforeSerialization]
		public void BeforeYuzuSerialization()
		{
			// This hook runs only for Yuzu serialization; protobuf writes the timestamp as it
			// stands.
			LastResourcesCollectedTime = DateTimeConverter.ConvertUtcDateTimeToUnspecified(LastResourcesCollectedTime);
		}

		public ResourceBuilding DeepClone()
		{
			// A shallow copy, since the fields hold no list or nested record.
			return (ResourceBuilding)MemberwiseClone();
		}

		object ICloneable.Clone()
		{
			return DeepClone();
		}

		public bool DeepEquals(ResourceBuilding other)
		{
			return
				other != null &&
				EqualityComparer<ResourceBuildingType>.Default.Equals(Type, other.Type) && EqualityComparer<DateTime>.Default.Equals(LastResourcesCollectedTime, other.LastResourcesCollectedTime) && EqualityComparer<int>.Default.Equals(Level, other.Level) && EqualityComparer<bool>.Default.Equals(AlreadyBuilt, other.AlreadyBuilt);
		}
	}
}
