namespace Match.Overlay.Modes
{
	/// <summary>The global gift: the configured and the last claimed range, and why the last try gave no gift.</summary>
	public class GlobalGiftMode : OverlayMode
	{
		public static string FailReason;

		public GlobalGiftMode() : base("GlobalGift")
		{
		}

		public override void Update(float delta)
		{
			AddInfoString($"UnlockRange: {The.Config?.GlobalGiftUnlockRange}");
			AddInfoString($"LastReceivedGlobalGift: {The.Progress.LastReceivedGlobalGift}");
			AddInfoString($"FailReason: {FailReason}");
		}
	}
}
