/*
 * Builds the left passport page for one city. It sets the city name and tips, and picks animations
 * for the play button, the name and the tips from the city's unlock state. It also holds four
 * reward boxes: three tier rewards in slots 0–2 and the 100% reward in slot 3. Timers and box
 * reordering run as tasks on Root. When a temporary unlock expires or vouchers are spent, the page
 * calls Passport.Refresh. The static unlockedJustNow flag carries a one-shot "just unlocked" state
 * from the voucher dialog to the next UpdatePlayButton call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.RewardDialogs;
using Match.RewardDialogs.New;

namespace Match.Passport
{
	class CityRewards : Page
	{
		/// <summary>
		/// Static, so it is shared by every CityRewards instance; it is set after the voucher
		/// dialog closes, then read and cleared by the next UpdatePlayButton.
		/// </summary>
		static bool unlockedJustNow;
		City city;
		/// <summary>
		/// Entries stay null until SetupClaims runs, so the LINQ properties below must not be read
		/// before then.
		/// </summary>
		RewardBox[] rewardBoxes = new RewardBox[4];

		RewardBox RewardBox100Percent {
			set {
				rewardBoxes [3] = value;
			}
		}

		public City City { get { return city; } }

		public override int UnclaimedRewardCount {
			get {
				// Ranges from 0 to 4, one per box whose CanClaim is set.
				return rewardBoxes.Count (box => box.CanClaim);
			}
		}

		bool HaveSomethingToClaim
		{
			get {return rewardBoxes.Any(box => box.CanClaim);}
		}

		public bool ClaimingSomething
		{
			get { return rewardBoxes.Any(box => box.IsClaiming); }
		}

		public ArrivalStamp ArrivalStamp { get; private set; }

		public DepartureStamp DepartureStamp { get; private set; }

		public CityRewards (City city, PassportController passport) : base(passport, "LeftPage")
		{
			this.city = city;
			Root.RunAnimation("Shown");
			((IText)Root["CityName"]).OverflowMode = TextOverflowMode.Ellipsis;
			((IText)Root["Tip/Tip"]).OverflowMode = TextOverflowMode.Ellipsis;
			((IText)Root["Tip/TipCS"]).OverflowMode = TextOverflowMode.Ellipsis;
			((IText)Root ["TipPortrait/Tip"]).OverflowMode = TextOverflowMode.Ellipsis;
			((IText)Root ["TipPortrait/TipCS"]).OverflowMode = TextOverflowMode.Ellipsis;
			Root["CityName"].Text = city.GetLocalizationName ();
			ArrivalStamp = new ArrivalStamp (Root["ArrivalStampGroup"], city);
			UpdatePlayButton ();
			Root ["Tip"] ["Tip"].Text = city.CompletePreviousCityToUnlockMessage ();
			Root ["TipPortrait"] ["Tip"].Text = city.CompletePreviousCityToUnlockMessage ();
			SetupClaims ();
			// The lambda reads the City property when clicked, not the constructor argument.
			Root["BtnPlay"].Clicked += () => TryLoadCity(City);
			foreach (var btn in Root.DescendantsOf<Widget>("BtnUseTravelVouchers")) {
				((btn["Title"] as IText)).OverflowMode = TextOverflowMode.Ellipsis;
			}
			// Both layouts share one handler; assigning with = replaces any earlier handler rather
			// than adding to it.
			Root["Tip"]["BtnUseTravelVouchers"]
				.Clicked = BtnUseTravelVouchers_Clicked;
			Root["TipPortrait"]["BtnUseTravelVouchers"]
				.Clicked = BtnUseTravelVouchers_Clicked;
		}

		void BtnUseTravelVouchers_Clicked ()
		{
			Root.Tasks.Add(OpenVoucherDialogTask());
		}

		void UpdatePlayButton()
		{
			var unlocked = PassportDialog.IsCityUnlocked(city);
			if (unlocked) {
				Root["Tip"].RunAnimation ("Unlocked");
			} else if (Toolbox.IsTravellingEnabled ()) {
				Root["Tip"].RunAnimation ("Locked");
			} else {
				Root["Tip"].RunAnimation ("None");
			}
			Root["TipPortrait"].RunAnimation (unlocked ? "Unlocked" : "Locked");
			var unlockedUntil = city.Data (The.Progress).UnlockedUntil;
			// Temporary means unlocked, but not through the all-cities flag, normal progression or
			// a permanent expiry.
			var tempUnlocked = unlocked && !GlobalMap.AllCitiesAreUnlocked && !city.IsUnlockedInFlow (The.Progress) && !unlockedUntil.Permanently ();
			// If the temporary expiry has passed while the city still reports unlocked, the promo
			// layout is used and timed against PromoUnlock's end. Example: expiry 10:00, now
			// 10:05, promo end 11:00 gives the promo button, the TemporraryUnlocked name and a
			// 55-minute timer.
			if (tempUnlocked && TimeServer.GetTime (false) >= unlockedUntil) {
				Root["BtnPlayGroup"].RunAnimation ("Promo");
				var unlockedRange = city.PromoUnlock ();
				if (TimeServer.GetTime (false) < unlockedRange.End) {
					Root["CityNameGroup"].RunAnimation ("TemporraryUnlocked");
					UpdateUnlockTimer (unlockedRange.End);
					Root.Tasks.Add (UnlockTimerTask (unlockedRange.End));
				} else {
					Root ["CityNameGroup"].RunAnimation ("Unlocked");
				}
			} else {
				Root["BtnPlayGroup"].RunAnimation(unlocked ? (unlockedJustNow ? "Unlock" : "Unlocked") : "Locked");
				if (tempUnlocked) {
					Root ["CityNameGroup"].RunAnimation ("TemporraryUnlocked");
					UpdateUnlockTimer (unlockedUntil);
					Root.Tasks.Add (UnlockTimerTask (unlockedUntil));
				} else if (unlocked) {
					Root ["CityNameGroup"].RunAnimation ("Unlocked");
				} else {
					Root ["CityNameGroup"].RunAnimation ("Locked");
				}
			}
			// Cleared here so the "Unlock" animation plays only on the first update after vouchers
			// are spent.
			unlockedJustNow = false;
		}

		/// <summary>
		/// Refreshes the timer text once per frame; on expiry it refreshes the passport once and
		/// ends.
		/// </summary>
		IEnumerator<object> UnlockTimerTask (DateTime expiryDate)
		{
			while (true) {
				if (!UpdateUnlockTimer(expiryDate)) {
					Passport.Refresh ();
					break;
				}
				yield return null;
			}
		}

		bool UpdateUnlockTimer (DateTime expiryDate)
		{
			var now = TimeServer.GetTime (false);
			if (now < expiryDate) {
				// Whole seconds remain after the cast, so 90.7 s shows as 90 s. Once expired, the
				// last text is left unchanged.
				Root ["Timer"].Text = Toolbox.GetFormattedTime ((long)(expiryDate - now).TotalSeconds, true, false);
				return true;
			}
			return false;
		}

		IEnumerator<object> OpenVoucherDialogTask ()
		{
			// Does nothing when travelling is disabled, so the click is ignored.
			if (Toolbox.IsTravellingEnabled ()) {
				var dialog = new SpendVouchersDialog (city);
				yield return dialog.WaitForDisappear ();
				unlockedJustNow = true;
				Passport.Refresh ();
			}
		}

		void TryLoadCity (City city)
		{
			new ScreenCrossfade(
				() => {
					Passport.Close.SafeInvoke();
					// Dubai loads without a bundle. Other cities need their bundle attached, or
					// else the global map opens with that city selected.
					if (city == Match.City.Dubai || TryAttachBundle(city)) {
						new MapLoader (city);
					} else {
						var globalMap = new GlobalMap();
						var cityInfo = globalMap.GetCityInfo(city);
						globalMap.SelectCity(cityInfo);
					}
				}, useScreedNode: true
			);
		}

		static bool TryAttachBundle (City city)
		{
			var bundle = city.GetBundle ();
			return bundle != null && bundle.Attach ();
		}

		public void SetupClaims()
		{
			for (int i = 0; i < 3; i++) {
				// Widgets are named Tier01Btn to Tier03Btn, and i is passed as the zero-based tier
				// index.
				rewardBoxes[i] = new TierReward (Root ["Tier0{0}Btn", i + 1], city, i, Passport);
			}
			RewardBox100Percent = new Reward100Percent (Root["100PercentBtn"], city, Passport);

			// Advance runs the first reorder pass at once, so the order is correct before the next
			// frame.
			Root.Tasks.Add(ReorderRewardsTask(Root["100PercentBtn"].Parent)).Advance();
		}

		/// <summary>
		/// Each frame, moves every unclaimed box to index 0 in array order, so they end up in
		/// reverse: with all unclaimed, the parent's first four children are the 100% box, then
		/// tiers 3, 2, 1. Claimed boxes stay behind them.
		/// </summary>
		IEnumerator<object> ReorderRewardsTask(Node root)
		{
			while (true) {
				var rewards = root.Nodes;
				foreach (var reward in rewardBoxes.Where(rewardBox => !rewardBox.IsClaimed)) {
					reward.Root.Unlink();
					rewards.Insert(0, reward.Root);
				}
				yield return 0;
			}
		}

        public override void RunClaimRewardAnimation(float speed, ClaimRewardCutScene cutScene)
        {
            if (rewardBoxes != null)
            {
                // Evaluated lazily, so each box is checked again as the loop reaches it.
                var boxes = rewardBoxes.Where(rb => rb.CanClaim);
                if (!boxes.Any())
                    return;

                // Coins and boosters here are random visual counts only; the claimed boxes give no
                // dialog rewards on this path.
                var coinsAmount = Mathf.RandomInt(15, 35);
                var boostersAmount = Mathf.RandomInt(1, 3);
                var box = new Rectangle();
                var spawnBox = Root["SpawnBox"];
                box.A = spawnBox.GlobalPosition;
                box.B = spawnBox.Size + box.A;

                foreach (var rewardBox in boxes)
                {
                    rewardBox.Claim();
                }

                cutScene.FlyCoins(box, coinsAmount, cutScene.CoinsPerCity);
                cutScene.FlyBoosters(box, boostersAmount, cutScene.BoostersPerCity);
            }
        }
	}
}
