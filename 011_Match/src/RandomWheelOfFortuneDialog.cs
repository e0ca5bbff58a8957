/*
 * Runs a six-sector fortune wheel where each sector maps to a reward tier from the injected
 * config, and the outcome is drawn at random by tier weight before the wheel slows down onto it.
 * Spin picks the target sector with SelectRandomSector, switches to Stopping and sets a
 * deceleration from CalcDecelerationToStopAt. WheelStopped then reads the sector the wheel
 * actually points at, shows that reward, records the use time and starts StopWheelTask, which
 * locks the wheel once its stop animation ends. Skipping the recharge with gold or a rewarded
 * video clears the stored use time, and UnlockWheel hides the last reward. Analytics event names
 * depend on the config's reward type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Advertisement;

namespace Match
{
	public class RandomWheelOfFortuneDialog : WheelOfFortune
	{
		/// <summary>
		/// Static, so all dialogs share one generator; SelectRandomSector draws both the tier and
		/// the sector from it, while the landing angle inside the sector comes from
		/// Mathf.RandomFloat without it.
		/// </summary>
		static System.Random wheelRandom = new System.Random ();
		readonly IWheelOfFortuneRewardConfig config;

		protected override int Sectors => 6;

		/// <summary>
		/// Fills wheel widgets Item1..ItemN, one per TierOnSector entry, with the count animation
		/// of that sector's reward. TierOnSector holds 1-based tiers, so a sector whose tier is 2
		/// shows Rewards[1]; a tier of 0 or above Rewards.Length indexes out of range.
		/// </summary>
		public static void SetupRewardWidgets (Widget wheel, IWheelOfFortuneRewardConfig config)
		{
			for (int i = 0; i < config.TierOnSector.Length; i++) {
				var tier = config.TierOnSector [i] - 1;
				var reward = config.Rewards [tier];
				var image = wheel [$"Item{i + 1}"];
				image [config.RewardType.GetRewardWidgetName ()].RunAnimation (config.RewardType.GetCountAnimation (reward));
				image.RunAnimation (config.RewardType.GetRewardWidgetName ());
			}
		}

		/// <summary>
		/// Reachable only through this(), so every dialog built by the public constructor loads
		/// this scene.
		/// </summary>
		private RandomWheelOfFortuneDialog (string scenePath = "Shell/WheelOfFortuneRandom") : base (scenePath)
		{
		}

		/// <summary>
		/// Copies the level context into the base fields, then plays the Def lock state and calls
		/// Initialize before the reward widgets are filled. The odds button is shown only when the
		/// prize-odds config value is non-zero, and it opens a WoFMovesOddsInfoDialog built from
		/// the same config.
		/// </summary>
		public RandomWheelOfFortuneDialog (
			City city, IWheelOfFortuneRewardConfig config, WheelOfFortuneReward loseSpecificReward, Action<WheelOfFortuneReward, int, int> onOk, Action<int> onCancel, 
			bool buildingRushActiveOnLevel, int score, int level, int subLevel, bool isHard = false, bool eocTournamentLevel = false, 
			int art = 0, int tech = 0, int science = 0, bool rewardVideoWatched = false
		) : this ()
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

			buildingRushActive = buildingRushActiveOnLevel;
			this.config = config;

			Root.RunAnimation("Def", "LockAni");
			Initialize();

			SetupRewardWidgets (wheel, config);
			var btnOddsTip = Root.Find<Widget>("BtnOddsTip");
			btnOddsTip.Visible = The.Config.PrizeOddsForWheelOfFortuneEnabled != 0;
			btnOddsTip.Clicked = () => new WoFMovesOddsInfoDialog (config);
		}

		/// <summary>
		/// The coins-only display shown here is hidden again by UnlockWheel.
		/// </summary>
		protected override void LockWheel ()
		{
			Root.RunAnimation("Locked", "LockAni");
			Root["CoinsAndVouchers"].RunAnimation("ShowOnlyCoins");
		}

		protected override void UnlockWheel ()
		{
			Root["BigRoundGroup"].RunAnimation("Fill");
			Root.RunAnimation("Unlock", "LockAni");
			Root["CoinsAndVouchers"].RunAnimation("HideOnlyCoins");
			// reward is set in WheelStopped; hiding its animation and nulling it here means a
			// later unlock skips this step.
			if (reward.HasValue) {
				Root.RunAnimation ("Hide", "RewardAnimation");
				reward = null;
			}
		}

		/// <summary>
		/// Picks a random landing angle inside the sector, keeping a tenth of the sector width
		/// clear of each edge. It returns the constant deceleration a that stops the wheel there
		/// from rotationSpeed, using v² = 2·a·d. The distance d is the forward gap to that angle
		/// folded into [0, 360) plus one full turn, so the wheel always turns at least once more.
		/// Example: sector 2 spans 90..150, target 120, WheelRotation 400: (120−400) % 360 = −280,
		/// +360 = 80, % 360 = 80, +360 = 440; at speed 200 the deceleration is 40000 / 880 ≈ 45.5.
		/// </summary>
		protected override float CalcDecelerationToStopAt (int sector)
		{
			// Wraps indexes of 6 or more back onto the wheel.
			sector %= Sectors;
			float fullSectorAngle = 360f / Sectors;
			float viewportStartAngle = fullSectorAngle * sector - fullSectorAngle / 2;
			float viewportEndAngle = viewportStartAngle + fullSectorAngle;
			float viewportMargin = fullSectorAngle / 10;
			float wheelRotationRemainder = ((Mathf.RandomFloat (viewportStartAngle + viewportMargin, viewportEndAngle - viewportMargin) - WheelRotation) % 360 + 360) % 360 + 360;
			float deceleration = rotationSpeed * rotationSpeed / (2 * wheelRotationRemainder);
			// Used only for the debug log below; tiers are 1-based.
			int sectorIndex = config.TierOnSector [sector] - 1;
			Logger.Debug ($"Sector {sector} - Reward {config.Rewards [sectorIndex]}");
			return deceleration;
		}

		protected override void Spin ()
		{
			// Does nothing unless the dialog is open and the wheel is still rotating, so repeated
			// taps do not re-pick the target.
			if (!closed && state == State.Rotating) {
				int sector = SelectRandomSector();
				state = State.Stopping;
				Root["BigRoundGroup"].RunAnimation("Use");
				decelerationSpeed = CalcDecelerationToStopAt(sector);
			}
		}

		/// <summary>
		/// Maps the won reward to an analytics label and a one-unit bonus entry, then fires an
		/// economy collect event valued at the rewardAmount set in WheelStopped; any other reward
		/// throws.
		/// </summary>
		protected override void FireCollectEvent (WheelOfFortuneReward result)
		{
			string animation = String.Empty;
			List<ChestBonus> bonus = new List<ChestBonus>();
			switch (result) {
				case WheelOfFortuneReward.ExtraMoves:
					animation = "wof_end_level";
					bonus.Add(new ChestBonus() {Type = ChestBonusType.ExtraMoves, Amount = 1});
					break;
				case WheelOfFortuneReward.ColdFusion:
					animation = "wof_bomb_end_level";
					bonus.Add(new ChestBonus() {Type = ChestBonusType.ExtraMoves, Amount = 1});
					break;
				case WheelOfFortuneReward.ExtraTime:
					animation = "wof_time_end_level";
					bonus.Add(new ChestBonus() {Type = ChestBonusType.ExtraTime, Amount = 1});
					break;
				default:
					throw new NotImplementedException($"RandomWheel doesn`t implemented for {result}");
			}
			DataTracking.FireEvent (
				"economy",
				"powerups",
				animation,
				"collect",
				rewardAmount,
				new  DataTracking.StatGroup[]
				{
					new DataTracking.StandardStats (),
					new DataTracking.LocationStats (city),
					new DataTracking.EventStats (),
					new DataTracking.UserStats (),
					new DataTracking.ABTestStats (),
					new DataTracking.BalanceStats (city),
					new DataTracking.FlagStats (),
					new DataTracking.CollectStats (bonus)
				}
			);
		}

		/// <summary>
		/// Waits for the wheel-of-fortune ad to finish. Only a rewarded result clears the last use
		/// time, which ends the cooldown, and fires the watch event named for the config's reward
		/// type.
		/// </summary>
		protected override IEnumerator<object> ButtonRewardedVideoClicked (bool skipVideoWatching = false)
		{
			string name = GetDataTrackingEventRewardedVideoNameByReward();
			TaskResult<AdvertisementPendingResult> taskResult = new TaskResult<AdvertisementPendingResult>();
			yield return The.AdvertisementManager.ShowAdvertisementTask(taskResult, AdvertisementLocation.WheelOfFortune, false, new DataTracking.LocationStats (city));

			if (taskResult.Value.Rewarded) {
				The.Progress.LastWheelOfFortuneUseTime = null;
				DataTracking.FireEvent (
					"app",
					"ads",
					name,
					"watch",
					1, 
					new  DataTracking.StatGroup[]
					{
						new DataTracking.StandardStats (),
						new DataTracking.LocationStats (city),
						new DataTracking.UserStats (),
						new DataTracking.BalanceStats (city),
						new DataTracking.FlagStats (),
						new DataTracking.ABTestStats (),
						new DataTracking.EventStats ()
					}
				);
			}
		}

		/// <summary>
		/// Reward types without a case yield an empty event name.
		/// </summary>
		protected override string GetDataTrackingEventRewardedVideoNameByReward ()
		{
			string name;
			switch (config.RewardType) {
				case WheelOfFortuneReward.ExtraMoves:
					name = "rewarded_video_lose_level_wheel";
					break;
				case WheelOfFortuneReward.ExtraTime:
					name = "rewarded_video_wof_time_end_level";
					break;
				case WheelOfFortuneReward.ColdFusion:
					name = "rewarded_video_wof_bomb_end_level";
					break;
				default:
					name = String.Empty;
					break;
			}

			return name;
		}

		/// <summary>
		/// Spends cost gold, adds it to spentOnRecharges, clears the last use time and schedules a
		/// save. It then reports the spend under a variant name chosen by reward type; an
		/// unsupported type throws.
		/// </summary>
		protected override void SkipRecharge (int cost)
		{
			Root["LockerGroup"].RunAnimation("Run", "PurchaseAni");
			spentOnRecharges += cost;
			The.Progress.Gold -= cost;
			The.Progress.LastWheelOfFortuneUseTime = null;
			The.ApplicationData.SaveOnNextFrame();
			string value, customConfigPurchaseVariant;
			switch (config.RewardType) {
				case WheelOfFortuneReward.ExtraMoves:
					customConfigPurchaseVariant = "wof_skip_cooldown";
					break;
				case WheelOfFortuneReward.ExtraTime:
					customConfigPurchaseVariant = "wof_time_skip_cooldown";
					break;
				case WheelOfFortuneReward.ColdFusion:
					customConfigPurchaseVariant = "wof_bomb_skip_cooldown";
					break;
				default:
					throw new NotImplementedException($"Wheel stopped is not ready for {config.RewardType}");
			}
			value = customConfigPurchaseVariant;
			DataTracking.FireEventSpendGold(cost, value);
			EconomyTracker.NewEvent(customConfigPurchaseVariant, EconomyTracker.EconomyEventType.CustomEvent, new Resources { Gold = -cost }, city, The.Progress);
		}

		/// <summary>
		/// Draws a tier by weight, then a sector of that tier uniformly. randomValue falls in [0,
		/// sum of weights). The running total grows inside SkipWhile, and First takes the first
		/// tier where it reaches randomValue. Example: weights {5, 3, 2} and randomValue 6.5: 5
		/// &lt; 6.5 is skipped and 8 ≥ 6.5 stops, so the tier index is 1 and the candidates are the
		/// sectors whose TierOnSector value is 2.
		/// </summary>
		int SelectRandomSector ()
		{
			var weights = config.Weights;
			float weightSum = weights.Sum ();
			float randomValue = Mathf.RandomFloat (wheelRandom, 0,  weightSum);
			float accumulated = 0;
			// accumulated is changed by the lambda, so this query must be enumerated exactly once,
			// as First does here.
			int tierIndex = weights.Select ((r, i) => new { r, i })
				.SkipWhile (r => (accumulated += r.r) < randomValue)
				.First ()
				.i;

			// Lazy query that Count and ElementAt each re-run over TierOnSector; it is empty if no
			// sector carries the drawn tier.
			var availableSectors = config.TierOnSector
				.Select ((r, i) => new { r, i })
				.Where (i => i.r == tierIndex + 1);
			
			var sectorIndex = Mathf.RandomInt (wheelRandom, 0, availableSectors.Count() - 1);
			return availableSectors.ElementAt (sectorIndex).i;
		}

		/// <summary>
		/// The skip price is fixed by config; secsToUnlock is not used.
		/// </summary>
		protected override int GetUnlockCost (double secsToUnlock)
		{
			return WheelOfFortune.Config.RandomModeRechargeSkipCostCoins;
		}

		/// <summary>
		/// The reward comes from the sector under the pointer after stopping, not from the one
		/// picked in Spin. rewardAmount is Rewards at that sector's 1-based tier, and reward
		/// becomes the config's single reward type.
		/// </summary>
		protected override void WheelStopped ()
		{
			int sector = GetPointingSector(WheelRotation);
			var item = wheel [$"Item{sector + 1}"];
			rewardAmount = config.Rewards [config.TierOnSector[sector] - 1];
			reward = config.RewardType;
			// Each supported type plays its own reward template animation; other types throw.
			switch (reward) {
				case WheelOfFortuneReward.ExtraMoves:
					Root ["RewardTemplate"].RunAnimation ("SingleBooster");
					Root ["RewardTemplate/BoosterType"].RunAnimation ("ExtraMoves");
					Root ["RewardTemplate/BoosterType/Moves"].RunAnimation ($"ExtraMoves{rewardAmount}");
					break;
				case WheelOfFortuneReward.ColdFusion:
					Root ["RewardTemplate"].RunAnimation ("TimeBomb");
					Root ["RewardTemplate/WheelItem/TimeBomb"].RunAnimation(reward.Value.GetCountAnimation (rewardAmount));
					break;
				case WheelOfFortuneReward.ExtraTime:
					Root ["RewardTemplate"].RunAnimation ("ExtraTime");
					Root ["RewardTemplate/WheelItem/ExtraTime"].RunAnimation(reward.Value.GetCountAnimation (rewardAmount));
					break;
				default:
					throw new NotImplementedException($"Wheel stopped is not ready for {reward}");
			}
			Root["WinSmallGroup"].RunAnimation ("ClaimOn");
			The.SoundManager.PlaySound("BuildingUpgradeJingle", repeatCount: 1);
			// Moves the win effect onto the winning item, converted into wheel space and given the
			// item's rotation.
			wheel ["GetFXGroup"].Position = item.CalcPositionInSpaceOf(wheel);
			wheel ["GetFXGroup"].Rotation = item.Rotation;
			wheel ["GetFXGroup"].RunAnimation ("Start");
			// Locking lasts until StopWheelTask sees the stop animation end and sets Locked; the
			// use time stamped here starts the recharge cooldown.
			state = State.Locking;
			UpdateRechargeCost (WheelOfFortune.Config.RandomModeRechargeSkipCostCoins);
			The.Progress.LastWheelOfFortuneUseTime = TimeServer.GetTime (false);
			The.ApplicationData.SaveOnNextFrame ();
			Root.Tasks.Add (StopWheelTask ());
		}

		/// <summary>
		/// After a half-second wait, shows the locked state, the reward and the full recharge time,
		/// then starts the WheelStop animation.
		/// </summary>
		IEnumerator<object> StopWheelTask ()
		{
			yield return 0.5f;
			RefreshRewardedVideo ();
			Root.RunAnimation ("Lock", "LockAni");
			Root.RunAnimation ("Show", "RewardAnimation");
			TryProposeAdvertisment ();
			Root ["Timer"].Text = Toolbox.GetFormattedTime (WheelOfFortune.Config.RechargeTime, true, false);
			Root ["BigRoundGroup"].RunAnimation ("WheelStop");
			Action onWheelStopAnimationStopped = null;
			// The handler removes itself, so it runs once for this stop. It stamps the use time
			// again when the animation ends and only then marks the wheel Locked.
			onWheelStopAnimationStopped = () => {
				Root ["BigRoundGroup"].AnimationStopped -= onWheelStopAnimationStopped;
				The.Progress.LastWheelOfFortuneUseTime = TimeServer.GetTime (false);
				state = State.Locked;
			};
			Root ["BigRoundGroup"].AnimationStopped += onWheelStopAnimationStopped;
		}

		protected override void ShowCloseConfirmation ()
		{
			// Declining resets closed to false so the dialog keeps working; confirming calls
			// CloseWithCancel.
			new Confirmation ("[6862]You'll lose your reward! Are you sure you want to exit?", CloseWithCancel, true, () => {
				closed = false;			
			}, "Shell/Confirmation.QuadButtons");
		}
	}
}
