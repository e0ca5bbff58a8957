namespace Match
{
	public enum TournamentDialogOrigin
	{
		ThresholdLeap,
		MapIcon,
		GlobalMapReward,
	}
}
