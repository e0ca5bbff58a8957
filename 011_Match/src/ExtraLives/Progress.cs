/*
 * Saved per-lives-amount state: the boost's unlock range and whether the first-apply animation is
 * still owed.
 */
using ProtoBuf;

namespace Match.ExtraLives
{
	[ProtoContract]
	public partial class Progress
	{
		[ProtoMember(1)]
		[Yuzu.YuzuMember]
		public UnlockRange UnlockRange;

		[ProtoMember(2)]
		[Yuzu.YuzuMember]
		public bool FirstApplyAttractionAnimationRequested;

		public Progress DeepClone() => (Progress)MemberwiseClone();
	}
}
