/*
 * Lets an event supply an info icon for the start level dialog and say whether it is active there,
 * both based on the same StartLevelDialogData.
 */
using Lime;
using StartLevelDialog = Match.ScreensAndDialogs.StartLevelDialog;

namespace Match
{
	public interface IStartLevelEvent
	{
		Widget GetStartLevelInfoIcon(StartLevelDialog.StartLevelDialogData data);
		bool IsActiveOnStartLevelDialog(StartLevelDialog.StartLevelDialogData data);
	}
}
