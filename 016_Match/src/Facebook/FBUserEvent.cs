/*
 * Protobuf record of a message with its creation time, plus an optional shown time and city.
 */
using System;
using Lime;
using ProtoBuf;

namespace Match.Facebook
{
	[ProtoContract]
	public class FBUserEvent
	{
		[ProtoMember(1)]
		public string Message;
		[ProtoMember(2)]
		public DateTime dateCreated;
		[ProtoMember(3)]
		public DateTime? dateShown;
		[ProtoMember(4)]
		public City? city = null;
	}
}
