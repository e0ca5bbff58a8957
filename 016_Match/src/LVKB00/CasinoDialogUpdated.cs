/*
 * Runs a casino dialog with two screens. Screen 0 shows four challenge previews, a jackpot counter
 * and an expiry timer; screen 1 is where a bet is placed on the selected challenge. Startup runs
 * as coroutines on Root.Tasks in a fixed order: a pending reward is paid out, the jackpot growth
 * is animated, a jackpot claim is offered, then levels are reloaded from the server when expired,
 * and finally a watcher for level expiry starts. Placing a bet charges gold through Model,
 * detaches the board, invokes onPlay and closes. Reward and jackpot payouts use a shared
 * physics-and-spline flight helper that moves pieces into the HUD bars.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.Map;
using Match.RewardDialogs;
using RainbowDash;
using static Match.ScreensAndDialogs.Map.LasVegas;

namespace Match.LVKB00
{
	class CasinoDialogUpdated : Dialog
	{
		/// <summary>
		/// Set once the dialog has committed to leaving through play or cancel, so that a second
		/// click or back press cannot invoke onPlay or onCancel again.
		/// </summary>
		private bool closed;
		private Action onCancel;
		private Action onPlay;
		/// <summary>
		/// Gold staked on the next play; UpdateBet replaces it with the config entry for the
		/// selected bet button.
		/// </summary>
		private int bet = 1;
		/// <summary>
		/// 0 is the challenge list (Screen0) and 1 is the bet screen (Screen1); it changes only
		/// through SetScreenState, which reacts only to real changes.
		/// </summary>
		private int state;
		private PreLevelBoostersTracker preLevelBoostersTracker;

		private ScoreUpdater scoreGold;
		private ScoreUpdater scoreJackPot;
		private ScoreUpdater scoreJackPotClaim;

		BetSelectBar betSelectBar;
		Button btnPlay;

		/// <summary>
		/// Every timer text handler attached so far, kept so LoadAndProcess can detach them from
		/// textTimer before a reload; without this, handlers would pile up each time
		/// SetupPVsAndTimer runs.
		/// </summary>
		private List<UpdateHandler> textTimerUpdateHandlers = new List<UpdateHandler>();
		/// <summary>
		/// Cache of board snapshots indexed by level 0..3, filled by RenderBoard and cleared when
		/// levels are reloaded from the server.
		/// </summary>
		private readonly Image[] renderedPreviews = new Image[4];
		private readonly Button[] pvButtons = new Button[4];
		private readonly Widget[] pvs = new Widget[4];
		private readonly HUD hud;
		private readonly bool replay;

		Widget textTimer, jackPotGroup, btnJackpot, btnClose, jackPotScreen, newChallengesTimer;
		/// <summary>
		/// True only when this opening must show the jackpot-claim flow; JackpotTask sets it back
		/// to false once the claim screen is shown.
		/// </summary>
		private bool claimJackpotMode;

		public CasinoDialogUpdated(Action onPlay, Action onCancel, out Func<LevelInfo> getLevelInfo, bool replay = false, City city = City.LasVegas)
			: base("Game/Levels/LasVegas/KB_00_CasinoDialogNEW4", "Show", Layer.Dialog, true, city)
		{
			Debug.Write("OpenedFromMap: " + Model.IsOpenedFromMap().ToString());
			// Claim mode is only considered on the first opening that is not from the map, and
			// only when all levels are complete, the jackpot is claimed and the ShowJackPot flag
			// is still set.
			if (!Model.IsOpenedFromMap()) {
				Model.SetOpenedFromMap(true);
				if (Model.IsAllLevelsCompleted() && The.Progress.LVKB00Data.JackpotClaimed && The.ApplicationData.LVKB00Data.ShowJackPot)
					claimJackpotMode = true;
			}

			// Clearing and saving ShowJackPot right away means that a later opening, or a restart,
			// does not enter claim mode again.
			The.ApplicationData.LVKB00Data.ShowJackPot = false;
			The.ApplicationData.Save();
			// Must run before the HUD, SetupControls and SetupInitialState, because they all read
			// the widget fields cached here.
			CacheControls();
			Root.Update(0);

			hud = new HUD(Root["ResBarGroup"]);
			hud.RefreshMoneyAndResources(true, HUD.RefreshFlags.All);

			this.onCancel = onCancel;
			this.onPlay = onPlay;
			this.replay = replay;

			// The lambda is evaluated when the caller invokes it, so it returns the level that is
			// selected at that moment, not the one selected at construction.
			getLevelInfo = () => Model.GetLevelInfoForLevel(Model.GetCurrentLevelIndex());
			// The three coroutines start only after the show animation, so the reward and jackpot
			// animations play on a dialog that is already visible.
			OnAfterShow += () => {
				Root.Tasks.Add(CheatMenuTask());
				Root.Tasks.Add(AfterShowTask());
				Root.Tasks.Add(ParticlesTask());
			};

			SetupControls();
			SetupInitialState();

			// Automatically select (and animate) if opened from LVAL01's map
			if (replay) {
				// Passing true makes SetScreenState jump straight to the "1" pose without the 0to1
				// transition.
				SelectLevelForBet(Model.GetCurrentLevelIndex(), true);
			}
		}

		/// <summary>
		/// Endless coroutine that keeps a cloned sparkle emitter under the pointer, emitting only
		/// between a Mouse0 press and its release.
		/// </summary>
		IEnumerator<object> ParticlesTask()
		{
			var emitterNode = new Frame("Game/Levels/LasVegas/UiScenes/MagicSparkles");
			var emitter = (ParticleEmitter)emitterNode["PixieDust"].DeepCloneFast();
			emitter.EmissionType = EmissionType.None;
			Root["FlyFxGroup"].AddNode(emitter);

			while (true) {
				Vector2 point = The.Window.Input.MousePosition;
				if (The.Window.Input.WasKeyPressed(Key.Mouse0)) {
					emitter.EmissionType = EmissionType.Outer;
				} else if (The.Window.Input.WasKeyReleased(Key.Mouse0)) {
					emitter.EmissionType = EmissionType.None;
				}
				if (emitter != null) {
					// The window-space pointer position is mapped into the emitter's parent space,
					// so the effect follows the cursor at any dialog scale.
					emitter.Position = The.World.CalcTransitionToSpaceOf(emitter.ParentWidget) * point;
				}
				yield return 0;
			}
		}

		/// <summary>
		/// Ordered startup sequence; each yield return waits for the nested coroutine to finish
		/// before the next stage starts.
		/// </summary>
		IEnumerator<object> AfterShowTask()
		{
			if (claimJackpotMode) {
				// Hide 'close' button in jackpot mode. After claiming jackpot, it will be shown
				// via "ToClaimJackPot" animation of Window.
				btnClose.RunAnimation("Hide");
			}

			// Pending reward
			var reward = The.ApplicationData.LVKB00Data.PendingReward;
			// A reward is only paid out when it has coins; it is cleared from ApplicationData
			// first, so it cannot be shown twice.
			if (reward != null && reward.Coins > 0) {
				The.ApplicationData.LVKB00Data.PendingReward = null;
				var dialog = new ClaimRewards(false, City.LasVegas);
				dialog.SetGoldRewardValue(reward.Coins);
				dialog.SetGoldReward(4 - Model.GetCurrentLevelIndex());
				if (reward.HasResources()) {
					dialog.SetResourceReward(reward.Diamonds, reward.Bricks, reward.Hats);
				}
				while (!dialog.IsClosed) {
					yield return 0;
				}

				// Preview widgets are named PV1..PV4 while level indices are 0..3, hence the +1.
				Widget pv = Root["PV" + (The.ApplicationData.LVKB00Data.LastLevelPlayed+1)];
				pv.RunAnimation("NormalToCompleted");
				while (pv.IsRunning) {
					yield return 0;
				}

				yield return FlyRewardTask(reward);
			}

			// Comparing against the stored LastJackPot detects a change since the last visit;
			// UpdateLastJackpot and Save record the new value before the animation plays.
			if (Model.GetJackpotValue() != The.ApplicationData.LVKB00Data.LastJackPot) {
				// Jackpot changed while we were inside this dialog - animate growth.
				Model.UpdateLastJackpot();
				The.ApplicationData.Save();
				yield return AnimateJackpotGrowthTask();
			}

			if (claimJackpotMode) {
				// JackpotTask also updates levels after claiming jackpot.
				yield return JackpotTask();
			}

			// The expiry watcher starts only after loading has finished, so it does not race with
			// this reload.
			yield return LoadAndProcess(replay);

			if (!replay) {
				// Skip timer expiration processing in replay mode for LVAL01 map.
				Root.Tasks.Add(CheckForTimeExpired(), "time_expire");
			}
		}

		/// <summary>
		/// Flies bricks, hats, diamonds and coins from the completed preview's icon into the HUD,
		/// then waits for every flight and HUD roll before hiding the HUD again.
		/// </summary>
		IEnumerator<object> FlyRewardTask(LVReward reward)
		{
			hud.Show();

			var from = Root[string.Format("PV{0}", Model.GetCurrentLevelIndex() + 1)].AsWidget["Ico"];
			// The four arrays here are parallel and share the order bricks, hats, diamonds, coins.
			int[] amounts = new int[] { reward.Bricks, reward.Hats, reward.Diamonds, reward.Coins };
			int taskCount = 0;
			List<Task> tasks = new List<Task>();

			// Only the coin template is cloned here; FlyRewardHelper clones every template again
			// before it uses it.
			var flyGroups = new Widget[] { Root["FlyingBrick"], Root["FlyingHat"], Root["FlyingDiamond"], Root["FlyingCoin"].DeepCloneFast<Widget>() };
			var toWidgets = new Widget[] { hud.IcoBrick, hud.IcoHat, hud.IcoDiamond, hud.IcoCoin };
			var scoreUpdaters = new ScoreUpdater[] { hud.ScoreBricks, hud.ScoreHats, hud.ScoreDiamonds, hud.ScoreCoins };

			// In claim mode the jackpot is already included in Gold, so it is taken out of the
			// starting coin value and rolled in separately by ClaimJackpotTask.
			int[] totalAmounts = new int[]{
				The.Progress.GetCityData(City.LasVegas).TechResources, // Bricks
				The.Progress.GetCityData(City.LasVegas).ScienceResources, // Hats
				The.Progress.GetCityData(City.LasVegas).ArtResources, // Diamonds
				claimJackpotMode ? The.Progress.Gold - Model.GetJackpotValue() : The.Progress.Gold
			};

			// set initial amounts of resourcebar
			for (int i = 0; i < 4; i++) {
				// Each bar starts at its total minus the reward, so rolling to the total on first
				// arrival shows exactly the gain.
				scoreUpdaters[i].Set(totalAmounts[i] - amounts[i]);
			}

			// reset coins bar
			if (claimJackpotMode) {
				hud.ScoreCoins.Set(The.Progress.Gold - Model.GetJackpotValue() - reward.Coins);
			}

			for (int i = 0; i < 4; i++) {
				int iClone = i; // Copy for the closure below
				int count = amounts[i];
				if (count == 0) {
					continue;
				}
				// For resources the piece count is a tenth of the amount, kept between 10 and 20;
				// for example 300 bricks gives 20 pieces and 150 diamonds gives 15.
				count = Mathf.Clamp(count / 10, 10, 20);
				int changeCoinsFrom = -1;
				if (i == 3) {
					// For coins: 125 coins gives 12 + 5 = 17 pieces, and pieces from index 12 on
					// play "Coin1". 55 coins gives 5 + 5 = 10, which is raised to 19, with the
					// switch at index 4. 7 coins gives 10 pieces that all play "Coin1".
					count = amounts[i] / 10;
					changeCoinsFrom = count;
					count += amounts[i] % 10;
					if (count <= 10 && amounts[i] > 10) {
						count += 9;
						changeCoinsFrom--;
					} else if (amounts[i] <= 10) {
						count = 10;
						changeCoinsFrom = 0;
					}
				}

				// onReached plays "Collected" on the target icon only when it is idle;
				// onFirstReached starts the bar roll when the first piece arrives.
				var task = FlyRewardHelper(Root["FlyFxGroup"], flyGroups[i], count, from, toWidgets[i],
											delegate (Widget w) {
					if (w.IsStopped) {
						w.TryRunAnimation("Collected");
					}
				},
				delegate {
					scoreUpdaters[iClone].RollTo(totalAmounts[iClone]);
				}, changeCoinsFrom);

				// Each flight runs as its own Root task, so all four resources can fly at once
				// while this loop staggers their starts.
				tasks.Add(Root.Tasks.Add(task));
				taskCount++;

				if (i == 3) {
					The.SoundManager.PlaySound("CoinsLighthouse");
				} else {
					The.SoundManager.PlaySound("ResourcesOut", null, 0, 50, 1, 0.5f);
				}
				if (i == 2) {
					yield return 0.2f;
				} else {
					yield return 0.1f;
				}
			}
			// Polls the four flight tasks, clearing each one when it completes, until the number
			// still running reaches zero.
			while (taskCount != 0) {
				for (int i = 0; i < tasks.Count; i++) {
					if (tasks[i] != null && tasks[i].Completed) {
						tasks[i] = null;
						taskCount--;
					}
				}
				yield return 0;
			}
			while (hud.Rolling()) {
				yield return 0;
			}
			hud.Hide();
		}

		/// <summary>
		/// Returns at once when no level is selected (index -1); otherwise it plays the jackpot add
		/// animation and rolls the jackpot counter to the current Model value.
		/// </summary>
		IEnumerator<object> AnimateJackpotGrowthTask()
		{
			if (Model.GetCurrentLevelIndex() == -1) {
				yield break;
			}
			jackPotGroup["JPValue"].RunAnimation("JPAdd");
			Widget addJackpot = jackPotGroup["AddCoinsToJackpot"];
			addJackpot.RunAnimation("Start");
			yield return addJackpot;
			scoreJackPot.RollTo(Model.GetJackpotValue());
			while (scoreJackPot.Playing) {
				yield return 0;
			}
			yield return 0;
		}

		/// <summary>
		/// Moves the coin effect along a spline from one widget to another. onFirst fires when the
		/// first of the seven Gold sprites has faded out, and onReached fires for every sprite that
		/// fades.
		/// </summary>
		IEnumerator<object> CoinsAnimationTask(Widget from, Widget to, Action onFirst, Action onReached, Vector2? pauseOffset = null)
		{
			pauseOffset = pauseOffset ?? new Vector2(0, 0);
			Widget coinEffect = Root["CoinFlyEffect"];
			int playedCoinCollectedAnim = 0;
			coinEffect.Visible = true;
			// Both endpoints are converted into coinEffect space and then divided by the spline
			// size, because spline point positions are relative to that size.
			var fromTransition = (from.Parent as Widget).CalcTransitionToSpaceOf(coinEffect);
			var toTransition = (to.Parent as Widget).CalcTransitionToSpaceOf(coinEffect);
			var f = fromTransition * from.Position;
			var t = toTransition * to.Position;
			var splineGroup = coinEffect["Spline"];
			splineGroup.Find<SplinePoint>("Start").Position = f / splineGroup.Size;
			// The middle Pause point sits 40 units above the start, plus the optional offset.
			f += new Vector2(0f, -40f);
			splineGroup.Find<SplinePoint>("Pause").Position = f / splineGroup.Size + (Vector2)pauseOffset / splineGroup.Size;
			splineGroup.Find<SplinePoint>("End").Position = t / splineGroup.Size;
			coinEffect.RunAnimation("Start");

			while (true) {
				if (coinEffect.Visible) {
					for (int i = 1; i < 8; i++) {
						Widget gold = coinEffect["Gold" + i.ToString()];
						// A sprite counts once it is visible but fully transparent. Because
						// playedCoinCollectedAnim only grows, each index 1..7 fires at most once
						// per run.
						if (playedCoinCollectedAnim < i && gold.Visible && gold.Color.A == 0) {
							if (onFirst != null && playedCoinCollectedAnim == 0) {
								onFirst();
							}
							playedCoinCollectedAnim = i;
							if (onReached != null) {
								onReached();
							}
						}
					}
					// When the effect stops it is hidden, which ends the loop on the next frame.
					if (coinEffect.IsStopped) {
						playedCoinCollectedAnim = 0;
						coinEffect.Visible = false;
					}
				} else
					break;
				yield return 0;
			}
		}

		/// <summary>
		/// Wrapped as a coroutine so the shop callback in PlaceBetTask can hand over something to
		/// yield on.
		/// </summary>
		IEnumerator<object> RefreshBar()
		{
			RefreshCoins();
			yield return 0;
		}

		/// <summary>
		/// Flow for the play button: top up gold if it is short, optionally confirm the bet, charge
		/// it, animate the deduction, then hand off to onPlay. Every early exit turns btnPlay back
		/// on, because the click handler disabled it.
		/// </summary>
		IEnumerator<object> PlaceBetTask()
		{
			if (bet > The.Progress.Gold) {
				if (Toolbox.AllowContextSensitiveIAPs(Toolbox.CSIAPType.Coins)) {
					int shopResult = 0;
					IEnumerator<object> task = null;
					Shop.Prepare(delegate {
						// shopResult stays 0 until the shop calls back. It is 1 when the shop
						// closes without enough gold, which aborts, and 2 when it closes
						// automatically with gold covering the bet, which continues to the bet.
						ShopCompact.ShowOrDefault(City.LasVegas, bet, delegate(Dialog sender, bool auto) {
							shopResult = 1;
							if (auto && The.Progress.Gold >= bet) {
								The.ApplicationData.Save();
								shopResult = 2;
							}
							task = RefreshBar();
						});
					});
					// task is only assigned inside the shop callback, so this waits for the shop
					// to close before refreshing the gold bar.
					while (task == null) {
						yield return 0;
					}
					yield return task;
					while (shopResult == 0) {
						yield return 0;
					}
					if (shopResult == 1) {
						btnPlay.Enabled = true;
						yield break;
					}
				} else {
					hud.NotEnoughCoins();
					btnPlay.Enabled = true;
					yield break;
				}
			}

			bool fallBack = false;
			bool done = false;
			DateTime lastCheck = The.Progress.LasVegasBetReminderHideCheckmarkChecked;
			DateTime now = TimeServer.GetTime();
			// The reminder is skipped for one hour after the player last ticked its hide checkbox;
			// a cancel sets fallBack and aborts the bet.
			if ((now - lastCheck).TotalHours > 1) {
				new BetReminder(bet,
					delegate(BetReminder betReminder) {
						if (betReminder.HideReminderChecked) {
							The.Progress.LasVegasBetReminderHideCheckmarkChecked = now;
						}
						done = true;
					},
					delegate {
						fallBack = true;
						done = true;
					}
				);
			} else {
				done = true;
			}
			while (!done) {
				yield return 0;
			}
			if (fallBack) {
				btnPlay.Enabled = true;
				yield break;
			}

			// PlaceBet changes Gold, so the bar roll that follows shows the new balance.
			Model.PlaceBet(bet, Model.GetCurrentLevelIndex());
			scoreGold.RollTo(The.Progress.Gold);

			Widget substract = Root["Substract"];
			substract.AsWidget.RunAnimation("Start");
			(substract["Amount"] as RichText).Text = bet.Localize();
			while (scoreGold.Playing || substract.AsWidget.IsRunning) {
				yield return 0;
			}

			// closed is set before Close so the back handler cannot also fire onCancel; the board
			// is detached from the preview scene before play starts.
			closed = true;
			Model.GetBoard(Model.GetCurrentLevelIndex()).Detach();
			Model.UpdateLastJackpot();
			onPlay.SafeInvoke();
			Close();
		}

		/// <summary>
		/// Switching screens also moves input capture to the active screen. On screen 1 the expiry
		/// watcher is stopped; going back to screen 0 restarts it once the 1to0 animation has
		/// stopped.
		/// </summary>
		void SetScreenState(int newState, bool immediately = false)
		{
			if (state != newState) {
				state = newState;
				switch (state) {
				case 0:
					if (immediately) {
						Root["Window"].RunAnimation("0");
						CheckForTimeExpired();
					} else {
						Root["Window"].RunAnimation("1to0");
						Action onWindowStopped = null;
						// The handler removes itself on first call, and it restarts the watcher
						// only if the state is still 0 by then.
						onWindowStopped = () => {
							Root["Window"].AnimationStopped -= onWindowStopped;
							if (state == 0) {
								Root.Tasks.Add(CheckForTimeExpired(), "time_expire");
							}
						};
						Root["Window"].AnimationStopped += onWindowStopped;
					}
					Root["Screen0"].Input.CaptureAll();
					Root["Screen1"].Input.ReleaseAll();
					break;
				case 1:
					Root.Tasks.StopByTag("time_expire");
					if (immediately) {
						Root["Window"].RunAnimation("1");
					} else {
						Root["Window"].RunAnimation("0to1");
					}
					Root["Screen1"].Input.CaptureAll();
					Root["Screen0"].Input.ReleaseAll();

					if (!The.ApplicationData.LVKB00Data.SeenScreen1Tutorial) {
						Root.Tasks.Add(Screen1TutorialTask);
					}
					break;
				}
			}
		}

		/// <summary>
		/// Maps level index 3 to 0 onto the Low, Medium, High and Super stakes poses; any other
		/// value leaves Screen1 unchanged.
		/// </summary>
		void SetStakes(int level)
		{
			switch (level) {
			case 3:
				Root["Screen1"].RunAnimation("LowStakes");
				break;
			case 2:
				Root["Screen1"].RunAnimation("MediumStakes");
				break;
			case 1:
				Root["Screen1"].RunAnimation("HighStakes");
				break;
			case 0:
				Root["Screen1"].RunAnimation("SuperStakes");
				break;
			}
		}

		/// <summary>
		/// Per-frame watcher. When Model reports the levels have expired, it returns to screen 0,
		/// shows one confirmation, and after it is accepted refreshes the previews and reloads the
		/// levels.
		/// </summary>
		IEnumerator<object> CheckForTimeExpired()
		{
			bool confirming = false;
			bool switchToLoadAndProcess = false;
			while (true) {
				if (switchToLoadAndProcess) {
					SetupPVsAndTimer();
					Root["Window"].RunAnimation("ToNewChallenges");
					yield return LoadAndProcess(false);
					switchToLoadAndProcess = false;
				}
				// While the confirmation is open the watcher idles, so only one dialog is shown
				// per expiry.
				if (confirming) {
					yield return 0;
					continue;
				}
				if (Model.NeedReloadLevelsFromServer()) {
					confirming = true;
					if (state == 1) {
						SetScreenState(0);
					}
					new Confirmation("[8168]Time expired. Next four levels will be loaded.", delegate () {
						confirming = false;
						switchToLoadAndProcess = true;
					}, city: City.LasVegas);
				}
				yield return 0;
			}
		}

		/// <summary>
		/// Plays "Completed" on each preview 0.1 s apart, empties the claim counter, fires the
		/// completion analytics event with the jackpot value, then flies coins from the jackpot to
		/// the HUD coin icon.
		/// </summary>
		IEnumerator<object> ClaimJackpotTask()
		{
			Widget multiple;

			// Player won -> play win anims before closing dialog
			for (int i = 0; i < pvs.Length; i++) {
				multiple = pvs[i];
				multiple.RunAnimation("Completed");
				yield return 0.1f;
			}

			jackPotScreen["JPValue"].RunAnimation("JP");
			hud.Show();
			Widget fromWidget = Root["JPValue"];
			int claim = scoreJackPot.Value;
			scoreJackPotClaim.RollTo(0);
			The.SoundManager.PlaySound("CoinsLighthouse");

			var parameters = new Dictionary<string, string>();
			parameters = Kontagent.GetBalancesDataForKontagent(City.LasVegas).Union(Model.GetCasinoDataForKontagent()).ToDictionary(k => k.Key, v => v.Value);
			parameters.Add("rec_coins", Model.GetJackpotValue().ToString());
			Kontagent.FireEvent("complete", 1, 1, "vegas", "casino", "", null, parameters);

			// Piece count uses the same formula as coins in FlyRewardTask, applied to the jackpot
			// shown on screen; a jackpot of 40 gives 4 + 0 = 4, which is raised to 13 with the
			// "Coin1" switch at index 3.
			int howMuchCoins = claim / 10;
			int changeCoinsFrom = howMuchCoins;
			howMuchCoins += claim % 10;
			if (howMuchCoins <= 10 && claim > 10) {
				howMuchCoins += 9;
				changeCoinsFrom--;
			} else if (claim <= 10) {
				howMuchCoins = 10;
				changeCoinsFrom = 0;
			}
			yield return FlyRewardHelper(Root["FlyFxGroup"], Root["FlyingCoin"], howMuchCoins, fromWidget, hud.IcoCoin, delegate (Widget w) {
				var parent = w.ParentWidget;
				if (parent.IsStopped) {
					parent.TryRunAnimation("Collected");
				}
			},
			delegate {
				hud.ScoreCoins.RollTo(The.Progress.Gold);
			}, changeCoinsFrom);
		}

		/// <summary>
		/// In claim mode this first reveals the claim screen. It then waits for the claim button,
		/// runs the claim, goes through the back handler and shows the after-claim state unless
		/// levels are due for reload.
		/// </summary>
		IEnumerator<object> JackpotTask()
		{
			if (claimJackpotMode) {
				// Update scoreJackPotClaim separately without animation 
				scoreJackPotClaim.Set(Model.GetJackpotValue());
				// Update previews without white bar
				for (int i = 0; i < 4; i++) {
					SetupPreview(i);
				}
				claimJackpotMode = false;
				Root["Window"].RunAnimation("ToClaimJackPot");
				while (Root["Window"].IsRunning) {
					yield return 0;
				}
			}

			IEnumerator<object> task = null;
			// The button is disabled on click, so ClaimJackpotTask can only be started once.
			btnJackpot.Clicked = delegate {
				task = ClaimJackpotTask();
				(btnJackpot as Button).Enabled = false;
			};
			while (task == null)
				yield return null;

			yield return task;

			BackButton_Clicked();
			if (!Model.NeedReloadLevelsFromServer()) {
				SetupAfterJackpotClaimedState(true);
			}
			hud.Hide();
			jackPotScreen.RunAnimation("AfterClaim");
		}

		/// <summary>
		/// Endless coroutine that writes a random winrate between 10 and 100 percent into every
		/// preview every 0.05 s.
		/// </summary>
		IEnumerator<object> ShuffleWinrateTexts()
		{
			while (true) {
				for (int i = 0; i < 4; i++) {
					var winRate = Mathf.RandomInt(10, 100);
					pvs[i]["WinrateValue"].Text = string.Format("{0}%", winRate);
				}
				yield return 0.05f;
			}
		}

		/// <summary>
		/// Resets the preview buttons. When levels have expired, and this is not a replay, it
		/// clears the cached snapshots and timer handlers and downloads new levels; it then
		/// rebuilds the previews. onLoaded runs on both success and failure.
		/// </summary>
		IEnumerator<object> LoadAndProcess(bool replay, Action onLoaded = null)
		{
			onLoaded = onLoaded ?? delegate {};
			InitialPVButtonsState();
			var needReload = false;
			if (Model.NeedReloadLevelsFromServer() && !replay) {
				// clear stored painted previews
				for (int i = 0; i < renderedPreviews.Length; i++) {
					renderedPreviews[i] = null;
				}
				needReload = true;
				foreach (var uh in textTimerUpdateHandlers) {
					textTimer.Updating -= uh;
				}
				textTimerUpdateHandlers.Clear();
				textTimer.Visible = true;
				textTimer.Text = "[8169]Loading...";
				bool failedToDownloadLevels = false;
				yield return Model.LoadRandomLevelsFromServer(delegate() {
					failedToDownloadLevels = true;
				}
				);
				if (failedToDownloadLevels) {
					// On a failed download the current task is disposed and a confirmation is
					// shown whose action closes the dialog.
					Task.Current.Dispose();
					new Confirmation("[8170]Failed to download levels.", this.Close, false, city: City.LasVegas);
					onLoaded();
					yield break;
				}
			}
			SetupPVsAndTimer();
			if (!replay) {
				// The show animations, the jackpot roll and the "begin" analytics event only
				// happen after a real reload.
				if (needReload) {
					for (int i = 0; i < 4; ++i) {
						pvButtons[i].Parent.RunAnimation("Show");
					}
					jackPotGroup.RunAnimation("Showed");
					scoreJackPot.RollTo(The.ApplicationData.LVKB00Data.LastJackPot);
					var parameters = new Dictionary<string, string>();
					parameters = Kontagent.GetBalancesDataForKontagent(City.LasVegas).Union(Model.GetCasinoDataForKontagent()).ToDictionary(k => k.Key, v => v.Value);
					Kontagent.FireEvent("begin", 1, 1, "vegas", "casino", "", null, parameters);
				}
			}
			onLoaded();

			if (!The.ApplicationData.LVKB00Data.SeenScreen0Tutorial) {
				Root.Tasks.Add(Screen0TutorialTask);
			}
		}

		/// <summary>
		/// Adds a per-frame handler that shows the time left, with negative values clamped to zero.
		/// </summary>
		void SetupCongratulationsText()
		{
			Root["TextCongratulations"].Updating += delegate {
				var timeLeft = Model.GetSecondsLeft();
				if (timeLeft < 0) {
					timeLeft = 0;
				}
				var timeStr = Toolbox.GetFormattedTime(TimeSpan.FromSeconds(timeLeft));
				Root["TextCongratulations"].Text = "[8172]For new challenges come back in {0}".Localize(timeStr);
			};
		}

		/// <summary>
		/// Does nothing while no levels are stored. Otherwise it adds another timer handler, then
		/// sets up all four previews and counts the incomplete levels for the subtitle; with zero
		/// incomplete levels the subtitle keeps its previous text.
		/// </summary>
		void SetupPVsAndTimer()
		{
			if (The.Progress.LVKB00Data.Levels == null) {
				return;
			}

			UpdateHandler uh = (float dt) => {
				var timeLeft = Model.GetSecondsLeft();
				if (timeLeft < 0) timeLeft = 0;

				var timeStr = Toolbox.GetFormattedTime(TimeSpan.FromSeconds(timeLeft));
				textTimer.Text = "Expires in {0}".Localize(timeStr);
			};
			textTimerUpdateHandlers.Add(uh);
			textTimer.Updating += uh;

			// Expired levels hide the timer, unless this is a replay.
			if (Model.NeedReloadLevelsFromServer() && !replay) {
				textTimer.Visible = false;
			}

			// Setup preview for each level.
			int numOfLevels = 0;
			for (int i = 0; i < 4; i++) {
				SetupPreview(i);
				if (!Model.IsLevelCompleted(i))
					numOfLevels++;
			}
			if (numOfLevels > 1) {
				Root["SubTitleGroup/SubTitle"].Text = string.Format("Complete {0} challenges to get JackPot.", numOfLevels);
			} else if (numOfLevels == 1) {
				Root["SubTitleGroup/SubTitle"].Text = "Complete last challenge to get JackPot.";
			}
		}

		protected override bool HandleAndroidBackButton()
		{
			BackButton_Clicked();
			return true;
		}

		/// <summary>
		/// Resets NoTransitionEffect, which SetupPreview turns on while it loads boards.
		/// </summary>
		public override void Close()
		{
			Board.NoTransitionEffect = false;
			if (Model.IsAllLevelsCompleted() && The.Progress.LVKB00Data.JackpotClaimed) {
				The.ApplicationData.LVKB00Data.ShowJackPot = false;
			}
			base.Close();
		}

		/// <summary>
		/// On screen 0 it cancels and closes at most once; on screen 1 it only goes back to screen
		/// 0.
		/// </summary>
		private void BackButton_Clicked()
		{
			switch (state) {
			case 0:
				if (!closed) {
					closed = true;
					onCancel.SafeInvoke();
					Close();
				}
				break;
			case 1:
				SetScreenState(0);
				break;
			}
		}

		/// <summary>
		/// A preview for an already completed level keeps its button disabled (it was disabled by
		/// InitialPVButtonsState) and returns early. When all levels are done or the jackpot is
		/// claimed, only the animation changes; the board is still loaded and the button enabled.
		/// </summary>
		void SetupPreview(int i)
		{
			var pv = Root[string.Format("PV{0}", i + 1)].AsWidget;
			pv["Title"].Text = "Win chances: <s>{0}</s>".Localize(GetFormattedWinrateTextForLevel(i));
			if (Model.IsAllLevelsCompleted() || The.Progress.LVKB00Data.JackpotClaimed) {
				if (Model.NeedReloadLevelsFromServer())
					pv.RunAnimation("Normal");	// Dull state
				else
					pv.RunAnimation("Completed");
			} else if (Model.IsLevelCompleted(i)) {
				pv.RunAnimation("Completed");
				return;
			}
			Board.NoTransitionEffect = true;
			Model.LoadBoard(i);
			pvButtons[i].Enabled = true;
			if (!Model.NeedReloadLevelsFromServer()) {
				pvButtons[i].Parent.RunAnimation("Shown");
			}
			// i is a parameter, so each button's delegate captures its own level index.
			pvButtons[i].Clicked = delegate {
				SelectLevelForBet(i);
			};
		}

		string GetFormattedWinrateTextForLevel(int i)
		{
			// WinRate is a fraction; it is scaled to a percent and truncated before "%" is
			// appended.
			return string.Format("{0}%", (Model.WinRate(i) * 100f).Truncate());
		}

		/// <summary>
		/// Builds and caches a square snapshot of level i's board at the size of PVBig: the
		/// underlay, board, marble animations, fog and overlays are rendered into one texture, in
		/// that order.
		/// </summary>
		Image RenderBoard(int i)
		{
			if (renderedPreviews[i] != null) {
				return renderedPreviews[i];
			}
			Root["PVGroup"].RunAnimation("Stop");

			Widget fromWidget = Root["PVBig"];

			int w = (int)fromWidget.Size.X;
			// 765 / 9 = 85, so the board scene is 765 units square for the 9-by-9 grid.
			int tileSize = 765 / 9; // Shrink to fit

			Frame boardScene = new Frame { Size = new Vector2(tileSize * 9, tileSize * 9) };
			var board = Model.GetBoard(i);
			board.Attach(boardScene);
			board.Preload();
			// Ten updates of 0.016 s let the newly attached board settle before it is captured.
			for (int n = 0; n < 10; ++n) {
				boardScene.Update(0.016f);
			}
			var overlays = boardScene["Overlays"];
			var fog = boardScene["DesertEffect"];
			var marbleAnims = boardScene["MarbleAnims"];
			// These layers are unlinked so the board renders without them and each can then be
			// drawn on top separately.
			fog.Unlink();
			overlays.Unlink();
			marbleAnims.Unlink();
			var texture = new RenderTexture(w, w);
			var bgWidget = Root["UnderlayRenderToTexture"];
			bgWidget.Position = Vector2.Zero;
			bgWidget.Visible = true;
			var bgWidgetOriginalParent = bgWidget.Parent;
			// The underlay is unlinked so that it renders alone, then put back under its original
			// parent and hidden again.
			bgWidget.Unlink();
			RenderChain renderUnderlayChain = new RenderChain();
			renderUnderlayChain.Add(bgWidget, 0);
			bgWidget.RenderToTexture(texture, renderUnderlayChain);
			bgWidgetOriginalParent.Nodes.Add(bgWidget);
			bgWidgetOriginalParent.RunAnimation("Stop");
			bgWidget.Visible = false;

			#region manual rendering into texture
			boardScene.AddToRenderChain(renderUnderlayChain);
			boardScene.RenderToTexture(texture, renderUnderlayChain);

			marbleAnims.AddToRenderChain(renderUnderlayChain);
			marbleAnims.RenderToTexture(texture, renderUnderlayChain);

			fog.AddToRenderChain(renderUnderlayChain);
			fog.RenderToTexture(texture, renderUnderlayChain);

			overlays.AddToRenderChain(renderUnderlayChain);
			overlays.RenderToTexture(texture, renderUnderlayChain);

			// Puts the layers back: marbleAnims at the end, then fog and overlays each inserted at
			// index 5, which leaves overlays directly before fog.
			boardScene["BoardScene"].Nodes.Add(marbleAnims);
			boardScene["BoardScene"].Nodes.Insert(5, fog);
			boardScene["BoardScene"].Nodes.Insert(5, overlays);

			var widget = new Image(texture) { Width = w, Height = w };
			if (!boardScene.Id.IsNullOrWhiteSpace()) {
				widget.Id = boardScene.Id + "_snapshot";
			} else {
				widget.Id = "unnamed_widget_snapshot";
			}
			#endregion
			Image panningWidget = widget;
			panningWidget.Position = fromWidget.Size * 0.5f;
			panningWidget.Pivot = new Vector2(0.5f, 0.5f);
			panningWidget.Size = fromWidget.Size;
			panningWidget.Scale = fromWidget.Size / panningWidget.Size;
			panningWidget.Id = "playboard_snapshot";
			panningWidget.Anchors = Anchors.LeftRight | Anchors.TopBottom;
			panningWidget.Blending = Blending.Inherited;
			renderedPreviews[i] = panningWidget;
			return panningWidget;
		}

		/// <summary>
		/// The level must be selected in Model first, because the booster tracker, the winrate text
		/// and UpdateBet all read the current level index.
		/// </summary>
		void SelectLevelForBet(int i, bool openImmediately = false)
		{
			Model.SelectLevelForPlaying(i);
			SetupPreLevelBoosterTracker();

			SetScreenState(1, openImmediately);

			//Set up winrate text in MainWidget name
			Root["WinrateValue"].Text = GetFormattedWinrateTextForLevel(i);

			UpdateBet();
		}

		void WhenNotEnoughGold()
		{
			if (Toolbox.AllowContextSensitiveIAPs(Toolbox.CSIAPType.Coins)) {
				Shop.Prepare(delegate {
					ShopCompact.ShowOrDefault(City.LasVegas, 10, delegate(Dialog sender, bool auto) {
						RefreshCoins();
					});
				});
			} else {
				new AlertDialog("[8173]You have not enough money.");
			}
		}

		void RefreshCoins()
		{
			scoreGold.RollTo(The.Progress.Gold);
		}

		/// <summary>
		/// Fills goal slots Goal01, Goal02 and so on, in the order of animationNames, for each
		/// nonzero goal. Armored tiles are not counted when the board has hidden objects. For
		/// example, ice 5 and hidden objects 3 give Goal01 "Ice", Goal02 "HiddenObject" and
		/// "Goals2".
		/// </summary>
		void SetupGoalsInfo()
		{
			int i = Model.GetCurrentLevelIndex();
			LevelInfo levelData = Model.GetLevelInfoForLevel(i);
			PlayBoard board = Model.GetBoard(i);

			board.SpawnMoreStones = levelData.stones;

			int numHiddenObjects = board.NumHiddenObjects(false);
			int numMultitiles = numHiddenObjects > 0 ? 0 : board.NumArmoredTiles(false, true);
			int engineeringGoal = board.NumCornerstones(false, false, true);

			String[] animationNames = { "Tile", "Drop", "Drop", "Tech", "Science", "Art", "LineBomb", "AreaBomb", "Ice", "MatchAround", "Trash", "HiddenObject" };
			int[] goals = { numMultitiles, engineeringGoal, board.NumSpecialWalls(), levelData.engineeringGoal, levelData.scienceGoal, levelData.aestheticsGoal, levelData.lineBombGoal, levelData.areaBombGoal, levelData.iceBreakGoal, board.NumMatchArounds(false), levelData.destroyTrashGoal, numHiddenObjects};

			// Visibility animation for goals
			var goalCount = 0;
			for (var n = 0; n < animationNames.Length; n++) {
				if (goals[n] != 0) {
					goalCount += 1;

					Widget goal = Root[String.Format("Goal{0:00}", goalCount)];
					goal.RunAnimation(animationNames[n]);
					goal["Goal"].Text = goals[n].Localize();
					goal["DropImg"].Texture = board.GetCornerstoneTexture();
				}
			}
			// Layouts exist only for 0 to 3 goals; four or more throw NotImplementedException.
			if (goalCount == 0) {
				Root["Goals"].RunAnimation("JustScoreGoal");
			} else if (goalCount == 1) {
				Root["Goals"].RunAnimation("Goals1");
			} else if (goalCount == 2) {
				Root["Goals"].RunAnimation("Goals2");
			} else if (goalCount == 3) {
				Root["Goals"].RunAnimation("Goals3");
			} else {
				throw new NotImplementedException();
			}

			// Goal score
			if (levelData.timeLimit > 0) {
				Root["Limits"].RunAnimation("Time");
				Root["LimitsTextTime"].Text = String.Format("{0:00} : {1:00}", (levelData.timeLimit / 60), (levelData.timeLimit % 60));
			} else if (levelData.turnLimit > 0) {
				Root["Limits"].RunAnimation("Moves");
				Root["LimitsTextMoves"].Text = levelData.turnLimit.ToString();
			}
			Root["GoalScore"].Text = levelData.scoreGoal.Localize();
		}

		/// <summary>
		/// Endless debug coroutine: the cheats hotspot opens a menu that edits progress and time,
		/// and the C key plays a sample reward flight from the first preview.
		/// </summary>
		IEnumerator<object> CheatMenuTask()
		{
			while (true) {
				if (WasCheatsHotSpotClicked()) {
					var menu = new Menu(The.World, 31);
					var cheatsMenu = menu.Section();

					cheatsMenu.Item("Expire", () => TimeServer.AdvanceTimeCheat(TimeSpan.FromSeconds(Model.GetSecondsLeft())));
					cheatsMenu.Item("Win First Three Challenges", delegate {
						for (int i = 0; i < 3; i++) {
							The.Progress.LVKB00Data.Completed[i] = true;
							SetupPreview(i);
						}
					});

					cheatsMenu.Item("Use Local Server", () => {
						Toolbox.UseLocalURLForLasVegas = true;
					});
					cheatsMenu.Item("Simulate Network Error", () => Model.FailDownload());
					var jackpotMenu = menu.Section();
					jackpotMenu.Item("Complete 10 challenges", () => {
						The.Progress.LVKB00Data.WinCount += 10;
					});
					jackpotMenu.Item("Win 5 Jackpots", () => {
						The.Progress.LVKB00Data.JackpotClaimedTimesCount += 5;
					});
					jackpotMenu.Item("Add 200 to total prize coins", () => {
						The.Progress.LVKB00Data.TotalPrizeCoins += 200;
					});
					jackpotMenu.Item("Complete 100 challenges", () => {
						The.Progress.LVKB00Data.WinCount += 100;
					});
					jackpotMenu.Item("Win 50 Jackpots", () => {
						The.Progress.LVKB00Data.JackpotClaimedTimesCount += 50;
					});
					jackpotMenu.Item("Add 4000 to total prize coins", () => {
						The.Progress.LVKB00Data.TotalPrizeCoins += 4000;
					});

					cheatsMenu.Item("Reset tutorials", delegate {
						The.ApplicationData.LVKB00Data.SeenScreen0Tutorial = false;
						The.ApplicationData.LVKB00Data.SeenScreen1Tutorial = false;
					});

					Toolbox.AddDebugInfoMenu(menu);

					menu.Show();
				}
				if (Root.Input.WasKeyPressed(Key.C)) {
					The.ApplicationData.LVKB00Data.LastLevelPlayed = 0;
					var reward = new LVReward();
					reward.Hats = 100;
					reward.Diamonds = 150;
					reward.Bricks = 300;
					yield return FlyRewardTask(reward);
				}
				yield return 0;
			}
		}

		/// <summary>
		/// Disables all four preview buttons until SetupPreview re-enables them, and returns any
		/// hidden preview to "Show" and any other to "Normal", unless it is already showing.
		/// </summary>
		void InitialPVButtonsState()
		{
			for (int i = 0; i < 4; i++) {
				pvButtons[i].Enabled = false;
				Widget pv = pvs[i];
				if (pv.CurrentAnimation == "Hide" || pv.CurrentAnimation == "Hidden") {
					pv.RunAnimation("Show");
				} else if (pv.CurrentAnimation != "Show") {
					pv.RunAnimation("Normal");
				}
			}
		}

		/// <summary>
		/// Caches the widgets that later code uses; PV1..PV4 map to array indices 0..3.
		/// </summary>
		void CacheControls()
		{
			btnPlay = Root["BtnPlay"] as Button;
			jackPotGroup = Root["Screen0"]["JackPotGroup"];
			btnJackpot = Root["BtnClaimJackpot"];
			textTimer = Root["TextTimeLeft"];
			btnClose = Root["BtnClose0Group"];
			jackPotScreen = Root["Screen0ClaimJackPot"];
			newChallengesTimer = jackPotScreen["TextNewChallenges"];
			for (int i = 0; i < 4; i++) {
				pvs[i] = Root[String.Format("PV{0}", i + 1)];
				pvButtons[i] = Root[String.Format("PV{0}/BtnPlay", i + 1)] as Button;
			}
		}

		void SetupControls()
		{
			SetupCongratulationsText();
			// Screen0/Title
			((IText)Root["Screen0/Title"]).OverflowMode = TextOverflowMode.Minify;
			Root["Screen0/Title"].Text = "Welcome to {0}".Localize(CasinoNames[0].Localize());

			Root["SubTitleGroup/SubTitle"].Text = String.Format("[]Complete {0} challenges to get JackPot.", 4);

			Root["BtnInfo"].Clicked = delegate {
				Root["InfoGroup"].RunAnimation("Show");
			};
			Root["BtnCloseTip"].Clicked = delegate {
				Root["InfoGroup"].RunAnimation("Hide");
			};
			btnPlay.Clicked = delegate {
				if (!closed) {
					btnPlay.Enabled = false;
					Root.Tasks.Add(PlaceBetTask());
				}
			};

			LasVegasConfig prize = CityConfigs.GetLVConfig();

			Button[] betButtons = new Button[] {
				Root.Button("BtnBet1"),
				Root.Button("BtnBet2"),
				Root.Button("BtnBet3")
			};
			// BetSelectBar calls UpdateBet on every selection change, so bet and the prize text
			// stay in step with the buttons.
			betSelectBar = new BetSelectBar(betButtons,
				prize.KB00Bets,
				UpdateBet
			);

			Root["BtnClose0Group"].Clicked = delegate {
				BackButton_Clicked();
			};

			Root["BtnClose1"].Clicked = delegate {
				SetScreenState(0);
			};

			Root["BtnCoins"].Clicked = OpenShop;

			scoreGold = new ScoreUpdater(Root["OurCoins"], 1000000000);
			scoreGold.Reset(The.Progress.Gold);
			scoreJackPot = new ScoreUpdater(Root["Screen0"]["JPValue/Value00"], 1000000000);
			scoreJackPotClaim = new ScoreUpdater(Root["Screen0ClaimJackPot"]["Value00"], 1000000000);

			btnPlay.Enabled = true;
			jackPotScreen["BtnClose0"].Clicked = () => {
				Close();
			};
		}

		void UpdateBet()
		{
			// The selected button index is used to index the config bet list directly, so the list
			// must have an entry for every bet button.
			bet = CityConfigs.GetLVConfig().KB00Bets[betSelectBar.selectionIndex];
			(Root["Prize"] as RichText).Text = string.Format("[]Prize: <Coins> </Coins><Value>{0}</Value>", Model.GetPrizeForBet(bet, Model.GetCurrentLevelIndex()));
			Root["BetTitle"].RunAnimation("ChangePrize");
		}

		/// <summary>
		/// Shows three tutorial bubbles in sequence by reusing one TutorialInfo. The seen flag is
		/// saved only after the last bubble closes, so if the dialog closes earlier, the tutorial
		/// runs again on the next visit.
		/// </summary>
		private IEnumerator<object> Screen0TutorialTask()
		{
			yield return 0.5f;

			var info = new TutorialInfo {
				CloseMode = TutorialCloseMode.TapAnywhere,
				Text = "Welcome to {0}".Localize(CasinoNames[0].Localize()),
				CompulsoryShowTime = 0.2f,
				ForcePlacement = TutorialPlacement.Bottom,
				Highlight = TutorialHighlight.None,
				ForceSize = TutorialSize.Big,
				Accent = TutorialAccent.Circle,
				FadeOutSpeed = 3.0f,
				DimMode = TutorialBackgroundDim.Light,
				SamAnimation = Sam.Animation.IdleSmiling,
				UpdateHighlightEveryFrame = true
			};

			var welcomeTutorial = new TutorialScene(info, Layer.DialogTutorial, City.LasVegas);

			welcomeTutorial.ReloadFrame(null);
			while (!welcomeTutorial.Closed) {
				yield return 0;
			}

			info.Text = "Win all the challenges before they expire!".Localize();
			info.ForcePlacement = TutorialPlacement.Top;
			info.DimMode = TutorialBackgroundDim.Dark;
			info.CircleAccentRadius = 120;
			info.CalcTargetPoints = () => new Vector2[] {
				textTimer.CalcPositionInSpaceOf(The.World),
			};

			var timerTutorial = new TutorialScene(info, Layer.DialogTutorial, City.LasVegas);

			timerTutorial.ReloadFrame(null);
			while (!timerTutorial.Closed) {
				yield return 0;
			}

			info.Text = "Select any challenge to start".Localize();
			info.ForcePlacement = TutorialPlacement.Top;
			info.CircleAccentRadius = 200;
			info.CloseMode = TutorialCloseMode.ClickThrough;
			info.ForceInputSource = Root;
			// The button positions are captured once, when this step starts, and are not tracked
			// afterwards.
			var pvs = pvButtons.Select(b => b.GlobalPosition).ToArray();
			info.CalcTargetPoints = () => pvs;

			var challengesTutorial = new TutorialScene(info, Layer.DialogTutorial, City.LasVegas);

			challengesTutorial.ReloadFrame(null);
			while (!challengesTutorial.Closed) {
				yield return 0;
			}

			The.ApplicationData.LVKB00Data.SeenScreen0Tutorial = true;
			The.ApplicationData.Save();
		}

		/// <summary>
		/// Polls every 0.5 s until the screen transition finishes, then shows three tutorial
		/// bubbles for screen 1 and marks the tutorial as seen.
		/// </summary>
		private IEnumerator<object> Screen1TutorialTask()
		{
			while (Root["Window"].IsRunning)
				yield return 0.5f;

			var info = new TutorialInfo() {
				CloseMode = TutorialCloseMode.TapAnywhere,
				Text = "On this screen you can place your bet and choose boosters.".Localize(),
				CompulsoryShowTime = 0.2f,
				ForcePlacement = TutorialPlacement.Bottom,
				Highlight = TutorialHighlight.None,
				ForceSize = TutorialSize.Big,
				Accent = TutorialAccent.None,
				FadeOutSpeed = 3.0f,
				DimMode = TutorialBackgroundDim.Light,
				SamAnimation = Sam.Animation.IdleSmiling,
				UpdateHighlightEveryFrame = true
			};

			var introTutorial = new TutorialScene(info, Layer.DialogTutorial, City.LasVegas);

			introTutorial.ReloadFrame(null);
			while (!introTutorial.Closed) {
				yield return 0;
			}

			info.Text = "The lower winrate the more money you can win".Localize();
			info.CircleAccentRadius = 150;
			info.Accent = TutorialAccent.Circle;
			info.DimMode = TutorialBackgroundDim.Dark;
			info.CalcTargetPoints = () => new [] { Root["WinrateValue"].CalcPositionInSpaceOf(The.World), Root["Prize"].CalcPositionInSpaceOf(The.World) };

			var winrateTutorial = new TutorialScene(info, Layer.DialogTutorial, City.LasVegas);

			winrateTutorial.ReloadFrame(null);
			while (!winrateTutorial.Closed) {
				yield return 0;
			}

			info.Text = "Place your bet and hit play button!".Localize();
			info.CircleAccentRadius = 150;
			info.CloseMode = TutorialCloseMode.ClickThrough;
			info.ForceInputSource = Root["Screen1"];
			info.CalcTargetPoints = () => new Vector2[] {
				Root["BtnBet1"].CalcPositionInSpaceOf(The.World),
				Root["BtnBet2"].CalcPositionInSpaceOf(The.World),
				Root["BtnBet3"].CalcPositionInSpaceOf(The.World),
			};

			var betTutorial = new TutorialScene(info, Layer.DialogTutorial, City.LasVegas);

			betTutorial.ReloadFrame(null);
			while (!betTutorial.Closed) {
				yield return 0;
			}

			The.ApplicationData.LVKB00Data.SeenScreen1Tutorial = true;
			The.ApplicationData.Save();
		}

		/// <summary>
		/// Shows the stored jackpot unless it is already claimed outside claim mode, in which case
		/// it shows 0. It then builds the previews and either jumps to the after-claim screen or
		/// shows the loading text while levels are expired.
		/// </summary>
		void SetupInitialState()
		{
			jackPotGroup.RunAnimation("Def");
			if (!The.Progress.LVKB00Data.JackpotClaimed || claimJackpotMode) {
				scoreJackPot.Reset(The.ApplicationData.LVKB00Data.LastJackPot);
			} else {
				scoreJackPot.Reset(0);
			}
			InitialPVButtonsState();
			SetupPVsAndTimer();
			if (The.Progress.LVKB00Data.JackpotClaimed && !Model.NeedReloadLevelsFromServer() && !claimJackpotMode) {
				SetupAfterJackpotClaimedState(immediate: true);
			} else if (Model.NeedReloadLevelsFromServer() && (!Model.IsAllLevelsCompleted() || !The.Progress.LVKB00Data.JackpotClaimed) && The.ApplicationData.LVKB00Data.PendingReward == null) {
				textTimer.Text = "[8169]Loading...";
			}
		}

		/// <summary>
		/// Clones the spline template so that many flights can run at once. The endpoints are
		/// placed in the clone's space, relative to the spline size, and on stop the clone calls
		/// onFinish and unlinks itself.
		/// </summary>
		void SetupSplineEffect(Widget splineGroup, Widget from, Widget to, string animName = null, Action onFinish = null)
		{
			var parent = splineGroup.Parent;
			splineGroup = splineGroup.DeepCloneFast().AsWidget;
			parent.AddNode(splineGroup);
			splineGroup.Visible = true;
			var fromTransition = from.ParentWidget.CalcTransitionToSpaceOf(splineGroup);
			var toTransition = to.ParentWidget.CalcTransitionToSpaceOf(splineGroup);
			var f = fromTransition * from.Position;
			var t = toTransition * to.Position;
			var splinePart = splineGroup["Spline"];
			splinePart.Find<SplinePoint>("Start").Position = f / splinePart.Size;
			splinePart.Find<SplinePoint>("End").Position = t / splinePart.Size;
			splineGroup.RunAnimation("Start");
			if (animName != null) {
				splineGroup["MarbleGroup"].TryRunAnimation(animName);
			}
			splineGroup.AnimationStopped += () => {
				if (onFinish != null) onFinish();
				splineGroup.Unlink();
			};
		}

		/// <summary>
		/// Drops dropCount clones that fall under gravity and bounce inside dropLayer, then flies
		/// each one to the target. The coroutine finishes once every piece has arrived.
		/// </summary>
		protected IEnumerator<object> FlyRewardHelper(Widget dropLayer, Widget flyWidget, int dropCount, Widget from, Widget to, Action<Widget> onReached, Action onFirstReached, int changeCoinsFrom = -1)
		{
			flyWidget = flyWidget.DeepCloneFast().AsWidget;
			dropLayer.AddNode(flyWidget);
			var marblePrototype = flyWidget["MarbleGroup"].AsWidget;
			bool first = true;
			for (int i = 0; i < dropCount; i++) {
				// Closure creation in for loop can lead to bugs!
				int iClone = i;
				var marble = marblePrototype.DeepCloneFast().AsWidget;
				string animName = null;
				// Pieces at or after changeCoinsFrom play "Coin1"; the default of -1 leaves every
				// piece unchanged.
				if (changeCoinsFrom >= 0 && i >= changeCoinsFrom) {
					animName = "Coin1";
					marble.TryRunAnimation(animName);
				}
				// Start point: the centre of from, moved into dropLayer space, plus up to 30 units
				// of random jitter on each axis.
				var pos = new Vector2(0.5f, 0.5f) * from.Size * from.Scale * from.CalcTransitionToSpaceOf(dropLayer)
					+ new Vector2(Mathf.RandomFloat(-30, 30), Mathf.RandomFloat(-30, 30));
				marble.Position = pos;
				dropLayer.Nodes.Insert(0, marble);
				int bounces = 0;
				float timeBeforeCollect = Mathf.RandomFloat(0.3f, 0.5f);
				var velocity = new Vector2(Mathf.RandomFloat(-520, 520), Mathf.RandomFloat(-350f, -50));
				var ground = dropLayer.Height;
				marble.Updating += delegate (float delta) {
					// 700 units per second squared of downward gravity. A floor bounce scales the
					// velocity by (0.7, -0.4); a side-wall hit scales it by (-0.4, 0.7).
					velocity.Y += 700 * delta;
					pos += velocity * delta;
					marble.Rotation += velocity.X * delta;
					var marbleWidth = marble.Width * marble.Scale.X * 0.5f;
					var marbleHeight = marble.Height * marble.Scale.Y * 0.5f;
					if (pos.Y + marbleHeight > ground && velocity.Y > 0) {
						pos.Y = ground - marbleHeight;
						velocity *= new Vector2(0.7f, -0.4f);
						bounces++;
					}
					if (pos.X - marbleWidth < 0 && velocity.X < 0) {
						pos.X = marbleWidth;
						velocity *= new Vector2(-0.4f, 0.7f);
					}
					if (pos.X + marbleWidth > dropLayer.Width && velocity.X > 0) {
						pos.X = dropLayer.Width - marbleWidth;
						velocity *= new Vector2(-0.4f, 0.7f);
					}
					marble.Position = pos;
					// After more than four floor bounces, a random delay of 0.3 to 0.5 s runs
					// before the piece leaves along the spline and is unlinked.
					if (bounces > 4 && timeBeforeCollect > 0) {
						timeBeforeCollect -= delta;
						if (timeBeforeCollect <= 0) {
							flyWidget["Marble"].Rotation = marble.Rotation;
							SetupSplineEffect(flyWidget, marble, to, animName, delegate {
								if (onReached != null) onReached(to);
								if (first && onFirstReached != null) {
									first = false;
									onFirstReached();
								}
								int randomNumOfSound = iClone % 15 + 1;
								The.SoundManager.PlaySound(string.Format("ResourcesSuckIn/Suck{0}", randomNumOfSound), null, 0, 50, 1, 0.5f);
								// Arrival callbacks all run after the drop loop has ended, so
								// decrementing the captured dropCount is safe and ends the wait
								// loop at zero.
								dropCount--;
							});
							marble.Unlink();
						}
					}
				};
			}
			while (dropCount != 0) {
				yield return null;
			}
		}

		/// <summary>
		/// Switches to the "come back later" screen with its own countdown handler, recorded in
		/// textTimerUpdateHandlers. With immediate set, all previews jump to "Completed".
		/// </summary>
		void SetupAfterJackpotClaimedState(bool immediate = false)
		{
			Root["Window"].RunAnimation("ClaimJackPot");
			jackPotScreen.RunAnimation("ReturnLater");
			UpdateHandler uh = (float dt) => {
				var timeLeft = Model.GetSecondsLeft();
				if (timeLeft < 0) {
					timeLeft = 0;
				}
				var timeStr = Toolbox.GetFormattedTime(TimeSpan.FromSeconds(timeLeft));
				newChallengesTimer.Text = "For new challenges come back in {0}".Localize(timeStr);
			};
			textTimerUpdateHandlers.Add(uh);
			newChallengesTimer.Updating += uh;
			if (immediate) {
				for (int i = 0; i < 4; i++) {
					pvs[i].RunAnimation("Completed");
				}
			}
		}

		void OpenShop()
		{
			if (Shop.Prepare()) {
				The.ApplicationData.StorePage = 0;
				new Shop(City.LasVegas, delegate(Dialog dialog, bool autoExit) {
					RefreshCoins();
				});
			}
		}

		/// <summary>
		/// Builds the booster tracker for the current level. Each pre-level purchase fires two
		/// analytics events that share a payload identifying the level.
		/// </summary>
		private void SetupPreLevelBoosterTracker()
		{
			var modelLevel = The.Progress.LVKB00Data.Levels[Model.GetCurrentLevelIndex()];
			var board = Model.GetBoard(Model.GetCurrentLevelIndex());
			preLevelBoostersTracker = new PreLevelBoostersTracker(this,
				tasks,
				City.LasVegas,
				board.NumArmoredTiles(false, true) > 0,
				board.NumCornerstones(false, false, true),
				(kontagentName, numItems, price) => {
					object payload = new { modelLevel.GUID, modelLevel.SHA1, modelLevel.ID, modelLevel.WinRate, Level = Model.GetCurrentLevelIndex() + 1, Location = "LVKB00" };
					Kontagent.FireEvent(kontagentName, numItems, 0, "economy", "prelevel", "purchase", payload);
					Kontagent.FireEvent(kontagentName, price, 0, "economy", "premium_currency_spend", "item_purchase", payload);
			});
		}
	}
}
