using ProtoBuf;

namespace Match
{
	/// <summary>
	/// These values are serialized by ordinal. A new state must go at the end, or saved progress
	/// will load as the wrong state.
	/// </summary>
	[ProtoContract]
	public enum SecondaryLevelStatus
	{
		/// <summary>
		/// The chest is available, but an user have to collect enough stars to unlock it
		/// </summary>
		[ProtoEnum]
		Initial,
		/// <summary>
		/// The chest was unlocked, but an user did not start gathering a key for it
		/// </summary>
		[ProtoEnum]
		Unlocked,
		/// <summary>
		/// The key was gathered, the chest is waiting for clicking 
		/// </summary>
		[ProtoEnum]
		Activated,
	}
}
