/*
 * Runs a ten-sector prize wheel dialog whose main prize is set by loseSpecificReward, and moves it
 * through a state machine driven by Update every frame. Spin sets a deceleration, which is either
 * aimed at a chosen sector or random. When the speed reaches zero, WheelStopped maps the sector to
 * a reward, shows it, records the use time in The.Progress and locks the wheel. That stored use
 * time is the shared state. GetSecondsToUnlock reads it to run the recharge countdown, while coin
 * purchases and rewarded videos clear it so the next Update unlocks the wheel. ExitClick then
 * grants or forfeits the reward and closes through onOk or onCancel, passing the coins spent on
 * recharges.
 */
using System;
using System.Collections.Generic;
using Lime;
using RainbowDash;
using static Match.DataTracking;
using TravelMatch.Types.Components;
using Match.Advertisement;

namespace Match
{
	public class WheelOfFortune : Dialog
	{
		/// <summary>
		/// Static and shared by every wheel; the cheat menu can swap it. Speed, decelerations,
		/// recharge time and costs are read from it at the moment of use, so a swap affects open
		/// wheels too.
		/// </summary>
		public static IWheelOfFortuneConfig Config { get; private set; } = new DefaultWheelOfFortuneConfig();

		public delegate void KontagentHandler(int value, string details1, string details2, string details3, string optionalReward);

		/// <summary>
		/// Normal cycle: Rotating (idle spin, Spin allowed) → Stopping (decelerating) → Locking
		/// (reward shown, waiting for animations) → Locked (recharge countdown) → Rotating once
		/// GetSecondsToUnlock turns negative.
		/// </summary>
		public enum State
		{
			Rotating,
			Stopping,
			Locking,
			Locked
		};

		/// <summary>
		/// Registers debug entries that replace the static Config or flip Enabled on the
		/// reward-config singletons.
		/// </summary>
		public static void AddCheatSection(Menu menu)
		{
			var wheelSection = menu.Section("WheelOfFortune");
			var configsSection = wheelSection.SubSection("Configs");
			configsSection.Item("Default", () => Config = new DefaultWheelOfFortuneConfig(), supportedPlatforms: Platform.All);
			configsSection.Item("Cheat", () => Config = new CheatWheelOfFortuneConfig(), supportedPlatforms: Platform.All);

			var movesConfig = MovesWheelOfFortuneRewardConfig.Instance;
			wheelSection.CheckBox("Moves mode enabled", () => movesConfig.Enabled, () => movesConfig.Enabled = !movesConfig.Enabled, supportedPlatforms: Platform.All);
			
			var timeBombConfig = TimeBombWheelOfFortuneRewardConfig.Instance;
			wheelSection.CheckBox("TimeBomb mode enabled", () => timeBombConfig.Enabled, () => timeBombConfig.Enabled = !timeBombConfig.Enabled, supportedPlatforms: Platform.All);
			
			var timeConfig = TimeWheelOfFortuneRewardConfig.Instance;
			wheelSection.CheckBox("Time mode enabled", () => timeConfig.Enabled, () => timeConfig.Enabled = !timeConfig.Enabled, supportedPlatforms: Platform.All);
		}

		protected override bool DisableBackgroundRendering => true;
		protected override bool DisableBackgroundUpdating => true;
		/// <summary>
		/// The results array built in the constructor has ten entries and is indexed by sector, so
		/// an override must not exceed that length.
		/// </summary>
		protected virtual int Sectors => 10;

		protected Action<WheelOfFortuneReward, int, int> onOk;
		protected Action<int> onCancel;
		protected City city;
		protected bool buildingRushActive;

		protected int score;
		protected int level;
		protected int subLevel;
		protected bool isHard;
		protected bool eocTournamentLevel;
		protected int art;
		protected int tech;
		protected int science;
		protected int bingoBalls;
		protected bool rewardVideoWatched;
		
		protected WheelOfFortuneReward loseSpecificReward;

		/// <summary>
		/// Dialogs that Close makes visible again; Close also empties the list.
		/// </summary>
		private readonly List<DialogComponent> savedDialogs = new List<DialogComponent>();

		protected State state = State.Rotating;
		/// <summary>
		/// Set as soon as an exit starts, so repeated clicks, skips and video requests are ignored;
		/// ShowCloseConfirmation clears it if the player backs out.
		/// </summary>
		protected bool closed;
		/// <summary>
		/// Degrees per second squared that Update subtracts from rotationSpeed while Stopping.
		/// </summary>
		protected float decelerationSpeed;
		protected Widget wheel;
		/// <summary>
		/// Null until the wheel stops; UnlockWheel clears it again, which forfeits an unclaimed
		/// prize.
		/// </summary>
		protected WheelOfFortuneReward? reward;
		/// <summary>
		/// Coins spent on skipping the recharge, passed to both onOk and onCancel.
		/// </summary>
		protected int spentOnRecharges;
		protected float rotationSpeed;

		private ScoreUpdater goldCounter;
		protected float tickSoundTimer = 0;

		/// <summary>
		/// Stays -1 unless an ExtraMoves prize sets it; it is the third onOk argument.
		/// </summary>
		protected int rewardAmount = -1;

		private Task rewardedVideoTask;

		/// <summary>
		/// Set from the debug menu. Spin aims at its sector; WheelStopped hands it out if it is
		/// still set.
		/// </summary>
		private WheelOfFortuneReward? forcedNextReward;

		/// <summary>
		/// When set, the vouchers sector shows a life item and a Vouchers result is turned into
		/// Life.
		/// </summary>
		private readonly bool suppressVouchers;
		protected readonly bool vouchersEnabled;
		/// <summary>
		/// Maps sector index to reward; index 0 is the sector under the pointer at rotation 0.
		/// </summary>
		private readonly WheelOfFortuneReward[] results;

		private IText rewardClaimText;

		/// <summary>
		/// Replaces the OK button title when a life is won; defaultRewardText holds the previous
		/// title so the next stop can restore it.
		/// </summary>
		private string lifeRewardSpecialText;
		private string defaultRewardText;


		/// <summary>
		/// Only loads the scene. Callers must assign the context fields before calling Initialize,
		/// because Initialize reads eocTournamentLevel.
		/// </summary>
		protected WheelOfFortune(string scenePath = "Shell/WheelOfFortune") : base(scenePath, "Show", Layer.Dialog)
		{
		}

		/// <summary>
		/// Binds the buttons and the per-frame Update, starts at a random angle and picks the
		/// starting state from the stored recharge timer.
		/// </summary>
		protected void Initialize()
		{
			goldCounter = new ScoreUpdater(Root["CoinsAmount"], 0);
			wheel = Root["WheelRotated"];
			rewardClaimText = Root["BtnOk/Title"] as IText;
			Root["BtnOk"].Clicked = OkClick;
			Root["BtnCancel"].Clicked = () => ExitClick(true);
			Root["BtnSpin"].Clicked = Spin;
			Root["BtnSkip"].Clicked = SkipConfirmation;
			Root.Updating += Update;
			
			UpdateRechargeCost(Config.RechargeSkipCostCoins);
			RefreshResources();
			WheelRotation = Mathf.RandomFloat(0, 360);
			// A value of 0 or more means the last use is still recharging; -1 means the wheel is
			// free.
			if (GetSecondsToUnlock() >= 0)
			{
				state = State.Locked;
				LockWheel();
			}
			else
			{
				state = State.Rotating;
				// Delay before the first tick sound.
				tickSoundTimer = 0.3f;
			}
			SetupRewardedVideo();
			if (eocTournamentLevel) {
				Toolbox.ApplyEoCTournamentDecoration(Root);
			}
		}

		protected virtual void LockWheel()
		{
			Root["Win"].RunAnimation("Locked");
			Root["CoinsAndVouchers"].RunAnimation(vouchersEnabled ? "Show" : "ShowOnlyCoins");
		}

		/// <summary>
		/// Clearing reward here means a prize not claimed before the recharge ends is lost.
		/// </summary>
		protected virtual void UnlockWheel()
		{
			Root["BigRoundGroup"].RunAnimation("Fill");
			Root["Win"].RunAnimation("Unlock");
			Root["CoinsAndVouchers"].RunAnimation(vouchersEnabled ? "Hide" : "HideOnlyCoins");
			if (reward != null)
			{
				Root["RewardGroup"].RunAnimation("Hide");
				reward = null;
			}
		}

		/// <summary>
		/// Warns only when a real prize is pending. Skipping clears the use time, so the next
		/// Update calls UnlockWheel, which drops the reward.
		/// </summary>
		private void SkipConfirmation()
		{
			if (reward != null && reward != WheelOfFortuneReward.Nothing) {
				new Confirmation("[23705]You'll lose your reward if you skip the timer! Are you sure you want to do it right now?", Skip, cancelButtonVisible: false);
			}
			else {
				Skip();
			}
		}

		/// <summary>
		/// Same warning as SkipConfirmation, for the video route, which also ends in UnlockWheel.
		/// </summary>
		private void RewardedVideoConfirmation()
		{
			if (reward != null && reward != WheelOfFortuneReward.Nothing) {
				new Confirmation("[23705]You'll lose your reward if you skip the timer! Are you sure you want to do it right now?", RewardedVideoSkip, cancelButtonVisible: false);
			}
			else {
				RewardedVideoSkip();
			}
		}

		/// <summary>
		/// Starts a new ad task only when none is running; Advance(0) runs its first step
		/// immediately.
		/// </summary>
		private void RewardedVideoSkip() {
			if (closed)
			{
				return;
			}
			if (rewardedVideoTask == null || rewardedVideoTask.Completed) {
				rewardedVideoTask = Root.Tasks.Add(ButtonRewardedVideoClicked());
				rewardedVideoTask.Advance(0);
			}
		}

		/// <summary>
		/// Stores the level context, runs Initialize, then builds the sector table, restyles the
		/// prize sectors, swaps the vouchers item if passports are suppressed and wires up the odds
		/// button.
		/// </summary>
		public WheelOfFortune(
			City city,
			WheelOfFortuneReward loseSpecificReward,
			Action<WheelOfFortuneReward, int, int> onOk,
			Action<int> onCancel,
			bool buildingRushActiveOnLevel,
			int score,
			int level,
			int subLevel,
			bool isHard = false,
			bool eocTournamentLevel = false,
			int art = 0,
			int tech = 0,
			int science = 0,
			bool rewardVideoWatched = false,
			string lifeRewardSpecialText = null
		) : this("Shell/WheelOfFortune")
		{
			this.onOk = onOk;
			this.onCancel = onCancel;
			this.city = city;
			this.score = score;
			this.level = level;
			this.subLevel = subLevel;
			this.isHard = isHard;
			this.eocTournamentLevel = eocTournamentLevel;
			this.art = art;
			this.tech = tech;
			this.science = science;
			this.rewardVideoWatched = rewardVideoWatched;
			this.loseSpecificReward = loseSpecificReward;
			this.lifeRewardSpecialText = lifeRewardSpecialText;
			this.buildingRushActive = buildingRushActiveOnLevel;

			Initialize();

			vouchersEnabled = Toolbox.IsTravellingEnabled() && !The.Progress.ShouldSuppressPassports();

			// Picks the animation used on the sectors holding loseSpecificReward; any reward other
			// than ColdFusion or ExtraTime uses the Moves look.
			string suffix;
			if (loseSpecificReward == WheelOfFortuneReward.ColdFusion) {
				suffix = "ColdFusion";
			}
			else if (loseSpecificReward == WheelOfFortuneReward.ExtraTime) {
				suffix = "Time";
			}
			else {
				suffix = "Moves";
			}

			// Sectors 0 and 4 hold the specific prize, 2 holds vouchers, 6 and 8 hold a life, and
			// every odd sector holds Nothing. Free spins aim at sector 0.
			results = new[]
			{
				loseSpecificReward,
				WheelOfFortuneReward.Nothing,
				WheelOfFortuneReward.Vouchers,
				WheelOfFortuneReward.Nothing,
				loseSpecificReward,
				WheelOfFortuneReward.Nothing,
				WheelOfFortuneReward.Life,
				WheelOfFortuneReward.Nothing,
				WheelOfFortuneReward.Life,
				WheelOfFortuneReward.Nothing
			};
			for (var i = 0; i < Sectors; i++)
			{
				if (results[i] == loseSpecificReward)
				{
					// Scene items are numbered from 1, so sector i is Item{i+1}.
					Root["Item{0}Group", i + 1].RunAnimation(suffix);
				}
			}

			if (The.Progress.ShouldSuppressPassports()) {
				suppressVouchers = true;
				// Item3 is sector index 2, the vouchers sector. The replacement takes its id so
				// WheelRotation and the effect lookup in WheelStopped still find it.
				wheel["Item3"].Unlink();
				var replacement = wheel["Item3_life_replacement"];
				replacement.Id = "Item3";
				replacement.Visible = true;
			}

			var oddsButton = Root["BtnOddsTip"];
			((IText)oddsButton["Text1"]).OverflowMode = TextOverflowMode.Minify;
			oddsButton.Visible = The.Config.PrizeOddsForWheelOfFortuneEnabled != 0;
			oddsButton.Clicked = () => new OddsInfoDialog(results, loseSpecificReward);
		}

		/// <summary>
		/// Claiming a life leaves the level, so an exit confirmation is shown first whenever the
		/// event manager asks for one, or when art/tech/science were collected, a video was watched
		/// or a streak city is past level 0.
		/// </summary>
		private void OkClick()
		{
			if (reward == WheelOfFortuneReward.Life &&
			    (The.EventManager.NeedToShowExitConfirmation(city, level, subLevel) ||
			     art + tech + science > 0 ||
			     rewardVideoWatched ||
			     (level >= 1 && city.IsStreakEventCity())))
			{
				// Declared before assignment so the lambdas can reference the dialog they belong
				// to.
				ExitConfirmation confirmation = null;
				confirmation = new ExitConfirmation(() =>
					{
						confirmation.Close();
						ExitClick(false);
					},
					() => confirmation.Close(),
					city,
					level, -1, isHard, eocTournamentLevel, null, false, art, tech, science, 0, rewardVideoWatched);
				confirmation.TryToggleNewUI();
			}
			else
			{
				ExitClick(false);
			}
		}

		/// <summary>
		/// Acts only while Rotating, when rotationSpeed equals Config.Speed. For each
		/// specific-reward type, the first two spins recorded in Progress (counter 0→1, then 1→2)
		/// are aimed at sector 0; later spins use a forced target or a random deceleration.
		/// </summary>
		protected virtual void Spin()
		{
			if (!closed && state == State.Rotating)
			{
				state = State.Stopping;
				Root["BigRoundGroup"].RunAnimation("Use");
				if (loseSpecificReward == WheelOfFortuneReward.ExtraMoves && The.Progress.FreeTurnsOnWheelCount < 2)
				{
					The.Progress.FreeTurnsOnWheelCount++;
					decelerationSpeed = CalcDecelerationToStopAt(0);
					return;
				}
				if (loseSpecificReward == WheelOfFortuneReward.ExtraTime && The.Progress.FreeTimeOnWheelCount < 2)
				{
					The.Progress.FreeTimeOnWheelCount++;
					decelerationSpeed = CalcDecelerationToStopAt(0);
					return;
				}
				if (loseSpecificReward == WheelOfFortuneReward.ColdFusion && The.Progress.FreeColdFusionOnWheelCount < 2)
				{
					The.Progress.FreeColdFusionOnWheelCount++;
					decelerationSpeed = CalcDecelerationToStopAt(0);
					return;
				}

				if (forcedNextReward != null)
				{
					// Spin clears a forced reward that is found in results, so WheelStopped then
					// reads results[sector]. One that is not found stays set and is handed out
					// directly.
					var index = results.IndexOf(forcedNextReward.Value);
					if (index != -1)
					{
						forcedNextReward = null;
						decelerationSpeed = CalcDecelerationToStopAt(index);
						return;
					}
				}
				else
				{
					decelerationSpeed = Mathf.RandomFloat(Config.StopDecelerationMin, Config.StopDecelerationMax);
					return;
				}
			}
			else if (state == State.Locked)
			{
				// Pressing spin in any state other than Rotating or Locked does nothing.
				new Confirmation("[2577]You must wait for the wheel to re-charge before using!", null);
			}
		}

		/// <summary>
		/// The cost comes from the remaining time; a cost of 0 means the wheel is already unlocked.
		/// Without enough gold, the not-enough animation plays and a shop is offered.
		/// </summary>
		protected void Skip()
		{
			if (closed) {
				return;
			}
			var unlockCost = GetUnlockCost(GetSecondsToUnlock());
			if (unlockCost <= 0) {
				return;
			}
			if (The.Progress.Gold >= unlockCost)
			{
				SkipRecharge(unlockCost);
			}
			else
			{
				Root.Tasks.Add(OpenShopLackTask).Advance(0);
			}
		}

		/// <summary>
		/// The LockingFrame is held only while the animation plays. The cost is recomputed inside
		/// each callback because time passes while the shop is open.
		/// </summary>
		private IEnumerator<object> OpenShopLackTask()
		{
			using (new LockingFrame(The.World, "OpenShopLackTask")) {
				yield return Root.RunAnimation("NotEnoughAni", "NotEnoughAni");
			}
			if (!Toolbox.AllowContextSensitiveIAPs(Toolbox.CSIAPType.Coins)) {
				new AlertDialog("[6492]Not enough coins.");
			}
			else {
				ShopBuilder.CheckIfReadyAndContinue(() =>
				{
					var cost = GetUnlockCost(GetSecondsToUnlock());
					if (cost > 0)
					{
						CompactShopBuilder.ShowCoinsOrDefault(
							city, Config.RechargeSkipCostCoins,
							(sender, auto) =>
							{
								cost = GetUnlockCost(GetSecondsToUnlock());
								// Skips only on an automatic purchase, and only if the timer is
								// still running and the gold now covers the cost.
								if (auto && cost > 0 && The.Progress.Gold >= cost)
								{
									SkipRecharge(cost);
								}
							},
							"wof_skip_cooldown");
					}
				});
			}
		}

		/// <summary>
		/// Drives the state machine, wheel motion, tick sounds and button states. Delta is capped
		/// at 0.06 s so a long frame cannot jump the rotation or skip past the stop.
		/// </summary>
		private void Update(float delta)
		{
			delta = Mathf.Min(delta, 0.06f);
			if (state == State.Locked)
			{
				var secondsToUnlock = GetSecondsToUnlock();
				if (secondsToUnlock >= 0)
				{
					Root["Timer"].Text = Toolbox.GetFormattedTime((long) secondsToUnlock, true);
					// Fill is the elapsed fraction; for example, 150 s left of a 600 s recharge
					// gives 0.75.
					Toolbox.SetProgressBar(
						Root["BigRoundGroup"],
						"Progress", "Fill",
						1 - secondsToUnlock / (double) Config.RechargeTime
					);
					UpdateRechargeCost(GetUnlockCost(secondsToUnlock));
				}
				else
				{
					state = State.Rotating;
					tickSoundTimer = 0.1f;
					UnlockWheel();
				}
			}
			else if (state == State.Rotating)
			{
				rotationSpeed = Config.Speed;
			}
			else if (state == State.Stopping && rotationSpeed > 0.0f)
			{
				// Linear slowdown: 720°/s at 240°/s² stops after 3 s. WheelStopped changes the
				// state to Locking, so it runs once per spin.
				rotationSpeed -= delta * decelerationSpeed;
				if (rotationSpeed <= 0.0f)
				{
					rotationSpeed = 0.0f;
					WheelStopped();
				}
			}

			if (state == State.Rotating || state == State.Stopping)
			{
				tickSoundTimer = tickSoundTimer - delta;
				if (tickSoundTimer <= 0)
				{
					The.SoundManager.PlaySound("WheelSpinLoop", null, 0, 50, 1, 0.5f, 1);
					// The speed ratio (0..1) moves the next tick delay between 0.8 and 0.12 s
					// through Mathf.Lerp, so ticks come faster while the wheel spins fast.
					float value = (rotationSpeed / Config.Speed).Clamp(0, 1);
					tickSoundTimer = Mathf.Lerp(value, 0.8f, 0.12f);
				}
			}

			WheelRotation = Toolbox.NormalizeRotation(WheelRotation + rotationSpeed * delta);
			// By operator precedence this reads Rotating || (Locked && no reward) || reward
			// present. Cancel is therefore hidden only while Stopping, when reward is still null.
			Root.Find<Button>("BtnCancel").Visible = state == State.Rotating || state == State.Locked && reward == null || reward != null;
			Root["BtnSkip"]["Btn"].SwitchAnimation("Minus");
			Root.Find<Button>("BtnSpin").Enabled = state == State.Rotating;

			goldCounter.Set(The.Progress.Gold);

			// Cheat key Q resets the free extra-moves spin counter.
			if (Globals.CheatsEnabled && Root.Input.WasKeyPressed(Key.Q))
			{
				The.Progress.FreeTurnsOnWheelCount = 0;
			}
		}

		/// <summary>
		/// Adds one entry per WheelOfFortuneReward value; each sets forcedNextReward for the next
		/// spin.
		/// </summary>
		public override void FillDebugMenuItems(Menu menu)
		{
			var rewardsSection = menu.Section("Next reward");
			foreach (var value in Enum.GetValues(typeof (WheelOfFortuneReward)))
			{
				rewardsSection.Item(value.ToString(), () => forcedNextReward = (WheelOfFortuneReward)value, supportedPlatforms: Platform.All);
			}
		}

		private void SetupRewardedVideo()
		{
			Root["BtnMovie"].Clicked = RewardedVideoConfirmation;
			RefreshRewardedVideo();
		}

		/// <summary>
		/// Shows the ad. If it was rewarded, clearing the use time lets the next Update unlock the
		/// wheel, and a tracking event is sent.
		/// </summary>
		protected virtual IEnumerator<object> ButtonRewardedVideoClicked(bool skipVideoWatching = false)
		{
			TaskResult<AdvertisementPendingResult> pendingResult = new TaskResult<AdvertisementPendingResult>();
			yield return The.AdvertisementManager.ShowAdvertisementTask(pendingResult, AdvertisementLocation.WheelOfFortune, false, new LocationStats(city));
			if (pendingResult.Value.Rewarded)
			{
				The.Progress.LastWheelOfFortuneUseTime = null;
				FireEvent("app", "ads", GetDataTrackingEventRewardedVideoNameByReward(), "watch", 1,
					new StandardStats(),
					new LocationStats(city),
					new UserStats(),
					new BalanceStats(city),
					new FlagStats(),
					new ABTestStats(),
					new EventStats());
			}
		}

		protected void RefreshRewardedVideo() {
			if (IsVideoReady())
			{
				Root["LockerGroup"].RunAnimation("WatchVideo");
			}
			else
			{
				Root["LockerGroup"].RunAnimation("CoinsOnly");
			}
		}

		protected virtual string GetDataTrackingEventRewardedVideoNameByReward()
		{
			return "rewarded_video_lose_level_wheel";
		}

		/// <summary>
		/// A cost of 0 or less leaves the previous price text in place.
		/// </summary>
		protected void UpdateRechargeCost(int cost)
		{
			if (cost > 0)
			{
				Root["Price"].Text = cost.Localize();
			}

			Root["BtnSkip"]["Btn"].SwitchAnimation("Minus");
		}

		/// <summary>
		/// Callers check gold first. Clearing the use time lets the next Update unlock the wheel;
		/// progress is saved before the tracking events.
		/// </summary>
		protected virtual void SkipRecharge(int cost)
		{
			Root["LockerGroup"].RunAnimation("Run", "PurchaseAni");
			spentOnRecharges += cost;
			The.Progress.Gold -= cost;
			The.Progress.LastWheelOfFortuneUseTime = null;
			The.ApplicationData.Save();
			FireEventSpendGold(cost, "wof_skip_cooldown");
			EconomyTracker.NewEvent(
				"wof_skip_cooldown",
				EconomyTracker.EconomyEventType.CustomEvent,
				new Resources { Gold = -cost },
				city,
				The.Progress);
		}

		/// <summary>
		/// Tries decelerations from StopDecelerationMax down in steps of 1 and predicts each stop
		/// angle as rotation + v²/(2d). Example: at 10°, speed 300 and d 250, the wheel stops at
		/// 190°, which is sector 5. The first run of consecutive matches is averaged; if nothing
		/// matches, a random deceleration is used.
		/// </summary>
		protected virtual float CalcDecelerationToStopAt(int sector)
		{
			var decelerations = new List<float>();
			for (float deceleration = Config.StopDecelerationMax; deceleration > 0.0f; deceleration--)
			{
				float time = rotationSpeed / deceleration;
				float pd = WheelRotation + rotationSpeed * time - deceleration * time * time / 2;
				if (GetPointingSector(pd) == sector)
				{
					decelerations.Add(deceleration);
				}
				else if (decelerations.Count > 0)
				{
					break;
				}
			}
			if (decelerations.Count == 0)
			{
				return Mathf.RandomFloat(Config.StopDecelerationMin, Config.StopDecelerationMax);
			}
			else
			{
				float sum = 0;
				foreach (var d in decelerations)
				{
					sum += d;
				}
				return sum / decelerations.Count;
			}
		}

		/// <summary>
		/// Reads the reward under the pointer, shows it, starts the recharge and, after 0.5 s,
		/// plays the lock animations. The use time is stored again when WheelStop ends, so the
		/// countdown restarts from that moment.
		/// </summary>
		protected virtual void WheelStopped()
		{
			if (defaultRewardText != null) {
				rewardClaimText.Text = defaultRewardText;
			}
			int sector = GetPointingSector(WheelRotation);
			reward = forcedNextReward != null ? forcedNextReward : results[sector];

			// Near-miss nudge: a Nothing result within 2° before or 1° after a sector boundary
			// moves to the neighbouring prize. For example, 53° gives edge -1 and moves to sector
			// 2 (vouchers); 18.5° gives edge 0.5 and moves to sector 0.
			if (reward == WheelOfFortuneReward.Nothing)
			{
				var edge = GetEdgeDistance(WheelRotation);
				if (edge < 0 && edge > -2)
				{
					sector = (sector + 1).Wrap(0, Sectors - 1);
					reward = results[sector];
				}
				else if (edge >= 0 && edge < 1)
				{
					sector = (sector - 1).Wrap(0, Sectors - 1);
					reward = results[sector];
				}
			}

			if (suppressVouchers && reward == WheelOfFortuneReward.Vouchers) {
				reward = WheelOfFortuneReward.Life;
			}

			if (reward == WheelOfFortuneReward.Nothing)
			{
				Root["Description"].Text = "[46]Nothing";
				Root["WinSmallGroup"].RunAnimation("ClaimOff");
			}
			else if (reward == WheelOfFortuneReward.Life)
			{
				if (lifeRewardSpecialText != null) {
					defaultRewardText = rewardClaimText.Text;
					rewardClaimText.Text = lifeRewardSpecialText;
				}
				Root["Description"].Text = "[47]+1 Life";
				Root["RewardTemplate"].RunAnimation("SingleLife");
			}
			else if (reward == WheelOfFortuneReward.ExtraMoves)
			{
				Root["RewardTemplate"].RunAnimation("SingleBooster");
				Root["RewardTemplate/BoosterType"].RunAnimation("ExtraMoves");
				Root["Description"].Text = "[49]+5 Moves";
				
				// Only this reward sets rewardAmount.
				rewardAmount = The.Config.ExtraMovesPowerUpGain;
			}
			else if (reward == WheelOfFortuneReward.ExtraTime)
			{
				Root["RewardTemplate"].RunAnimation("SingleBooster");
				Root["RewardTemplate/BoosterType"].RunAnimation("ExtraTime");
				Root["Description"].Text = "[49]+Time";
			}
			else if (reward == WheelOfFortuneReward.ColdFusion)
			{
				Root["RewardTemplate"].RunAnimation("SingleBooster");
				Root["RewardTemplate/BoosterType"].RunAnimation("BombFreeze");
				Root["Description"].Text = "[11896]+Cold Fusion";
			}
			else if (reward == WheelOfFortuneReward.Vouchers)
			{
				Root["Description"].Text = "[3905]+{0} Vouchers".Localize(Config.VouchersReward.Localize());
				Root["RewardTemplate"].RunAnimation("TravelVouchers");
				Root["RewardTemplate/Value"].Text = Config.VouchersReward.Localize();
			}
			if (reward != WheelOfFortuneReward.Nothing)
			{
				Root["WinSmallGroup"].RunAnimation("ClaimOn");
				The.SoundManager.PlaySound("BuildingUpgradeJingle", null, 0, 50, 1, 0.5f, 1);
			}

			// Uses the sector after any nudge, so the effect plays on the prize that was awarded.
			var pointedSector = wheel["Item" + (sector + 1)];
			var fx = wheel[reward == WheelOfFortuneReward.Nothing? "GetStickerFXGroup": "GetFXGroup"];
			fx.Position = pointedSector.CalcPositionInSpaceOf(wheel);
			fx.Rotation = pointedSector.Rotation;
			fx.RunAnimation("Start");

			// Locking stops deceleration and blocks Spin. Saving the time now keeps the recharge
			// in effect if the app closes during the animations.
			state = State.Locking;
			UpdateRechargeCost(Config.RechargeSkipCostCoins);
			The.Progress.LastWheelOfFortuneUseTime = TimeServer.GetTime();
			The.ApplicationData.Save();

			Root.Tasks.Add(Task.Delay(0.5f, () =>
			{
				RefreshRewardedVideo();
				Root["Win"].RunAnimation("Lock");
				TryProposeAdvertisment();
				Root["CoinsAndVouchers"].RunAnimation(vouchersEnabled ? "Show" : "ShowOnlyCoins");
				Action onWinAnimationStopped = null;
				// Each handler removes itself, so it runs only once per stop.
				onWinAnimationStopped = () =>
				{
					Root["Win"].AnimationStopped -= onWinAnimationStopped;
					Root["RewardGroup"].RunAnimation("Show");
					if (reward == WheelOfFortuneReward.Nothing || reward == WheelOfFortuneReward.Life)
					{
						Toolbox.LogCustomPlacement("Wheel_nomoves");
					}
					if (reward != WheelOfFortuneReward.Life && The.Progress.Lives == 0)
					{
						Toolbox.LogCustomPlacement("Wheel_nolives");
					}
				};
				Root["Win"].AnimationStopped += onWinAnimationStopped;
				// The timer shows the full recharge time until the WheelStop animation ends and
				// Locked takes over the countdown.
				var secondsToUnlock = Config.RechargeTime;
				Root["Timer"].Text = Toolbox.GetFormattedTime((long) secondsToUnlock, true);
				Root["BigRoundGroup"].RunAnimation("WheelStop");
				Action onWheelStopAnimationStopped = null;
				onWheelStopAnimationStopped = () =>
				{
					Root["BigRoundGroup"].AnimationStopped -= onWheelStopAnimationStopped;
					The.Progress.LastWheelOfFortuneUseTime = TimeServer.GetTime();
					state = State.Locked;
				};
				Root["BigRoundGroup"].AnimationStopped += onWheelStopAnimationStopped;
			}));
		}

		/// <summary>
		/// Exits without the prize only when Locked or Rotating. It always returns true so the
		/// press is consumed.
		/// </summary>
		protected override bool HandleAndroidBackButton()
		{
			if (state == State.Locked || state == State.Rotating) {
				ExitClick(true);
			}

			return true;
		}

		/// <summary>
		/// Nothing is reported as its own economy event; every other result is reported as a chest
		/// bonus.
		/// </summary>
		protected virtual void FireCollectEvent(WheelOfFortuneReward result) {
			if (result == WheelOfFortuneReward.Nothing) {
				FireEvent("economy", "nothing", "wof_end_level", "collect", 0,
					new StandardStats(),
					new LocationStats(city),
					new EventStats(),
					new UserStats(),
					new ABTestStats(),
					new BalanceStats(city),
					new FlagStats());
			} else {
				FireEventCollectChestBonus(ResultToChestBonus(result), "wof_end_level", city);
			}
		}

		/// <summary>
		/// ignorePrize is true for Cancel and Back. Claiming vouchers credits and saves them
		/// immediately, then closes 1.5 s later so the flying animation can play. Forfeiting a real
		/// prize asks for confirmation first.
		/// </summary>
		private void ExitClick(bool ignorePrize)
		{
			if (closed)
			{
				return;
			}
			closed = true;
			if (reward != null && !ignorePrize)
			{
				var resultValue = reward.Value;
				if (reward.Value != WheelOfFortuneReward.Nothing) {
					FireCollectEvent(reward.Value);
				}

				The.Progress.GetCityData(city);
				if (resultValue == WheelOfFortuneReward.Vouchers)
				{
					var value = The.Progress.Vouchers;
					The.Progress.Vouchers += Config.VouchersReward;
					The.ApplicationData.Save();

					SetupFlyingResources(
						Root["FlyingVouchers"], Root["VouchersIcon"], Root["VouchersAmount"],
						value, Config.VouchersReward);

					Root.Tasks.Add(Task.Delay(1.5f, () => CloseWithResult(resultValue)));
				}
				else
				{
					CloseWithResult(resultValue);
				}
			}
			else
			{
				if (ignorePrize && reward != null && reward != WheelOfFortuneReward.Nothing)
				{
					ShowCloseConfirmation();
				}
				else
				{
					CloseWithCancel();
				}
			}
		}
		
		/// <summary>
		/// Clears closed when the player declines, so the exit buttons work again.
		/// </summary>
		protected virtual void ShowCloseConfirmation() 
		{
			new Confirmation("[6862]You'll lose your reward! Are you sure you want to exit?", CloseWithCancel, cancelButtonVisible: false, onCancel: () => closed = false);
		}

		/// <summary>
		/// Clones the flying template. Spline points use coordinates divided by the spline size,
		/// and the number counts up after the flight ends.
		/// </summary>
		private void SetupFlyingResources(Widget flyingWidget, Widget targetIcon, Widget targetText, int startValue, int addValue)
		{
			var instance = flyingWidget.DeepCloneFast();
			Root["FlyingAnimations"].AddNode(instance);

			var spline = instance["Spline"];
			instance["MarbleGroup"].Position = Root["RewardIco"]["Ico"].CalcPositionInSpaceOf(instance);
			spline.Find<SplinePoint>("Start").Position = Root["RewardIco"]["Ico"].CalcPositionInSpaceOf(spline) / spline.Size;
			spline.Find<SplinePoint>("End").Position = targetIcon.CalcPositionInSpaceOf(spline) / spline.Size;

			instance.RunAnimation("Start");
			instance.AnimationStopped += () =>
			{
				Root.Tasks.Add(AnimateNumberField(targetText, startValue, addValue, 0.5f));
				targetIcon.RunAnimation("Collected");
			};
			instance.Visible = true;
		}

		/// <summary>
		/// Closes first, then reports the reward, the coins spent on recharges and rewardAmount.
		/// </summary>
		protected void CloseWithResult(WheelOfFortuneReward result)
		{
			Close();
			onOk?.Invoke(result, spentOnRecharges, rewardAmount);
		}

		/// <summary>
		/// Reports any current reward through FireCollectEvent, including Nothing, before closing.
		/// </summary>
		protected void CloseWithCancel()
		{
			if (reward != null) {
				FireCollectEvent(reward.Value);
			}

			Toolbox.LogCustomPlacement("quit_spinning_wheel");
			Close();
			onCancel(spentOnRecharges);
		}

		/// <summary>
		/// Counts linearly and truncates; for example, 10 + 5 over 0.5 s shows 12 at 0.25 s and
		/// ends exactly on 15. The handler is removed once done.
		/// </summary>
		private IEnumerator<object> AnimateNumberField(Widget widget, int startValue, int addValue, float duration)
		{
			float time = 0;
			bool done = false;
			UpdateHandler updateProc = delta =>
			{
				time += delta;
				if (time < duration)
				{
					var n = (int) (startValue + addValue * (time / duration));
					widget.Text = n.Localize();
				}
				else
				{
					widget.Text = (startValue + addValue).Localize();
					done = true;
				}
			};
			Root.Updating += updateProc;
			while (!done)
			{
				yield return 0;
			}
			Root.Updating -= updateProc;
		}

		/// <summary>
		/// Returns -1 when there is no recorded use or the recharge has elapsed. A future timestamp
		/// is clamped to now. Example: 600 s recharge used 450 s ago returns 150.
		/// </summary>
		private double GetSecondsToUnlock()
		{
			if (The.Progress.LastWheelOfFortuneUseTime == null)
			{
				return -1;
			}

			var now = TimeServer.GetTime();
			if (The.Progress.LastWheelOfFortuneUseTime > now)
			{
				The.Progress.LastWheelOfFortuneUseTime = now;
			}
			var diff = (now - The.Progress.LastWheelOfFortuneUseTime.Value).TotalSeconds;
			if (diff > Config.RechargeTime)
			{
				return -1;
			}
			else
			{
				return Math.Max(Config.RechargeTime - diff, 0);
			}
		}

		/// <summary>
		/// Remaining time is rounded up to a whole minute, so 150 s counts as 180 s. The remaining
		/// fraction (1 - 180/600 = 0.7 with a 600 s recharge) goes through Toolbox.Sqr, and the
		/// result is capped at RechargeSkipCostCoins.
		/// </summary>
		protected virtual int GetUnlockCost(double secsToUnlock)
		{
			if (secsToUnlock <= 0)
			{
				return 0;
			}

			var minutesDiv = 60d;
			double ceilingSecs = Math.Ceiling(secsToUnlock / minutesDiv) * minutesDiv;
			
			return ((int) (Config.RechargeSkipCostCoins * (1.0 - Toolbox.Sqr(1.0 - ceilingSecs / Config.RechargeTime)))).Min(Config.RechargeSkipCostCoins);
		}

		/// <summary>
		/// Sectors are centred on multiples of sectorSize, so the half-sector offset decides the
		/// split. With 36° sectors, 17° gives sector 0 and 18° gives sector 1.
		/// </summary>
		protected int GetPointingSector(float angle)
		{
			var sectorSize = 360.0f / Sectors;
			return ((int) ((angle + sectorSize * 0.5f) / sectorSize)).Wrap(0, Sectors - 1);
		}

		/// <summary>
		/// Signed distance from the sector boundary at sectorSize × (floor + 0.5); with 36° sectors
		/// it lies in [-18, 18).
		/// </summary>
		private float GetEdgeDistance(float angle)
		{
			var sectorSize = 360.0f / Sectors;
			var segmentIndex = (angle / sectorSize).Floor();
			var segment = sectorSize * 0.5f + segmentIndex * sectorSize;
			return angle - segment;
		}

		/// <summary>
		/// Counter-rotates each item so the icons stay upright while the wheel turns.
		/// </summary>
		protected float WheelRotation
		{
			get { return wheel.Rotation; }
			set
			{
				wheel.Rotation = value;
				for (int i = 0; i < Sectors; i++)
				{
					wheel["Item" + (i + 1)].Rotation = -value;
				}
			}
		}

		private void RefreshResources()
		{
			if (!suppressVouchers)
			{
				Root["VouchersIcon"].RunAnimation("Collected");	
			}
			Root["VouchersAmount"].Text = The.Progress.Vouchers.Localize();
		}

		/// <summary>
		/// Returns null for Nothing. Vouchers use Config.VouchersReward; every other prize counts
		/// as 1.
		/// </summary>
		private ChestBonus ResultToChestBonus(WheelOfFortuneReward givenResult) {
			ChestBonus cb;
			switch (givenResult) {
				case WheelOfFortuneReward.Vouchers:
					cb = new ChestBonus { Type = ChestBonusType.Vouchers, Amount = Config.VouchersReward };
					break;
				case WheelOfFortuneReward.Life:
					cb = new ChestBonus { Type = ChestBonusType.Lives, Amount = 1 };
					break;
				case WheelOfFortuneReward.ColdFusion:
					cb = new ChestBonus { Type = ChestBonusType.BombFreeze, Amount = 1 };
					break;
				case WheelOfFortuneReward.ExtraMoves:
					cb = new ChestBonus { Type = ChestBonusType.ExtraMoves, Amount = 1 };
					break;
				case WheelOfFortuneReward.ExtraTime:
					cb = new ChestBonus { Type = ChestBonusType.ExtraTime, Amount = 1 };
					break;
				default:
					cb = null;
					break;
			}

			return cb;
		}

	    /// <summary>
	    /// Makes the saved dialogs visible again before the base close.
	    /// </summary>
	    public override void Close()
	    {
		    foreach (var dialogComponent in savedDialogs)
		    {
			    dialogComponent.Hidden = false;
		    }
		    savedDialogs.Clear();
		    base.Close();
	    }

        /// <summary>
        /// While Locked, gives coin deliveries this dialog's coin group, and does not restart
        /// Collected while it is already running.
        /// </summary>
        public override GoldBar GetGoldBar()
		{
			if (state == State.Locked)
			{
				Widget goldGroup = new Widget();
				goldGroup = Root["CoinsAndVouchers/Coins"] as Widget;
				return new GoldBar
				{
					Icon = goldGroup,
					AmountUpdater = amount => goldCounter.Set(amount, false),
					ItemDeliveryHandler = () =>
					{
						if (!goldGroup.DefaultAnimation.IsRunning)
						{
							goldGroup.RunAnimation("Collected");
						}
					}
				};
			}

			return base.GetGoldBar();
		}
		
		/// <summary>
		/// Sends the ad-proposed tracking event only when a video can actually be offered, using
		/// the 1-based level.
		/// </summary>
		protected void TryProposeAdvertisment()
	    {
		    if (IsVideoReady())
		    {
			    The.AdvertisementManager.FireAdvertismentProposedDataTrackingEvent(
				    AdvertisementLocation.WheelOfFortune,
				    GetDataTrackingEventRewardedVideoNameByReward(), 
				    city, 
				    (level + 1).ToString(),
				    subLevel
			    );
		    }
	    }

		/// <summary>
		/// A player with any transaction counts as a payer. The config flag and device cohort for
		/// that group must match, unless ad test mode is on, and the ad must be ready.
		/// </summary>
		private static bool IsVideoReady()
		{
			var isPayer = The.Progress.NumTransactions > 0;
			var deviceID = Toolbox.GetRaveID();
			var checkForCohort = isPayer ?
				The.Config.PayersRewardedVideoWOFActive != 0 : The.Config.NonPayersRewardedVideoWOFActive != 0;
			var shouldCheckForCohort = checkForCohort &&
			                           Toolbox.IsInCohort(deviceID,
				                           isPayer
					                           ? The.Config.PayersRewardedVideoWOFCohorts
					                           : The.Config.NonPayersRewardedVideoWOFCohorts);

			return (shouldCheckForCohort || The.AdvertisementManager.TestMode)
			       && The.AdvertisementManager.IsAdvertisementReady(AdvertisementLocation.WheelOfFortune);
		}
	}
}
