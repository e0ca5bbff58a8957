/*
 * Runs the late stages of a game-screen level: the skip button for the final power-up cascade,
 * start and completion analytics for cruise ship levels, debug cheats driven by keys and a popup
 * menu, and the win and lose sequences. HandleFinishPowerUpsButton and the skip button's handler
 * speed up animation and lower effects volume; Win undoes both, restores any backed-up Everest
 * level data, then starts ShowWinBar as a task. ShowWinBar and ShowLoseBar wait until this screen
 * is the top dialog, settle lives, and either call LevelComplete directly or pass it to a WinLevel
 * or LoseLevel dialog as a callback. Every cheat call that sets the cheated flag adds one to
 * LevelPlaySummary.CheatsUsed, and SummarizeGoals writes the level's goal text into the same
 * summary.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using System.Diagnostics;
using Lime;
using Match.Analytics;
using Match.Analytics.Model;
using Match.Analytics.Types;
using Match.Analytics.Tracker;
using Match.Tutorial;
using Match.Achievements;
using Match.ApplicationJanitors;
using RainbowDash;
using Match.Triggers;
using Match.Modules.Messengers;
using Match.Messaging;
using Match.Adaptation.SmartLadders;
using KontagentLib;
using Match.ApplicationSupport;
using Match.Meta.Leaderboards;
using Match.Meta.Leaderboards.Messages;
using Match.Meta.Messages;
using Analytics = Match.Analytics.Analytics;
using System.Linq;
using Match.Meta;
using Method = Match.LVKB00.Method;
using Match.Aspects;
using Match.Meta.Daily;
using Match.Meta.Sagas.Messages;
using RainbowDash.Extensions;
using Match.TomatoSauce.Messages;
using Match.Triggers.Meta;
using Match.Avatars;
using Match.Monetization.DynamicIAP;
using Match.ApplicationSupport.Ads;
using Match.Monetization.StarterPack;
using Match.Monetization.StarterPack.SagaPrizes;
using Match.Audio;
using Match.ApplicationSupport.BundleSaving;
using Match.Monetization.PRO_Bundle;
using Match.Monetization.FlyingInventory;
using RD = RainbowDash;
using Match.DynamicContent;
using Match.Meta.GDPR;
using Match.ScreensAndDialogs.GameScreen.GoalsPanels;
using Match.ScreensAndDialogs.GameScreen.Playboard;
using Lime.Debugging.InGameEditor.Fields.Base;
using Match.Meta.Daily.Messages;
using Match.Meta.RC;
using Match.ScreensAndDialogs.GameScreen.Playboard.E3;
using Match.ScreensAndDialogs.GameScreen.Playboard.TutorialStage;
using Match.ScreensAndDialogs.GameScreen.CornerstonesGroup;
using Match.ScreensAndDialogs.GameScreen.Scoremeter;
using Match.ScreensAndDialogs.GameScreen.BalloonRace;
using Match.Meta.ABtesting;
using Match.Meta.ABtesting.Messages;
using Match.Meta.LevelInfo;
using Meta.Kafka;
using Match.ScreensAndDialogs.GameScreen.InGameMenu;
using Match.Data.Balance;
using Match.Testing;
using Match.Meta.Resources;
using Match.Meta.Resources.Messages;
using Match.DataProvider;
using Match.ScreensAndDialogs._3_0_0;
using Match.ApplicationSupport.VideoRecording.VideoProvider;
using Match.ApplicationSupport.VideoRecording;
using Match.Meta.Commands;
using Match.Meta.PassEvents.Processor;
using Match.Meta.PassEvents.Progress;
using Match.Meta.Log;
using Match.Data.DataExport;
using Match.Game.Player.Marble.VM;
using Match.Game.Player.Marble.V;
using Match.Meta.LevelAgent;
using Match.Adaptation.WinRateAdaptation.Model;
using Match.ScreensAndDialogs._3_0_0.EverestLevels.GameOver;
using Match.ScreensAndDialogs._3_0_0.Collapse.WinLose;
using Match.ApplicationSupport.VideoRecording.Uploaders;
using Match.Data.WinConditionEvaluator;
using Match.Data.LevelDescription;
using Match.Game.Marble;
using Match.Game.Marble.ButtonEffects;
using Match.ScreensAndDialogs._3_0_0.EverestLevels.Play.Metrics;
using Match.ScreensAndDialogs._3_0_0.EverestLevels.WinLose;
using Match.ScreensAndDialogs._3_0_0.Collapse;
using Lime.FontInterop;
using Match.Meta.Purchase;

namespace Match
{
	namespace ScreensAndDialogs
	{
		namespace GameScreen
		{
			public partial class GameScreen : Dialog
			{
				#region Re-skipping of the CruiseShip Final Recap

				/// <summary>
				/// While the skip option is enabled, this starts a stopwatch on the first call,
				/// then waits for a Mouse0 press or for skipFinalCascadeAutoshowSeconds to pass.
				/// Stopping the stopwatch freezes Elapsed, so once the autoshow time has passed
				/// every later call sees needAutoshow as true and takes the else branch. The delta
				/// argument is not read here.
				/// </summary>
				private void HandleFinishPowerUpsButton(float delta)
				{
					if (skipFinalCascadeButtonEnabled)
					{
						// Created lazily only once; Win stops it and sets it to null, so the next
						// cascade starts timing from zero again.
						if (skipFinalCascadeAutoshowTimer == null)
						{
							skipFinalCascadeAutoshowTimer = Stopwatch.StartNew();
						}

						bool hotkeyPressed = The.Window.Input.WasKeyPressed(Key.Mouse0);
						bool needAutoshow = skipFinalCascadeAutoshowTimer.Elapsed.TotalSeconds >= skipFinalCascadeAutoshowSeconds;

						if (hotkeyPressed || needAutoshow)
						{
							// Stop timer.
							skipFinalCascadeAutoshowTimer.Stop();

							// The group is looked up, shown and given its Clicked handler only on
							// the first trigger, so the handler is attached once.
							// screenTappedOnCascade stays true until a later trigger reaches the
							// else branch, and the handler ignores clicks while it is true, so the
							// tap that revealed the button is not also taken as a skip.
							if (skipFinalCascadeGroup == null)
							{
								screenTappedOnCascade = true;

								skipFinalCascadeGroup = Root["SkipFinalCascade"];
								skipFinalCascadeGroup.RunAnimation("Show");
								var button = skipFinalCascadeGroup["SkipCascadeButton"];

								button.Clicked += () =>
								{
									// skipFinalCascadeRequested stops a second click from running
									// this again, which would save the already lowered volume and
									// lower it a second time. Effects volume drops to a tenth, for
									// example 0.8 to 0.08, and preCascadeVolume keeps the old
									// value so Win can slide it back.
									if (!screenTappedOnCascade && !skipFinalCascadeRequested)
									{
										skipFinalCascadeGroup.RunAnimation("Hide");
										Root.AnimationSpeed = skipFinalCascadeSpeedMultiplier;
										skipFinalCascadeRequested = true;
										preCascadeVolume = AudioSystem.GetGroupVolume(AudioChannelGroup.Effects);
										AudioSystem.SetGroupVolume(AudioChannelGroup.Effects, preCascadeVolume / 10);
									}
								};

							}
							else
							{
								screenTappedOnCascade = false;
							}
						}
					}
				}
				#endregion

				#region Kontagent

				/// <summary>
				/// Sends two level-start events for the current cruise ship level. The level number
				/// is 1-based, so curInfoIndex 0 is reported as "1", and previousAttempts goes into
				/// the location stats.
				/// </summary>
				private void FireBoardStartKontagentEventForCruiseShip()
				{
					// Kontagent
					Dictionary<string, string> kontagentAdditional = new Dictionary<string, string>();
					kontagentAdditional.Add("daily_event", "0");
					kontagentAdditional.Add("city_max_level", (curInfoIndex + 1).ToString());
					kontagentAdditional.Add("is_passport", "0");
					kontagentAdditional.Add("diff", info.difficulty.ToString());
					kontagentAdditional.Add("server", CfgManager.GetCurrentVersion().ToString());
					// Event fired on start of the board.
					Kontagent.FireEvent((curInfoIndex + 1).ToString(), 1, 1, "story", "cruiseship", "level_begin", null, kontagentAdditional, false);

					// LFDataTracking
					DataTracking.FireEvent("saga", "cruiseship", "", "start", 1, new DataTracking.StatGroup[]
					{
						new DataTracking.StandardStats(),
						new DataTracking.LocationStats(city, (curInfoIndex + 1).ToString(), 1, info.difficulty, "main", info.isOptional ? "grinding" : "objective", previousAttempts),
						new DataTracking.UserStats(),
						new DataTracking.ABTestStats(),
						new DataTracking.BalanceStats(city),
						new DataTracking.FlagStats(),
						new DataTracking.EventStats(false)
					});
				}

				/// <summary>
				/// Sends the level-complete events, with attempts reported as 1 in both the
				/// dictionary and the location stats, plus the shuffle count, power-up use, goal
				/// closeness and the play summary.
				/// </summary>
				private void FireBoardCompleteKontagentEventForCruiseShip()
				{
					Dictionary<string, string> kontagentAdditional = new Dictionary<string, string>();
					kontagentAdditional.Add("attempts", "1");
					kontagentAdditional.Add("gold_collected", "0");
					kontagentAdditional.Add("reshuffles", GetNumShuffles().ToString());
					kontagentAdditional.Add("city_max_level", (curInfoIndex + 1).ToString());
					kontagentAdditional.Add("diff", info.difficulty.ToString());
					// Copies each completion detail into the dictionary through the indexer, so a
					// key that is already present, such as "diff", is overwritten instead of
					// throwing as Add would.
					GetLevelCompletionDetails().ToList().ForEach(x => kontagentAdditional[x.Key] = x.Value);

					Kontagent.FireEvent((curInfoIndex + 1).ToString(), 1, 1, "story", "cruiseship", "level_complete", null, kontagentAdditional, false);

					// LFDataTracking
					DataTracking.FireEvent("saga", "cruiseship", "complete", "end", 1,
						new DataTracking.StatGroup[] 
						{
							new DataTracking.StandardStats(),
							new DataTracking.LocationStats(city, (curInfoIndex + 1).ToString(), 1, info.difficulty, "main", info.isOptional ? "grinding" : "objective", 1),
							new DataTracking.UserStats(),
							new DataTracking.ABTestStats(),
							new DataTracking.BalanceStats(city),
							new DataTracking.FlagStats(),
							new DataTracking.EventStats(false),
							new DataTracking.SpendStats(GetUsedPowerUpStatistics(), 0, 0, 0, 0, 0, 0, 0),
							new DataTracking.ClosenessStat(GetLevelGoalDetails()),
							new DataTracking.BonusStats(LevelPlaySummary)
						});
				}

				#endregion

				#region cheats functions

				/// <summary>
				/// Performs actions required by 'gummy drop' cheat effect, without any checks
				/// </summary>
				/// <returns>
				/// Returns false if 'gummy drop' cheat effect was skipped, returns true otherwise
				/// </returns>
				bool PlayGummyDropEffect()
				{
					// The effect runs only when SpecialLosingEffect(true) returns a positive
					// count; otherwise nothing is played or scored and the method returns false.
					if (this.board.SpecialLosingEffect(true) > 0)
					{
						//Подстраховка на случай если эта магия будет вызвана в опасном
						//месте когда борд лочится
						this.board.BlockSpawn(false);

						// guaranteed effect
						targetShakeAmplitude = 7;  //big quake effect
						The.SoundManager.PlaySound("GemsFallQuake");

						PlayVoice("GirlCheering/GummyDrop");

						// Animations
						((Node)Root["Messages"]["GummyDrop"]).RunAnimation("Start");

						// Logic
						board.AddScoreGeneric(The.Config.GummyDropScore);

						return true;
					}

					return false;
				}

				/// <summary>
				/// Each check reads the input once per call. Most keys use WasKeyPressed and fire
				/// once per press, while D uses IsKeyPressed and repeats on every call while held.
				/// Keys that act on a cell first check that the cell under the mouse is valid.
				/// </summary>
				void ProcessCheats()
				{
					// Collects whether any counted cheat ran in this call. P, O, Plus and Ctrl+3
					// never set it, so they are not counted.
					bool cheated = false;

					if (this.Root.Input.WasKeyPressed(Key.G))
					{
						PlayGummyDropEffect();
						cheated = true;
					}

					// convert color to horizontal bomb on z
					if (this.Root.Input.WasKeyPressed(Key.Z) && board.IsValidCell(board.GetMouseCell()))
					{
						Cell cell = board.GetCell(board.GetMouseCell());
						// Only items with kind >= 0 are changed, so items this method sets to
						// kinds -2 or -4 are skipped. Each press moves one step: None,
						// HorizontalBomb, VerticalBomb, AreaBomb, then back to None.
						if (cell.Item != null && cell.Item.kind >= 0)
						{
							if (cell.Item.bonus == BonusType.None)
								cell.Item.bonus = BonusType.HorizontalBomb;
							else if (cell.Item.bonus == BonusType.HorizontalBomb)
								cell.Item.bonus = BonusType.VerticalBomb;
							else if (cell.Item.bonus == BonusType.VerticalBomb)
								cell.Item.bonus = BonusType.AreaBomb;
							else
								cell.Item.bonus = BonusType.None;

							cheated = true;
						}
					}

					// convert color to lightning on x
					if (this.Root.Input.WasKeyPressed(Key.X) && board.IsValidCell(board.GetMouseCell()))
					{
						Cell cell = board.GetCell(board.GetMouseCell());
						if (cell.Item != null)
						{
							// Toggles between kind -2 and an ordinary item: an item of any other
							// kind becomes -2 and loses its bonus, and a -2 item is replaced by a
							// new random item.
							if (cell.Item.kind != -2)
							{
								cell.Item.kind = -2;
								cell.Item.bonus = BonusType.None;
							}
							else
								cell.Item = board.GenerateRandomItem(true, -1, true);

							cheated = true;
						}
					}

					// convert item to yellow kite
					if (this.Root.Input.WasKeyPressed(Key.V) && board.IsValidCell(board.GetMouseCell()))
					{
						Cell cell = board.GetCell(board.GetMouseCell());
						if (cell.Item != null)
						{
							cell.Item.bonus = BonusType.Kite;
						}
						// Unlike the Z and X handlers, this counts as a cheat even when the cell
						// has no item.
						cheated = true;
					}

					// convert item to blocker
					if (this.Root.Input.WasKeyPressed(Key.C) && board.IsValidCell(board.GetMouseCell()))
					{
						Cell cell = board.GetCell(board.GetMouseCell());
						if (cell.Item != null)
						{
							cell.Item.kind = -4;
							cell.Item.bonus = BonusType.None;
						}
						cheated = true;
					}

					// bonus grid cheat
					if (this.Root.Input.WasKeyPressed(Key.B))
					{
						// Every item with kind >= 0 on the board gets one of the three bomb
						// bonuses, picked at random for each cell.
						BonusType[] bt = new BonusType[] { BonusType.HorizontalBomb, BonusType.VerticalBomb, BonusType.AreaBomb };
						for (int x = 0; x < board.Width; ++x)
						{
							for (int y = 0; y < board.Height; ++y)
							{
								if (board[x, y] != null && board[x, y].Item != null && board[x, y].Item.kind >= 0)
									board[x, y].Item.bonus = bt.Random();
							}
						}
						cheated = true;
					}

					// time bomb
					if (this.Root.Input.WasKeyPressed(Key.T) && board.IsValidCell(board.GetMouseCell()))
					{
						Cell cell = board.GetCell(board.GetMouseCell());
						if (cell.Item != null)
						{
							// Steps through three timer states. A fresh item with no limit and
							// timeBonus false gets timeBonus true; the next press clears timeBonus
							// and sets a 4-turn limit; the next clears the limit, and the press
							// after that sets timeBonus again.
							if (cell.Item.turnLimit > 0)
							{
								cell.Item.turnLimit = 0;
								cell.Item.turnsLeft = 0;
							}
							else if (cell.Item.timeBonus == true)
							{
								cell.Item.timeBonus = false;
								cell.Item.turnLimit = 4;
								cell.Item.turnsLeft = 4;
							}
							else if (cell.Item.timeBonus == false)
							{
								cell.Item.timeBonus = true;
							}
							cheated = true;
						}
					}

					// win/lose
					// this little nuisance to not trigger win cheat twice during a combo by accidentaly
					TimeSpan cheatedAgo = DateTime.Now - LastWinCheatUsed;
					// W and R share one 500 ms cooldown stamped by LastWinCheatUsed. A second W
					// press after the cooldown, while forceCheatWin is still set, upgrades the win
					// to fast.
					if (cheatedAgo.TotalMilliseconds > 500)
					{
						if (this.Root.Input.WasKeyPressed(Key.W))
						{
							if (forceCheatWin)
								forceCheatWinFast = true;

							LastWinCheatUsed = DateTime.Now;
							forceCheatWin = true;

							cheated = true;
						}

						// R acts on key release rather than press and sets all three win flags at
						// once.
						if (this.Root.Input.WasKeyReleased(Key.R))
						{
							forceCheatWin = true;
							forceCheatWinFast = true;
							forceCheatWinFastWithResources = true;

							cheated = true;

							LastWinCheatUsed = DateTime.Now;
						}
					}

					if (this.Root.Input.WasKeyPressed(Key.L))
					{
						this.forceCheatLose = true;
						cheated = true;
					}


					if (this.Root.Input.WasKeyPressed(Key.P))
					{
						board.Wave();
					}

					if (this.Root.Input.WasKeyPressed(Key.O))
					{
						board.WallsWave();
					}

					// slow down effect
					if (this.Root.Input.WasKeyPressed(Key.S) && !Input.IsKeyPressed(Key.LShift))
					{
						this.SlowDownEffect();

						cheated = true;
					}

					if (this.Root.Input.WasKeyPressed(Key.H))
					{
						board.Shuffle(true);
						cheated = true;
					}

					if (this.Root.Input.WasKeyPressed(Key.N))
					{
						board.OnAllMovesFound?.Invoke(true);
						cheated = true;
					}

					// riddle drop effects
					if (this.Root.Input.IsKeyPressed(Key.LControl))
					{
						if (this.Root.Input.WasKeyPressed(Key.Number1))
						{
							okGroup.RunAnimation("Start");
							((Node)Root["WhatADrop"]).RunAnimation("Start");
							if (DLCBundles.VO.Attach())
							{
								PlayVoice("TopThatDrop");
							}
							cheated = true;
						}

						if (this.Root.Input.WasKeyPressed(Key.Number2))
						{
							okGroup.RunAnimation("Start");
							((Node)Root["PerfectMatch"]).RunAnimation("Start");
							if (DLCBundles.VO.Attach())
							{
								PlayVoice("PerfectMatch");
							}
							cheated = true;
						}

						if (this.Root.Input.WasKeyPressed(Key.Number3))
						{
							Cheer("WellDone", "WellDone", true);
						}
					}
					// multicombo effects
					else
					{
						// Number1 to Number9 map to combos 4 to 12, for example Number3 gives 6,
						// which relies on the Key values of the number keys being consecutive.
						// Number0 gives 13.
						for (int i = 0; i < 9; i++)
						{
							if (this.Root.Input.WasKeyPressed(Key.Number1 + i))
							{
								OnBoardMulticombo(4 + i, true);
								cheated = true;
							}
						}
						if (this.Root.Input.WasKeyPressed(Key.Number0))
						{
							OnBoardMulticombo(13, true);
							cheated = true;
						}
					}
					// Minus sits outside the Control branch, so it plays combo 14 with or without
					// Control held.
					if (this.Root.Input.WasKeyPressed(Key.Minus))
					{
						OnBoardMulticombo(14, true);
						cheated = true;
					}
					if (this.Root.Input.WasKeyPressed(Key.Plus))
					{
						PlayVoice("GirlCheering/GummyDrop");
						Root["Messages"]["GummyDrop"].RunAnimation("Start");
					}

					if (this.Root.Input.IsKeyPressed(Key.D))
					{
						board.DropCornerstoneOrDecWallStage();
						cheated = true;
					}

					if (this.Root.Input.WasKeyPressed(Key.F) && board.IsValidCell(board.GetMouseCell()))
					{
						Cell cell = board.GetCell(board.GetMouseCell());
						if (cell.wallIndex >= 0)
						{
							board.BreakNearby(cell.Position.X, cell.Position.Y);
							cheated = true;
						}
					}

					// The cheat menu can only open while the board is idle or processing or
					// starting a turn.
					if (this.state == State.Idle || this.state == State.TurnProcessing || this.state == State.NewTurn)
					{
						if (WasCheatsHotSpotClicked())
						{
							// Labels such as Enable or Disable are built from the state at the
							// moment the menu opens; after a toggle the menu must be reopened to
							// show the new label.
							var menu = new RainbowDash.Menu(The.World, 31);
							RainbowDash.Section section = menu.Section("Main");

							section.Item("Sort Tornados", board.SortTornados);

							section.Item((FinalPowerUpHelperEnabled ? "Disable" : "Enable") + " final PowerUp helper", () =>
							{
								// The config stores this flag as an int, so the toggle flips
								// between 0 and 1.
								The.Config.PowerUpHelperEnabled = The.Config.PowerUpHelperEnabled == 0 ? 1 : 0;
							});

							section.Item((colorBlockerBombHelperEnabled ? "Disable" : "Enable") + " color blocker bomb level helper",
								() =>
								{
									colorBlockerBombHelperEnabled = !colorBlockerBombHelperEnabled;
								});

							if (city == City.LasVegas)
							{
								section.Item("Display LV 1st casino level info", () =>
								{
									var lvInfo = Root["LVKB00_LevelInfo"];
									lvInfo.Visible = true;
									// Looks up the level record by LastLevelPlayed from the
									// application data and copies its identifiers into the info
									// panel.
									var currenLv = The.Progress.LVKB00Data.Levels[The.ApplicationData.LVKB00Data.LastLevelPlayed];
									lvInfo["guid_value"].Text = currenLv.GUID;
									lvInfo["sha1_value"].Text = currenLv.SHA1;
									lvInfo["dbid_value"].Text = currenLv.ID.ToString();
									lvInfo["levelid_value"].Text = currenLv.Level.ToString();
									lvInfo["tier_value"].Text = currenLv.Tier.ToString();
								});
							}

							section.Item((The.Config.ReversedPriorityForMatrch3Tips ? "Disable" : "Enable") + " reversed priority for match3 tips",
								() =>
								{
									The.Config.ReversedPriorityForMatrch3Tips = !The.Config.ReversedPriorityForMatrch3Tips;
									// Clears the chosen tip so the board picks a new one under the
									// changed priority.
									board.choosedMatchTip = null;
								});

							section.Item("New Kites: " + (PlayBoard.SplineKitesEnabled ? "On" : "Off"),
								() =>
								{
									PlayBoard.SplineKitesEnabled = !PlayBoard.SplineKitesEnabled;
								});

							section.Item("Win", () =>
							{
								forceCheatWin = true;
							});
							section.Item("Win (fast)", () =>
							{
								forceCheatWin = true;
								forceCheatWinFast = true;
							});
							section.Item("Win (fast + resources)", () =>
							{
								forceCheatWin = true;
								forceCheatWinFast = true;
								forceCheatWinFastWithResources = true;
							});

							section.Item("Lose", () =>
							{
								forceCheatLose = true;
							});
							if (hasTimeLimit)
							{
								section.Item("Lose all time", () =>
								{
									timeLimit = 0;
								});
							}
							if (turnLimit > 0)
							{
								section.Item("Lose all moves", () =>
								{
									// Setting the turns made equal to the limit leaves no moves
									// remaining.
									board.TurnsMade = turnLimit;
								});
							}
							section.Item("Reverse last move", () =>
							{
								if (Bot.SavedCheckpoint != null)
									Bot.LoadCheckpoint(Bot.SavedCheckpoint, board.Cells);
							});
							section.Item("Get many Power-ups", GetManyPowerUpsCheat);
							if (!cheatsPanel.Visible)
								section.Item("Show bonus panel", () =>
								{
									cheatsPanel.Visible = true;
									cheatsPanel.Opened = true;
								});
							else
								section.Item("Hide bonus panel", () =>
								{
									cheatsPanel.Visible = false;
								});
							section.Item("Drop cornerstone or dec wall stage", () =>
							{
								board.DropCornerstoneOrDecWallStage();
							});
							if (intro)
							{
								// During the intro the Skip item calls Win directly.
								menu.Section("Intro").Item("Skip", Win);
							}

							RainbowDash.Section combos = menu.Section("Test FX");
							for (int i = 4; i < 15; i++)
							{
								// The for variable is shared by all iterations, so each lambda
								// needs its own copy; without it every item would call
								// OnBoardMulticombo(15).
								int iCopy = i;
								combos.Item("Combo x" + i, () => { OnBoardMulticombo(iCopy, true); });
							}
							combos.Item("\"Gummy Drop!\"", () => {
								PlayVoice("GirlCheering/GummyDrop");
								Root["Messages"]["GummyDrop"].RunAnimation("Start");
							});

							RainbowDash.Section pwHelper = menu.Section("Power Up Helper");
							// The foreach variable gets a new copy on each iteration, so each menu
							// item highlights its own power-up type.
							foreach (PowerUpType ptype in availablePowerUps)
							{
								pwHelper.Item(ptype.ToString(), () =>
								{
									this.HighlightPowerUpButton(ptype);
								});
							}
							section.Item("Make fake turn", () =>
							{
								board.MakeFakeTurn();
							});
							section.Item("Add 100k score", () =>
							{
								board.Score += 100000;
								board.ScoreAdded?.Invoke();
							});
							section.Item(LevelPlaySummary.Enabled ? "Play summary ON" : "Play summary OFF", SwitchLevelPlaySummaryEnabled);
							section.Item(The.Config.VideoRecordingOnGameScreenEnabled != 0 ? "Disable video recording on game screen" : "Enable video recording on game screen",
								() => {
									The.Config.VideoRecordingOnGameScreenEnabled = The.Config.VideoRecordingOnGameScreenEnabled != 0 ? 0 : 1;
								});
							section.Item(everySwapTriggersVideoRecording ? "Every swap triggers video recording (disable)" : "Every swap triggers video recording (enable)",
								() =>
								{
									everySwapTriggersVideoRecording = !everySwapTriggersVideoRecording;
								});

							section.Item(The.ApplicationData.LevelHelperDebugInfoEnabled ? "Hide level helper debug info" : "Show level helper debug info",
								() =>
								{
									The.ApplicationData.LevelHelperDebugInfoEnabled = !The.ApplicationData.LevelHelperDebugInfoEnabled;
									The.ApplicationData.Save();
									RefreshLevelHelperDebugInfo();
								});

							section.Item(The.Config.SkipFinalCascadeButtonEnabled != 0 ? "Disable skip final cascade" : "Enable skip final cascade",
								() => {
									The.Config.SkipFinalCascadeButtonEnabled = The.Config.SkipFinalCascadeButtonEnabled != 0 ? 0 : 1;
								});

							RainbowDash.Section tutorials = menu.Section("Tutorials");
							Tutorial.TutorialType[] enumTutorialValues = Toolbox.GetEnumValues<TutorialType>();
							foreach (Tutorial.TutorialType tutorial in enumTutorialValues)
							{
								tutorials.Item(tutorial.ToString(), () =>
								{
									// Removing the tutorial from the shown list lets
									// ShowIfRequired display it again.
									The.Progress.ShownTutorials.Remove((int)tutorial);
									this.inGameTutorial.ShowIfRequired(tutorial.ToString(), null);
								});
							}

							Toolbox.AddDebugInfoMenu(menu);

							menu.Show();
						}
					}

					// Counts at most one cheat per call, however many cheat keys were handled in
					// it.
					if (cheated)
					{
						++LevelPlaySummary.CheatsUsed;
					}
				}

				/// <summary>
				/// Shows or hides the helper info group to match the saved setting and refreshes
				/// its text only when shown. A negative weight or factor is shown as OFF; the
				/// factor prints with three decimals, so 0.5 appears as 0.500.
				/// </summary>
				void RefreshLevelHelperDebugInfo()
				{
					var node = Root["LevelHelperGroup"];
					node.Visible = The.ApplicationData.LevelHelperDebugInfoEnabled;
					if (node.Visible)
					{
						if (mainMarblesWeight >= 0)
							node["LHItemRatio"].Text = $"Item ratio: {mainMarblesWeight}/{otherMarblesWeight}";
						else
							node["LHItemRatio"].Text = $"Item ratio: OFF";
						if (trashPeriodFactor >= 0)
							node["LHTrashPeriod"].Text = $"Trash period factor: {trashPeriodFactor.ToString("F03")}";
						else
							node["LHTrashPeriod"].Text = $"Trash period factor: OFF";
					}
				}

				/// <summary>
				/// Sets each available power-up to exactly 100 rather than adding to the current
				/// count, then refreshes the power-up page.
				/// </summary>
				void GetManyPowerUpsCheat()
				{
					foreach (PowerUpType pwper in availablePowerUps)
					{
						PowerUps.SetCount(pwper, 100);
					}

					UpdatePowerUpPage();
				}

				#endregion

				/// <summary>
				/// Flips the stored setting, refreshes the icon, and saves the summary settings.
				/// </summary>
				public void SwitchLevelPlaySummaryEnabled()
				{
					The.ApplicationData.LevelPlaySummaryEnabled = !The.ApplicationData.LevelPlaySummaryEnabled;
					UpdateLevelPlaySummaryIcon();
					LevelPlaySummary.SaveSettings();
				}

				private void UpdateLevelPlaySummaryIcon()
				{
					// Does nothing when no LevelPlaySummaryIcon node exists in the world.
					Widget icon = The.World.TryFindNode("LevelPlaySummaryIcon") as Widget;
					if (icon != null)
					{
						icon.Layer = 99;
						icon.Visible = LevelPlaySummary.Enabled;
						// The Counter text must parse as an integer. The text is rewritten and the
						// blink animation played only when the count has changed, so an unchanged
						// count does not blink again.
						if (int.Parse(icon["Counter"].Text) != LevelPlaySummary.SummaryCounter)
						{
							// Counter and CounterShadow always get the same text so the shadow
							// stays in step with the number.
							icon["Counter"].Text = icon["CounterShadow"].Text = LevelPlaySummary.SummaryCounter.ToString();
							icon.TryRunAnimation("blink");
						}
					}
				}

				/// <summary>
				/// Undoes the cascade-skip state first: the stopwatch is stopped and cleared, and
				/// if a skip was requested the animation speed goes back to 1 and effects volume
				/// slides back to the saved level.
				/// </summary>
				void Win()
				{
					if(skipFinalCascadeAutoshowTimer != null)
					{
						skipFinalCascadeAutoshowTimer.Stop();
						skipFinalCascadeAutoshowTimer = null;
					}

					if (skipFinalCascadeRequested)
					{
						skipFinalCascadeRequested = false;
						Root.AnimationSpeed = 1f;
						The.World.Tasks.Add(Toolbox.SlideVolume(AudioChannelGroup.Effects, preCascadeVolume));
					}
					
					RestoreEverestLevels();
					// If a life was taken for this attempt, winning gives it back, as long as
					// lives are below the maximum.
					if (lifeTaken && The.Progress.Lives < The.Progress.GetMaxLives())
					{
						The.Progress.AddLives(1);
					}

					LevelPlaySummary.FinishReasonsDescription = FinishReasonFlags.Win;

					if (city == City.LasVegas)
						The.SoundManager.PlayMusic("LasVegas/LasVegasWinJingle", false);
					else
						The.SoundManager.PlayMusic("Win", false);

					// The board is locked and the state set to Won before the win bar task starts,
					// so no further moves are taken in the meantime.
					board.Locked = true;
					state = State.Won;
					inGameMenuControl.Hide();

					tasks.Add(ShowWinBar());
				}

				/// <summary>
				/// Waits until this screen is the top dialog; in the intro it does not wait.
				/// </summary>
				IEnumerator<object> ShowWinBar()
				{
					while (!IsTopDialog() && !intro)
						yield return 0;

					if (intro)
					{
						Root["BubbleTails"].Visible = false;
						Root["Message"].Visible = false;
						Root["Recap/TutorialShipGroup"].RunAnimation("Show"); //ship changes appearance and will appear in its wooden version
						Root["Recap/TutorialShip"].RunAnimation("6");
						Root.RunAnimation("FinalMessage");

						// These marker actions run when the FinalMessage animation reaches the
						// markers, so the outro plays first and LevelComplete runs only at the
						// ShowLoadingHere marker.
						Root.Markers["ShowOutroHere"].CustomAction = () =>
						{
							Root.RunAnimation("Outro");
							Root["Recap/TutorialShipGroup"].RunAnimation("Hide");
							Toolbox.LogCustomPlacement("cruise_outro");
						};

						Root.Markers["ShowLoadingHere"].CustomAction = () =>
						{
							LevelComplete(true, false);
						};

						if (TutorialDialog.Instance != null)
							TutorialDialog.Instance.Close();
					}
					else
					{
						if (AddLivesRefillStats != null)
							AddLivesRefillStats(true, false);
						// When the bot is playing, the win screen is skipped and the level
						// completes immediately.
						if (Bot.Running)
						{
							LevelComplete(true, false);
							yield break;
						}

						if (The.VideoRecorder.Recording)
							yield return FinishVideoRecordingTask(true);

						Action action = delegate
						{
							LevelComplete(true, false);
						};

						if (showWinStats)
						{
							Root.Tasks.Add(HideGameScreenTask);
							// City.BalloonRace levels use a different best-score property from
							// other cities.
							int prevBestScore = city == City.BalloonRace ? scoremeter.MyBestScoreButNowReallyMy : scoremeter.MyBestScore;
							var winBar = new WinLevel(
								city,
								info,
								board.Score,
								prevBestScore,
								previousAttempts,
								hasntBeatenYet,
								Root["TxtLevel"].Text,
								levelIdentity,
								SuppressCarnival,
								longestRecordedVideo,
                                soIndex);

							winBar.SetKingOfTheHill(scoremeter.KingOfTheHill);

							// LevelComplete is deferred until the win bar completes; without win
							// stats it runs right away.
							winBar.Complete = action;
						}
						else
						{
							action();
						}
					}
				}

				IEnumerator<object> ShowLoseBar(bool bombExploded, bool loseLife = false)
				{
					if (bombExploded)
					{
						// wait for the bomb animation to end
						yield return 1.5f;
					}

					// Wait until dialog become top, it will happen when LivesDialog will close.
					while (!IsTopDialog())
						yield return 0;

					// Lives earned over time are granted first, before this loss changes the
					// count.
					The.ApplicationData.GetLivesByTime();
					if (loseLife)
					{
						// A life already taken for this attempt is not taken again. When no life
						// is lost and one was taken, it is refunded below the maximum: at 5 of 5,
						// taking one gives 4 and the refund brings it back to 5.
						if (!lifeTaken)
						{
							The.Progress.AddLives(-1);
						}
						if (The.Progress.Lives == 0)
						{
							Toolbox.LogCustomPlacement("lives_zero");
						}
					}
					else if (lifeTaken && The.Progress.Lives < The.Progress.GetMaxLives())
					{
						The.Progress.AddLives(1);
					}
					if (AddLivesRefillStats != null)
						AddLivesRefillStats(false, true);

					// Bot runs skip the lose dialog and complete at once, restoring Everest levels
					// first as the dialog path does.
					if (Bot.Running)
					{
						RestoreEverestLevels();
						LevelComplete(false, true);
						yield break;
					}

					FinishVideoRecording(false);

					
					Root.Tasks.Add(HideGameScreenTask);
					var loseLevel = new LoseLevel(
						city, info, goalsPanelFiller, bombExploded, loseLife,
						SuppressCarnival, soIndex);

					// The replay choice from the lose dialog goes to LevelComplete once it closes.
					loseLevel.Closed = replay =>
					{
						RestoreEverestLevels();
						LevelComplete(false, true, replay);
					};

					// Tiers 0, 1 and 2 log their own placement; any other tier logs the secondary
					// placement.
					if (Tier == 0)
						Toolbox.LogCustomPlacement("level_fail_1stTier");
					else if (Tier == 1)
						Toolbox.LogCustomPlacement("level_fail_2ndTier");
					else if (Tier == 2)
						Toolbox.LogCustomPlacement("level_fail_3rdTier");
					else
						Toolbox.LogCustomPlacement("secondary_level_fail");
				}
				/// <summary>
				/// Puts back the saved copy of the city's levels and saves. Clearing the copy
				/// afterwards turns any repeat call into a no-op, so win, lose and bot paths can
				/// all call it.
				/// </summary>
				void RestoreEverestLevels()
				{
					if (everestLevelsCopy != null)
					{
						The.Progress.GetCityData(city).Levels = everestLevelsCopy;
						The.ApplicationData.Save();
						everestLevelsCopy = null;
					}
				}

				/// <summary>
				/// Starts slow motion at full strength and records the item count at that moment.
				/// </summary>
				void SlowDownEffect()
				{
					The.SoundManager.PlaySound("TimeWarp", null, 0, 50, 1.0f, 0.9f);
					slowDownEffectFraction = 1.0f;
					numItemsAtSloMoStart = board.CalcNumberOfItems();
				}

				/// <summary>
				/// Builds one comma-separated line with an entry for each goal the level uses; a
				/// trailing ", " is left. For example, an art goal of 20 and an ice goal of 5 give
				/// "Art: 20, Ice: 5, ".
				/// </summary>
				void SummarizeGoals()
				{
					string goalsMessage = "";
					if (info.aestheticsGoal > 0)
						goalsMessage += "Art: " + info.aestheticsGoal + ", ";

					if (info.scienceGoal > 0)
						goalsMessage += "Science: " + info.scienceGoal + ", ";

					if (info.engineeringGoal > 0)
						goalsMessage += "Tech: " + info.engineeringGoal + ", ";

					// desertGoal is a bool, so this entry prints as "Desert: True".
					if (info.desertGoal)
						goalsMessage += "Desert: " + info.desertGoal + ", ";

					if (info.destroyTrashGoal > 0)
						goalsMessage += "Trash: " + info.destroyTrashGoal + ", ";

					if (info.iceBreakGoal > 0)
						goalsMessage += "Ice: " + info.iceBreakGoal + ", ";
                    
					if (info.lightningGoal > 0)
						goalsMessage += "Lightning: " + info.lightningGoal + ", ";

					if (info.lineBombGoal > 0)
						goalsMessage += "LineBomb: " + info.lineBombGoal + ", ";

					if (info.areaBombGoal > 0)
						goalsMessage += "AreaBomb: " + info.areaBombGoal + ", ";

					// The cornerstone entry is added when the level or board has any stones, but
					// the value printed is deliverStoneGoal.
					if (info.stones + board.NumCornerstones() > 0)
						goalsMessage += "CornerStones: " + deliverStoneGoal + ", ";

					if (LevelPlaySummary.TilesGoal > 0)
						goalsMessage += "Tiles: " + LevelPlaySummary.TilesGoal + ", ";

					if (board.NumHiddenObjects(false) > 0)
						goalsMessage += "HiddenObjects: " + board.NumHiddenObjects() + ", ";

					if (board.NumMatchArounds(false) > 0)
						goalsMessage += "MatchArounds: " + board.NumMatchArounds() + ", ";

					if (info.blockerBombGoal > 0)
						goalsMessage += "BlockerBomb: " + info.blockerBombGoal + ", ";
                    

					// Each positive marble goal is listed by its index, so goals {0, 12} add
					// "Marble1: 12, ".
					var goals = info.marbleGoals.Goals;
					for (int i = 0; i < goals.Length; i++)
					{
						if (goals[i] > 0)
							goalsMessage += "Marble" + i + ": " + goals[i] + ", ";
					}

					LevelPlaySummary.InitialGoals = goalsMessage;
				}
			}
		}
	}
}
