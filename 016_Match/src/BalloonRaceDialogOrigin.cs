/*
 * Where a balloon race dialog was opened from; ThresholdLeap is zero.
 */
namespace Match
{
	public enum BalloonRaceDialogOrigin
	{
		ThresholdLeap,
		MapIcon,
		GlobalMapReward,
	}
}
