/*
 * Sorts dialogs into opaque and see-through: IsOpaque is false for the listed dialog types and
 * their subclasses, and true for any other dialog, including null.
 */
using Match;

namespace Match
{
	public static class DialogExtensions
	{
		public static bool IsOpaque(this Dialog dialog)
		{
			return !(dialog is AlertDialog
				|| dialog is ResCargoSend
				|| dialog is MapHelperMessage
				|| dialog is Inbox
				|| dialog is BuyLifeLifter
				|| dialog is NeedLives
				|| dialog is TutorialSceneDialog
				|| dialog is Backpack.BackpackDialog
				|| dialog is RewardDialogs.New.CityRewardInfo
				|| dialog is Options);
		}
	}
}
