/*
 * Runs the dialog where the player picks one of four downloaded levels, sets a gold bet with a
 * slider and pays it to start play. The constructor starts LoadAndProcess, which downloads the
 * levels, attaches a per-frame time-left updater and fills the four previews. Once that first load
 * ends, CheckForTimeExpired takes over and reloads the levels each time they expire. State 0 shows
 * the preview list; SelectLevelForBet switches to state 1, the bet screen, and renders and caches
 * that board's snapshot. PlaceBetTask confirms large bets, charges the bet, waits for the counters
 * to finish, then calls onPlay and closes.
 */
namespace Match.LVKB00
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using Lime;
	using Match;
	using Match.ScreensAndDialogs;
	using Node = Lime.Node;
	using Toolbox = Match.Toolbox;

	internal class SelectLevel : Dialog
	{
		/// <summary>
		/// Set once onPlay or onCancel has been invoked, so the play and back buttons cannot fire
		/// either callback a second time.
		/// </summary>
		private bool closed;
		private readonly Action onCancel;
		private readonly Action onPlay;
		/// <summary>
		/// 0 is the preview list and 1 is the bet screen; SetScreenState changes it and runs the
		/// matching transition.
		/// </summary>
		private int state;
		/// <summary>
		/// Recomputed from the slider on every frame while state is 1, and read by PlaceBetTask
		/// when the bet is placed.
		/// </summary>
		private int bet = 1;
		/// <summary>
		/// Counts down on each thumb click made with zero gold; after that, every click offers the
		/// shop, so with 3 the fourth click opens it.
		/// </summary>
		private int zeroMoneySliderClicksUntilIAP = 3; // set to 0 for testing faster
		/// <summary>
		/// Handlers attached to the timer text, kept so the next LoadAndProcess can detach them;
		/// without this, each reload would stack another updater.
		/// </summary>
		private readonly List<UpdateHandler> textTimerUpdateHandlers = new List<UpdateHandler>();
		private PreLevelBoostersTracker preLevelBoostersTracker;
		private ScoreUpdater scoreGold;
		private ScoreUpdater scoreJackPot;

		/// <summary>
		/// The getLevelInfo lambda reads the model's current level when it is called, not when the
		/// dialog is built.
		/// </summary>
		public SelectLevel(
			Action onPlay, Action onCancel, out Func<LevelInfo> getLevelInfo, Action onBtnSlotMachineClicked,
			bool replay = false
		)
			: base("Game/Levels/LasVegas/KB_00_SelectLevel", "Show", Layer.Dialog, true)
		{
			this.onCancel = onCancel;
			this.onPlay = onPlay;
			Root.Tasks.Add(CheatMenuTask);
			Root["Title"].Text = Root["Title"].Text.Localize("First Casino");
			scoreGold = new ScoreUpdater(Root["OurCoins"]);
			scoreGold.Reset(The.Progress.Gold);

			string[] prizeTypesNames = {"Coins", "TravelVouchers"};
			// The configured reward type is an index into prizeTypesNames, which chooses the
			// reward template animation.
			Root["RewardTemplate"].RunAnimation(prizeTypesNames[CityConfigs.GetLVConfig().KB00JackPotRewardType]);
			scoreJackPot = new ScoreUpdater(Root["RewardTemplate/Value"]);

			if (Model.NeedReloadLevelsFromServer()) Model.UpdateLastJackpot();
			scoreJackPot.Reset(The.ApplicationData.LVKB00Data.LastJackPot);

			getLevelInfo = () => Model.GetLevelInfoForLevel(Model.GetCurrentLevelIndex());
			// The expiry check starts only from the onLoaded callback, so it does not run during
			// the first download; onLoaded also runs when the download fails.
			Root.Tasks.Add(LoadAndProcess(replay, () => Root.Tasks.Add(CheckForTimeExpired())));
			InitBetSlider();
			Root["BtnSlotMachine"].Clicked = () => onBtnSlotMachineClicked();
			// Ignored after close or with zero gold; the button stays disabled while PlaceBetTask
			// runs and is re-enabled only if the confirmation is cancelled.
			Root["BtnPlay"].Clicked = () =>
			{
				if (closed) return;
				if (The.Progress.Gold == 0) return;
				((Button)Root["BtnPlay"]).Enabled = false;
				Root.Tasks.Add(PlaceBetTask());
			};
			Root["BtnClose0"].Clicked = () => BackButton_Clicked();
			Root["BtnClose1"].Clicked = () => SetScreenState(0);
			Root["BtnBuyCoins"].Clicked = () => ShopBuilder.CheckIfReadyAndContinue(() =>
			{
				ShopCompact.ShowOrDefault(City.LasVegas, 0, (sender, auto) => scoreGold.RollTo(The.Progress.Gold));
			});

			Root["BtnZoomPV"].Clicked = () => Root["PVGroup"].RunAnimation("ZoomIn");
			Root["BtnClosePV"].Clicked = () => Root["PVGroup"].RunAnimation("ZoomOut");

			// If the jackpot changed since the stored value, the counter rolls up from the old
			// value and the stored value is updated.
			if (Model.GetJackpotValue() != The.ApplicationData.LVKB00Data.LastJackPot)
			{
				scoreJackPot.RollTo(Model.GetJackpotValue());
				Model.UpdateLastJackpot();
			}

			preLevelBoostersTracker = new PreLevelBoostersTracker(new ScreensAndDialogs.StartLevelDialog.StartLevelDialogData { Dialog = this, Root = Root, City = City.LasVegas, ClearTilesGoal = true, DeliverStoneGoal = 0 });
		}

		private IEnumerator<object> PlaceBetTask()
		{
			bool fallBack = false;
			bool done = false;

			// Bets above 10 need confirmation; the task polls each frame until one of the two
			// buttons sets done.
			if (bet > 10) // Ask for confirmation to spend a lot of gold.
			{
				new Confirmation("You're gonna bet {0} gold. There's no way back. Are you sure to continue?".Format(bet),
					() => done = true, cancelButtonVisible: true, onCancel: () =>
					{
						fallBack = true;
						done = true;
					});

				while (!done)
				{
					yield return 0;
				}

				if (fallBack)
				{
					((Button)Root["BtnPlay"]).Enabled = true;
					yield break;
				}
			}

			Model.PlaceBet(bet, Model.GetCurrentLevelIndex());
			// The gold counter rolls to whatever The.Progress.Gold holds after Model.PlaceBet.
			scoreGold.RollTo(The.Progress.Gold);

			Widget substract = Root["Substract"];
			substract.RunAnimation("Start");
			(substract["Amount"] as RichText).Text = bet.Localize();

			// Leaving waits until the gold roll and the subtract animation have both finished.
			while (scoreGold.Playing || substract.IsRunning)
			{
				yield return 0;
			}

			// closed is set before onPlay so the back button can no longer cancel. The board
			// attached to the snapshot frame in RenderBoard is detached first.
			closed = true;
			Model.GetBoard(Model.GetCurrentLevelIndex()).Detach();
			onPlay.SafeInvoke();
			Close();
			yield return 0;
		}

		/// <summary>
		/// Asking for the current state does nothing, so the transition is not replayed; states
		/// other than 0 or 1 are stored but run no animation.
		/// </summary>
		private void SetScreenState(int newState)
		{
			if (state == newState) return;
			state = newState;

			switch (state)
			{
				case 0:
				{
					Root["Window"].RunAnimation("1to0");
					break;
				}
				case 1:
				{
					Root["Window"].RunAnimation("0to1");
					break;
				}
			}
		}

		/// <summary>
		/// Polls every frame. Once the levels expire, confirming suppresses further prompts until
		/// the reload started from the confirmation calls back. A player on the bet screen is sent
		/// back to the list first.
		/// </summary>
		IEnumerator<object> CheckForTimeExpired()
		{
			var confirming = false;

			while (true)
			{
				if (confirming)
				{
					yield return 0;
					continue;
				}

				if (Model.NeedReloadLevelsFromServer())
				{
					confirming = true;

					if (state == 1)
					{
						Root["JackPotGroup"].RunAnimation("Download");
						SetScreenState(0);
					}

					new Confirmation("Time expired. Next four levels will be loaded.",
						() => Root.Tasks.Add(LoadAndProcess(false, () => { confirming = false; })));
				}

				yield return 0;
			}
		}

		private IEnumerator<object> LoadAndProcess(bool replay, Action onLoaded = null)
		{
			onLoaded = onLoaded ?? (() => { });
			Root["JackPotGroup"].RunAnimation("Download");

			Widget textTimer = Root["JackPotGroup/TextTimeLeft"];

			// Detaches the updater from a previous load so that only one writes the timer text.
			foreach (var h in textTimerUpdateHandlers)
			{
				textTimer.Updating -= h;
			}

			textTimerUpdateHandlers.Clear();
			textTimer.Text = "Loading...";

			var failedToDownloadLevels = false;
			// Waits on the model's download; its failure callback raises the flag checked below.
			yield return Model.LoadRandomLevelsFromServer(() => failedToDownloadLevels = true);

			var thisClone = this;

			// onLoaded still runs on failure, which clears confirming in CheckForTimeExpired; the
			// dialog closes when the player acknowledges the message.
			if (failedToDownloadLevels) // Close dialog if it's impossible to download levels.
			{
				new Confirmation("Failed to download levels.", () => thisClone.Close());
				onLoaded();
				yield break;
			}

			UpdateHandler textTimerOnUpdating = dt =>
			{
				textTimer.Text = $"Time left: {Toolbox.GetFormattedTime(TimeSpan.FromSeconds(Model.GetSecondsLeft()))}";
			};
			textTimerUpdateHandlers.Add(textTimerOnUpdating);
			textTimer.Updating += textTimerOnUpdating;

			// Clearing the cached previews forces RenderBoard to redraw the newly loaded boards.
			for (var i = 0; i < 4; i++)
			{
				renderedPreviews[i] = null;
				SetupPreview(i);
			}

			// On replay the bet screen reopens for the current level; -1 means no level is
			// selected.
			if (replay)
			{
				var r = Model.GetCurrentLevelIndex();
				if (r != -1) SelectLevelForBet(r);
			}

			Root["JackPotGroup"].RunAnimation("Done");

			onLoaded();
		}

		protected override bool HandleAndroidBackButton()
		{
			BackButton_Clicked();
			return true;
		}

		/// <summary>
		/// On the list, closes once with onCancel; on the bet screen, returns to the list instead.
		/// </summary>
		void BackButton_Clicked()
		{
			if (state == 0)
			{
				if (!closed)
				{
					closed = true;
					onCancel.SafeInvoke();
					Close();
				}
			}
			else if (state == 1)
			{
				SetScreenState(0);
			}
		}

		/// <summary>
		/// Indexes 0..3 map to the widgets PV1..PV4. Each play button captures its own i, so it
		/// selects its own level.
		/// </summary>
		void SetupPreview(int i)
		{
			Board.NoTransitionEffect = true;
			var pv = Root["PV" + (i + 1)].AsWidget;

			if (Model.IsLevelCompleted(i))
			{
				pv.TryRunAnimation("Completed");
			}

			Model.LoadBoard(i);
			pv["WinrateValue"].Text = GetFormattedWinrateTextForLevel(i);
			pv["BtnPlay"].Clicked = () => SelectLevelForBet(i);
		}

		string GetFormattedWinrateTextForLevel(int i)
		{
			return "{0}%".Format((Model.WinRate(i) * 100f).Truncate());
		}

		/// <summary>
		/// Attaches the board to an offscreen 765x765 frame, updates it once by 0.016 s and
		/// snapshots it at PVBig's width. Size is then set to PVBig's size, so Scale works out to
		/// 1; for a 400x400 PVBig the snapshot is 400x400 at scale 1.
		/// </summary>
		Image RenderBoard(int i)
		{
			// Previews are cached per level index (0..3) until the levels are loaded again, so a
			// board change in between is not reflected.
			if (renderedPreviews[i] != null) // Use in-memory cached bitmap.
			{
				return renderedPreviews[i];
			}

			Root["PVGroup"].RunAnimation("Stop");

			var previewSample = Root["PVBig"];
			var resultBitmapWidth = 765;
			var resultBitmapSize = new Vector2(resultBitmapWidth, resultBitmapWidth);
			var debugWindowWidth = (int)previewSample.Size.X;

			var debugWindow = new Frame { Size = resultBitmapSize };


			PlayBoard board = Model.GetBoard(i);
			board.Attach(debugWindow, true);
			board.Preload();

			for (var j = 0; j < 1; j++)
			{
				debugWindow.Update(0.016f);
			}

			var frameSnapshot = debugWindow.GetSnapshot(debugWindowWidth, debugWindowWidth);

			frameSnapshot.Position = previewSample.Size * 0.5f;
			frameSnapshot.Pivot = new Vector2(0.5f, 0.5f);
			frameSnapshot.Size = previewSample.Size;
			frameSnapshot.Scale = previewSample.Size / frameSnapshot.Size;
			frameSnapshot.Id = "playboard_snapshot";
			frameSnapshot.Anchors = Anchors.LeftRightTopBottom;

			renderedPreviews[i] = frameSnapshot;

			return frameSnapshot;
		}

		private readonly Image[] renderedPreviews = new Image[4];

		/// <summary>
		/// The Id lets the previous snapshot be found and unlinked. The new one is inserted at
		/// index 0, behind PVBig's other children. PVMini gets a clone so that the cached image
		/// stays in PVBig.
		/// </summary>
		void SelectLevelForBet(int i)
		{
			Model.SelectLevelForPlaying(i);
			SetScreenState(1);

			var bp = Root["PVBig"];
			var mini = Root["PVMini"];

			var bpWithFocusedLevel = RenderBoard(i);
			var toRemove = bp.TryFindNode("playboard_snapshot");
			if (toRemove != null) toRemove.Unlink();

			mini.Nodes.Clear();
			var minii = bpWithFocusedLevel.DeepCloneFast() as Image;
			minii.Anchors = Anchors.LeftRightTopBottom;
			minii.Size = mini.Size;
			minii.Scale = mini.Scale;
			minii.Position = Vector2.Zero;
			minii.Pivot = Vector2.Zero;
			mini.AddNode(minii);

			var hasStoneTiles = Model.GetBoard(i).NumArmoredTiles() > 0;
			var numCornerstones = Model.GetBoard(i).NumCornerstones();
			preLevelBoostersTracker.UpdateBoosters(hasStoneTiles, numCornerstones);

			bp.Nodes.Insert(0, bpWithFocusedLevel);
			Root["WinrateValue"].Text = GetFormattedWinrateTextForLevel(i);

			SetupGoalsInfo();
		}

		/// <summary>
		/// The slider runs from 0 to 1 and is mapped to gold by SliderValueToBet. The thumb
		/// workaround is visible only at zero gold, when the slider is disabled, and counts clicks
		/// toward the shop offer.
		/// </summary>
		private void InitBetSlider()
		{
			var slider = Root["SliderBet"] as Slider;
			var textBet = Root["TextBetValue"] as RichText;
			var textPrize = Root["TextPrizeValue"] as RichText;
			var thumbClickWorkaround = Root["BtnThumbWorkaround"].AsWidget;
			var playButton = Root["BtnPlay"] as Button;

			thumbClickWorkaround.Clicked = () =>
			{
				if (The.Progress.Gold == 0)
				{
					slider["Thumb"].RunAnimation("Deny");

					if (zeroMoneySliderClicksUntilIAP == 0)
					{
						WhenNotEnoughGold();
					}
					else
					{
						zeroMoneySliderClicksUntilIAP--;
					}
				}
			};

			slider.RangeMin = .0f;
			slider.RangeMax = 1.0f;

			// Runs every frame, but only on the bet screen, so bet and prize follow the slider and
			// the gold balance live.
			Root.Updating += dt =>
			{
				if (state != 1) return;

				thumbClickWorkaround.Visible = The.Progress.Gold == 0;

				slider.Enabled = The.Progress.Gold > 0;
				bet = SliderValueToBet(slider.Value);
				textBet.Text = "{0}".Format(bet);
				textPrize.Text = "{0}".Format(Model.GetPrizeForBet(bet, Model.GetCurrentLevelIndex()));
			};
		}

		/// <summary>
		/// Linear mapping that is clamped and truncated: with min 1, max 50 and value 0.5, 1 + 0.5
		/// * 49 = 25.5, which becomes 25.
		/// </summary>
		int SliderValueToBet(float value)
		{
			float min = Model.MinBet(Model.GetCurrentLevelIndex());
			float max = Model.MaxBet(Model.GetCurrentLevelIndex());

			return Mathf.Clamp(min + value * (max - min), min, max).Truncate();
		}

		/// <summary>
		/// The offer is skipped unless context-sensitive coin purchases are allowed; the gold
		/// counter rolls to the new balance after the shop.
		/// </summary>
		private void WhenNotEnoughGold()
		{
			if (!Toolbox.AllowContextSensitiveIAPs(Toolbox.CSIAPType.Coins)) return;

			ShopBuilder.CheckIfReadyAndContinue(() =>
			{
				ShopCompact.ShowOrDefault(City.LasVegas, 10, (sender, auto) => scoreGold.RollTo(The.Progress.Gold));
			});
		}

		/// <summary>
		/// LvlType is chosen from whether armored tiles or cornerstones exist. Time limits take
		/// precedence over turn limits and show as minutes : seconds, so 125 gives "02 : 05".
		/// </summary>
		private void SetupGoalsInfo()
		{
			var idx = Model.GetCurrentLevelIndex();
			var li = Model.GetLevelInfoForLevel(idx);
			var board = Model.GetBoard(idx);
			board.SpawnMoreStones = li.stones;
			var hasStoneTiles = board.NumArmoredTiles() > 0;
			var numCornerstones = board.NumCornerstones();

			if (!hasStoneTiles && numCornerstones == 0)
			{
				Root["LvlType"].RunAnimation("None");
			}
			else if (hasStoneTiles && numCornerstones == 0)
			{
				Root["LvlType"].RunAnimation("ClearCells");
			}
			else if (!hasStoneTiles && numCornerstones > 0)
			{
				Root["LvlType"].RunAnimation("Drops");
			}
			else if (hasStoneTiles && numCornerstones > 0)
			{
				Root["LvlType"].RunAnimation("Both");
			}

			if (li.timeLimit > 0)
			{
				Root["Limits"].RunAnimation("Time");
				Root["LimitsTextTime"].Text = $"{li.timeLimit / 60:00} : {li.timeLimit % 60:00}";
			}
			else if (li.turnLimit > 0)
			{
				Root["Limits"].RunAnimation("Moves");

				Root["LimitsTextMoves"].Text = $"{li.turnLimit}";
			}

			Root["GoalScore"].Text = li.scoreGoal.Localize();

			var iconsGrp = Root["ResGroup"];

			// Only the first positive resource goal is shown, checked in the order science, art,
			// tech.
			if (li.scienceGoal > 0 || li.aestheticsGoal > 0 || li.engineeringGoal > 0)
			{
				Root["ResMode"].RunAnimation("Goal");
				iconsGrp.RunAnimation("OneRes");

				string animation;
				int goal;

				if (li.scienceGoal > 0)
				{
					animation = "Science";
					goal = li.scienceGoal;
				}
				else if (li.aestheticsGoal > 0)
				{
					animation = "Art";
					goal = li.aestheticsGoal;
				}
				else
				{
					animation = "Tech";
					goal = li.engineeringGoal;
				}

				iconsGrp["ResIco01"].RunAnimation(animation);
				Root["ResGoal"].Text = goal.Localize();
			}
			else if (numCornerstones > 0)
			{
				Root["ResMode"].RunAnimation("Drop");
			}
			else
			{
				Root["ResMode"].RunAnimation("Def");

				// Without goals, icons fill ResIco01 upward in the order Tech, Art, Science, and
				// the group animation matches the count.
				var iconsNumber = 0;

				if (li.HasTechResource)
				{
					iconsNumber++;
					iconsGrp["ResIco0" + iconsNumber].RunAnimation("Tech");
				}

				if (li.HasArtResource)
				{
					iconsNumber++;
					iconsGrp["ResIco0" + iconsNumber].RunAnimation("Art");
				}

				if (li.HasScienceResource)
				{
					iconsNumber++;
					iconsGrp["ResIco0" + iconsNumber].RunAnimation("Science");
				}

				if (iconsNumber == 1)
				{
					iconsGrp.RunAnimation("OneRes");
				}
				else if (iconsNumber == 2)
				{
					iconsGrp.RunAnimation("TwoRes");
				}
				else if (iconsNumber == 3)
				{
					iconsGrp.RunAnimation("ThreeRes");
				}
				else // If KB_00 has no goals - show the "No resources" animation. 
				{
					iconsGrp.RunAnimation("None");
				}
			}
		}

		/// <summary>
		/// Polls for the cheat hotspot each frame. "Expire" advances the clock by the remaining
		/// seconds, and the other item marks the first three levels completed and refreshes their
		/// previews.
		/// </summary>
		IEnumerator<object> CheatMenuTask()
		{
			while (true)
			{
				if (WasCheatsHotSpotClicked())
				{
					var menu = new RainbowDash.Menu(The.World, 13);
					var section = menu.Section();

					section.Item("Expire", () => TimeServer.AdvanceTimeCheat(TimeSpan.FromSeconds(Model.GetSecondsLeft())));

					section.Item("Win First Three Challenges", () =>
					{
						for (var i = 0; i < 3; i++)
						{
							The.Progress.LVKB00Data.Completed[i] = true;
							SetupPreview(i);
						}
					});

					Toolbox.AddDebugInfoMenu(menu);
					menu.Show();
				}

				yield return null;
			}
		}
	}
}
