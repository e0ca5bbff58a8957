/*
 * Runs the EoC tournament for the local player. UpdateModelTask loops once per frame as a state
 * machine. It creates fresh TournamentData when a run can start, then moves TournamentProgress
 * through ActiveNotRegistered, ActiveAndRegistered, GracePeriod and UserScorePending to
 * FinalLeaderboardPending. The nested map flow events show the final leaderboard, process
 * RewardPending into EndPending and EndPending into Completed, and UpdateModelTask then resets
 * Completed to Initial. IsAvailable gates every new run, and BadgeWidgetClickTask opens the dialog
 * that fits the current state. Progress and AppData point into global save data, so most state
 * changes are followed by The.ApplicationData.Save().
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Match.Analytics;
using Match.RewardDialogs;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.GameScreen;
using GameScreen = Match.ScreensAndDialogs.GameScreen;
using RainbowDash;
using Lime;
using TravelMatch.Types.Sam;

namespace Match.Tournament
{

	public class EoCTournament : Tournament
	{
		/// <summary>
		/// Fixed seed 0, so every process produces the same sequence of fake rave ids. The three
		/// generators are static and shared by all instances, and they feed only the fake-player
		/// cheats.
		/// </summary>
		private static readonly Random raveIdRng = new Random(0);
		private static readonly Random scoreRng = new Random(0);
		private static readonly Random nameRng = new Random(0);

		/// <summary>
		/// Read by IsAvailable: in a QA environment, turning this off lets the tournament activate
		/// without server-synchronised time.
		/// </summary>
		public static bool TimeServerSyncRequired = true;
		public static bool UsingTestServer = false;

		/// <summary>
		/// The future city unlock time recorded at the last config load or reload. IsAvailable
		/// compares it with lastConfigUpdateDateTime to block runs once that time has passed
		/// without a fresh config.
		/// </summary>
		private DateTime awaitedCityOpenDateTime;
		private DateTime lastConfigUpdateDateTime;
		/// <summary>
		/// Static, so the "no_internet" tracking event from IsAvailable fires at most once per
		/// process, however many instances or checks occur.
		/// </summary>
		private static bool networkLossRestrictedActivationEventSent;
		
		/// <summary>
		/// Builds the debug menu. Every closure reads Progress and Config when it is clicked, not
		/// when the menu is built, so later state changes are picked up.
		/// </summary>
		public override void AddCheatSection(Menu menu)
		{
			var section = menu.Section("EoC Tournament");

			section.Item("Tournament won't run if you haven't completed all available cities", null, () => false);

			// Flips the kill switch between 0 and 1 through IConfigPrivate, because Config exposes
			// KillSwitch only for reading. Any non-zero value makes IsAvailable return false.
			section.CheckBox("Kill Switch", () => Config.KillSwitch != 0, () => (Config as IConfigPrivate).KillSwitch = (Config as IConfigPrivate).KillSwitch == 1 ? 0 : 1);
			section.Item("Restart", RestartCheat);
			section.Item("End in 5 seconds", () => EndInSecondsCheat(5));
			section.Item("Disable and purge", DisableAndPurgeCheat);
			section.Item("Add 100 Scores (local only)", () => Progress.LocalPlayer.Score += 100);
			section.Item("Add custom amount of scores (send to server)",
			             () =>
				             {
					             TextInputDialog inputDialog = new TextInputDialog("Input amount of scores to add:", new Regex(@"-?\d+"), "Only int numbers are viable");
					             // Parses the entered text with Int32.Parse and sends it as a
					             // score increment through the event manager's EoC instance rather
					             // than this one.
					             inputDialog.Closed += (scores)=> The.EventManager.EoCTournament.SubmitScoreIncrement(Int32.Parse(scores));
				             });

			section.Item("Complete every available city (leads to UI glitches)", () =>
				{
					foreach (City city in Toolbox.GetEnumValues<City>())
					{
						if (city.IsInFlow())
						{
							CityTools.CheatComplete(city,The.Progress);
						}
					}
				}
			);
			
			section.Item("Clear tournament history", () =>
				{
					if (Progress?.PastTournaments != null)
					{
						Progress.PastTournaments = new Dictionary<string, PastTournamentProgress>();
						The.ApplicationData.Save();
					}
				}
			);
			section.Item("Show tournament history",()=>
					{
						List<string> strings = new List<string>();
						foreach (KeyValuePair<string,PastTournamentProgress> pastTournament in Progress.PastTournaments)
						{
							strings.Add(pastTournament.Value.ToStringEoCStyle());
						}

						new ScrollableAlertDialog(strings.ToArray());
					},
				()=> Progress?.PastTournaments?.Count > 0 );
			
			section.Item("Submit Zero Score", () =>
				{
					// Sends the negated current score as an increment. For example, a score of 340
					// sends -340, which brings the total to zero.
					SubmitScoreIncrement(-Progress.LocalPlayer.Score);
				});

			section.Item("Select current level", () =>
			{
				TextInputDialog inputDialog = new TextInputDialog("Select current level", new Regex(@"^[1-9]\d*$"), "");
				// The user enters a 1-based level and it is stored 0-based. Entering "1" stores 0,
				// matching the +1 used when levels are displayed.
				inputDialog.Closed += count => Progress.TournamentData.EoCCurrentLevel = int.Parse(count) - 1;
			});
			
			section.Item("Select seed", () =>
				{
					TextInputDialog inputDialog = new TextInputDialog("Enter seed:", new Regex(@"^[1-9]\d*$"), "Only int numbers are viable");
					inputDialog.Closed += (seed)=> Progress.TournamentData.EoCSeed = Int32.Parse(seed);
				});

			section.Item("Enter name", () =>
				{
					TextInputDialog inputDialog = new TextInputDialog("Enter new tournament name", new Regex(@"\d{1,3} \d{1,3}"), "Tournament name should be something like '10 14'");
					inputDialog.Closed += (name)=>Progress.LocalPlayer.Name = name;
					Progress.LocalPlayer.IsNameGenerated = true;
				});

			section.Item("Reset tutorial", () =>
				{
					Progress.TournamentData.SeenPromoOnCityMap = false;
				}, () => Progress?.TournamentData != null);

			section.Item("Select next level", () =>
			{
				TextInputDialog inputDialog = new TextInputDialog("Enter next eoc tournament level location (e.g. '3 1340' for difficulty 3, number 1340)", new Regex(@"\d+ \d+"),
					"Read instruction again");
				inputDialog.Closed += (data)=>
				{
					var args = data.Split(' ');
					// Input "3 1340" becomes the tuple (3, 1340), split on the single space. The
					// level loader uses it as the location of the next level.
					DifficultyPackagesLevelLoader.NextLevelOverride = (int.Parse(args[0]), int.Parse(args[1]));
				};
			});

			section.CheckBox("TimeServer sync required", () => TimeServerSyncRequired, () => TimeServerSyncRequired = !TimeServerSyncRequired);
		
			Section configSubSection = section.SubSection("Use Config (current: " + this.Config.Name + ")");

			// Restarts the run before switching config so the old run's score and history entry
			// are cleared under the old config's key. It stores the id in AppData.CurrentConfig,
			// which InitProgress reads later with its switch, and refreshes the submenu label.
			void UseConfigAndReact(IConfig config, int configId)
			{
				RestartCheat();
				Config = config;
				AppData.CurrentConfig = configId;
				configSubSection.SetText("Use Config (current: " + this.Config.Name + ")");
			}

			if (!DefaultConfig.Instance.Name.IsNullOrWhiteSpace())
			{
				configSubSection.Item(DefaultConfig.Instance.Name, ()=> {UseConfigAndReact(DefaultConfig.Instance, 0);});
			}
			configSubSection.Item(CommonEoCTestConfig.Instance.Name, ()=>{UseConfigAndReact(CommonEoCTestConfig.Instance, 1);});

			Section fakePlayersSection = section.SubSection("Fake players");
			fakePlayersSection.Item("Fill table with fake players (no 'fake' mark)", () =>
				{
					// Adds fake players until the table holds one fewer than LocalLeaderboardSize.
					while (Progress.TournamentData.Players.Count < Config.LocalLeaderboardSize - 1)
					{
						Progress.TournamentData.Players.Add(CreateFakePlayerCheat(false));
					}
				}
			);
			fakePlayersSection.Item("Fill table with fake players with the same numbers of points", () =>
				{
					int points = 0;
					while (Progress.TournamentData.Players.Count < Config.LocalLeaderboardSize - 1)
					{
						// Integer division groups scores in threes: points 0,1,2 give 0; 3,4,5
						// give 5; 6,7,8 give 10. That produces ties for testing how ranks are
						// ordered.
						AddPlayerWithScoreCheat(5 * (points / 3), true);
						points++;
					}
				}
			);
			// The count is the number of free slots below LocalLeaderboardSize - 1. If the table
			// is already full the count is zero or negative, and the loop in
			// AddNumberOfPlayersWithScoreCheat adds no one.
			fakePlayersSection.Item("Fill table with fake players with 50 score and same names", () => AddNumberOfPlayersWithScoreCheat(Config.LocalLeaderboardSize - 1 - Progress.TournamentData.Players.Count,50,true));

			// The name, level-loader and table items are built only once a run exists, because
			// they read TournamentData and LocalPlayer.
			if (Progress?.State != State.Initial)
			{
				LocalPlayer localPlayer = Progress.LocalPlayer;

				section.SubSection("Current Table Used: " + Progress.TournamentData.TableName);
				Section setNameSection = section.SubSection($"Current User Name: {Progress.LocalPlayer.LocalizedName}, RaveId: {Progress.LocalPlayer.RaveId}");
				setNameSection.Item(Environment.MachineName, ()=>
					{
						RestartCheat();
						Progress.LocalPlayer.Name = Environment.MachineName;
						Progress.LocalPlayer.IsNameGenerated = false;
						// The rave id is derived from the name, so switching names through these
						// items also switches the identity sent to the server.
						Progress.LocalPlayer.RaveId = Fixtures.CalcRaveId(Environment.MachineName);
					})
				;
				// Fixed seed 666 means the menu offers the same 20 names every time it is built,
				// and picking one is repeatable.
				Random r = new Random(666);
				for (int i = 0; i < 20; i++)
				{
					string name = Fixtures.MakeEncodedName(r);
					setNameSection.Item(Fixtures.DecodeAndLocalizeName(name),
					                    () =>
						                    {
							                    RestartCheat();
							                    Progress.LocalPlayer.Name = name;
							                    Progress.LocalPlayer.IsNameGenerated = true;
							                    Progress.LocalPlayer.RaveId = Fixtures.CalcRaveId(name);
						                    })
						;
				}

				Section fairnessSubSection = section.SubSection("Level loader");
				fairnessSubSection.Item("Generate N levels for given seed", () =>
				{
					TextInputDialog firstInputDialog = new TextInputDialog("Enter seed", new Regex(@"-?\d+"), "");
					firstInputDialog.Closed += (seedString)=>
					{
						int seed = int.Parse(seedString);
						TextInputDialog secondInputDialog = new TextInputDialog("Enter amount of levels", new Regex(@"\d+"), "");
						secondInputDialog.Closed += amountString =>
						{
							int amount = int.Parse(amountString);
							var difficultyCurve = The.EventManager.EoCTournament.Progress.TournamentData.EoCDifficultyCurve;
							// Generates the level locations that the loader would hand out for
							// this seed and curve, without touching the player's progress.
							var earnedAlphabet = DifficultyPackagesLevelLoader.GenerateNLevelsForSeed(amount, seed, difficultyCurve);
							
							var outputStrings = new List<string>();
							
							// Holds extra occurrences per (pack, number). A first sighting stores
							// 0 and each repeat adds 1, so the sum of values is the number of
							// repeated levels. For example, A,B,A,A gives A=2 and B=0, so a total
							// of 2, or 50% of 4.
							var repetitions = new Dictionary<(int pack,int Number), int>();

							var nextLevelNumber = 0;
							
							foreach (var letter in earnedAlphabet)
							{
								if (repetitions.TryGetValue(letter, out var repeatedTimes))
								{
									repetitions[letter] = repeatedTimes + 1;
								}
								else
								{
									repetitions[letter] = 0;
								}
								// Pack and level numbers are shown 1-based, although the loader
								// returns them 0-based.
								outputStrings.Add($"Level number: {nextLevelNumber + 1}. Pack: {letter.Item1}. Number in pack: {letter.Item2 + 1}");
								++nextLevelNumber;
							}
							
							var totalRepetitions = repetitions.Values.Sum();
							
							// Both headers are inserted at index 0, so the one inserted last (seed
							// and amount) ends up first. An amount of 0 makes the float division
							// print NaN.
							outputStrings.Insert(0, $"There are {totalRepetitions} ({(float)totalRepetitions / (float)amount * 100f}%) repeated levels");
							outputStrings.Insert(0, $"EoCSeed: {seed}. Amount of levels: {amount}");

							new ScrollableAlertDialog(outputStrings.ToArray());
						};
					};
				});

				fairnessSubSection.Item("Generate N levels for given seed, ORDER BY DESC, drop non-repeated", () =>
				{
					TextInputDialog firstInputDialog = new TextInputDialog("Enter seed", new Regex(@"-?\d+"), "");
					firstInputDialog.Closed += (seedString)=>
					{
						int seed = int.Parse(seedString);
						TextInputDialog secondInputDialog = new TextInputDialog("Enter amount of levels", new Regex(@"\d+"), "");
						secondInputDialog.Closed += amountString =>
						{
							int amount = int.Parse(amountString);
							var difficultyCurve = The.EventManager.EoCTournament.Progress.TournamentData.EoCDifficultyCurve;
							var earnedAlphabet = DifficultyPackagesLevelLoader.GenerateNLevelsForSeed(amount, seed, difficultyCurve);
							
							var outputStrings = new List<string>();
							var repetitions = new Dictionary<(int pack,int Number), int>();
							
							foreach (var letter in earnedAlphabet)
							{
								if (repetitions.TryGetValue(letter, out var repeatedTimes))
								{
									repetitions[letter] = repeatedTimes + 1;
								}
								else
								{
									repetitions[letter] = 0;
								}
								
							}
							
							var totalRepetitions = repetitions.Values.Sum();
							
							outputStrings.Insert(0, $"There are {totalRepetitions} ({(float)totalRepetitions / (float)amount * 100f}%) repeated levels");
							outputStrings.Insert(0, $"EoCSeed: {seed}. Amount of levels: {amount}");

							// Sorted by extra occurrences in descending order, so the first entry
							// with 0 marks the start of the never-repeated levels and the loop
							// stops there.
							foreach (var letter in repetitions.OrderByDescending(entry=>entry.Value))
							{
								if (letter.Value < 1) break;
								// The stored value counts extra occurrences, so adding 1 gives the
								// total times the level appeared.
								outputStrings.Add($"Pack: {letter.Key.pack}. Number in pack: {letter.Key.Number + 1}. Repetitions: {letter.Value + 1}");
							}
							
							outputStrings.Add("Levels with 1 repetition was cut");
							new ScrollableAlertDialog(outputStrings.ToArray());
						};
					};
				});
				
				fairnessSubSection.Item("Generate N levels for given seed range, ORDER BY DESC, drop non-repeated", () =>
				{
					TextInputDialog firstInputDialog = new TextInputDialog("Enter seed starting range", new Regex(@"-?\d+"), "");
					firstInputDialog.Closed += (startSeedString)=>
					{
						int startingSeed = int.Parse(startSeedString);
						TextInputDialog secondInputDialog = new TextInputDialog("Enter seed ending range", new Regex(@"-?\d+"), "");
						secondInputDialog.Closed += (endingSeedString) =>
						{
							int endingSeed = int.Parse(endingSeedString);
							TextInputDialog thirdInputDialog = new TextInputDialog("Enter amount of levels", new Regex(@"\d+"), "");
							thirdInputDialog.Closed += amountString =>
							{
								int amount = int.Parse(amountString);

								var outputStrings = new List<string>();
								// One dictionary spans every seed in the range, so a level counts
								// as repeated even if each single seed produced it only once.
								var repetitions = new Dictionary<(int pack,int Number), int>();

								var difficultyCurve = The.EventManager.EoCTournament.Progress.TournamentData.EoCDifficultyCurve;
								
								// The range is inclusive. Seeds 10 to 12 run three generations,
								// and an end below the start runs none.
								for (int seed = startingSeed; seed <= endingSeed; seed++)
								{
									var earnedAlphabet = DifficultyPackagesLevelLoader.GenerateNLevelsForSeed(amount, seed, difficultyCurve);
									foreach (var letter in earnedAlphabet)
									{
										if (repetitions.TryGetValue(letter, out var repeatedTimes))
										{
											repetitions[letter] = repeatedTimes + 1;
										}
										else
										{
											repetitions[letter] = 0;
										}

									}
								}
								
								var totalRepetitions = repetitions.Values.Sum();
								
								// The denominator is levels per seed times the number of seeds.
								// For example, 100 levels over seeds 10 to 12 gives 300.
								outputStrings.Insert(0, $"There are {totalRepetitions} ({(float)totalRepetitions / (float)(amount * (endingSeed - startingSeed + 1)) * 100f}%) repeated levels");

								outputStrings.Insert(0, $"Seeds: {startingSeed} to {endingSeed}. " +
								                        $"Amount of levels: {amount * (endingSeed - startingSeed + 1)}");
								
								foreach (var letter in repetitions.OrderByDescending(entry=>entry.Value))
								{
									if (letter.Value < 1) break;
									outputStrings.Add($"Pack: {letter.Key.pack}. Number in pack: {letter.Key.Number + 1}. Repetitions: {letter.Value + 1}");
								}

								outputStrings.Add("Levels with 1 repetition was cut");
								
								new ScrollableAlertDialog(outputStrings.ToArray());
							};
						};
					};
				});
			}

			// The server and table-name overrides apply only when the API is the legacy
			// implementation. The toggles are static, so they affect every request made through
			// it.
			if (TournamentApi is LegacyTournamentApi)
			{
				section.CheckBox("Send requests to test server",
					()=>UsingTestServer,
					()=>UsingTestServer = !UsingTestServer);

				Section tableNameOverrideTestingSection = section.SubSection($"Override table name (404 testing)");
				// An empty string means no override. The remove item is enabled only while a
				// custom name is set.
				tableNameOverrideTestingSection.Item("Remove override", ()=>LegacyTournamentApi.OverridenTableName = String.Empty, ()=>LegacyTournamentApi.OverridenTableName != String.Empty);
				tableNameOverrideTestingSection.Item("Enter custom", () =>
				{
					var firstInputDialog = new TextInputDialog("Enter custom table name", null, "");
					firstInputDialog.Closed += (name) => LegacyTournamentApi.OverridenTableName =name;
				});
			}
		}

		/// <summary>
		/// Asks the server to drop this player's tournament score. The callback then resets the
		/// local run and ignores its success flag. The history key is Config.Name and
		/// UnlockRange.End joined by an underscore, built from the current Config.
		/// </summary>
		private void RestartCheat()
		{
			Logger.Info($"[EoCTournament] Changed EoC tournament state to {State.Initial}");
			TournamentApi.RemoveTournamentScoreCheat(Progress, delegate (bool success)
				{
					string name = $"{Config.Name}_{Config.UnlockRange.End}";
					Progress.PastTournaments.Remove(name);
					Progress.State = State.Initial;
					Progress.TournamentData = new TournamentData();
					var localPlayer = Progress.LocalPlayer;
					localPlayer.Name = null;
					localPlayer.RaveId = null;
					localPlayer.IsNameGenerated = false;
					localPlayer.Score = 0;
					localPlayer.StripesHighlightWasShown = false;
					// -1 marks the global rank as unknown; the local rank goes back to 0.
					localPlayer.Rank = -1;
					localPlayer.LocalRank = 0;
					localPlayer.IsFailedToSendScoreLastTime = false;
				}
			);
		}

		private void EndInSecondsCheat(int seconds)
		{
			if (Progress?.TournamentData == null)
			{
				Logger.Info("[EoCTournament] Has no active Tournament Data.");
				return;
			}
			var tournament = Progress.TournamentData;

			// Moves the clock so that exactly the given number of seconds remain. For example, if
			// the end is 1 hour away and the argument is 5, time advances by 59 minutes 55
			// seconds.
			TimeServer.AdvanceTimeCheat(tournament.UnlockRange.End - TimeServer.GetTime() - TimeSpan.FromSeconds(seconds));
		}

		private void DisableAndPurgeCheat()
		{
			RestartCheat();
			// Reads the config id before the app data object is replaced and writes it back
			// afterwards, so the cheat-chosen config survives the purge.
			int currentConfig = AppData.CurrentConfig;
			The.ApplicationData.Tournament = new TournamentAppData();
			AppData.CurrentConfig = currentConfig;
		}

		private Player CreateFakePlayerCheat(bool markAsFake = false)
		{
			// The score is drawn from 0 to 999. The rave id comes from its own seeded generator
			// and gets a ":rave" suffix to form the player Id.
			var score = scoreRng.Next(0, 1000);
			var name = Fixtures.MakeEncodedName(nameRng);
			return new Player
				{
					Name = name,
					IsNameGenerated = true, Score = score, Id = Fixtures.MakeRaveId(raveIdRng) + ":rave", IsFake = markAsFake
				};
		}

		private Player AddPlayerWithScoreCheat(int score, bool markAsFake)
		{
			// Builds a fresh fake player, overrides its random score and fake flag, and appends it
			// straight to the global EoC progress table.
			var player = CreateFakePlayerCheat();
			player.Score = score;
			player.IsFake = markAsFake;
			The.Progress.EoCTournamentProgress.TournamentData.Players.Add(player);
			return player;
		}
		
		private void AddNumberOfPlayersWithScoreCheat(int n, int score, bool markAsFake, bool sameName = false)
		{
			// A single name is drawn before the loop, so with sameName every added player shares
			// it. Without sameName each keeps the name from CreateFakePlayerCheat.
			string name = Fixtures.MakeEncodedName(Mathf.RandomGenerator);
			for (int i = 0; i < n; i++)
			{
				var item = AddPlayerWithScoreCheat(score, markAsFake);
				if (sameName) item.Name = name;
			}
		}

		/// <summary>
		/// The in-level icon that shows remaining attempts as a "stars" animation. It is used only
		/// on EoC tournament levels, as ShouldBeShown checks.
		/// </summary>
		public class EoCTournamentGameScreenIcon : GameScreen.GameScreenEventIcon<EoCTournament>
		{
			public EoCTournamentGameScreenIcon(EoCTournament @event, Action onClick) : base(@event, onClick)
			{
			}

			protected override void InitializeInternal(GameScreen.GameScreenPayload levelPayload, Widget root)
			{
				var eoc = root["Goals"];
				eoc.RunAnimation("EoCTournament");
				root.RunAnimation("Shown");
				root["LikeCounter"].Visible = false;
				// Shows attempts left, clamped to at least 1: attempt 0 shows 3, attempt 2 shows
				// 1, and attempt 5 also shows 1.
				Update(Math.Max(3 - The.EventManager.EoCTournament.Progress.TournamentData.EoCCurrentAttempt,1));
			}

			public override void Update(int count)
			{
				// Animations on the EoCTournament widget are named by number, so a count of 2 runs
				// the animation "2".
				Root["EoCTournament"].RunAnimation(count.ToString());
			}

			public override void OnOrientationChanged(bool isVertical)
			{
				Root.RunAnimation("EoC", "Position");
			}

			public override bool ShouldBeShown(GameScreen.GameScreenPayload levelPayload)
			{
				return levelPayload.EoCTournamentLevel;
			}

			public void RunStarsAnimation(string animation, int amount)
			{
				Widget eoctournament = Root["EoCTournament"];
				eoctournament.Visible = true;
				// Child widgets are named with a leading zero. An amount of 2 targets "02".
				eoctournament[$"0{amount}"].RunAnimation(animation);
			}

			public bool AreStarsAnimationsRunning(int amount)
			{
				Widget eoctournament = Root["EoCTournament"];
				// Checks children "01" up to "0{amount}" and returns true as soon as any default
				// animation is still running. An amount of 0 returns false.
				for (int i = 1; i <= amount; ++i)
				{
					if (eoctournament[$"0{i}"].DefaultAnimation.IsRunning)
					{
						return true;
					}
				}
				return false;
			}
		}

		public override string TournamentRegistrationTaskTag => "EoCTournamentRegistrationTaskTag";

		/// <summary>
		/// Progress and AppData are read from the global stores on each access, so replacing those
		/// stores takes effect immediately.
		/// </summary>
		public override TournamentProgress Progress => The.Progress.EoCTournamentProgress;

		public override TournamentAppData AppData => The.ApplicationData.EoCTournament;

		protected override string DataTrackingEventName => "eoc_tournament";

		public override int TournamentUnfairScoreAmount => The.Config.EoCTournamentUnfairScoreAmount;

		/// <summary>
		/// Starts as a new EoCTournamentConfig. InitProgress and the cheat menu may replace it.
		/// </summary>
		public override IConfig Config { get; set; } = new EoCTournamentConfig();

		public override int CurrentGameScreenScore { get; set; } 

		public override bool ShouldTakeScoresIntoAccount => false;

		public override bool ShouldDisplayEndLevelScore => false;
		
		protected override string GetEventPath()
		{
			return "EoCTournament";
		}
		
		public override bool IsAssetsAvailable()
		{
			// The DLC bundle must be both installed and attached. Every flow event and IsAvailable
			// checks this first.
			return DLCBundles.EoCTournament.Installed && DLCBundles.EoCTournament.Attached;
		}
	
		public EoCTournament()
		{
			TournamentProgress pr = The.Progress.EoCTournamentProgress;
			
			// When a run that was already registered is restored from saved progress, a score
			// refresh is scheduled right away, without waiting for the map model loop.
			if (pr != null && pr.State == State.ActiveAndRegistered)
			{
				The.World.Tasks.Add(UpdateActiveTournamentTask(_=>{}));
			}
			
			// Records the construction time as the last config update and subscribes to reloads,
			// so IsAvailable can tell when city dates have gone stale.
			SetupConfigWatcher();
		}
		
		public override void InitProgress(GameProgress progress)
		{
			// Any id other than 0, 1 or 2 leaves Config unchanged.
			switch (AppData.CurrentConfig)
			{
				case 0:
					Config = EoCTournamentConfig.Instance;
					break;
				case 1:
					Config = CommonEoCTestConfig.Instance;
					break;
				case 2:
					Config = EoCTournamentAutoTestConfig.Instance;
					break;
			}
			
			if (progress.EoCTournamentProgress == null)
			{
				// Only the first time: new progress starts the player in the config's starting
				// league and sub-league. Existing progress keeps its league.
				progress.EoCTournamentProgress = new TournamentProgress
				{
					LocalPlayer = new LocalPlayer { League = Config.StartingLeague, SubLeague = Config.StartingSubLeague }
				};
			}
		}

		public override bool NeedToShowExitConfirmation(
			City city,
			int level = -1,
			int subLevel = -1,
			int tier = -1,
			bool turnMade = true)
		{
			if (Progress == null)
			{
				return false;
			}

			if (city != City.EoCTournament)
			{
				return false;
			}

			// Missing TournamentData turns into int.MaxValue, which fails the check below. Exit is
			// confirmed only while attempts 0 to 2 remain and the run is active.
			int currentAttempt = Progress.TournamentData?.EoCCurrentAttempt ?? int.MaxValue;
			bool result = currentAttempt < 3;

			State state = Progress.State;
			result = result &&
			         (state == State.ActiveNotRegistered ||
			          state == State.ActiveAndRegistered);
			// With turnMade false the method returns false even on an active EoC level with
			// attempts left.
			return turnMade && result;
		}

		public override string DataTrackingName => "eoc_tournament";

		public override bool ShouldBeInEventStats()
		{
			if (Progress?.TournamentData != null)
			{
				// Counts as in event stats only while the stored run's unlock range covers the
				// current time.
				return Progress.TournamentData.UnlockRange.IsEffective(TimeServer.GetTime());
			}
			return false;
		}

		public override void PopulateEventData(Analytics.StatisticsSchema.Data.EventData.Event data)
		{
			// Any exception while filling the stats is recorded and logged, and
			// data.eoc_tournament is then left unset.
			var eocTournament = new Analytics.StatisticsSchema.Data.EventData.Event.Eoc_tournament();

			try
			{

				var tp = Progress;
				var ed = tp.TournamentData;
				if (ed != null)
				{
					eocTournament.name = ed.Name;
					eocTournament.start = ed.UnlockRange.Begin.ToString("yyyy-MM-dd");
					eocTournament.end = ed.UnlockRange.End.ToString("yyyy-MM-dd");
					string table = ed.TableName;
					if (!table.IsNullOrWhiteSpace() && table.Contains('_'))
					{
						var splitTable = table.Split('_');
						// Takes the fourth underscore-separated segment from the end. For example,
						// "a_b_c_d_e" gives "b". A name with fewer than four segments throws, and
						// the catch below handles it.
						eocTournament.group_id = splitTable[splitTable.Length - 4];
					}
					
					eocTournament.group_size = ed.Players.Count;
					eocTournament.score = (int)tp.LocalPlayer.Score;
					eocTournament.rank = The.EventManager.EoCTournament.GetPlayerRank(tp);
					// The tracked level is 1-based, while EoCCurrentLevel is 0-based.
					eocTournament.current_level = ed.EoCCurrentLevel + 1;
				}
				
				data.eoc_tournament = eocTournament;
			}
			catch (Exception e)
			{
				Crashlytics.RecordException(e);
				Logger.Error($"Exception while trying to prepare tournament stats: {e}");
			}
		}


		/// <summary>
		/// Opens the right UI when the map badge is clicked. It first waits frame by frame until
		/// dialogs may be shown, and shows the no-internet dialog whenever the network is down.
		/// </summary>
		public override IEnumerator<object> BadgeWidgetClickTask(IMapInternals mapInternals)
		{
			if (IsAssetsAvailable() == false)
			{
				yield break;
			}
			while (CanShowDialogs(mapInternals) == false)
			{
				yield return null;
			}
			if (Toolbox.IsNetworkAvailable())
			{
				TournamentProgress tp = GetTournamentProgress();
				// Initial, RewardPending, EndPending, Completed and Invalid open nothing. Any
				// value outside the listed states throws.
				switch (tp.State)
				{
					case State.Initial:
						yield break;

					case State.RewardPending:
						yield break;

					case State.EndPending:	
						yield break;

					case State.Completed:	
						yield break;

					case State.Invalid:	
						yield break;

					case State.ActiveNotRegistered:
					{
						var eoCTournamentDialog = new EoCTournamentDialog(tp, mapInternals);
						break;
					}

					case State.ActiveAndRegistered:
					{
						bool failedToUpdateScores = false;
						// The closure reads the local variable at call time, so the dialog sees a
						// failure that is reported after it opened.
						Func<bool> failedToUpdateScoresFunc = () => failedToUpdateScores;

						var lastUpdateTime = tp.TournamentData.LastUpdateTime;
						var now = TimeServer.GetTime();
						// Despite its name, this is the time remaining until a refresh is allowed.
						// With a 60-second interval and the last update 90 seconds ago it is -30,
						// so a refresh runs.
						var timeSinceLastUpdate = TimeSpan.FromSeconds(Config.ScoresRefreshBeforeShowLeaderboardMinInterval) - (now - lastUpdateTime);
						var timeSinceLastUpdateSeconds = timeSinceLastUpdate.TotalSeconds;
				
						var isDoneLoadingFuncTaskResult = new TaskResult<Func<bool>>();
						if (timeSinceLastUpdateSeconds <= 0)
						{
							mapInternals.AddTask(UpdateActiveTournamentTask(e =>
								{
									failedToUpdateScores = true;
									
									// Only a 404 whose response body says "Tournament not found"
									// counts toward FailedRequestsCount. Other failures set only
									// the flag.
									if (e is TournamentApiException api && api.StatusCode == 404)
									{
										// We need this to be careful about not overriding the tournament in case of bad servers
										if (api.ServerResponse?["error"]?.ToString() == "Tournament not found")
										{
											FailedRequestsCount++;
										}
									}
								}, isDoneLoadingFuncTaskResult));
							// Waits until the update task publishes its loading function. When no
							// refresh was needed, Value stays null and the dialog is opened with a
							// null function.
							while (isDoneLoadingFuncTaskResult.Value == null)
							{
								yield return null;
							}
						}

						new EoCTournamentDialog(tp, mapInternals, isDoneLoadingFunc: isDoneLoadingFuncTaskResult.Value, isFailedToUpdateScoresFunc: failedToUpdateScoresFunc);
						break;
					}

					case State.GracePeriod:
					case State.UserScorePending:
						new AlertDialog("[16712]Calculating scores");
						break;

					case State.FinalLeaderboardPending:
					{
						var eoCTournamentDialog = new EoCTournamentDialog(tp, mapInternals);
						break;
					}
					default:
						throw new ArgumentOutOfRangeException();
				}
			}
			else
			{
				new NoInternetConnectionDialog(Layer.Alert);
			}
		}

		protected override IEnumerator<object> ShowTournamentDialogTask(IMapInternals mapInternals, Tournament tournament)
		{
			var dialog = new EoCTournamentDialog(tournament.Progress, mapInternals);
			mapInternals.OnDialogShown(dialog);
			yield return dialog.WaitTillClosed();
		}
		
		protected override IEnumerator<object> UpdateModelTask(IMapInternals mapInternals)
		{
			// Runs for the life of the map task and yields null at the end of every pass, so it
			// makes at most one state step per frame unless a case yields more.
			while (true)
			{
				TournamentProgress tp = GetTournamentProgress();
				switch (tp.State)
				{
					case State.Initial:
						// A new run starts only if this config's key is absent from the tournament
						// history and IsAvailable passes. That keeps a finished run from
						// restarting under the same config.
						if (!tp.PastTournaments.ContainsKey(GetTournamentKey(Config)) && IsAvailable())
						{
							FailedRequestsCount = 0;
							
							MigrateIfRequired(The.Progress);
							
							The.Progress.CommonPopupsProgress.EoCTournamentPopupProgress = new PopupProgress();
							tp.TournamentData = new TournamentData
							{
								LastUpdateTime = new DateTime(0),
								ActivationTime = TimeServer.GetTime(),
								CompletionTime = new DateTime(0),
								UnlockRange = Config.UnlockRange,
								Name = Config.Name,
								LastTimeUpdatedFakePlayers = TimeServer.GetTime(),
								Players = new List<Player>(),
								GoalType = Config.GoalType,
								EoCDifficultyCurve = Config.DifficultyCurve,
								EoCSeed = (int) Config.UnlockRange.Begin.Ticks,
								EoCNotificationShown = false,
							};
							LocalPlayer localPlayer = tp.LocalPlayer;
							localPlayer.Score = 0;
							localPlayer.StripesHighlightWasShown = false;
							localPlayer.IsFailedToSendScoreLastTime = false;
							localPlayer.Rank = -1;
							localPlayer.LocalRank = 0;

							Logger.Info($"[EoCTournament] Changed EoC tournament state to {State.ActiveNotRegistered}");
							tp.State = State.ActiveNotRegistered;
							// While the bingo event is active, its gift drops any levels from the
							// EoC city.
							if (The.EventManager.ActualBingo.IsActive())
							{
								The.EventManager.ActualBingo.Gift.RemoveLevelsFromCity(City.EoCTournament);
							}
							The.ApplicationData.Save();
						}
						break;

					case State.ActiveNotRegistered:
						if (GetTimeLeftToSoftEnd() < TimeSpan.Zero)
						{
							Logger.Info($"[EoCTournament] Changed EoC tournament state to {State.Completed}");
							tp.State = State.Completed;
							The.ApplicationData.Save();
						}
						else if (Progress.LocalPlayer.Score > 0)
						{
							TryAddRegisterInTournamentTask(tp);
						}
						break;

					case State.ActiveAndRegistered:
						if (GetTimeLeftToSoftEnd() < TimeSpan.Zero)
						{
							Logger.Info($"[EoCTournament] Changed EoC tournament state to {State.GracePeriod}");
							tp.State = State.GracePeriod;
							The.ApplicationData.Save();
						}
						else
						{
							DateTime now = TimeServer.GetTime();
							var lastUpdateTime = tp.TournamentData.LastUpdateTime;
							var minInterval = TimeSpan.FromSeconds(Config.ScoresRefreshMinInterval);
							// Remaining time before a refresh is allowed. A value of zero or less
							// means ScoresRefreshMinInterval has passed since the last update.
							var timeCondition = minInterval - (now - lastUpdateTime);
							
							var result = timeCondition.TotalSeconds <= 0;
							
							if (result)
							{
								mapInternals.AddTask(UpdateActiveTournamentTask(_ => { }));
							}

							// A score submission that failed is retried at most once per 60
							// seconds. The retry time is stamped before the call so the next
							// frames do not send it again.
							var failedScoreSubmitCondition = TimeSpan.FromSeconds(60) - (now - tp.TournamentData.LastSubmitFailedScoreTime);
							if (failedScoreSubmitCondition.TotalSeconds <= 0 && tp.LocalPlayer.IsFailedToSendScoreLastTime)
							{
								tp.TournamentData.LastSubmitFailedScoreTime = now;
								TournamentApi.SubmitScoreAsync(tp, Config, tp.LocalPlayer, null);
							}

						}
						break;

					case State.GracePeriod:
						// GracePeriod waits for GetTimeLeft, not the soft end used by the active
						// states, before asking for final scores.
						if (GetTimeLeft() < TimeSpan.Zero)
						{
							Logger.Info($"[EoC Tournament] Changed EoC tournament state to {State.UserScorePending}");
							tp.State = State.UserScorePending;
						}
						break;

					case State.UserScorePending:
					{
						bool failedToUpdateScores = false;
						// Waits for the refresh to finish inside this loop, so no other state step
						// runs while final scores are being fetched.
						yield return UpdateActiveTournamentTask(e =>
							{
								failedToUpdateScores = true;

								if (e is TournamentApiException api && api.StatusCode == 404)
								{
									// We need this to be careful about not overriding the tournament in case of bad servers
									if (api.ServerResponse?["error"]?.ToString() == "Tournament not found")
									{
										FailedRequestsCount++;
									}
								}
							}
						);
						
			
						// Advances only with server time. Success always advances; a failure more
						// than 30 days after the end advances; a failure within 30 days advances
						// only after 3 "Tournament not found" responses, and otherwise retries
						// after the 5f yield below.
						if (TimeServer.IsUsingServerTime() && (!(TimeServer.GetTime() - GetTournamentEndTime() < TimeSpan.FromDays(30) && failedToUpdateScores) || FailedRequestsCount >= 3))
						{
							FailedRequestsCount = 0;
					
							// If time has gone back to before the soft end, the run is treated as
							// active again instead of finished.
							if (GetTimeLeftToSoftEnd() > TimeSpan.Zero) // if time was changed back
							{
								Logger.Info($"[EoCTournament][Warning] Possible time skip. Changer EoC tournament state to {State.ActiveAndRegistered}");
								tp.State = State.ActiveAndRegistered;
								The.ApplicationData.Save();
							}
							else
							{
								Logger.Info($"[EoCTournament] Changed EoC tournament state to {State.FinalLeaderboardPending}");
								tp.State = State.FinalLeaderboardPending;
								The.ApplicationData.Save();
							}
						}
						else
						{
							// Yields 5f to the task runner before the loop checks again.
							yield return 5f;
						}
						break;
					}

					case State.Completed:
						Logger.Info($"[EoCTournament] Changed EoC tournament state to {State.Initial}");
						// Returning to Initial lets the loop start the next run on a later pass,
						// once the history key and IsAvailable allow it.
						tp.State = State.Initial;
						break;

					case State.FinalLeaderboardPending:
					case State.RewardPending:
					case State.EndPending:
						// These states are driven by the map flow events below, so the loop only
						// waits here.
						break;

					default:
						throw new InvalidOperationException();
				}

				yield return null;
			}
		}

		public override IEnumerator<object> ProcessRewardPendingState(IMapInternals mapInternals, TournamentProgress tp, Action onAfterShow = null)
		{
			// The reward comes from the player's rank and league. The box size comes from local
			// rank: 1 Super, 2 Large, 3 Medium, anything else Small.
			var dialog =
				new EoCTournamentRandomRewardDialog(
					ChestBonusExtensions.GenerateBonuses(GetRewardForRank(this.GetPlayerRank(Progress),this.Progress.LocalPlayer.League)),
					Progress.LocalPlayer.LocalRank switch
					{
						1 => RewardDialog.BoxType.Super,
						2 => RewardDialog.BoxType.Large,
						3 => RewardDialog.BoxType.Medium,
						_ => RewardDialog.BoxType.Small
					},
					onClose: mapInternals.RefreshMoneyAndResources
				);

			dialog.OnAfterShow += onAfterShow;
			
			dialog.StartLoading();
			yield return dialog.WaitTillLoaded();

			mapInternals.OnDialogShown(dialog);

			// The state moves to EndPending and is saved once the dialog has been shown, before it
			// disappears. Leaving the app after that point does not grant the reward again.
			Logger.Info($"[EoCTournament] Changed EoC tournament state to {State.EndPending}");
			tp.State = State.EndPending;
			The.ApplicationData.Save();
			
			yield return dialog.WaitForDisappear();
		}

		protected override IEnumerator<object> ProcessEndPendingState(IMapInternals mapInternals, TournamentProgress tp)
		{
			// The message check runs in order. A blocking city release comes first, then reward
			// eligibility by local rank, then a generic farewell. Players who never saw the event
			// get no message.
			if (IsPlayerHasSeenEvent())
			{
				string msg;
				if (NextCityBlocksEoCTournament())
				{
					msg = "[21871]A new city is coming in several days! Complete it to play Tournament of Champions once more! PLACEHOLDER";
				} else if (IsEligibleForReward(tp.LocalPlayer.LocalRank))
				{
					msg = "[21872]You have proved your best! Tournament of champions has ended, see you in the next one! PLACEHOLDER";
				}
				else
				{
					msg = "[21873]The tournament has ended. And the next one is incoming right now! Play on! PLACEHOLDER";
				}

				var hud = new MapHelperMessage(msg, samSkin: SamSkin.Theater, samAnimation: SamAnimation.Thinking);
				hud.Closed += mapInternals.OnDialogClosed;
				mapInternals.OnDialogShown(hud);
				yield return hud.WaitTillClosed();
			}
			
			Logger.Info($"[EoCTournament] Changed EOC tournament state to {State.Completed}");
			tp.State = State.Completed;
			// Copies the final rank, league, sub-league and score into the history entry for this
			// run's key, if one exists, before saving.
			if (tp.PastTournaments.TryGetValue(GetTournamentKey(tp.TournamentData), out PastTournamentProgress pastResult))
			{
				pastResult.Rank = tp.LocalPlayer.Rank;
				pastResult.League = tp.LocalPlayer.League;
				pastResult.SubLeague = tp.LocalPlayer.SubLeague;
				pastResult.Score = tp.LocalPlayer.Score;
			}
			The.ApplicationData.Save();
			if (tp.TournamentData.Name != null)
			{
				DataTracking.FireEvent("meta", DataTrackingEventName, tp.TournamentData.Name, "end", 0, new DataTracking.StatGroup[]
				{
					new DataTracking.StandardStats(), new DataTracking.UserStats(), new DataTracking.BalanceStats(null), new DataTracking.FlagStats(), new DataTracking.ABTestStats(), new DataTracking.EventStats(new Event[] { this })
				});
			}
		}

		public override bool IsAvailable()
		{

			// The cheap checks come first: assets, kill switch and blocking. The time and file
			// checks follow.
			if (!IsAssetsAvailable() || Config.KillSwitch != 0 || IsBlocked())
			{
				return false;
			}

			DateTime now = TimeServer.GetTime();

			// A city unlock time recorded at the last config load has now passed, but the config
			// has not been reloaded since. The tournament stays off until a reload refreshes the
			// city dates.
			if (awaitedCityOpenDateTime != DateTime.MinValue && now > awaitedCityOpenDateTime && lastConfigUpdateDateTime < awaitedCityOpenDateTime)
			{
				return false;
			}
			
			if (GetTournamentProgress() == null)
			{
				return false;
			}
			
			int[] difficultyCurve = The.Config.EoCTournamentDifficultyCurve;
			if (difficultyCurve is not { Length: > 0 })
			{
				return false;
			}
			
			var f = false;
			// Checks every difficulty in the curve without stopping early, so each missing
			// Meta.txt is logged before the method returns false.
			foreach (var difficulty in difficultyCurve)
			{
				if (!Lime.AssetBundle.Current.FileExists($"LevelsDifficultyPackages/{difficulty}/Meta.txt"))
				{
					f = true;
					Logger.Write($"Meta.txt for difficulty {difficulty} doesn't exist");
				}
			}
			
			if(f) return false;

			if (NextCityBlocksEoCTournament() || !IsCooldownPassed())
			{
				return false;
			}
			
			// The client must support at least as many cities as the server config says are
			// available.
			if (Globals.MaxClientAvailableCities < The.Config.MaxServerAvailableCities)
			{
				return false;
			}

			bool progressCriteriaResult = ProgressCriteriaPassed();
			// Activation stops GracePeriodLength seconds before the config's end. For example, a
			// 3600-second grace period means no new run starts in the last hour.
			UnlockRange unlockRange = new UnlockRange
			{
				Begin = Config.UnlockRange.Begin,
				End = Config.UnlockRange.End - TimeSpan.FromSeconds(Config.GracePeriodLength)
			};
			var result = unlockRange.IsEffectiveInclusive(now) && progressCriteriaResult;
			// QA override: with sync turned off, activation does not depend on having server time.
			if (Toolbox.QAEnvironment() && !TimeServerSyncRequired)
			{
				return result;
			}

			if (result && !TimeServer.IsUsingServerTime())
			{
				// Without server time the tournament never activates. The tracking event fires
				// only the first time this happens in the process.
				if (!networkLossRestrictedActivationEventSent)
				{
					networkLossRestrictedActivationEventSent = true;
					DataTracking.FireEvent("meta", DataTrackingEventName, string.Empty, "no_internet", 0, new DataTracking.StatGroup[]
					{
						new DataTracking.StandardStats(), new DataTracking.UserStats(), new DataTracking.BalanceStats(null), new DataTracking.FlagStats(), new DataTracking.ABTestStats(), new DataTracking.EventStats(Array.Empty<Event>())
					});
				}
				return false;
			}

			return result;
		}

		private bool IsCooldownPassed()
		{
			if (Progress.PastTournaments.Count < 1)
			{
				return true;
			}
				
			// Compares calendar dates only. A run that ended yesterday at 23:59 allows a new one
			// at 00:01 today, but one that ended earlier today does not.
			var lastTournamentEndTimeProgress = Progress.PastTournaments.Max(kv => kv.Value.UnlockRange.End);
			DateTime now = TimeServer.GetTime();
			return lastTournamentEndTimeProgress.Date < now.Date;
		}

		private bool NextCityBlocksEoCTournament()
		{
			if (The.Config.CityUnlockDates == null)
			{
				return false;
			}

			DateTime now = TimeServer.GetTime();
			for (int i = 0; i < The.Config.CityUnlockDates.Count; i++)
			{
				DateTime unlockTime = The.Config.CityUnlockDates[i];
				// Blocks inside the inclusive window of
				// EoCTournamentDisablingTimeBeforeCityRelease seconds before each unlock time.
				// With 86400 seconds, it blocks for the 24 hours up to each unlock.
				if (unlockTime - TimeSpan.FromSeconds(The.Config.EoCTournamentDisablingTimeBeforeCityRelease) <= now && now <= unlockTime)
				{
					return true;
				}
			}

			return false;
		}

		private bool ProgressCriteriaPassed()
		{
			return The.Progress.IsEoc(The.Config);
		}

		public bool CanDownloadBundle()
		{
			// Once a run exists the bundle is always allowed. Before that, at most one available
			// city may still be incomplete. For example, 10 cities with 9 completed returns true,
			// with 8 completed returns false, and 0 cities returns true.
			if (this.Progress.State != State.Initial)
			{
				return true;
			}

			var totalCities = 0;
			var totalCitiesCompleted = 0;
			
			foreach (var city in Toolbox.EnumerateAvailableCitiesInFlow())
			{
				++totalCities;
				totalCitiesCompleted += city.IsCompleted(The.Progress) ? 1 : 0;
			}

			return (totalCities - totalCitiesCompleted) <= 1;
		}
		
		private void SetupConfigWatcher()
		{
			var now = TimeServer.GetTime();
			lastConfigUpdateDateTime = now;
			UpdateAwaitedCityOpenDateTime();
			CfgManager.OnConfigReload += OnConfigReload;
		}

		private void UpdateAwaitedCityOpenDateTime()
		{
			var now = TimeServer.GetTime();
			var earliestTime = DateTime.MinValue;
			// Each future time overwrites the previous one, so the result is the last future entry
			// in list order. With T1 < now < T2 < T3 listed in that order, T3 is kept. If there
			// are none, the result stays DateTime.MinValue, which IsAvailable treats as no awaited
			// city.
			foreach (var time in The.Config.CityUnlockDates)
			{
				if (now < time)
				{
					earliestTime = time;
				}
			}

			awaitedCityOpenDateTime = earliestTime;
		}

		private void OnConfigReload()
		{
			// The reload time is stamped before the awaited date is recomputed, so a reload after
			// the awaited city opened clears the block in IsAvailable.
			lastConfigUpdateDateTime = TimeServer.GetTime();
			UpdateAwaitedCityOpenDateTime();
		}

		protected override void FillDebugOverlay(Action<string> writeLine)
		{
			if (Progress != null)
			{
				var progress = Progress;
				var tournament = progress.TournamentData;

				if (tournament != null)
				{
					(int difficulty, int number) = DifficultyPackagesLevelLoader.GetLevelLocation(tournament.EoCCurrentLevel, tournament.EoCSeed, tournament.EoCDifficultyCurve);
					
					writeLine.Invoke("Tournament Name: " + progress.TournamentData.Name);
					writeLine.Invoke($"Unlock Range: {progress.TournamentData.UnlockRange}");
					writeLine.Invoke($"Current attempt: {tournament.EoCCurrentAttempt}");
					writeLine.Invoke($"Current level: {tournament.EoCCurrentLevel + 1}");
					writeLine.Invoke($"EoCSeed: {tournament.EoCSeed}");
					writeLine.Invoke($"Current difficulty (pack): {difficulty}");
					writeLine.Invoke($"Level number in pool: {number + 1}");
					writeLine.Invoke($"Difficulty curve: " + string.Join(", ", tournament.EoCDifficultyCurve));
					writeLine.Invoke($"Lifetime completed levels (may be broken by cheats): {progress.LifetimeCompletedLevels}");
				}
			}

			base.FillDebugOverlay(writeLine);
		}

		public override GameScreen.GameScreenIcon GetGameScreenEventIcon(Action onClick)
		{
			return new EoCTournamentGameScreenIcon(this, onClick);
		}

		public abstract class EocTournamentCityFlowEvent<T> : MapFlowEvent<T> where T : IMapInternals
		{
			protected readonly EoCTournament tournament;

			/// <summary>
			/// Captures the event manager's EoC instance when constructed, so a flow event always
			/// uses the instance that existed at that moment.
			/// </summary>
			protected EocTournamentCityFlowEvent()
			{
				tournament = The.EventManager.EoCTournament;
			}
		}

		public class ShowFinalEoCTournamentLeaderBoard<T> : EocTournamentCityFlowEvent<T> where T : IMapInternals
		{
			public override IEnumerator<object> PlayEventTask(T map)
			{
				if (ShouldShow(map))
				{
					yield return tournament.ShowTournamentDialogTask(map, tournament);
				}
			}

			public override bool ShouldShow(T map)
			{
				// Shows the final leaderboard only in FinalLeaderboardPending and only when the
				// bundle is present.
				return tournament != null && tournament.IsAssetsAvailable() && tournament.Progress.State == State.FinalLeaderboardPending;
			}
		}

		public class ShowEoCTournamentRewards<T> : EocTournamentCityFlowEvent<T> where T : IMapInternals
		{
			/// <summary>
			/// ShowOnce is false, so the flow can replay this event on later visits until the state
			/// moves past RewardPending.
			/// </summary>
			public override bool ShowOnce => false;

			public override IEnumerator<object> PlayEventTask(T map)
			{
				if (ShouldShow(map))
				{
					yield return tournament.ProcessRewardPendingState(map, tournament.Progress);
				}
			}

			public override bool ShouldShow(T map)
			{
				return tournament != null && tournament.IsAssetsAvailable() && tournament.Progress.State == State.RewardPending;
			}
		}

		public class EoCTournamentEnded<T> : EocTournamentCityFlowEvent<T> where T : IMapInternals
		{
			public override bool ShowOnce => false;

			public override IEnumerator<object> PlayEventTask(T map)
			{
				// Calls the end-state processing unconditionally; ShouldShow is expected to gate
				// it to EndPending.
				yield return tournament.ProcessEndPendingState(map, tournament.Progress);
			}

			public override bool ShouldShow(T map)
			{
				return tournament != null && tournament.IsAssetsAvailable() && tournament.Progress.State == State.EndPending;
			}
		}

		public const string IntroTutorialBadgeAccentPath = "Shell/Events/EoCTournament/IntroTutorialBadgeAccent";
		public const string CrossfadeScenePath = "Shell/Events/EoCTournament/CrossFade";
		
		public class EocTournamentIntroTutorialEvent<T> : EocTournamentCityFlowEvent<T> where T : ScreensAndDialogs.Map.Map
		{
			public override IEnumerator<object> PlayEventTask(T map)
			{
				var tournamentBadge = map.BadgeManager.GetFirstBadgeOfType<EoCTournamentBadge>();
				if (tournamentBadge != null)
				{
					// Returns quietly if the badge exists but has no widget yet, before any asset
					// is loaded.
					if (tournamentBadge.Root == null)
					{
						yield break;
					}

					yield return new NodeAssetLoader<Widget>(IntroTutorialBadgeAccentPath, out var accentResult).LoadAsync();
					
					var badgeWidget = tournamentBadge.Root;
					var accentWidget = accentResult.Asset;
					const Layer layer = Layer.Options;
					var tutorialInfo = new TutorialInfo
					{
						Text = "[28393]It's Elite Cup time! Move into to play extra levels and get awesome rewards!", 
						Accent = TutorialAccent.Custom,
						CustomAccentTemplate = accentWidget,
						DimMode = TutorialBackgroundDim.ExtraDark, 
						Highlight = TutorialHighlight.FingerTap, 
						CustomHighlightSetup = (w) => TutorialScene.CommonSetupCustomHighlight(w, layer), 
						UpdateHighlightEveryFrame = true,
						CalcTargetPoints = () => new Vector2[] { badgeWidget["BtnEvent"].CalcPositionInSpaceOf(The.World) },
						CloseMode = TutorialCloseMode.TapAnywhere, 
						ForceInputSource = map.Root,
						
						AccentAreaHitCallback = (scene =>
						{
							// Tapping the accent area forwards a click to the badge, which opens
							// the tournament dialog, and closes the tutorial.
							tournamentBadge.InvokeClick();
							scene.Close(false);
						})
					};

					// Input on the map is locked while the badge list scrolls to the tournament
					// badge, so taps cannot land mid-scroll.
					using (new LockingFrame(map.Root))
					{
						yield return map.BadgeManager.ScrollToTask(tournamentBadge);
					}
				
					map.BadgeManager.LockOnBadge(tournamentBadge);
						
					TutorialScene tutorial = map.ShowTutorialScene(tutorialInfo);
					yield return tutorial.Dialog.WaitTillClosed();
					// The promo is marked as seen after the dialog closes and before the fade-out
					// finishes. The badge stays locked until the tutorial has fully disappeared.
					tournament.Progress.TournamentData.SeenPromoOnCityMap = true;
					yield return tutorial.WaitForDisappear();
					
					map.BadgeManager.DisableLockOnBadge();
				}
			}

			public override bool ShouldShow(T map)
			{
				return tournament != null && tournament.IsAvailable()
				                          && !map.City.IsStreakEventCity()
				                          && !map.City.IsWeekendGetawayCity()
				                          && tournament.Progress.State < State.ActiveAndRegistered
				                          && !tournament.Progress.TournamentData.SeenPromoOnCityMap;
			}

			public override bool CanShow(T map)
			{
				return tournament.CanShowDialogs(map) && !map.SuppressPromoDialog;
			}
		}

		private class InvalidEoCTournamentStateException : InvalidOperationException
		{
		}
	}
}
