/*
 * Tracks achievement progress in memory and writes each increase to the log; Connect is empty, so
 * no platform service is contacted here. ReportAchievement stores a value only when it is positive
 * and higher than the stored one. It then logs the value through PrintProgress, which reports an
 * unlock once the rounded value reaches 100. Every read and write of the progress table happens
 * under one lock. ResetAchievements swaps in a new table, so later reports start over.
 */
using System.Collections.Generic;
using Lime;


namespace Match
{
	public static class GameCenter
	{
		public const string ResourceMagnateAchievementId = "worldsagaF2P10_resourcemagnate";
		public const string BrokerAchievementId = "worldsagaF2P10_broker";
		public const string PrivateJetAchievementId = "worldsagaF2P10_privatejet";

		/// <summary>
		/// Coin achievement ids grouped by city: Sydney, Tokyo and San Francisco list twelve each,
		/// and New York fifteen.
		/// </summary>
		public static string[] SydneyCoinAchievementsIds = new[] {
			"worldsagaF2P10_maritimebell",
			"worldsagaF2P10_chinatown",
			"worldsagaF2P10_royal",
			"worldsagaF2P10_flyinghigh",
			"worldsagaF2P10_regent",
			"worldsagaF2P10_codex",
			"worldsagaF2P10_goldenwattle",
			"worldsagaF2P10_officer",
			"worldsagaF2P10_flagkeeper",
			"worldsagaF2P10_setsails",
			"worldsagaF2P10_stargazer",
			"worldsagaF2P10_connectingshores"
		};

		public static string[] TokyoCoinAchievementsIds = new[] {
			"worldsagaF2P10_latebloomer",
			"worldsagaF2P10_spiritualseeker",
			"worldsagaF2P10_goodcatch",
			"worldsagaF2P10_blackbelt",
			"worldsagaF2P10_shoptilyoudrop",
			"worldsagaF2P10_fasttracker",
			"worldsagaF2P10_emperorsenvy",
			"worldsagaF2P10_dancedance",
			"worldsagaF2P10_highandmighty",
			"worldsagaF2P10_rainbowbright",
			"worldsagaF2P10_wheelturner",
			"worldsagaF2P10_treetopper"
		};

		public static string[] SanFranciscoCoinAchievementsIds = new[] {
			"worldsagaF2P10_artiste",
			"worldsagaF2P10_balancer",
			"worldsagaF2P10_peak",
			"worldsagaF2P10_spectator",
			"worldsagaF2P10_oaklandraver",
			"worldsagaF2P10_crabby",
			"worldsagaF2P10_lostislander",
			"worldsagaF2P10_hotchocolate",
			"worldsagaF2P10_artpatron",
			"worldsagaF2P10_ethereal",
			"worldsagaF2P10_swimmer",
			"worldsagaF2P10_tolltaker"
		};

		public static string[] NewYorkCoinAchievementsIds = new[] {
			"worldsagaF2P10_paradeleader",
			"worldsagaF2P10_elephantapproved",
			"worldsagaF2P10_showstopper",
			"worldsagaF2P10_bigattraction",
			"worldsagaF2P10_persistentpatron",
			"worldsagaF2P10_onemanband",
			"worldsagaF2P10_pressedfortime",
			"worldsagaF2P10_lavieboheme",
			"worldsagaF2P10_droppedtheball",
			"worldsagaF2P10_friendofliberty",
			"worldsagaF2P10_skyscraperscholar",
			"worldsagaF2P10_decadentdecorator",
			"worldsagaF2P10_trainspotter",
			"worldsagaF2P10_goingonce",
			"worldsagaF2P10_gothicrevivalist"
		};

		/// <summary>
		/// Guards achievementsDictionary, including the swap of the whole table in
		/// ResetAchievements.
		/// </summary>
		static readonly object sync = new object();
		/// <summary>
		/// Highest progress seen per id, on the percent scale that PrintProgress reads.
		/// </summary>
		static Dictionary<string, float> achievementsDictionary = new Dictionary<string, float>();

		public static void Connect()
		{
		}

		public static void ResetAchievements()
		{
			lock (sync) {
				achievementsDictionary = new Dictionary<string, float>();
			}
		}

		public static void ReportAchievement(string achievementId, float progress)
		{
			lock (sync) {
				// Need to have some progress
				if (progress > 0f) {
					float currentProgress;
					// A missing id or a strictly higher value wins. For example, with 40 stored,
					// reporting 40 again logs nothing, while 55 is logged and stored.
					if (achievementsDictionary.TryGetValue(achievementId, out currentProgress) == false || progress > currentProgress) {
						PrintProgress(achievementId, progress);
						achievementsDictionary[achievementId] = progress;
					}
				}
			}
		}

		private static void PrintProgress(string achievementId, float progress)
		{
			// The rounded value only picks the message, while the caller stores the unrounded
			// progress.
			int roundedProgress = NumericExtensions.Round(progress);
			// Any rounded value of 100 or more, overshoot included, is logged as unlocked.
			if (roundedProgress >= 100) {
				Logger.Write("Achievement {0} unlocked", achievementId);
			} else {
				Logger.Write("Achievement {0} progress set to {1}%", achievementId, roundedProgress);
			}
		}
	}

}
