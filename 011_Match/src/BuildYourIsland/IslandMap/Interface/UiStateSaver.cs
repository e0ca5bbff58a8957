/*
 * Snapshots, at construction, which of eight UI parts are shown and later replays that snapshot.
 * Restore calls Show or Hide on each part according to its saved flag, starts all eight together
 * and yields a single wait that ends when every one has finished. The snapshot is never updated,
 * so repeated Restore calls return to the same state.
 */
using System.Collections.Generic;

namespace Match.BuildYourIsland.IslandMap.Interface
{
	public class UiStateSaver
	{
		bool sidePanelShown, reskinMenuShown, bottomHudShown, optionsButtonShown, ticketCounterShown, pearlCounterShown, progressBarShown, badgesShown;
		UserInterface ui;

		public UiStateSaver(UserInterface ui)
		{
			this.ui = ui;
			sidePanelShown = ui.SidePanel.ShowHideAni.IsShown;
			reskinMenuShown = ui.ReskinMenu.ShowHideAni.IsShown;
			bottomHudShown = ui.BottomHud.ShowHideAni.IsShown;
			optionsButtonShown = ui.OptionsButton.ShowHideAni.IsShown;
			ticketCounterShown = ui.TicketCounter.ShowHideAni.IsShown;
			pearlCounterShown = ui.PearlCounter.ShowHideAni.IsShown;
			progressBarShown = ui.ProgressBar.ShowHideAni.IsShown;
			badgesShown = ui.Badges.ShowHideAni.IsShown;
		}

		/// <summary>
		/// The instant flag is passed unchanged to all eight calls, and a part already in its saved
		/// state still receives its Show or Hide call.
		/// </summary>
		public IEnumerator<object> Restore(bool instant)
		{
			yield return TaskExtensions.WaitAll(
				sidePanelShown ? ui.SidePanel.ShowHideAni.Show(instant) : ui.SidePanel.ShowHideAni.Hide(instant),
				reskinMenuShown ? ui.ReskinMenu.ShowHideAni.Show(instant) : ui.ReskinMenu.ShowHideAni.Hide(instant),
				bottomHudShown ? ui.BottomHud.ShowHideAni.Show(instant) : ui.BottomHud.ShowHideAni.Hide(instant),
				optionsButtonShown ? ui.OptionsButton.ShowHideAni.Show(instant) : ui.OptionsButton.ShowHideAni.Hide(instant),
				ticketCounterShown ? ui.TicketCounter.ShowHideAni.Show(instant) : ui.TicketCounter.ShowHideAni.Hide(instant),
				pearlCounterShown ? ui.PearlCounter.ShowHideAni.Show(instant) : ui.PearlCounter.ShowHideAni.Hide(instant),
				progressBarShown ? ui.ProgressBar.ShowHideAni.Show(instant) : ui.ProgressBar.ShowHideAni.Hide(instant),
				badgesShown ? ui.Badges.ShowHideAni.Show(instant) : ui.Badges.ShowHideAni.Hide(instant)
			);
		}
	}
}
