/*
 * Persisted flag for whether a badge has been shown, serializable with protobuf and Yuzu, and
 * cloneable.
 */
using System;
using Yuzu;
using ProtoBuf;

namespace Match
{
	[ProtoContract]
	public class BadgeProgress : ICloneable
	{
		[ProtoMember(1), YuzuMember] public bool Shown;

		public BadgeProgress DeepClone()
		{
			return (BadgeProgress)MemberwiseClone();
		}

		object ICloneable.Clone()
		{
			return DeepClone();
		}
	}
}
