/*
 * Builds a casino page from its widget tree. The build state picks the locked or unlocked look,
 * and the unlocked look wires a stats toggle. SetupTimer keeps a countdown text refreshed on every
 * update.
 */
using Faker.Match;
using Lime;
using Match.Common;
using System;

namespace Match
{
	public class CasinoBookPageCasino : CasinoBookPage
	{
		public CasinoBookPageCasino(Widget root, int kbIdx)
			: base(root)
		{
			IsStatsOnScreen = false;

			// Any build state other than 4 counts as locked; with kbIdx 3 the casino animation
			// becomes "Casino03", or "Casino03Locked" when locked.
			bool shouldLocked = CityConfigs.GetLVConfig().KBBuildStates[kbIdx] != 4;
			string animName = "Casino" + kbIdx.ToString("00");

			Root["NameGroup/Name"].AsText.Text = ScreensAndDialogs.Map.LasVegas.CasinoNames[kbIdx].Localize();
			if (shouldLocked) {
				animName += "Locked";
				Root["Tip"].AsWidget.RunAnimation("ComingSoon");
				Root["BtnPlayGroup"].AsWidget.RunAnimation("Locked");
			} else {
				Root["BtnPlayGroup"].AsWidget.RunAnimation("Unlocked");
				Root["BtnPlay"].Clicked = () => {
				};

				Root["Missions"].AsWidget.RunAnimation("Unlocked");
				Root["BtnCasinoStats"].AsButton.Clicked = () => {
					// IsStatsOnScreen records which animation ran last, so each click alternates
					// ShowStats and HideStats.
					string animation = IsStatsOnScreen ? "HideStats" : "ShowStats";
					IsStatsOnScreen = !IsStatsOnScreen;
					Root["Missions"].AsWidget.RunAnimation(animation);
				};
			}
			root["Casino"].AsWidget.RunAnimation(animName);
		}

		private void PreProcessMapScene(string suffix, bool value)
		{
			// A node whose Id ends with suffix gets that visibility and loses the suffix, so
			// "Lamp_on" with suffix "_on" becomes "Lamp".
			foreach (var node in Root.Descendants) {
				if (node.Id.EndsWith(suffix)) {
					node.AsWidget.Visible = value;
					node.Id = node.Id.Substring(0, node.Id.Length - suffix.Length);
				}
			}
		}

		protected void SetupTimer(Func<double> seconds)
		{
			Root["NameGroup"].AsWidget.RunAnimation("EventTime");
			var textTimer = Root["NameGroup/Timer"].AsWidget;
			textTimer.Updating += (dt) => {
				textTimer.AsText.Text = Toolbox.GetFormattedTime(TimeSpan.FromSeconds(seconds()), true, false);
			};
			// Runs one update at once so the text shows the time before the first frame.
			textTimer.Update(0.0f);
		}
	}
}
