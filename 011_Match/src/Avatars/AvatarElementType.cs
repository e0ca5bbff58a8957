using ProtoBuf;

namespace Match.Avatars
{
	/// <summary>
	/// Represents one of config's sections with avatar settings
	/// </summary>
	[ProtoContract]
	public enum AvatarElementType
	{
		/// <summary>
		/// Serialized with protobuf-net; values are implicit, so new ones must be added at the end.
		/// </summary>
		[ProtoEnum]
		Portrait,
		[ProtoEnum]
		Frame,
		[ProtoEnum]
		Background	
	}
}
