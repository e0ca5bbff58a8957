/*
 * Exposes a debug checkbox that toggles ForceBonusCards, then adds the base dialog's menu items.
 */
using System;
using Match;
using Match.ScreensAndDialogs;
using Lime;
using RainbowDash;
using TravelMatch.Types.Sam;

namespace Match.ScreensAndDialogs
{
	partial class MemoryGameDialog
	{
		/// <summary>
		/// Static, so it persists across dialogs; when set, PrepareBonusCards ignores progress and
		/// cooldown.
		/// </summary>
		static bool ForceBonusCards = false;

		public override void FillDebugMenuItems(RainbowDash.Menu menu)
		{
			menu
				.Section("Memory game")
					.CheckBox("Forced bonus cards", () => ForceBonusCards, () => ForceBonusCards = !ForceBonusCards);
			base.FillDebugMenuItems(menu);
		}
	}
}
