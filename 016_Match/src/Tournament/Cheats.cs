/*
 * Builds a debug menu section for the tournament and carries out its actions. The actions change
 * the shared The.Progress.TournamentProgress, the active Tournament.Config and the flags persisted
 * in ApplicationData. Items that pick a config, league or name call Restart first, so progress
 * returns to the Initial state with an empty TournamentData before the new values are written.
 * Fake leaderboard entries come from CreateFakePlayer, which draws from three seeded generators,
 * and ResetRngs reseeds them so each batch repeats the same identities. The time items shift the
 * clock through TimeServer relative to the current UnlockRange.End.
 */
using System;
using System.Collections.Generic;

namespace Match.Tournament
{
	public static class Cheats
	{
		/// <summary>
		/// Labels that show current values are built once, when the menu is filled. Only the config
		/// and league subsections refresh their text through SetText after a choice.
		/// </summary>
		public static void FillCheatMenu(RainbowDash.Menu menu)
		{
			var section = menu.Section("Gummy Tournament");
			section.Item("Toggle KillSwitch (current: " + (Tournament.Config.KillSwitch == 0 ? "off" : "on") + ")", () =>
			{
				var config = Tournament.Config as IConfigPrivate;
				// The bitwise complement flips 0 to -1 and -1 back to 0, and the label treats any
				// nonzero value as on. Every config class shown implements IConfigPrivate, so the
				// cast yields the active config itself.
				config.KillSwitch = ~config.KillSwitch;
			});
			section.Item("Restart", Restart);
			// Changes only the in-memory score; unlike the next item, nothing goes through
			// Tournament.SubmitScoreIncrement.
			section.Item("Add 100 Scores (local only)", () => { The.Progress.TournamentProgress.LocalPlayer.Score += 100; });
			section.Item("Add 100 Scores (send to server)", () => { Tournament.SubmitScoreIncrement(100); });
			section.Item("End in 5 seconds", () => { EndInSeconds(5); });
			section.Item("End in 1m 10s", () => { EndInSeconds(70); });
			// The grace period is added to the offset, so with the test configs' GracePeriodLength
			// of 10 this lands 15 seconds before UnlockRange.End.
			section.Item("Soft End in 5 seconds", () => { EndInSeconds(5 + Tournament.Config.GracePeriodLength); });
			section.Item("Soft End in 1m 10s", () => { EndInSeconds(70 + Tournament.Config.GracePeriodLength); });
			section.Item("Add fake players with equal scores", () =>
			{
				ResetRngs();
				// Thirteen entries with repeated values produce tied scores, and each one
				// overwrites the random score from CreateFakePlayer.
				var chosenScores = new List<long>() { 1000, 1000, 1000, 800, 800, 500, 100, 100, 100, 100, 100, 100, 100 };
				foreach (var chosenScore in chosenScores) {
					var player = CreateFakePlayer();
					player.Score = chosenScore;
					The.Progress.TournamentProgress.TournamentData.Players.Add(player);
				}
			});
			section.Item("Add 10 local fake players disregarding group size", () =>
			{
				ResetRngs();
				// Adds ten entries regardless of any group size. Because ResetRngs runs first,
				// repeating this item adds the same ten identities again.
				for (var i = 0; i < 10; i++) {
					The.Progress.TournamentProgress.TournamentData.Players.Add(CreateFakePlayer());
				}
			});
			// Only entries flagged IsFake are removed; entries without the flag stay.
			section.Item("Remove local fake players", () => { The.Progress.TournamentProgress.TournamentData.Players.RemoveAll(i => i.IsFake); });
			section.Item("Progress fake players for time passed", ProgressFakePlayers);
			// Sends the negated local score as an increment; for example, a score of 350 sends
			// -350.
			section.Item("Submit Zero Score", () => Tournament.SubmitScoreIncrement(-The.Progress.TournamentProgress.LocalPlayer.Score));
			// Kept as a delegate so the label can be rebuilt after a choice and show the newly
			// active Name.
			Func<string> sectionName = () => "Use Config (current: " + Tournament.Config.Name + ")";
			var sConfig = section.SubSection(sectionName());
			// The default entry appears only when the default config has a non-blank name.
			if (!DefaultConfig.Instance.Name.IsNullOrWhiteSpace()) {
				sConfig.Item(DefaultConfig.Instance.Name, () => {
					Restart();
					Tournament.Config = DefaultConfig.Instance;
					// CurrentConfig stores the choice as an index: 0 for default, 1 for A, 2 for B
					// and 3 for C, as set by these four items.
					The.ApplicationData.Tournament.CurrentConfig = 0;
					sConfig.SetText(sectionName());
				});
			}
			sConfig.Item(TestConfigA.Instance.Name, () => {
				Restart();
				Tournament.Config = TestConfigA.Instance;
				The.ApplicationData.Tournament.CurrentConfig = 1;
				sConfig.SetText(sectionName());
			});
			sConfig.Item(TestConfigB.Instance.Name, () => {
				Restart();
				Tournament.Config = TestConfigB.Instance;
				The.ApplicationData.Tournament.CurrentConfig = 2;
				sConfig.SetText(sectionName());
			});
			sConfig.Item(TestConfigC.Instance.Name, () => {
				Restart();
				Tournament.Config = TestConfigC.Instance;
				The.ApplicationData.Tournament.CurrentConfig = 3;
				sConfig.SetText(sectionName());
			});
			var sUseMachineName = section.SubSection("Use machine name? (Current: " + (The.ApplicationData.Tournament.UseMachineName ? "Use" : "Dont Use") + ")");
			sUseMachineName.Item("Use", () => SetUseMachineName(true));
			sUseMachineName.Item("Do Not Use", () => SetUseMachineName(false));
			var sLinkRaveIdToName = section.SubSection("Link RaveID to name? (Current: " + (The.ApplicationData.Tournament.LinkRaveIdToName ? "Link" : "Dont Link") + ")");
			sLinkRaveIdToName.Item("Link", () => SetLinkRaveIdToName(true));
			sLinkRaveIdToName.Item("Do Not Link", () => SetLinkRaveIdToName(false));
			// League, table and name controls are added only when progress exists and has left the
			// Initial state.
			if (The.Progress.TournamentProgress != null && The.Progress.TournamentProgress.State != State.Initial) {
				var lp = The.Progress.TournamentProgress.LocalPlayer;
				Func<string> sectionName2 = () => "Set League And Restart Tournament (current: " + lp.League + ")";
				var sLeague = section.SubSection(sectionName2());
				for (int i = 1; i <= 5; i++) {
					// A for-loop variable is shared across iterations, so each lambda needs its
					// own copy; without it, every item would set the league to 6.
					var iClosured = i;
					sLeague.Item(i.ToString(), () =>
					{
						// Restart sets League to StartingLeague, so the chosen value has to be
						// assigned after it.
						Restart();
						lp.League = iClosured;
						sLeague.SetText(sectionName2());
					});
				}
				Func<string> sectionName3 = () => "Current Table Used: " + The.Progress.TournamentProgress.TournamentData.TableName;
				// A display-only subsection with no items; its text is fixed when the menu is
				// built.
				section.SubSection(sectionName3());
				Func<string> sectionName4 = () => "Current User Name: " + lp.LocalizedName + ", RaveId: " + lp.RaveId;
				var sName = section.SubSection(sectionName4());
				var machineName = Environment.MachineName;
				sName.Item(machineName, () =>
				{
					Restart();
					The.Progress.TournamentProgress.LocalPlayer.Name = machineName;
					The.Progress.TournamentProgress.LocalPlayer.IsNameGenerated = false;
					// The id is a hash of the name, so the same machine name always yields the
					// same RaveId.
					The.Progress.TournamentProgress.LocalPlayer.RaveId = Fixtures.CalcRaveId(machineName);
				});
				// A fixed seed gives the same twenty generated names each time the menu is built.
				var rng = new Random(666);
				for (int i = 0; i < 20; i++) {
					var name = Fixtures.MakeEncodedName(rng);
					// The item shows the localized name, while the encoded form is what gets
					// stored in Name.
					sName.Item(Fixtures.DecodeAndLocalizeName(name), () =>
					{
						Restart();
						The.Progress.TournamentProgress.LocalPlayer.Name = name;
						The.Progress.TournamentProgress.LocalPlayer.IsNameGenerated = true;
						The.Progress.TournamentProgress.LocalPlayer.RaveId = Fixtures.CalcRaveId(name);
					});
				}
			}
		}

		/// <summary>
		/// Stores the flag and then regenerates the local name right away so the new source takes
		/// effect. With no progress, only the flag changes.
		/// </summary>
		private static void SetUseMachineName(bool use)
		{
			The.ApplicationData.Tournament.UseMachineName = use;
			var tp = The.Progress.TournamentProgress;
			if (tp != null) {
				tp.LocalPlayer.InvalidateName();
			}
		}

		private static void SetLinkRaveIdToName(bool link)
		{
			The.ApplicationData.Tournament.LinkRaveIdToName = link;
			var tp = The.Progress.TournamentProgress;
			if (tp != null) {
				// Clearing the cached id makes the LocalPlayer.RaveId getter recompute it on the
				// next read, either from the name hash or from Toolbox.GetRaveID depending on the
				// flag.
				tp.LocalPlayer.RaveId = null; // no need to invalidate name
			}
		}

		private static void ProgressFakePlayers()
		{
			// Whole 15-minute steps since the last update decide how many rolls happen. For
			// example, 47 minutes gives 3 rolls, and the leftover 2 minutes are lost because the
			// timestamp is reset to now.
			double progressMinutes = (TimeServer.GetTime() - The.Progress.TournamentProgress.TournamentData.LastTimeUpdatedFakePlayers).TotalMinutes;
			The.Progress.TournamentProgress.TournamentData.LastTimeUpdatedFakePlayers = TimeServer.GetTime();
			int triesCount = (int)(progressMinutes / 15d);
			var playersToBeIncreased = new Dictionary<int, int>();
			// Each roll gives every entry in Players, by index, a 10% chance of a hit, and hits
			// are counted per index.
			for (int i = 0; i < triesCount; i++) {
				for (int j = 0; j < The.Progress.TournamentProgress.TournamentData.Players.Count; j++) {
					if (Lime.Mathf.RandomFloat() < 0.1f) {
						if (playersToBeIncreased.ContainsKey(j)) {
							playersToBeIncreased[j]++;
						} else {
							playersToBeIncreased.Add(j, 1);
						}
					}
				}
			}
			foreach (var playerToBeIncreased in playersToBeIncreased) {
				var player = The.Progress.TournamentProgress.TournamentData.Players[playerToBeIncreased.Key];
				for (int j = 0; j < playerToBeIncreased.Value; j++) {
					// Each hit adds its own RandomInt(0, 50) draw, so a player hit twice gets two
					// separate increments.
					player.Score += Lime.Mathf.RandomInt(0, 50); 
				}
			}
		}

		/// <summary>
		/// Shifts the clock by UnlockRange.End minus now minus the given seconds. For example, with
		/// End one hour away and 70 seconds, the shift is 58m50s. Nothing happens without progress
		/// or data.
		/// </summary>
		private static void EndInSeconds(int seconds)
		{
			var tournament = The.Progress.TournamentProgress;
			if (tournament != null) {
				var data = tournament.TournamentData;
				if (data != null) {
					TimeServer.AdvanceTimeCheat(data.UnlockRange.End - TimeServer.GetTime() - TimeSpan.FromSeconds(seconds));
				}
			}
		}

		/// <summary>
		/// Returns progress to a fresh Initial state; does nothing when TournamentProgress is null.
		/// </summary>
		private static void Restart()
		{
			var tp = The.Progress.TournamentProgress;
			if (tp == null) {
				return;
			}
			tp.State = State.Initial;
			// A new TournamentData drops every player, fakes included, along with the table name
			// and timestamps.
			tp.TournamentData = new TournamentData();
			var lp = tp.LocalPlayer;
			lp.Name = null;
			lp.RaveId = null;
			lp.IsNameGenerated = false;
			lp.Score = 0;
			lp.Rank = -1;
			lp.LocalRank = 0;
			// League comes from whichever Tournament.Config is active when Restart runs.
			lp.League = Tournament.Config.StartingLeague;
		}

		/// <summary>
		/// A separate generator per field keeps the name, score and id sequences independent of one
		/// another.
		/// </summary>
		static Random raveIdRng = new Random(0);
		static Random scoreRng = new Random(0);
		static Random nameRng = new Random(0);

		/// <summary>
		/// Reseeding all three with 0 makes the next CreateFakePlayer calls repeat from the start.
		/// </summary>
		public static void ResetRngs()
		{
			raveIdRng = new Random(0);
			scoreRng = new Random(0);
			nameRng = new Random(0);
		}

		public static Player CreateFakePlayer()
		{
			// Id uses the same "rave id:rave" form as LocalPlayer.Id so Player.RaveId can split it
			// back, and IsFake lets the remove item find these entries.
			return new Player {
				Name = Fixtures.MakeEncodedName(nameRng),
				IsNameGenerated = true,
				Score = scoreRng.Next(0, 1000),
				Id = Fixtures.MakeRaveId(raveIdRng) + ":rave",
				IsFake = true
			};
		}
	}
}
