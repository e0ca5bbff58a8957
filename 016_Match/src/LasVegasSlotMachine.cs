/*
 * Runs a three-reel slot machine dialog with three bet buttons. A spin starts the RollTask
 * coroutine, tagged with the dialog, and the tag blocks further spins and closing until the
 * coroutine ends. RollTask charges the bet, or opens the shop if gold is short. It then draws one
 * outcome from the chance table for that button and tells the three Roller widgets where to stop.
 * A win pays the reward, scaled by button, in animated throws. A loss adds the bet to the jackpot
 * pool. Each Roller loops its animation through a "Loop" marker and swaps between two images until
 * a stop is requested.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.ScreensAndDialogs;

namespace Match
{
	public class LasVegasSlotMachine : Dialog
	{
		#region Roller

		/// <summary>
		/// Shows the current face in imgPrimary and the next face in imgSecondary; each time the
		/// animation reaches the Loop marker, OnLoop shifts the faces along, and the marker's
		/// JumpTo target decides whether the roller keeps spinning ("Roll") or ends ("Stop").
		/// </summary>
		private class Roller
		{
            private readonly Widget root;
			private readonly Image imgPrimary;
			private readonly Image imgSecondary;
			private readonly Marker loopMarker;

			private const float AnimationSpeed = 1.5f;

			/// <summary>
			/// A value of -1 means no stop has been requested; Roll resets it to -1.
			/// </summary>
			private int stopRequestItem;
			/// <summary>
			/// When this is 0 or more, the roller makes one extra slowed pass showing this item
			/// before it stops on stopRequestItem.
			/// </summary>
			private int stopSlowTurnItem;
			private int currentItem;

			private readonly AnimatorList rootSelfAnimators;

			public Roller(Widget root_)
			{
                root = root_;
				root.AnimationSpeed = AnimationSpeed;
				rootSelfAnimators = new AnimatorList(root);
				// Animators on the root's own properties are applied at the root's animation time
				// on every update; OnLoop adds speed keys to them for a slow turn.
				root.Updating += delta => rootSelfAnimators.Apply(root.AnimationTime);

				currentItem = -1;
				stopSlowTurnItem = -1;

				imgPrimary = root["Pic02"] as Image;
				imgSecondary = root["Pic01"] as Image;

				loopMarker = root.Markers.Find("Loop");
				loopMarker.CustomAction = OnLoop;

				root.RunAnimation("Stopped");

				// GenItem also records the item in currentItem, so the first rolled face differs
				// from the one shown at rest.
				imgPrimary.Texture = itemTextures[GenItem()];
			}

			public void Roll()
			{
				// The roller keeps looping until Stop or OnLoop changes this target.
				loopMarker.JumpTo = "Roll";
				stopRequestItem = -1;

				imgSecondary.Texture = itemTextures[GenItem()];

				// Clearing the animators and resetting the speed keeps slow-turn speed keys from
				// an earlier spin out of this one.
				rootSelfAnimators.Clear();
				root.AnimationSpeed = AnimationSpeed;
				root.RunAnimation("Roll");
				root["FX"].RunAnimation("Start");
			}

			/// <summary>
			/// With no slow turn, the next loop ends on the requested item; with a slow turn, the
			/// jump target stays "Roll" so one more pass runs, and OnLoop then calls Stop again
			/// with no slow turn.
			/// </summary>
			public void Stop(int itemIdx, int slowTurnItemIdx = -1)
			{
				stopSlowTurnItem = slowTurnItemIdx;

				stopRequestItem = itemIdx;

				if (stopSlowTurnItem < 0) {
					loopMarker.JumpTo = "Stop";
				}
			}

			public bool IsRolling()
			{
				return root.IsRunning;
			}

			private void OnLoop()
			{
				// Once a plain stop is pending, the requested item replaces the primary face
				// directly, so the final face never depends on what was spinning.
				if (stopRequestItem >= 0 && stopSlowTurnItem < 0) {
					imgPrimary.Texture = itemTextures[stopRequestItem];
					currentItem = stopRequestItem;
					return;
				}

				imgPrimary.Texture = imgSecondary.Texture;

				if (stopSlowTurnItem >= 0) {
					imgSecondary.Texture = itemTextures[stopSlowTurnItem];

					// The speed drops from 1.5 to 0.3 within three frames after the Roll marker,
					// holds until the Stop marker, then returns to 1.5 two frames later.
					var rollMarkerFrame = root.Markers.Find("Roll").Frame;
					var stopMarkerFrame = root.Markers.Find("Stop").Frame;
					var animator = rootSelfAnimators["AnimationSpeed"] as Animator<float>;
					animator.Keys.Add(rollMarkerFrame, AnimationSpeed, SimpleKeyFunction.Linear);
					animator.Keys.Add(rollMarkerFrame + 3, 0.3f, SimpleKeyFunction.Steep);
					animator.Keys.Add(stopMarkerFrame, 0.3f, SimpleKeyFunction.Linear);
					animator.Keys.Add(stopMarkerFrame + 2, AnimationSpeed, SimpleKeyFunction.Steep);

					// This clears the slow turn and sets the jump target to "Stop", so the next
					// loop takes the plain-stop branch above.
					Stop(stopRequestItem);
				} else {
					imgSecondary.Texture = itemTextures[GenItem()];
				}
			}

			/// <summary>
			/// Redraws until the item differs from currentItem, so two consecutive generated faces
			/// are never the same.
			/// </summary>
			int GenItem()
			{
				int item;
				do {
					item = Mathf.RandomInt(itemTextures.Length);
				} while (item == currentItem);

				currentItem = item;
				return item;
			}

			/// <summary>
			/// For example, idx 3 formats as ".../SlotMachine/Pic03".
			/// </summary>
			static string GetItemPath(int idx)
			{
				return string.Format("Game/Levels/LasVegas/Data/SlotMachine/Pic{0:00}", idx);
			}

			/// <summary>
			/// The chance and reward index doubles as the texture index: outcome i stops all reels
			/// on texture i.
			/// </summary>
			static readonly ITexture[] itemTextures = new ITexture[] {
				new SerializableTexture(GetItemPath(0)), new SerializableTexture(GetItemPath(1)), new SerializableTexture(GetItemPath(2)),
				new SerializableTexture(GetItemPath(3)), new SerializableTexture(GetItemPath(4)), new SerializableTexture(GetItemPath(5)),
				new SerializableTexture(GetItemPath(6)), new SerializableTexture(GetItemPath(7)), new SerializableTexture(GetItemPath(8)) };
		}

		#endregion

		#region Fields / Construction

		readonly Roller[] rollers;

		readonly City city;
		readonly HUD hud;

		readonly Action onExit;

		readonly LasVegasConfig config;

		readonly ScoreUpdater JackpotScore;

		/// <summary>
		/// Counts wins in this dialog session only and is reset by a loss; the best streak is
		/// stored in progress.
		/// </summary>
		int wonsInARowCount;
		int lastBetIndex;

		/// <summary>
		/// Used only for the outcome draw; reel faces use Mathf.RandomInt.
		/// </summary>
		static readonly Random rng = new Random();

		public LasVegasSlotMachine(Action onExit) : base(@"Game/Levels/LasVegas/SlotMachine", "Show", Layer.Dialog, true, City.LasVegas)
		{
			this.onExit = onExit;
			city = City.LasVegas;
			config = CityConfigs.GetLVConfig();

			((Root["Title"] as IText).OverflowMode) = TextOverflowMode.Minify;

			hud = new HUD(Root["hud"]);
			hud.Root.RunAnimation("Hidden");
			hud.RefreshMoneyAndResources(immediate: true);
			hud.Show();

			// Every per-button array is indexed by spinBtnIdx, which runs 0 to 2, so each must
			// have exactly three entries.
			if (config.LVSlotMachineChanceJackPot.Length != 3 
				|| config.LVSlotMachineChanceMoney1.Length != 3 
				|| config.LVSlotMachineChanceMoney2.Length != 3
				|| config.LVSlotMachineChanceMoney3.Length != 3 
				|| config.LVSlotMachineChanceMoney4.Length != 3 
				|| config.LVSlotMachineChanceMoney5.Length != 3 
				|| config.LVSlotMachineChanceHat.Length != 3
				|| config.LVSlotMachineChanceDiamond.Length != 3 
				|| config.LVSlotMachineChanceBrick.Length != 3) {
				throw new Exception("All casino chances must contain three values (one for each spin button)");
			}

			if (config.LVSlotMachineSpinButtonBets.Length != 3) {
				throw new Exception("CasinoSpinButtonBets must contain three values (one for each spin button)");
			}

			JackpotScore = new ScoreUpdater(Root["Value00"]);

			// The jackpot shows the base reward plus the bets collected from losing spins.
			Root["Value00"].Text = (config.LVSlotMachineRewardJackPot + The.Progress.LVKB01Data.CurrentJackpotValue).Localize();
			JackpotScore.Set(config.LVSlotMachineRewardJackPot + The.Progress.LVKB01Data.CurrentJackpotValue, true);
			Root["Value01"].Text = config.LVSlotMachineRewardMoney1.Localize();
			Root["Value02"].Text = config.LVSlotMachineRewardMoney2.Localize();
			Root["Value03"].Text = config.LVSlotMachineRewardMoney3.Localize();
			Root["Value04"].Text = config.LVSlotMachineRewardMoney4.Localize();
			Root["Value05"].Text = config.LVSlotMachineRewardMoney5.Localize();
			// The resource labels show the values for the third button.
			Root["Value06"].Text = config.LVSlotMachineRewardHat[2].Localize();
			Root["Value07"].Text = config.LVSlotMachineRewardDiamond[2].Localize();
			Root["Value08"].Text = config.LVSlotMachineRewardBrick[2].Localize();

			Root["BtnCancel"].Clicked = Cancel_Clicked;

			rollers = new Roller[] { new Roller(Root["Roller01"]), new Roller(Root["Roller02"]), new Roller(Root["Roller03"]) };

			for (int i = 0; i < 3; ++i) {
				int ii = i;
				// ii copies the loop variable so that each handler keeps its own button index.
				Root[string.Format("BtnSpin0{0}Group", ii + 1)]["BtnSpin"].Clicked = delegate {
					if (Root.Tasks.AnyTagged(this)) {
						return;
					}

					LastBetIndex = ii;
					Root.Tasks.Add(RollTask(ii), this);
				};
			}

			UpdateSpinButtonsState();

			// Set after the handlers are wired so that the first button starts highlighted.
			LastBetIndex = 0;

			Root["BtnLever"].Clicked = delegate {
				if (Root.Tasks.AnyTagged(this)) {
					return;
				}

				Root.Tasks.Add(RollTask(LastBetIndex), this);
			};

			The.Application.OrientationChanged += OrientationChanged;
		}

		int LastBetIndex
		{
			get { return lastBetIndex; }
	
			set {
				lastBetIndex = value;
				for (int i = 0; i < 3; ++i) {
					Root["BtnSpin0" + (i + 1) + "Group/Highlight"].TryRunAnimation(i == lastBetIndex ? "Start" : "Stop");
				}
			}
		}

		protected override bool HandleAndroidBackButton()
		{
			Cancel_Clicked();
			return true;
		}

		void Cancel_Clicked()
		{
			// Closing is ignored while a spin task is running, so a spin is never cut off before
			// its payout.
			if (Root.Tasks.AnyTagged(this)) {
				return;
			}

			onExit.SafeInvoke();
			Close();
		}

		void UpdateSpinButtonsState()
		{
			for (int i = 0; i < 3; ++i) {
				Root[string.Format("BtnSpin0{0}Group", i + 1)]["BtnSpin"]["Price"].Text = config.LVSlotMachineSpinButtonBets[i].Localize();
			}
		}

		void AddReward(int resIdx, int reward)
		{
			// Indexes 0 to 5 (jackpot and the five money tiers) pay gold and count toward coins
			// won; 6 to 8 pay city resources.
			if (0 <= resIdx && resIdx <= 5) {
				The.Progress.Gold += reward;
				The.Progress.LVKB01Data.CoinsWonCount += reward;
				return;
			}

			switch (resIdx) {
				case 6:
					The.Progress.GetCityData(City.LasVegas).ScienceResources += reward;
					break;

				case 7:
					The.Progress.GetCityData(City.LasVegas).ArtResources += reward;
					break;

				case 8:
					The.Progress.GetCityData(City.LasVegas).TechResources += reward;
					break;

				default:
					throw new ArgumentOutOfRangeException("resIdx");
			}
		}

		#endregion

		System.Collections.Generic.IEnumerator<object> RollTask(int spinBtnIdx)
		{
			var chancesFactor = 1.0f;

			// A 24-hour window starts at the first win. Once the window has passed, it is cleared.
			// Inside the window, reaching the daily winnings limit scales every chance by the drop
			// factor; for example, a factor of 0.5 halves each chance, which raises the chance of
			// a loss.
			if (The.Progress.StartedUsingSlotMachineTimeStamp != null) {
				var timeDiff = TimeServer.GetTime() - The.Progress.StartedUsingSlotMachineTimeStamp.Value;

				if (timeDiff.TotalHours >= 24) {
					The.Progress.StartedUsingSlotMachineTimeStamp = null;
					The.Progress.WonCoinsInSlotMachineSinceThen = 0;
				} else if (The.Progress.WonCoinsInSlotMachineSinceThen >= config.LVSlotMachineDropChancesAfterWinningAmountPerDay) {
					chancesFactor = config.LVSlotMachineDropChancesFactor;
				}
			}

			var bet = config.LVSlotMachineSpinButtonBets[spinBtnIdx];

			if (The.Progress.Gold >= bet) {
				The.Progress.Gold -= bet;
				hud.SubtractCoins(bet);
				The.ApplicationData.Save();
				Root.Tasks.Add(OnGoldChanged());
				UpdateSpinButtonsState();
			} else if (Toolbox.AllowContextSensitiveIAPs(Toolbox.CSIAPType.Coins)) {
				var shopResult = 0;

				IEnumerator<object> onGoldChanged = null;
				ShopBuilder.CheckIfReadyAndContinue(() => {
					ShopCompact.ShowOrDefault(city, bet, (sender, auto) => {
						shopResult = 1;
						if (auto && The.Progress.Gold >= bet) {
							The.Progress.Gold -= bet;
							The.ApplicationData.Save();
							UpdateSpinButtonsState();
							shopResult = 2;
						}
						onGoldChanged = OnGoldChanged();
					}, null, true);
				});

				while (onGoldChanged == null) {
					yield return 0;
				}

				yield return onGoldChanged;

				while (shopResult == 0) {
					yield return 0;
				}

				if (shopResult == 1) {
					yield break;
				}
			} else {
				hud.NotEnoughCoins();
				yield break;
			}

			The.Progress.LVKB01Data.GamesPlayedCount++;

			AnimWinState("Def");

			var btn = Root[string.Format("BtnSpin0{0}Group", spinBtnIdx + 1)]["BtnSpin"] as Button;
			btn.Enabled = false;

			var chances = new float[] {
				config.LVSlotMachineChanceJackPot[spinBtnIdx] * chancesFactor,
				config.LVSlotMachineChanceMoney1[spinBtnIdx] * chancesFactor,
				config.LVSlotMachineChanceMoney2[spinBtnIdx] * chancesFactor, 
				config.LVSlotMachineChanceMoney3[spinBtnIdx] * chancesFactor,
				config.LVSlotMachineChanceMoney4[spinBtnIdx] * chancesFactor, 
				config.LVSlotMachineChanceMoney5[spinBtnIdx] * chancesFactor, 
				config.LVSlotMachineChanceHat[spinBtnIdx] * chancesFactor, 
				config.LVSlotMachineChanceDiamond[spinBtnIdx] * chancesFactor, 
				config.LVSlotMachineChanceBrick[spinBtnIdx] * chancesFactor
			};

			int[] itemRewards = new int[] {
				config.LVSlotMachineRewardJackPot + The.Progress.LVKB01Data.CurrentJackpotValue,
				config.LVSlotMachineRewardMoney1,
				config.LVSlotMachineRewardMoney2,
				config.LVSlotMachineRewardMoney3,
				config.LVSlotMachineRewardMoney4,
				config.LVSlotMachineRewardMoney5,
				config.LVSlotMachineRewardHat[spinBtnIdx],
				config.LVSlotMachineRewardDiamond[spinBtnIdx],
				config.LVSlotMachineRewardBrick[spinBtnIdx]
			};

			int chooseItem = -1;
			// r lies in [0, 100), and cumulative sums pick the item. With chances 1, 5, 10 and r =
			// 4.2, the sum after index 1 is 6, which exceeds 4.2, so item 1 wins. If r is at or
			// above the total, chooseItem stays -1, which is a loss.
			var r = rng.NextDouble() * 100.0;
			double chSum = 0;

			for (int i = 0; i < chances.Length; ++i) {
				chSum += chances[i];

				if (chSum > 100) {
					Logger.Write(LogLevel.Warning, "(LasVegas) Sum of chances in casino is higher than 100%!");
				}

				if (r < chSum) {
					chooseItem = i;
					break;
				}
			}

			var rollerStopValues = new int[3];
			if (chooseItem >= 0) {
				rollerStopValues[0] = chooseItem;
				rollerStopValues[1] = chooseItem;
				rollerStopValues[2] = chooseItem;
			} else {
				// Faces are redrawn until the three are not all equal, so a loss never shows a
				// matching triple.
				do {
					rollerStopValues[0] = Mathf.RandomInt(chances.Length);
					rollerStopValues[1] = Mathf.RandomInt(chances.Length);
					rollerStopValues[2] = Mathf.RandomInt(chances.Length);
				} while (rollerStopValues[0] == rollerStopValues[1]
					&& rollerStopValues[0] == rollerStopValues[2]);
			}

			Root["Lever"].RunAnimation("Start");

			yield return 0.5f;

			rollers[0].Roll();
			rollers[1].Roll();
			rollers[2].Roll();

			int slowTurnForLastRoll = -1;
			yield return 2.2f;

			rollers[0].Stop(rollerStopValues[0]);
			yield return 0.7f;

			rollers[1].Stop(rollerStopValues[1]);
			yield return 0.7f;

			rollers[2].Stop(rollerStopValues[2], slowTurnForLastRoll);

			// Only the last roller is polled, because it is the last one told to stop.
			while (rollers[2].IsRolling()) {
				yield return 0;
			}

			if (chooseItem >= 0) {
				if (chooseItem == 0) {
					AnimWinState("WinJackPot");
				} else if (chooseItem > 0) {
					AnimWinState("Win");
				}

				// The button multiplies the base reward; for example, a base of 100 on the third
				// button (index 2) credits 300.
				var reward = itemRewards[chooseItem] * (spinBtnIdx + 1);
				AddReward(chooseItem, reward);

				// The first win starts the daily window used for the chance drop.
				if (The.Progress.StartedUsingSlotMachineTimeStamp == null) {
					The.Progress.StartedUsingSlotMachineTimeStamp = TimeServer.GetTime();
					The.Progress.WonCoinsInSlotMachineSinceThen = 0;
				}

				The.Progress.WonCoinsInSlotMachineSinceThen += reward;

				The.ApplicationData.Save();
				UpdateSpinButtonsState();

				string[] itemAnims = new string[] { "JackPot", "Money1", "Money2", "Money3", "Money4", "Money5", "Hat", "Diamond", "Brick" };

				if (chooseItem > 0) {
					Root["Win" + itemAnims[chooseItem]].RunAnimation("Start");
				}

				var rw = Root["Reward" + (spinBtnIdx + 1)];
				// When the reward widget has this item's animation, the payout is shown in throws.
				// The full amount is credited, then spinBtnIdx base amounts are taken back and
				// re-added one per throw. For base 100 on index 2 that gives +300, then -200, then
				// +100 twice, for a net of 300.
				if (rw.TryRunAnimation(itemAnims[chooseItem])) {

					var numExtraThrows = spinBtnIdx;

					if (numExtraThrows > 0) {
						AddReward(chooseItem, -itemRewards[chooseItem] * numExtraThrows);
					}

					yield return OnGoldChanged();

					yield return rw;

					while (numExtraThrows > 0) {
						yield return 0.5f;
						rw.RunAnimation(itemAnims[chooseItem]);
						AddReward(chooseItem, itemRewards[chooseItem]);
						yield return OnGoldChanged();
						yield return rw;
						--numExtraThrows;
					}

				} else {
					yield return OnGoldChanged();
				}

				yield return 0.5f;

				// Winning the jackpot empties the collected pool and rolls the display back to the
				// base reward.
				if (chooseItem == 0) {
					The.Progress.LVKB01Data.JackpotsWonCount++;
					The.Progress.LVKB01Data.CurrentJackpotValue = 0;
					JackpotScore.RollTo(config.LVSlotMachineRewardJackPot);
				}

				wonsInARowCount++;

				if (wonsInARowCount > The.Progress.LVKB01Data.WonInARowTimesCount) {
					The.Progress.LVKB01Data.WonInARowTimesCount = wonsInARowCount;
				}
			} else {
				// On a loss, the bet is added to the jackpot pool only after the coin effect
				// finishes.
				Root["CoinFlyToJackPotFX"].RunAnimation("Start0" + (spinBtnIdx + 1));
				Root["CoinFlyToJackPotFX"].Visible = true;

				while (Root["CoinFlyToJackPotFX"].IsRunning) {
					yield return 0.0f;
				}

				The.Progress.LVKB01Data.CurrentJackpotValue += bet;
				JackpotScore.RollTo(config.LVSlotMachineRewardJackPot + The.Progress.LVKB01Data.CurrentJackpotValue);
				wonsInARowCount = 0;
			}

			// The button is disabled only after payment, so the early exits above never leave it
			// disabled.
			btn.Enabled = true;
		}

		#region Gui

		public override void Close()
		{
			// Unsubscribes so that a closed dialog no longer reacts to rotation.
			The.Application.OrientationChanged -= OrientationChanged;
			base.Close();
		}

		void OrientationChanged()
		{
			AdjustInterfaceSize();
		}

		/// <summary>
		/// TryRunAnimation lets parts without the named animation be skipped; RollTask calls this
		/// with "Def" before each spin to reset the win effects.
		/// </summary>
		void AnimWinState(string animName)
		{
			Root["Firework01"].TryRunAnimation(animName);
			Root["Rollers"].TryRunAnimation(animName);
			Root["Top"].TryRunAnimation(animName);
		}

		/// <summary>
		/// Waits for any HUD animation, refreshes money, waits for the counters to finish rolling,
		/// pauses 0.3, then waits for the HUD again before the caller continues.
		/// </summary>
		IEnumerator<object> OnGoldChanged()
		{
			while (hud.Root.IsRunning) {
				yield return 0;
			}

			hud.RefreshMoneyAndResources();

			while (hud.Rolling()) {
				yield return 0;
			}

			yield return 0.3f;

			while (hud.Root.IsRunning) {
				yield return 0;
			}
		}

		#endregion

	}
}
