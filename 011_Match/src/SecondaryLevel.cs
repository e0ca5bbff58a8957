/*
 * Stores the resources collected in a secondary level as three persisted counters plus a status.
 * It exposes them as a Resources value for callers that work with that type.
 */
using System;
using System.Collections.Generic;
using Yuzu;

namespace Match
{
	[ProtoBuf.ProtoContract]
	public class SecondaryLevel : ICloneable, IDeepEquals<SecondaryLevel>
	{
		[YuzuMember]
		[ProtoBuf.ProtoMember(1)]
		public SecondaryLevelStatus Status;

		[YuzuMember]
		[ProtoBuf.ProtoMember(2)]
		public int CollectedTechResources;

		[YuzuMember]
		[ProtoBuf.ProtoMember(3)]
		public int CollectedArtResources;

		[YuzuMember]
		[ProtoBuf.ProtoMember(4)]
		public int CollectedSciResources;

		public Resources CollectedResources
		{
			get {
				// Passes 0 first, then tech, science and art, in that order; the setter reads the
				// same three fields back by name.
				return new Resources(
					0, CollectedTechResources, CollectedSciResources, CollectedArtResources
				);
			}
			set {
				CollectedArtResources = value.Art;
				CollectedTechResources = value.Tech;
				CollectedSciResources = value.Science;
			}
		}

		public int GetCollectedResourceCount()
		{
			// Counts the pairs that MakeResourcePair produces, not the sum of their amounts.
			return GetCollectedResources().Count;
		}

		public List<(string resourceName, int count)> GetCollectedResources()
		{
			return CollectedResources.MakeResourcePair(false);
		}

		public SecondaryLevel DeepClone()
		{
			return (SecondaryLevel)MemberwiseClone();
		}

		object ICloneable.Clone()
		{
			return DeepClone();
		}

		public bool DeepEquals(SecondaryLevel other)
		{
			return
				other != null &&
				EqualityComparer<SecondaryLevelStatus>.Default.Equals(Status, other.Status) && EqualityComparer<int>.Default.Equals(CollectedTechResources, other.CollectedTechResources) && EqualityComparer<int>.Default.Equals(CollectedArtResources, other.CollectedArtResources) && EqualityComparer<int>.Default.Equals(CollectedSciResources, other.CollectedSciResources);
		}
	}
}
