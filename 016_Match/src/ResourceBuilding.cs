/*
 * Saved state of one resource building: its type, level, whether it is built and its last
 * collection time.
 */
using Lime;
using ProtoBuf;
using System;

namespace Match
{
	[ProtoContract]
	public class ResourceBuilding
	{
		[ProtoMember(1)]
		public ResourceBuildingType Type;

		[ProtoMember(2)]
		public DateTime LastResourcesCollectedTime;

		[ProtoMember(3)]
		public int Level;

		[ProtoMember(4)]
		public bool AlreadyBuilt;
	}
}
