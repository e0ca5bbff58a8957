namespace Match.Tournament
{
	/// <summary>A tournament badge that holds a reward chest; tapping it in the intro tutorial selects the chest.</summary>
	public abstract class TournamentBadgeChestWidget : Badge
	{
		public abstract void OnChestSelect();
	}
}
