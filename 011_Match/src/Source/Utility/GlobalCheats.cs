using System;
using RainbowDash;

namespace Match.Source.Utility
{
	/// <summary>Cheats that every dialog's menu offers.</summary>
	public static class GlobalCheats
	{
		public static readonly string[] Langs = { "EN", "FR", "DE", "BR", "ES", "RU", "JP", "IT", "NL", "KR", "CN" };

		/// <summary>Whether free purchases play the purchase animation rather than completing at once.</summary>
		public static bool PurchaseAnimationEnabled;

		public static void SetLanguage(string lang) => The.World.Tasks.Add(The.Application.SetLanguageTask(lang));

		/// <summary>Closes the top dialog and opens a new one of its type, which shows what a cheat changed; the globe reopens
		/// through its own Reopen (it is made by GlobalMap.Create); a dialog whose constructor takes arguments stays as it is.</summary>
		public static void TryReopenDialog()
		{
			var top = Dialog.Top;
			if (top is GlobalMap globe) {
				globe.Reopen();
				return;
			}
			if (top?.GetType().GetConstructor(Type.EmptyTypes) == null) {
				return;
			}
			top.Close();
			Activator.CreateInstance(top.GetType());
		}

		public static void AddGlobalCheatsToMenu(Menu menu)
		{
			var section = menu.Section("Global");
			section.CheckBox("Purchase animation", () => PurchaseAnimationEnabled, () => PurchaseAnimationEnabled = !PurchaseAnimationEnabled);
			foreach (var lang in Langs) {
				section.Item("Language " + lang, () => SetLanguage(lang));
			}
			section.Item("Reopen dialog", TryReopenDialog);
			The.EventManager.Events?.ForEach(e => e.AddCheatSection(menu));
			CfgManager.AddCheatSection(menu);
			Testing.Flow.Driver.AddCheatSection(menu);
			CommunityGoal.AddCheatSection(menu);
			SurpriseReward.AddCheatSection(menu);
			UpdateForcer.AddCheatSection(menu);
			WheelOfFortune.AddCheatSection(menu);
			GameProgressSynchronization.XXHashGameProgressSynchronization.AddCheatSection(menu);
			AdvertisementCheats.AddAdvertisementSection(menu);
			WELRARIOBrainCloudWrapper.AddCheatSection(menu);
			LevelLeaderboards.LevelLeaderboardCheats.AddCheatSection(menu);
			FirebaseAnalytics.AddCheatSection(menu);
			GameHttpClient.AddCheatSection(menu);
			AvatarLibrary.AddCheatSection(menu);
			StuckCheats.AddCheatSection(menu);
		}
	}
}
