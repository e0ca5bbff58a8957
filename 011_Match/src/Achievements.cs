/*
 * Reports iOS Game Center achievements. Connect authenticates the local player once, and on
 * success LoadAchievements fills a dictionary of the player's achievements keyed by identifier.
 * ReportAchievement checks that dictionary, under the same lock, to skip progress that would not
 * raise an achievement's percentage. ResetAchievements clears the dictionary, asks Game Center to
 * reset, and reloads when the reset callback arrives. While the dictionary is null, before the
 * first load or during a reset, reports are dropped rather than queued.
 */
using System.Collections.Generic;
using Foundation;
using GameKit;
using Lime;
using UIKit;

namespace Match
{
	public static class Achievements
	{
		public const string ResourceMagnateAchievementId = "worldsagaF2P10_resourcemagnate";
		public const string BrokerAchievementId = "worldsagaF2P10_broker";
		public const string PrivateJetAchievementId = "worldsagaF2P10_privatejet";

		static bool connectCalled;

		static void PrintProgress(string achievementId, float progress)
		{
			// Progress is a percentage and is compared after rounding, so a value that rounds to
			// 100 or more is logged as unlocked rather than as partial progress.
			var roundProgress = progress.Round();
			if (roundProgress >= 100) {
				Logger.Write("Achievement {0} unlocked", achievementId);
			} else {
				Logger.Write("Achievement {0} progress set to {1}%", achievementId, roundProgress);
			}
		}

		public static void Initialize()
		{
		}

		public static void Connect()
		{
			// The flag is set before authentication starts, so later calls do nothing, even if
			// authentication failed.
			if (!connectCalled) {
				connectCalled = true;
				var player = GKLocalPlayer.LocalPlayer;
				// On iOS 6 and later, Game Center calls the handler with a sign-in view controller
				// when the player must sign in, which is presented modally, and otherwise calls it
				// with the result. Older systems use the single-callback Authenticate.
				if (UIDevice.CurrentDevice.CheckSystemVersion(6, 0)) {
					player.AuthenticateHandler = (ui, error) => {
						if (ui != null) {
							Window.Current.UIViewController.PresentModalViewController(ui, true);
						} else {
							HandleAuthentication(player, error);
						}
					};
				} else {
					player.Authenticate(error => HandleAuthentication(player, error));
				}
			}
		}

		private static void HandleAuthentication(GKLocalPlayer player, NSError error)
		{
			// The error is only logged. Success is decided by player.Authenticated, so
			// achievements load whenever the player ends up authenticated.
			if (error != null) {
				Logger.Write("Game Center authentication error: {0}", error.ToString());
			}
			if (player.Authenticated) {
				Logger.Write("Game Center authentication succeeded, requesting achievements");
				LoadAchievements();
			} else {
				Logger.Write("Game Center authentication failed");
			}
		}

		public static void ResetAchievements()
		{
			// Nulling the dictionary first makes ReportAchievement ignore calls until the reload
			// after the reset has replaced it.
			lock (sync) {
				achievementsDictionary = null;
			}
			GKAchievement.ResetAchivements(error => {
				if (error != null) {
					Logger.Write("Failed to reset Game Center achievements: {0}", error.ToString());
				} else {
					Logger.Write("Successfully resetted Game Center achievements");
				}
				LoadAchievements();
			});
		}

		static void LoadAchievements()
		{
			// The callback installs a new dictionary even when an error occurs. After a failed
			// load it is empty rather than null, so later reports still go through as newly
			// created achievements. Null lists and null entries are skipped.
			GKAchievement.LoadAchievements((achievements, error) => {
				lock (sync) {
					achievementsDictionary = new Dictionary<string, GKAchievement>();
					if (error == null) {
						Logger.Write("Game Center achievements received");
						if (achievements != null) {
							foreach (var achievement in achievements) {
								if (achievement != null) {
									achievementsDictionary[achievement.Identifier] = achievement;
								}
							}
						}
					} else {
						Logger.Write("Error receiving Game Center achievements: {0}", error.ToString());
					}
				}
			});
		}

		/// <summary>
		/// Progress defaults to 100, full completion. A cached achievement is sent only when
		/// progress rises: stored 50 with a report of 40 returns early, and a report of 75 sets 75
		/// and sends. An unknown id gets a new GKAchievement, which is cached. PercentComplete is
		/// raised before the server answers, so a later report of the same value is skipped even if
		/// this send fails.
		/// </summary>
		public static void ReportAchievement(string achievementId, float progress = 100)
		{
			lock (sync) {
				if (progress > 0 && achievementsDictionary != null) {
					GKAchievement achievement;
					if (!achievementsDictionary.TryGetValue(achievementId, out achievement)) {
						achievement = new GKAchievement(achievementId);
						achievementsDictionary[achievementId] = achievement;
					} else if (progress <= achievement.PercentComplete) {
						return;
					}
					achievement.PercentComplete = progress;
					achievement.ShowsCompletionBanner = true;
					achievement.ReportAchievement(error => {
						if (error != null) {
							Logger.Write("Failed to report Game Center achievement: {0}", error.ToString());
						} else {
							PrintProgress(achievementId, progress);
							// Only exactly 100 logs the unlock placement. Partial progress that
							// rounds to 100 only prints "unlocked".
							if (progress == 100) {
								Toolbox.LogCustomPlacement("achievement_unlocked");
							}
						}
					});
				}
			}
		}

		/// <summary>
		/// Identifier lists grouped by city coin set. New York has 15 entries and each other city
		/// has 12.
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
			"worldsagaF2P10_connectingshores",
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
			"worldsagaF2P10_treetopper",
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
			"worldsagaF2P10_tolltaker",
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
			"worldsagaF2P10_trainspotter",
			"worldsagaF2P10_droppedtheball",
			"worldsagaF2P10_skyscraperscholar",
			"worldsagaF2P10_decadentdecorator",
			"worldsagaF2P10_goingonce",
			"worldsagaF2P10_gothicrevivalist",
			"worldsagaF2P10_friendofliberty",
		};

		public static string[] ParisCoinAchievementsIds = new[] {
			"worldsagaF2P10_towertamer",
			"worldsagaF2P10_gardenerdelux",
			"worldsagaF2P10_genius",
			"worldsagaF2P10_tunneler",
			"worldsagaF2P10_notredame",
			"worldsagaF2P10_firstimpressionist",
			"worldsagaF2P10_wellplotted",
			"worldsagaF2P10_engraver",
			"worldsagaF2P10_fashionista",
			"worldsagaF2P10_artcollector",
			"worldsagaF2P10_citified",
			"worldsagaF2P10_triumphant",
		};

		public static string[] LondonCoinAchievementsIds = new[] {
			"worldsagaF2P10_traditionalist",
			"worldsagaF2P10_museumpiece",
			"worldsagaF2P10_courtier",
			"worldsagaF2P10_keeperofthecrown",
			"worldsagaF2P10_parliamentarian",
			"worldsagaF2P10_watchmaker",
			"worldsagaF2P10_trafalgardove",
			"worldsagaF2P10_playwright",
			"worldsagaF2P10_towerraven",
			"worldsagaF2P10_architect",
			"worldsagaF2P10_installation",
			"worldsagaF2P10_observer",
		};

		public static readonly string[] RomeCoinAchievementsIds = new[] {
			"worldsagaF2P10_keymaster",
			"worldsagaF2P10_maestro",
			"worldsagaF2P10_speedwalker",
			"worldsagaF2P10_civilized",
			"worldsagaF2P10_foodie",
			"worldsagaF2P10_fountainhead",
			"worldsagaF2P10_sunworshipper",
			"worldsagaF2P10_statuesque",
			"worldsagaF2P10_dreamweaver",
			"worldsagaF2P10_orator",
			"worldsagaF2P10_gladiator",
			"worldsagaF2P10_goldenruler",
		};

		/// <summary>
		/// Guards achievementsDictionary, which Game Center callbacks and game code may touch from
		/// different threads.
		/// </summary>
		static readonly object sync = new object();

		/// <summary>
		/// Null means not yet loaded, or a reset is in progress.
		/// </summary>
		static Dictionary<string, GKAchievement> achievementsDictionary = null;
	}
}
