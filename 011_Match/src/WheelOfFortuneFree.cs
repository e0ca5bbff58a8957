/*
 * Shows a prize wheel with one sector per configured reward, lets the player stop it, and grants
 * the prize it lands on. The constructor places a reward preview in each sector and hooks an
 * Updating handler that runs a three-state machine: constant spin, then a constant deceleration
 * worked out when Spin is clicked so the wheel halts near a chosen sector, then stopped.
 * WheelStopped shows the prize and wires OK, which applies the reward, saves, closes and raises
 * the static gift events. Close passes the applied reward, or null if none, to onClose.
 * WaitWheelOfFortuneIfNeeded lets coroutines pause while a wheel is expected or open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using RainbowDash;

namespace Match {

	public class WheelOfFortuneFree : Dialog {
		public static Action<PowerUpType, int> OnPowerUpGifted;
		public static Action<BoosterType, int> OnBoosterGifted;
		/// <summary>
		/// While this is true, WaitWheelOfFortuneIfNeeded keeps yielding until a wheel dialog is on
		/// top or the flag is cleared.
		/// </summary>
		public static bool WheelIsGoingToShowUp = false;
		public static Lime.WaitPredicate WheelDelayWaitPredicate;
		
		public enum State
		{
			Rotating,
			Stopping,
			Stopped
		}

		protected override bool DisableBackgroundRendering { get { return true; } }
		protected override bool DisableBackgroundUpdating { get { return true; } }
		/// <summary>
		/// Wheel angle when stopping began; every stopping frame computes the position from this
		/// base rather than adding increments.
		/// </summary>
		float savedWheelRotation;
		/// <summary>
		/// Constant angular deceleration for the stopping phase, set by CalcDecelerationToStopAt.
		/// </summary>
		float decelerationSpeed;
		float decelerationTime;
		float tickSoundTimer;
		State state;
		bool closed;
		Widget wheel;
		List<ChestBonus> results;
		ChestBonus reward;
		static System.Random wheelRandom = new System.Random();
		readonly string purchaseID;
		readonly List<WheelOfFurtuneSectorConfig> rewards;
		Action<ChestBonus> onClose;
		/// <summary>
		/// Set only from the debug menu to steer the next spin.
		/// </summary>
		ChestBonus forcedNextReward;

		public WheelOfFortuneFree(string purchaseID, Action<ChestBonus> onClose = null)
			: this(The.Config.GetRewardsByPurchase(purchaseID), onClose) {
			// Only this constructor sets purchaseID, and the OK handler sends the tracking event
			// only when it is not blank.
			this.purchaseID = purchaseID;
		}


		public WheelOfFortuneFree(List<WheelOfFurtuneSectorConfig> rewards, Action<ChestBonus> onClose = null) 
			: base("Shell/WheelOfFortuneFree", "Show", Layer.PurchaseWheelOfFortune)
		{
			this.onClose = onClose;
			this.rewards = rewards ?? The.Config.LegacyPurchaseWheelRewards;

			(Root["Caption"] as SimpleText).OverflowMode = TextOverflowMode.Ellipsis;
			var titles = Root.DescendantsOf<SimpleText>("Title");
			foreach (var title in titles)
				title.OverflowMode = TextOverflowMode.Ellipsis;
			wheel = Root["WheelRotated"];

			// Sector i shows results[i], and ChooseSector returns an index into rewards, so both
			// lists are used in the same order.
			results = ChestBonusExtensions.GenerateBonuses(this.rewards.Select(r => r.Reward));
			for (var i = 0; i < SectorCount; i++) {
				var item = wheel["Item" + (i + 1)];
				var preview = (Frame)Node.Load("Shell/UiScenes/RewardTemplateNoFX");
				SetupRewardTemplate(preview, results[i].Type, results[i].Amount);
				// The preview takes the placeholder's Id, so later lookups of "Item" + n find the
				// preview instead.
				preview.Id = item.Id;
				preview.Pivot = item.Pivot;
				preview.Position = item.Position;
				preview.InsertAfter(item);
				item.Unlink();
			}
			((IText)Root["PrizeDescription/Text"]).OverflowMode = TextOverflowMode.Ellipsis;
			Root["BtnCancel"].Clicked = Close;

			WheelRotation = Mathf.RandomFloat(0, 360);
			state = State.Rotating;
			tickSoundTimer = 0.3f;
			Root["BigRoundGroup"].RunAnimation("Active");
			Root["BtnCancel"].Visible = false;

			Root["BtnSpin"].Clicked = () => {
				// Ignores clicks after closing and after the first spin click.
				if (closed || state != State.Rotating)
					return;
				state = State.Stopping;
				Root["BigRoundGroup"].RunAnimation("Use");
				if (forcedNextReward != null) {
					int i = results.IndexOf(forcedNextReward);
					if (i != -1) {
						forcedNextReward = null;
						decelerationSpeed = CalcDecelerationToStopAt(i);
					}
				} else {
					decelerationSpeed = CalcDecelerationToStopAt(ChooseSector());
				}
				decelerationTime = 0;
				savedWheelRotation = WheelRotation;
			};
			Root.Updating += delta => {
				// Caps a frame at 0.06 s so a stall cannot make the wheel jump.
				delta = Mathf.Min(delta, 0.06f);
				switch (state) {
				case State.Rotating:
					WheelRotation = Toolbox.NormalizeRotation(WheelRotation + WheelOfFortune.Config.Speed * delta);
					break;
				case State.Stopping:
					var stopped = false;
					// Speed v minus deceleration a reaches zero at t = v / a, and the travelled
					// distance v*t - a*t*t/2 is then v*v/(2a), the distance
					// CalcDecelerationToStopAt solved for.
					var time = WheelOfFortune.Config.Speed / decelerationSpeed;
					decelerationTime += delta;
					if (decelerationTime >= time) {
						// Clamping to the stop time makes the final angle land exactly on the
						// planned distance.
						decelerationTime = time;
						stopped = true;
					}
					// The angle is not normalized here and can go past 360; GetPointingSector
					// wraps it.
					WheelRotation = savedWheelRotation + WheelOfFortune.Config.Speed * decelerationTime -
						decelerationSpeed * 0.5f * decelerationTime * decelerationTime;
					if (stopped)
						WheelStopped();
					break;
				}

				if (state == State.Rotating || state == State.Stopping) {
					tickSoundTimer -= delta;
					if (tickSoundTimer <= 0) {
						The.SoundManager.PlaySound("WheelSpinLoop");
						var speed = WheelOfFortune.Config.Speed;
						if (state == State.Stopping)
							speed -= decelerationSpeed * decelerationTime;
						// Ticks space out as the wheel slows: at full speed T is 1 and the
						// interval is 0.12 s, and it grows toward 0.8 s as the speed nears zero.
						var T = Mathf.Clamp(speed / WheelOfFortune.Config.Speed, 0, 1);
						tickSoundTimer = Mathf.Lerp(T, 0.8f, 0.12f);
					}
				}
				(Root["BtnSpin"] as Button).Enabled = state == State.Rotating;
			};
		}

		protected override bool HandleAndroidBackButton() {
			return true;
		}

		int ChooseSector() {
			// Rolls in the range from zero to the total weight, then skips sectors while the
			// running sum stays below the roll. With weights 1, 3, 2 and a roll of 2.5, the sum 1
			// is skipped and the sum 4 is not, so sector 1 is picked.
			var maxValue = rewards.Sum(r => r.Weight);
			var rolledValue = Mathf.RandomFloat(wheelRandom, 0, maxValue);
			float accumulated = 0f;
			int sector = rewards
				.Select((r, i) => new { Weight = r.Weight, Index = i })
				.SkipWhile(r => (accumulated += r.Weight) < rolledValue)
				.First()
				.Index;
			return sector;
		}

		float CalcDecelerationToStopAt(int sector) {
			// Distance to the target sector's centre, raised by whole turns to at least 250
			// degrees so the wheel visibly keeps spinning.
			var rotation = GetSectorCenterAngle(sector) - WheelRotation;
			while (rotation < 250)
				rotation += 360;
			// Add small randomness
			var sectorAngle = 360.0f / SectorCount;
			// Jitter of up to a third of a sector stays inside the half-sector boundary, so the
			// stop still lands in the chosen sector.
			rotation += Mathf.RandomFloat(-sectorAngle / 3, sectorAngle / 3);
			// Solves distance = v*v/(2a) for a. With speed 360 and distance 600, a = 108, and the
			// wheel stops after about 3.33 s.
			return WheelOfFortune.Config.Speed * WheelOfFortune.Config.Speed * 0.5f / rotation;
		}

		void WheelStopped() {
			var rewardGroup = Root["RewardGroup"];
			// The FX is placed on the sector the wheel points at, even when a forced reward is
			// shown.
			var i = GetPointingSector(WheelRotation);
			ChestBonus reward;
			if (forcedNextReward != null) {
				reward = forcedNextReward;
			} else {
				reward = results[i];
			}
			SetupRewardTemplate(rewardGroup["RewardIco"], reward.Type, reward.Amount);
			if (rewardGroup["PrizeDescription"].TryRunAnimation(reward.Type.ToString())) {
				if (reward.IsTimedBonus) {
					((IText)rewardGroup["PrizeDescription/Text"]).SetLocalizeArguments(Toolbox.GetFormattedTime(reward.Amount, showDays: false));
				}
			} else {
				rewardGroup["PrizeDescription"].Visible = false;
			}
			this.state = State.Stopped;
			var item = wheel["Item" + (i + 1)];
			var fx = wheel["GetFXGroup"];
			fx.Position = item.Position;
			fx.RunAnimation("Start");
			// After 0.8 s the Win animation plays, and the reward group appears when it finishes.
			Root.Tasks.Add(Task.Delay(0.8f, () => {
				Root["Win"].RunAnimation("Use");
				Root["Win"].AnimationStopped += () => {
					rewardGroup.RunAnimation("Show");
				};
			}));
			rewardGroup["BtnOk"].Clicked = () => {
				if (!purchaseID.IsNullOrWhiteSpace()) {
					DataTracking.FireEventCollectChestBonus(reward, "wof_free_purchase", The.Progress.GetCurrentCity());
				}
				// The reward is stored before Close so that onClose receives it, and the gift
				// events fire only after the dialog has closed.
				reward.Apply(The.Progress.GetCurrentCity(), The.Progress);
				this.reward = reward;
				The.ApplicationData.Save();
				Close();
				if (OnPowerUpGifted != null && ChestBonus.TryGetPowerUpType(reward.Type, out PowerUpType powerUpType)) {
					OnPowerUpGifted(powerUpType, reward.Amount);
				}

				if (OnBoosterGifted != null && ChestBonus.TryGetBoosterType(reward.Type, out BoosterType boosterType)) {
					OnBoosterGifted(boosterType, reward.Amount);
				}
			};
		}

		/// <summary>
		/// Selects the template animation and fills the value, counter or duration text for each
		/// bonus type. An amount of 1 selects the singular animations.
		/// </summary>
		private static void SetupRewardTemplate(Widget widget, ChestBonusType type, int amount) {
			switch (type) {
				case ChestBonusType.Coins:
				case ChestBonusType.GreenGems:
				case ChestBonusType.Tech:
				case ChestBonusType.Science:
				case ChestBonusType.Art:
					widget.RunAnimation(type.ToString());
					widget["Value"].Text = amount.Localize();
					break;
				case ChestBonusType.Vouchers:
					widget.RunAnimation("TravelVouchers");
					widget["Value"].Text = amount.Localize();
					break;
				case ChestBonusType.Lives:
					widget.RunAnimation(amount == 1 ? "SingleLife" : "Lives");
					widget["Counter"].Text = $"{amount.Localize()}";
					break;
				case ChestBonusType.InfiniteLives:
					widget.RunAnimation("InfiniteLives");
					widget["EffectTime"].Text = Toolbox.GetFormattedTime(amount, hasSeconds: true, showDays: false);
					(widget["EffectTime"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
					break;
				case ChestBonusType.InfiniteEnergy:
				case ChestBonusType.InfiniteLightning:
				case ChestBonusType.InfiniteKites:
				case ChestBonusType.InfinitePlasmaBall:
					widget.RunAnimation("TimedBooster");
					(widget["TimerGroup/TimeLeftToGeta"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
					// Timed booster types are mapped to their normal booster to choose the icon.
					var booster = ChestBonus.ConvertFromTimedToNormalBooster(type);
					widget["BoosterType"].RunAnimation(booster.ToString());
					widget["TimerGroup/TimeLeftToGeta"].Text = Toolbox.GetFormattedTime(amount, hasSeconds: true, showDays: false);
					break;
				default:
					widget.RunAnimation(amount == 1 ? "SingleBooster" : "Booster");
					widget["BoosterType"].RunAnimation(type.ToString());
					widget["Counter"].Text = $"{amount.Localize()}";
					break;
			}
		}

		float GetSectorCenterAngle(int sector) {
			var sectorAngle = 360.0f / SectorCount;
			// Sector 0 is centred at 0 degrees, and each sector spans half a sector on either side
			// of its centre.
			return (sector) * sectorAngle;
		}
		int GetPointingSector(float angle) {
			var sectorAngle = 360.0f / SectorCount;
			// Adding half a sector turns centre-based sectors into floor division. With 6 sectors,
			// 95 degrees gives 2, 350 gives 6 wrapped to 0, and 800 gives 13 wrapped to 1.
			return ((int)((angle + sectorAngle * 0.5f) / sectorAngle)).Wrap(0, SectorCount - 1);
		}
		float GetEdgeDistance(float angle) {
			var sectorAngle = 360f / SectorCount;
			int sector = (angle / sectorAngle).Floor();
			float edgeAngle = sectorAngle * 0.5f + sector * sectorAngle;
			return angle - edgeAngle;
		}

		float WheelRotation {
			get { return wheel.Rotation; }
			set {
				wheel.Rotation = value;
				for (var i = 0; i < SectorCount; i++)
					wheel["Item" + (i + 1)].Rotation = -value;
			}
		}

		int SectorCount => rewards.Count;

		public override void Close() {
			// The closed flag blocks later spin clicks, and clearing onClose makes the callback
			// run at most once.
			closed = true;
			onClose?.Invoke(reward);
			onClose = null;
			base.Close();
		}

		public override void FillDebugMenuItems(RainbowDash.Menu menu) {
			var section = menu.Section("Next reward");
			foreach (var result in results) {
				var value = result;
				section.Item(result.ToString(), () => this.forcedNextReward = value);
			}
		}

		public static IEnumerator<object> WaitWheelOfFortuneIfNeeded(bool waitDisappear = true) {
			// First waits for a pending wheel to reach the top of the dialog stack, or for the
			// flag to be cleared, then waits on that wheel if it is on top.
			if (WheelIsGoingToShowUp) {
				while (true) {
					if (Dialog.Top is WheelOfFortuneFree || !WheelIsGoingToShowUp)
						break;

					yield return null;
				}
			}

			if (Dialog.Top is WheelOfFortuneFree wheel) {
				if (waitDisappear)
					yield return wheel.WaitForDisappear();
				else
					yield return wheel.WaitTillClosed();
			}
		}
	}
}
