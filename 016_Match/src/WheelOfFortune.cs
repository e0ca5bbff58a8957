/*
 * A reward-wheel dialog: the player spins a wheel, it slows to a stop on a sector, and that
 * sector's reward is shown and, on claim, passed back to the caller. CalcDecelerationToStopAt
 * picks a braking rate aimed at a target sector, and WheelStopped reads the sector under the
 * pointer and turns it into a Result. WheelStopped also stamps LastWheelOfFortuneUseTime, which
 * starts the cooldown that GetSecondsToUnlock and GetUnlockCost measure. ExitClick credits the
 * reward and closes through onOk, or closes through onCancel. Spending gold in SkipRecharge or
 * watching a rewarded video clears that timestamp, so the wheel can be spun again.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.ScreensAndDialogs;
using Match.WorldMap.VirtualMap;
using RainbowDash;
using Match.Tournament;

namespace Match
{
	/// <summary>
	/// Extends Dialog. The closed flag keeps exit and claim logic from running twice, and
	/// savedDialogs holds the sibling dialogs that stay hidden while this one is open.
	/// </summary>
	public class WheelOfFortune : Dialog
	{
		public enum Result
		{
			Nothing,
			ExtraMoves,
			ExtraTime,
			ColdFusion,
			Vouchers,
			Life,
			Tech,
			Science,
			Art,
		}

		/// <summary>
		/// The spin moves through Rotating, Stopping, Locking and Locked in that order.
		/// WheelStopped sets Locking, and Locked is set only after the "WheelStop" animation
		/// finishes. Only Rotating and Locked accept the back button or offer the gold bar.
		/// </summary>
		enum State
		{
			Rotating,
			Stopping,
			Locking,
			Locked,
		}

		/// <summary>
		/// One Result per wheel sector, indexed by the sector number that GetPointingSector
		/// returns.
		/// </summary>
		Result[] results;
		Action<Result> onOk;
		Action onCancel;
		/// <summary>
		/// Stays null until the wheel has stopped, so ExitClick can tell whether there is anything
		/// to grant.
		/// </summary>
		Result? result;
		float rotationSpeed;
		float decelerationSpeed;
		float tickSoundTimer;
		State state;
		bool closed;
		KontagentHandler KontagentEvent;
		City city;
		private bool suppressVouchers;

		/// <summary>
		/// Runs as a task: each frame it checks the hotspot and opens the cheat menu when the
		/// hotspot was clicked.
		/// </summary>
		private IEnumerator<object> CheatMenuTask()
		{
			while (true) {
				if (WasCheatsHotSpotClicked()) {
					ShowCheatsMenu();
				}
				yield return null;
			}
		}

		/// <summary>
		/// Each menu item sets forcedNextReward, and WheelStopped uses that value in place of the
		/// sector's real result.
		/// </summary>
		private void ShowCheatsMenu()
		{
			var menu = new RainbowDash.Menu(The.World, 31);
			var section = menu.Section("Next reward");
			foreach (var value in Enum.GetValues(typeof(Result))) {
				section.Item(value.ToString(), () => forcedNextReward = (Result)value);
			}
			menu.Show();
		}

		Widget wheel;
		Task rewardedVideoTask;
		ScoreUpdater goldCounter;
		private bool vouchersEnabled;
		private bool buildingRushActive;
		private Result? forcedNextReward;
		private bool newHighscore;
		private int score;

		/// <summary>
		/// The click handler starts a new video task only when none is running or the last one has
		/// completed, so repeated taps cannot queue more ads. Advance(0) runs the task's first step
		/// right away instead of waiting for the next update.
		/// </summary>
		void SetupRewardedVideo()
		{
			Root["BtnMovie"].Clicked = () => {
				if (!closed) {
					if (rewardedVideoTask == null || rewardedVideoTask.Completed) {
						rewardedVideoTask = Root.Tasks.Add(ButtonRewardedVideoClicked());
						rewardedVideoTask.Advance(0);
					}
				}
			};
			RefreshRewardedVideo();
		}

		/// <summary>
		/// AfterShow is set before PlayAd so it is ready when the ad finishes. It counts today's
		/// views, starting a new day window once a full day has passed since the window began. It
		/// also clears LastWheelOfFortuneUseTime, which ends the cooldown as if it had been paid
		/// for. When no ad is ready, an alert is shown instead.
		/// </summary>
		IEnumerator<object> ButtonRewardedVideoClicked(bool skipVideoWatching = false)
		{
			VideoAdManager.AfterShow = () => {
				AudioSystem.ResumeAll();
				if (TimeServer.GetTime(false) - The.Progress.RewardedVideoStartLevelDayStartDateTime >= TimeSpan.FromDays(1)) {
					The.Progress.RewardedVideoStartLevelDayStartDateTime = TimeServer.GetTime(false);
					The.Progress.RewardedVideoStartLevelSeenTodayCount = 0;
				}
				The.Progress.RewardedVideoStartLevelSeenTodayCount++;
				The.Progress.RewardedVideoStartLevelLastSeenDateTime = TimeServer.GetTime(false);

				The.Progress.LastWheelOfFortuneUseTime = null;
				The.ApplicationData.Save();

				Kontagent.FireEvent("watched", 1, 1, "rewarded_video", "wheel_of_fortune", "", new Optional<string>("ironsource"));
			};
			if (VideoAdManager.IsAdReady(ironsourceAdShowLocation: VideoAdManager.VideoLocation.WheelOfFortune)) {
				AudioSystem.PauseAll();
				VideoAdManager.PlayAd(ironsourceAdShowLocation: VideoAdManager.VideoLocation.WheelOfFortune);
			} else {
				ShowNoRenraTecVideoAlert();
				yield break;
			}
		}

		/// <summary>
		/// With no network a connection dialog is shown. Otherwise a generic "no video" alert
		/// appears.
		/// </summary>
		void ShowNoRenraTecVideoAlert()
		{
			if (!Toolbox.IsNetworkAvailable()) {
				new NoInternetConnectionDialog(city == City.LasVegas);
				return;
			}
			new AlertDialog("[6486]No video available at the time.".Localize(), city == City.LasVegas);
		}

		/// <summary>
		/// The video button is offered only if the player's group (payer or non-payer) has the
		/// feature switched on, the user id falls in that group's cohorts, and an ad is ready. Test
		/// mode skips the first two checks but still needs an ad. If any check fails, the locker
		/// shows the coins-only layout.
		/// </summary>
		void RefreshRewardedVideo()
		{
			var isPayer = The.Progress.NumTransactions > 0;
			string userId = The.SocialDatabase.Me.Id;
			bool isDisplayed = false;
			var isInRewardedVideoWOFCohort = isPayer ? 
				The.Config.PayersRewardedVideoWOFActive != 0: 
				The.Config.NonPayersRewardedVideoWOFActive != 0;
			var cohorts = isPayer ? 
				The.Config.PayersRewardedVideoWOFCohorts: 
				The.Config.NonPayersRewardedVideoWOFCohorts;
			if ((isInRewardedVideoWOFCohort && Toolbox.IsInCohort(userId, cohorts)) || VideoAdManager.testMode) {
				if (VideoAdManager.IsAdReady(ironsourceAdShowLocation: VideoAdManager.VideoLocation.WheelOfFortune)) {
					isDisplayed = true;
				} else {
					isDisplayed = false;
				}
			} else {
				isDisplayed = false; 
			}
			Root["LockerGroup"].RunAnimation(isDisplayed ? "WatchVideo" : "CoinsOnly");

		}

		/// <summary>
		/// A cost of zero or less leaves the old price text untouched, but the skip button still
		/// switches to its "Minus" animation.
		/// </summary>
		void UpdateRechargeCost(int cost)
		{
			if (cost > 0) {
				Root["Price"].Text = cost.Localize();
			}
			Root["BtnSkip"]["Btn"].SwitchAnimation("Minus");
		}

		/// <summary>
		/// Takes the gold, clears the cooldown timestamp and saves, then reports the spend to
		/// analytics.
		/// </summary>
		void SkipRecharge(int cost)
		{
			The.Progress.Gold -= cost;
			The.Progress.LastWheelOfFortuneUseTime = null;
			The.ApplicationData.Save();
			Kontagent.FireEvent("wheel_spin_cooldown", cost, 0, "economy", "premium_currency_spend", "item_purchase");
			DataTracking.FireEventSpendGold(cost, "wof_skip_cooldown", null, "");
			if (KontagentEvent != null) {
				KontagentEvent(0, "economy", null, "wheel_spin_cooldown", null);
			}
		}

		/// <summary>
		/// The wheel stops after t = v/d and travels v·t − ½·d·t² = v²/(2d) in that time. For
		/// example, speed 360 and deceleration 90 give t = 4 and 1440 − 720 = 720 degrees more.
		/// Deceleration is tried in steps of 1, counting down from the configured maximum. The
		/// result is the mean of the matching run of values, or a random value between min and max
		/// if none match.
		/// </summary>
		float CalcDecelerationToStopAt(int sector)
		{
			// choose a normal deceleration path which stops (or comes close to) at the given sector
			// and pick a random value of deceleration from all ones which do stop
			List<float> goodDecelerations = new List<float>();
			for (float deceleration = The.Config.WheelOfFortuneStopDecelerationMax; deceleration > 0; deceleration--) {
				float t = rotationSpeed / deceleration;
				float a = WheelRotation + rotationSpeed * t - 0.5f * deceleration * t * t;
				if (GetPointingSector(a) == sector) {
					goodDecelerations.Add(deceleration);
				} else if (goodDecelerations.Count > 0) {
					// as our function is monotonous, if we already have good decelerations, there is no chance that the rest of our decelerations will be good as well
					break;
				}
			}
			if (goodDecelerations.Count == 0) {
				return Mathf.RandomFloat(The.Config.WheelOfFortuneStopDecelerationMin, The.Config.WheelOfFortuneStopDecelerationMax);
			} else {
				float d = 0;
				foreach (float decel in goodDecelerations) {
					d += decel;
				}
				return d / goodDecelerations.Count;
			}
		}

		/// <summary>
		/// The forced cheat reward wins over the real sector. A Nothing result near a sector border
		/// is given to the neighbouring sector. For example, with 8 sectors and an angle of 111,
		/// the pointer is in sector 2 and the edge distance is −1.5, so sector 3's result is used.
		/// The window is 2 degrees before a border and 1 degree after it. Vouchers become a Life
		/// when vouchers are suppressed.
		/// </summary>
		private void WheelStopped()
		{
			int sector = GetPointingSector(WheelRotation);
			result = forcedNextReward == null ? results[sector] : forcedNextReward;
			if (result == Result.Nothing) {
				float edgeDist = GetEdgeDistance(WheelRotation);
				if (edgeDist < 0) {
					if (edgeDist > -2f) {
						sector = NumericExtensions.Wrap(sector + 1, 0, results.Length - 1);
						result = results[sector];
					}
				} else {
					if (edgeDist < 1f) {
						sector = NumericExtensions.Wrap(sector - 1, 0, results.Length - 1);
						result = results[sector];
					}
				}
			}
			if (suppressVouchers && result == Result.Vouchers) {
				result = Result.Life;
			}
			// Only the Tech, Art and Science branches read this config.
			var lvConfig = CityConfigs.GetLVConfig();
			if (result == Result.Nothing) {
				Root["Description"].Text = "[46]Nothing";
				Root["GetFXType"].RunAnimation("Nothing");
				Root["WinSmallGroup"].RunAnimation("ClaimOff");
			} else {
				if (result == Result.Life) {
					Root["Description"].Text = "[47]+1 Life";
					Root["GetFXType"].RunAnimation("Life");
					Root["RewardTemplate"].RunAnimation("SingleLife");
				} else if (result == Result.ExtraMoves) {
					Root["GetFXType"].RunAnimation("ExtraMoves");
					Root["RewardTemplate"].RunAnimation("SingleBooster");
					Root["RewardTemplate/BoosterType"].RunAnimation("ExtraMoves");
					Root["Description"].Text = "[49]+5 Moves";
				} else if(result == Result.ExtraTime) {
					Root["GetFXType"].RunAnimation("ExtraTime");
					Root["RewardTemplate"].RunAnimation("SingleBooster");
					Root["RewardTemplate/BoosterType"].RunAnimation("ExtraTime");
					Root["Description"].Text = "[49]+Time";
				} else if (result == Result.ColdFusion) {
					Root["GetFXType"].RunAnimation("ColdFusion");
					Root["RewardTemplate"].RunAnimation("SingleBooster");
					Root["RewardTemplate/BoosterType"].RunAnimation("BombFreeze");
					Root["Description"].Text = "[11896]+Cold Fusion";
				} else if (result == Result.Vouchers) {
					Root["Description"].Text = "[3905]+{0} Vouchers".Localize(The.Config.WheelOfFortuneVouchersReward.Localize());
					Root["GetFXType"].RunAnimation("Vouchers");
					Root["RewardTemplate"].RunAnimation("TravelVouchers");
					Root["RewardTemplate/Value"].Text = The.Config.WheelOfFortuneVouchersReward.Localize();
				} else if (result == Result.Tech) {
					Root["Description"].Text = "[]+{0} Tech".Localize(lvConfig.WheelOfFortuneTechReward);
					Root["GetFXType"].RunAnimation("ResTech");
					Root["RewardTemplate"].RunAnimation("Tech");
					Root["RewardTemplate/Value"].Text = lvConfig.WheelOfFortuneTechReward.Localize();
				} else if (result == Result.Art) {
					Root["Description"].Text = "[]+{0} Art".Localize(lvConfig.WheelOfFortuneArtReward);
					Root["GetFXType"].RunAnimation("ResArt");
					Root["RewardTemplate"].RunAnimation("Art");
					Root["RewardTemplate/Value"].Text = lvConfig.WheelOfFortuneArtReward.Localize();
				} else if (result == Result.Science) {
					Root["Description"].Text = "[]+{0} Science".Localize(lvConfig.WheelOfFortuneScienceReward);
					Root["GetFXType"].RunAnimation("ResScience");
					Root["RewardTemplate"].RunAnimation("Science");
					Root["RewardTemplate/Value"].Text = lvConfig.WheelOfFortuneScienceReward.Localize();
				}
				Root["WinSmallGroup"].RunAnimation("ClaimOn");
				The.SoundManager.PlaySound("BuildingUpgradeJingle");
			}

			// Sector widgets are numbered from 1, so the sector index is offset by one. The effect
			// group is placed and rotated to sit on the winning sector.
			Widget sectorWidget = wheel["Item" + (sector + 1)];
			wheel["GetFXGroup"].Position = sectorWidget.CalcPositionInSpaceOf(wheel);
			wheel["GetFXGroup"].Rotation = sectorWidget.Rotation;
			wheel["GetFXGroup"].RunAnimation("Start");

			state = State.Locking;

			UpdateRechargeCost(The.Config.WheelOfFortuneRechargeSkipCostCoins);
			// Starting the cooldown here means that leaving now still uses up the spin.
			The.Progress.LastWheelOfFortuneUseTime = TimeServer.GetTime(false);
			The.ApplicationData.Save();
			// The lock animations wait half a second so the win effect can play first. The
			// timestamp is written again when "WheelStop" ends, and the state becomes Locked only
			// at that point.
			tasks.Add(Toolbox.Timer(0.5f, () => {
				if (city != City.LasVegas) {
					RefreshRewardedVideo();
				}				
				Root["Win"].RunAnimation("Lock");
				if (!city.IsLasVegas()) {
					Root["CoinsAndVouchers"].RunAnimation(vouchersEnabled ? "Show" : "ShowOnlyCoins");
				}
				Root["Win"].AnimationStopped += () => {
					Root["RewardGroup"].RunAnimation("Show");
						if (result == Result.Nothing || result == Result.Life) {
									Toolbox.LogCustomPlacement("Wheel_nomoves");
								}
						if (result != Result.Life && The.Progress.Lives == 0) {
							Toolbox.LogCustomPlacement("Wheel_nolives");

						}	
				};
				int time = The.Config.WheelOfFortuneRechargeTime;
				Root["Timer"].Text = Toolbox.GetFormattedTime(time, true);
				Root["BigRoundGroup"].RunAnimation("WheelStop");
				Root["BigRoundGroup"].AnimationStopped += () => {
					The.Progress.LastWheelOfFortuneUseTime = TimeServer.GetTime(false);
					state = State.Locked;
				};
			}));
		}

		#region Dialog implementation

		/// <summary>
		/// Always returns true, so the back press is treated as handled even while the wheel is
		/// stopping or locking. ExitClick gets ignorePrize, so an uncollected reward triggers the
		/// confirmation.
		/// </summary>
		protected override bool HandleAndroidBackButton()
		{
			if (state == State.Locked || state == State.Rotating) {
				ExitClick(true);
			}
			return true;
		}

		/// <summary>
		/// When the prize is claimed, Vouchers and the three city resources are added to progress
		/// and saved here, then a flying animation plays and the dialog closes 1.5 seconds later.
		/// Every other result closes at once and is only passed to onOk. The callback that clears
		/// closed lets the player try to exit again if the confirmation is dismissed that way.
		/// </summary>
		void ExitClick(bool ignorePrize)
		{
			if (!closed) {
				closed = true;
				if (result != null && !ignorePrize) {
					Result givenResult = result.Value;
					if (KontagentEvent != null) {
						KontagentEvent(0, "economy", null, "wheel_spin_reward", givenResult.ToString().ToLowerInvariant());
					}
					if (result.Value != Result.Nothing) {
						DataTracking.FireEventCollectChestBonus(ResultToChestBonus(result.Value), "wof_end_level", city);
					}
					LasVegasConfig lvConfig = CityConfigs.GetLVConfig();
					CityData cityData = The.Progress.GetCityData(city);
					if (givenResult == Result.Vouchers) {
						int prevVouchers = The.Progress.Vouchers;
						The.Progress.Vouchers += The.Config.WheelOfFortuneVouchersReward;
						The.ApplicationData.Save();
						SetupFlyingResources(Root["FlyingVouchers"], Root["VouchersIcon"], Root["VouchersAmount"], prevVouchers, The.Config.WheelOfFortuneVouchersReward);
						tasks.Add(Toolbox.Timer(1.5f, () => CloseWithResult(givenResult)));
					} else if (givenResult == Result.Tech) {
						int prevTech = cityData.TechResources;
						cityData.TechResources += lvConfig.WheelOfFortuneTechReward;
						The.ApplicationData.Save();
						SetupFlyingResources(Root["FlyingTech"], Root["TechIcon"], Root["TechAmount"], prevTech, lvConfig.WheelOfFortuneTechReward);
						tasks.Add(Toolbox.Timer(1.5f, () => CloseWithResult(givenResult)));
					} else if (givenResult == Result.Art) {
						int prevArt = cityData.ArtResources;
						cityData.ArtResources += lvConfig.WheelOfFortuneArtReward;
						The.ApplicationData.Save();
						SetupFlyingResources(Root["FlyingArt"], Root["ArtIcon"], Root["ArtAmount"], prevArt, lvConfig.WheelOfFortuneArtReward);
						tasks.Add(Toolbox.Timer(1.5f, () => CloseWithResult(givenResult)));
					} else if (givenResult == Result.Science) {
						int prevScience = cityData.ScienceResources;
						cityData.ScienceResources += lvConfig.WheelOfFortuneScienceReward;
						The.ApplicationData.Save();
						SetupFlyingResources(Root["FlyingSci"], Root["ScienceIcon"], Root["ScienceAmount"], prevScience, lvConfig.WheelOfFortuneScienceReward);
						tasks.Add(Toolbox.Timer(1.5f, () => CloseWithResult(givenResult)));
					} else {
						CloseWithResult(givenResult);
					}
				} else {
					if (ignorePrize && result != null && result.Value != Result.Nothing) {
						new Confirmation("[6862]You'll lose your reward! Are you sure you want to exit?", CloseWithCancel, true, () => closed = false, city);
					} else {
						CloseWithCancel();
					}
				}
			}
		}

		/// <summary>
		/// Works on a clone so the template widget can be reused. Spline points are stored as
		/// fractions of the spline size, which is why the positions are divided by Size. The number
		/// counts up only after the flight animation ends.
		/// </summary>
		void SetupFlyingResources(Widget flyingWidget, Widget targetIcon, Widget targetText, int startValue, int addValue)
		{
			var flyingWidgetClone = flyingWidget.DeepCloneFast<Widget>();
			Root["FlyingAnimations"].AddNode(flyingWidgetClone);
			var spline = flyingWidgetClone["Spline"];
			flyingWidgetClone["MarbleGroup"].Position = Root["RewardIco"]["Ico"].CalcPositionInSpaceOf(flyingWidgetClone);
			spline.Find<SplinePoint>("Start").Position = Root["RewardIco"]["Ico"].CalcPositionInSpaceOf(spline) / spline.Size;
			spline.Find<SplinePoint>("End").Position = targetIcon.CalcPositionInSpaceOf(spline) / spline.Size;
			flyingWidgetClone.RunAnimation("Start");
			flyingWidgetClone.AnimationStopped += () => {
				tasks.Add(AnimateNumberField(targetText, startValue, addValue, 0.5f));
				targetIcon.RunAnimation("Collected");
			};
			flyingWidgetClone.Visible = true;
		}

		/// <summary>
		/// The dialog closes before the callback runs, so the callback sees it already closed.
		/// </summary>
		void CloseWithResult(Result result)
		{
			Close();
			onOk(result);
		}

		void CloseWithCancel()
		{
			Toolbox.LogCustomPlacement("quit_spinning_wheel");
			Close();
			onCancel();
		}

		/// <summary>
		/// Moves the number linearly for the given duration. For example, start 10, add 20 and
		/// duration 0.5 show 20 at time 0.25, and the final value is always exactly start plus add.
		/// The update handler is removed once that final value is written.
		/// </summary>
		IEnumerator<object> AnimateNumberField(Widget widget, int startValue, int addValue, float duration)
		{
			float time = 0;
			bool done = false;
			var updateProc = (UpdateHandler)(delta => {
				time += delta;
				if (time < duration) {
					int curValue = (int)(startValue + addValue * (time / duration));
					widget.Text = curValue.Localize();
				} else {
					widget.Text = (startValue + addValue).Localize();
					done = true;
				}
			});
			Root.Updating += updateProc;
			while (!done) {
				yield return 0;
			}
			Root.Updating -= updateProc;
		}

		/// <summary>
		/// Returns −1 if the wheel was never used or the recharge time has already passed.
		/// Otherwise it returns the seconds left, so a recharge time of 3600 with use 1000 seconds
		/// ago gives 2600. A stored time in the future is clamped to now.
		/// </summary>
		private double GetSecondsToUnlock()
		{
			if (The.Progress.LastWheelOfFortuneUseTime != null) {
				DateTime now = TimeServer.GetTime(false);
				if (The.Progress.LastWheelOfFortuneUseTime.Value > now) {
					The.Progress.LastWheelOfFortuneUseTime = now;
				}
				double res = (now - The.Progress.LastWheelOfFortuneUseTime.Value).TotalSeconds;
				if (res > The.Config.WheelOfFortuneRechargeTime) {
					return -1;
				} else {
					return Math.Max(The.Config.WheelOfFortuneRechargeTime - res, 0);
				}
			} else {
				return -1;
			}
		}

		/// <summary>
		/// Seconds are rounded up to whole minutes, and then cost = C·(1 − (1 − r/T)²), capped at
		/// C. For example, C = 100, T = 3600 and 1790 seconds left round up to 1800, so the ratio
		/// is 0.5 and the cost is 75. Zero or −1 seconds cost nothing.
		/// </summary>
		private int GetUnlockCost(double secsToUnlock)
		{
			if (secsToUnlock > 0) {
				double roundedSecsToUnlock = Math.Ceiling(secsToUnlock / 60) * 60; // allow 1 minute reserve
				return Math.Min((int)(The.Config.WheelOfFortuneRechargeSkipCostCoins * (1 - Toolbox.Sqr(1 - roundedSecsToUnlock / The.Config.WheelOfFortuneRechargeTime))), The.Config.WheelOfFortuneRechargeSkipCostCoins);
			} else {
				return 0;
			}
		}

		/// <summary>
		/// Sector k covers angles from k·arc − arc/2 up to k·arc + arc/2, so adding half an arc
		/// before dividing rounds to the nearest sector. For example, with 8 sectors (arc 45),
		/// angle 100 gives 122.5/45 = 2.72, which is sector 2.
		/// </summary>
		private int GetPointingSector(float angle)
		{
			int n = results.Length;
			float sectorArc = 360.0f / n;
			return ((int)((angle + sectorArc * 0.5f) / sectorArc)).Wrap(0, n - 1);
		}

		/// <summary>
		/// The floor-based sector's midpoint is a border between the sectors GetPointingSector
		/// uses, so the result is a signed distance to that border. It is negative just before a
		/// border and zero or positive just after one. For example, with 8 sectors, angle 100 gives
		/// 100 − 112.5 = −12.5.
		/// </summary>
		private float GetEdgeDistance(float angle)
		{
			int n = results.Length;
			float sectorArc = 360.0f / n;
			int sector = (angle / sectorArc).Floor();
			float sectorMid = sectorArc * 0.5f + sector * sectorArc;
			return angle - sectorMid;
		}

		/// <summary>
		/// The setter turns each of the ten Item widgets the opposite way, so their icons stay
		/// upright while the wheel turns. Widgets Item1 to Item10 must exist.
		/// </summary>
		private float WheelRotation
		{
			get
			{
				return wheel.Rotation;
			}
			set
			{
				wheel.Rotation = value;
				for (int i = 0; i < 10; i++) {
					wheel["Item" + (i + 1)].Rotation = -value;
				}
			}
		}

		#endregion

		/// <summary>
		/// Vehicles the HUD only in Las Vegas, and the vouchers icon animates only when vouchers
		/// are not suppressed.
		/// </summary>
		private void RefreshResources()
		{
			if (!suppressVouchers) {
				Root["VouchersIcon"].RunAnimation("Collected");
			}
			Root["VouchersAmount"].Text = The.Progress.Vouchers.Localize();
			if (city.IsLasVegas()) {
				var hud = new HUD(Root["ResBarGroup"]);
				hud.RefreshMoneyAndResources(true);
			}
		}

		/// <summary>
		/// Returns null for Nothing, and ExitClick calls it only for results other than Nothing.
		/// </summary>
		private ChestBonus ResultToChestBonus(Result givenResult)
		{
			ChestBonus result = null;
			LasVegasConfig lvConfig = CityConfigs.GetLVConfig();

			switch (givenResult) {
			case Result.Art:
				result = new ChestBonus {
					Type = ChestBonusType.Art,
					Amount = lvConfig.WheelOfFortuneArtReward,
				};
				break;
			case Result.Tech:
				result = new ChestBonus {
					Type = ChestBonusType.Tech,
					Amount = lvConfig.WheelOfFortuneTechReward,
				};
				break;
			case Result.Science:
				result = new ChestBonus {
					Type = ChestBonusType.Science,
					Amount = lvConfig.WheelOfFortuneScienceReward,
				};
				break;
			case Result.Vouchers:
				result = new ChestBonus {
					Type = ChestBonusType.Vouchers,
					Amount = The.Config.WheelOfFortuneVouchersReward,
				};
				break;
			case Result.Life:
				result = new ChestBonus {
					Type = ChestBonusType.Lives,
					Amount = 1,
				};
				break;
			case Result.ColdFusion: 
				result = new ChestBonus {
					Type = ChestBonusType.BombFreeze,
					Amount = 1,
				};
				break;
			case Result.ExtraMoves:
				result = new ChestBonus {
					Type = ChestBonusType.ExtraMoves,
					Amount = 1,
				};
				break;
			case Result.ExtraTime:
				result = new ChestBonus {
					Type = ChestBonusType.ExtraTime,
					Amount = 1,
				};
				break;
			default:
				result = null;
				break;
			}
			return result;
		}

		private List<DialogFrame> savedDialogs = new List<DialogFrame>();

		/// <summary>
		/// Other dialog frames under the same parent are hidden while the wheel is open and
		/// remembered, and Close shows them again.
		/// </summary>
		protected override void AfterShow()
		{
			foreach (var node in Root.Parent.Nodes) {
				DialogFrame dialog = node as DialogFrame;
				if (dialog != null && dialog != Root) {
					dialog.Hidden = true;
					savedDialogs.Add(dialog);
				}
			}
			base.AfterShow();
		}
		public override void Close()
		{
			foreach (var dialog in savedDialogs) {
				dialog.Hidden = false;
			}
			savedDialogs.Clear();
			base.Close();
		}
		/// <summary>
		/// A custom gold bar is given only when the wheel is Locked. Its icon is the coins widget
		/// for the city's layout, and the delivery animation starts only if the icon is idle.
		/// </summary>
		public override GoldBar GetGoldBar()
		{
			if (state == State.Locked) {
				Widget goldGroup = new Widget();
				if (!city.IsLasVegas()) {
					goldGroup = Root["CoinsAndVouchers/Coins"];
				} else {
					goldGroup = Root["ResBar/CoinsIcon"];
				}
				return new GoldBar() {
					Icon = goldGroup,
					AmountUpdater = (amount) => { goldCounter.Set(amount, false); },
					ItemDeliveryHandler = () => {
						if (goldGroup.IsStopped) {
							goldGroup.RunAnimation("Collected");
						}
					}
				};
			} else {
				return base.GetGoldBar();
			}
		}

	}
}
