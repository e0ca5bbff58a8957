using System.Linq;
using ProtoBuf;

namespace Match
{
	/// <summary>
	/// These values are serialized by ordinal, so new states must be appended at the end.
	/// </summary>
	[ProtoContract]
	public enum ChestStatus
	{
		/// <summary>
		/// Chest and its key were just obtained, but the user did not push it yet
		/// </summary>
		[ProtoEnum]
		Initial,
		/// <summary>
		/// The chest begins to open
		/// </summary>
		[ProtoEnum]
		Activated,
		/// <summary>
		/// The chest is gone from secondary levels
		/// </summary>
		[ProtoEnum]
		Done
	}
}
