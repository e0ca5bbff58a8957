namespace Match.BuildYourIsland.IslandMap.Interface
{
	/// <summary>
	/// Steps of the what's new flow in the order they happen.
	/// </summary>
	public enum WhatsNewState
	{
		Begin,					// Slot Preview state
		SkinsAppeared,			// Big button until touch
		ShowReveal,				// Show particular slot to reveal
		Reveal,					// Slot Preview state
		Summary,				// Summary screen
		ClaimSummary,			// Animations done, the user decided to claim the summary
		ClaimSummaryEnd,		// Summary screen after claim summary pressed
	}
}
