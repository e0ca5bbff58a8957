/*
 * A modal prize wheel that fills each sector with a bonus generated up front, spins at constant
 * speed, and on the spin button picks a weighted sector and slows down to land near it. State
 * moves from Rotating to Stopping to Stopped, driven by a per-frame Updating handler that advances
 * the rotation and paces the tick sound. When it stops, WheelStopped shows the prize from the same
 * results array used to draw the sectors, and OK applies that prize, saves and closes. AfterShow
 * hides other visible dialogs and Close restores them and calls onClose once.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ProtoBuf;
using Lime;

namespace Match
{
	public class WheelOfFortuneFree : Dialog
	{
		
		/// <summary>
		/// purchaseID is assigned only after the chained constructor has run, which is fine because
		/// only the OK handler reads it. Rewards built from a list leave it null, so no analytics
		/// fire for them.
		/// </summary>
		public WheelOfFortuneFree (string purchaseID, Action onClose = null)
			: this (The.Config.GetRewardsByPurchase (purchaseID), onClose)
		{
			this.purchaseID = purchaseID;
		}

		List<DialogFrame> savedDialogs = new List<DialogFrame> ();

		public WheelOfFortuneFree (List<WheelOfFurtuneSectorConfig> rewards, Action onClose = null)
            : base("Shell/WheelOfFortuneFree", "Show", Layer.PurchaseWheelOfFortune, modal: true, hideOnQuestWindow: City.Sydney, consumeClickAfterClosing: false)
        {
            this.onClose = onClose;
			// A null reward list falls back to the legacy purchase wheel rewards.
			this.rewards = rewards ?? The.Config.LegacyPurchaseWheelRewards;
            ((SimpleText)Root ["Caption"]).OverflowMode = TextOverflowMode.Ellipsis;
			foreach (var widget in Root.DescendantsOf<SimpleText>("Title"))
                widget.OverflowMode = TextOverflowMode.Ellipsis;
            wheel = Root ["WheelRotated"];
			// Each bonus is generated once here, and results[i] belongs to sector i. The scene
			// therefore needs placeholders Item1 to ItemN for N rewards.
			results = this.rewards.Select (r => r.Reward.TryGenerateBonus (false)).ToArray ();
			// Each placeholder is replaced by a reward template that takes its Id, pivot and
			// position, so later lookups by "Item" + (i + 1) find the template.
			for (int i = 0; i < SectorCount; i++) {
				var sector = wheel ["Item" + (i + 1)];
				var reward = new Frame ("Shell/UiScenes/RewardTemplateNoFX");
				SetupRewardTemplate (reward, results [i].Type, results [i].Amount);
				reward.Id = sector.Id;
				reward.Pivot = sector.Pivot;
				reward.Position = sector.Position;
                reward.InsertAfter(sector);
                sector.Unlink();
			}
			Root.Find<SimpleText> ("PrizeDescription/Text").OverflowMode = TextOverflowMode.Ellipsis;
			Root ["BtnCancel"].Clicked = Close;
			WheelRotation = Mathf.RandomFloat (0, 360);
			state = State.Rotating;
			tickSoundTimer = 0.3f;
			Root ["BigRoundGroup"].RunAnimation ("Active");
			Root ["BtnCancel"].Visible = false;
			// The sector is chosen before the deceleration is computed, and savedWheelRotation is
			// the start angle for the slowdown formula.
			Root ["BtnSpin"].Clicked = () => {
				if (!closed && state == State.Rotating) {
					state = State.Stopping;
					Root ["BigRoundGroup"].RunAnimation ("Use");
					decelerationSpeed = CalcDecelerationToStopAt (ChooseSector ());
					decelerationTime = 0;
					savedWheelRotation = WheelRotation;
				}
			};
			Root.Updating += delegate (float delta) {
				// Capping delta keeps one long frame from jumping the wheel far ahead.
				delta = Mathf.Min (delta, 0.06f);
				if (state == State.Rotating) {
					WheelRotation = Toolbox.NormalizeRotation (WheelRotation + The.Config.WheelOfFortuneSpeed * delta);
				} else if (state == State.Stopping) {
					var rotationStopped = false;
					// Time until speed v falls to zero under deceleration a, that is v / a.
					var maxDecelTime = The.Config.WheelOfFortuneSpeed / decelerationSpeed;
					decelerationTime += delta;
					if (decelerationTime >= maxDecelTime) {
						decelerationTime = maxDecelTime;
						rotationStopped = true;
					}
					// Angle = start + v·t − a·t²/2. At t = v / a the wheel has turned v² / (2a),
					// which is exactly the distance set in CalcDecelerationToStopAt.
					WheelRotation = savedWheelRotation
						+ The.Config.WheelOfFortuneSpeed * decelerationTime
						- decelerationSpeed * 0.5f * decelerationTime * decelerationTime;
					if (rotationStopped)
						WheelStopped ();
				}
				if (state == State.Rotating || state == State.Stopping) {
					tickSoundTimer -= delta;
					if (tickSoundTimer <= 0) {
						The.SoundManager.PlaySound ("WheelSpinLoop");
						var speed = The.Config.WheelOfFortuneSpeed;
						if (state == State.Stopping)
							speed -= decelerationSpeed * decelerationTime;
						var speedRatio = (speed / The.Config.WheelOfFortuneSpeed).Clamp (0, 1);
						// As the speed ratio drops from 1 to 0, the gap between ticks grows from
						// 0.12 s to 0.8 s, so the ticks slow down with the wheel.
						tickSoundTimer = Mathf.Lerp (speedRatio, 0.8f, 0.12f);
					}
				}
				var button = Root ["BtnSpin"] as Button;
				button.Enabled = state == State.Rotating;
			};
		}

		private static Random wheelRandom = new Random ();

		/// <summary>
		/// Weighted pick. With weights [1,3,1], the sum is 5. A roll of 2.5 skips index 0 (running
		/// total 1 &lt; 2.5) and stops at index 1 (running total 4).
		/// </summary>
		int ChooseSector ()
		{
			var sectorWeightSum = rewards.Sum (r => r.Weight);
			var rolledValue = Mathf.RandomFloat (wheelRandom, 0, sectorWeightSum);
			float accumulated = 0;
			return rewards
				.Select ((r, i) => new { r.Weight, Index = i })
				.SkipWhile (r => (accumulated += r.Weight) < rolledValue)
				.First ()
				.Index;
		}

		/// <summary>
		/// Returns the deceleration a = v² / (2·distance) that brings the wheel to rest after
		/// turning that distance.
		/// </summary>
		float CalcDecelerationToStopAt (int sector)
		{
			var target = GetSectorCenterAngle (sector);
			var distance = target - WheelRotation;
			// Forces at least 250 degrees of travel so the wheel always turns visibly before
			// stopping.
			while (distance < 250)
				distance += 360;
			var sectorAngle = 360f / SectorCount;
			// The jitter stays within a third of a sector, which is less than half a sector, so
			// the wheel still stops inside the chosen sector.
			distance += Mathf.RandomFloat (-sectorAngle / 3, sectorAngle / 3);
			return The.Config.WheelOfFortuneSpeed * The.Config.WheelOfFortuneSpeed / 2 / distance;
		}

		void WheelStopped ()
		{
			var rewardGroup = Root ["RewardGroup"];
			// With 4 sectors, an angle of 350 gives (350 + 45) / 90 = 4, which wraps to sector 0.
			var pointingSector = GetPointingSector (WheelRotation);
			var result = results [pointingSector];
			SetupRewardTemplate (rewardGroup["RewardIco"], result.Type, result.Amount);
            // Timed boosters reuse the description animation of their normal booster. If an
            // animation is missing, the description is hidden.
            if (result.IsTimedBooster)
            {
                var normalType = ChestBonus.ConvertFromTimedToNormalBooster(result.Type).ToString();
                if (!rewardGroup ["PrizeDescription"].TryRunAnimation (normalType))
                    rewardGroup ["PrizeDescription"].Visible = false;
            }
			else if (!rewardGroup ["PrizeDescription"].TryRunAnimation (result.Type.ToString ()))
				rewardGroup ["PrizeDescription"].Visible = false;
			if (result.Type == ChestBonusType.InfiniteLives) {
                rewardGroup ["PrizeDescription/TextForInfiniteLives"].Text = "[10018]Enjoy {0} of Infinite Lives!".Localize (Toolbox.GetFormattedTime (result.Amount, false, false));
			}
			state = State.Stopped;
			var resultSector = wheel ["Item" + (pointingSector + 1)];
			var ico = wheel ["GetFXGroup"];
			ico.Position = resultSector.Position;
			ico.RunAnimation ("Start");
            // After 0.8 s the Win animation plays, and the reward group is shown only once that
            // animation stops. The timer is kept in tasks.
            tasks.Add(Toolbox.Timer (0.8f, () => {
				Root["Win"].RunAnimation("Use");
				Root["Win"].AnimationStopped += () => {
					rewardGroup.RunAnimation("Show");
				};
			}));
			// Analytics fire only for purchase wheels. The prize is applied to the current city
			// and saved before Close, and power-up prizes are then reported through
			// OnPowerUpGifted.
			rewardGroup ["BtnOk"].Clicked = () => {
				if (!purchaseID.IsNullOrWhiteSpace ()) {
					Kontagent.FireEvent (result.Id (), result.Amount, sender: "wheelspin", event_type: "purchase", parameters: ("won", purchaseID));
					DataTracking.FireEventCollectChestBonus (result, "wof_free_purchase", The.Progress.GetCurrentCity ());
				}
				result.Apply (The.Progress.GetCurrentCity (), The.Progress);
				The.ApplicationData.Save ();
				Close ();
				PowerUpType type;
				if (OnPowerUpGifted != null && ChestBonus.TryGetPowerUpType (result.Type, out type))
					OnPowerUpGifted (type, result.Amount);
			};
		}

		/// <summary>
		/// Picks the template animation and text field by bonus type. An amount of 1 selects the
		/// singular life or booster variant.
		/// </summary>
		static void SetupRewardTemplate (Widget widget, ChestBonusType type, int amount)
		{
			switch (type) {
				case ChestBonusType.Coins:
                case ChestBonusType.GreenGems:
                case ChestBonusType.Tech:
                case ChestBonusType.Science:
                case ChestBonusType.Art:
					widget.RunAnimation (type.ToString ());
					widget ["Value"].Text = amount.Localize ();
					break;
                case ChestBonusType.Vouchers:
                    widget.RunAnimation("TravelVouchers");
                    widget["Value"].Text = amount.Localize();
                    break;
                case ChestBonusType.Lives:
					widget.RunAnimation (amount == 1 ? "SingleLife" : "Lives");
					widget ["Counter"].Text = amount.Localize ();
					break;
				case ChestBonusType.InfiniteLives:
					widget.RunAnimation ("InfiniteLives");
					widget ["EffectTime"].Text = Toolbox.GetFormattedTime (amount, false, true);
					var infiniteLivesTimeField = widget ["EffectTime"] as IText;
					infiniteLivesTimeField.OverflowMode = TextOverflowMode.Ellipsis;
					break;
                case ChestBonusType.InfiniteEnergy:
                case ChestBonusType.InfiniteLightning:
                case ChestBonusType.InfiniteKites:
                case ChestBonusType.InfinitePlasmaBall:
                    widget.RunAnimation("TimedBooster");
                    var timeLeftToGeta = widget["TimerGroup/TimeLeftToGeta"] as IText;
                    timeLeftToGeta.OverflowMode = TextOverflowMode.Ellipsis;
                    var boosterType = ChestBonus.ConvertFromTimedToNormalBooster(type);
                    widget["BoosterType"].RunAnimation(boosterType.ToString());
                    widget["TimerGroup/TimeLeftToGeta"].Text = Toolbox.GetFormattedTime(amount, false, true);
                    break;
				default:
					widget.RunAnimation (amount == 1 ? "SingleBooster" : "Booster");
					widget ["BoosterType"].RunAnimation (type.ToString ());
					widget ["Counter"].Text = amount.Localize ();
					break;
			}
		}

		int SectorCount { get { return rewards.Count; } }

		/// <summary>
		/// The setter counter-rotates every item by the same angle, so the reward icons stay
		/// upright while the wheel turns.
		/// </summary>
		float WheelRotation {
			get { return wheel.Rotation; }
			set {
				wheel.Rotation = value;
				for (int i = 0; i < SectorCount; i++)
					wheel ["Item" + (i + 1)].Rotation = -value;
			}
		}

		/// <summary>
		/// Sector 0 is centred at angle 0, and each next sector is one sector angle further on.
		/// </summary>
		float GetSectorCenterAngle (int sector)
		{
			var sectorAngle = 360f / SectorCount;
			return sector * sectorAngle;
		}

		int GetPointingSector (float angle)
		{
			var sectorAngle = 360f / SectorCount;
			return   ((int)((angle + sectorAngle / 2) / sectorAngle)).Wrap (0, SectorCount - 1);
		}

		float GetEdgeDistance (float angle)
		{
			var sectorAngle = 360f / SectorCount;
			int lowerSector = (angle / sectorAngle).Floor ();
			float center = sectorAngle * 0.5f + lowerSector * sectorAngle;
			return angle - center;
		}

		protected override bool HandleAndroidBackButton ()
		{
			return true;
		}

		enum State
		{
			Rotating, Stopping, Stopped
		}

		float savedWheelRotation;
		/// <summary>
		/// Deceleration in the same angle units as WheelOfFortuneSpeed, per second squared; set
		/// when the spin button is pressed.
		/// </summary>
		float decelerationSpeed;
		float decelerationTime;
		float tickSoundTimer;
		State state;
		/// <summary>
		/// Set by Close so a late spin click on a closing dialog does nothing.
		/// </summary>
		bool closed;
		Widget wheel;
		ChestBonus[] results;
		string purchaseID;
		List<WheelOfFurtuneSectorConfig> rewards;

		Action onClose;

		/// <summary>
		/// Static hook raised with the power-up type and amount after such a prize is applied.
		/// </summary>
		public static Action<PowerUpType, int> OnPowerUpGifted;

		/// <summary>
		/// When this dialog is on top, every other visible dialog under the same parent is hidden
		/// and remembered for Close.
		/// </summary>
		protected override void AfterShow ()
		{
			if (IsTopDialog ()) {
				foreach (Node node in Root.Parent.Nodes) {
					var hidingDialog = node as DialogFrame;
					if (hidingDialog != null && hidingDialog != Root && !hidingDialog.Hidden) {
						hidingDialog.Hidden = true;
						savedDialogs.Add (hidingDialog);
					}
				}
			}
			base.AfterShow ();
		}

		/// <summary>
		/// The saved list is cleared and onClose is nulled, so a second Close neither unhides the
		/// dialogs again nor repeats the callback.
		/// </summary>
		public override void Close ()
		{
			foreach (var dialog in savedDialogs)
				dialog.Hidden = false;
			savedDialogs.Clear ();
			closed = true;
			if (onClose != null) {
				onClose ();
				onClose = null;
			}
			base.Close ();
		}
	}
}
