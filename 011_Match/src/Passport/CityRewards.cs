/*
 * Builds the passport's left page for one city. It shows the city's name and lock state, wires the
 * play and travel-voucher buttons, and holds four reward boxes: three tiers plus a full-completion
 * box. The constructor sets up the arrival stamp and runs UpdatePlayButton, which picks the lock,
 * promo or temporary-unlock animations and may start a countdown task. It then calls SetupClaims,
 * which creates the boxes and a per-frame task that keeps unclaimed boxes at the front of their
 * parent's node list. After a voucher dialog closes, the static unlockedJustNow flag makes the
 * next UpdatePlayButton play the "Unlock" animation once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using RainbowDash;
using RD = RainbowDash;
using Match.ScreensAndDialogs.Map;
using Match.RewardDialogs;

namespace Match.Passport
{
	class CityRewards : Page
    {
        /// <summary>
        /// Write-only. The full-completion box always takes the last slot, index 3, after the three
        /// tier boxes in slots 0–2.
        /// </summary>
        private RewardBox RewardBox100Percent { set { rewardBoxes[3] = value; } }

        public override int UnclaimedRewardCount
        {
            // Counts the boxes that are claimable right now. It relies on SetupClaims having
            // filled all four slots, which the constructor does.
            get { return rewardBoxes.Count(box => box.CanClaim); }
        }

        private bool HaveSomethingToClaim { get { return rewardBoxes.Any(box => box.CanClaim); }  }

        public bool ClaimingSomething { get { return rewardBoxes.Any(box => box.IsClaiming); } }

        /// <summary>
        /// Slots 0–2 hold TierReward boxes for tiers 1–3, and slot 3 holds the Reward100Percent
        /// box.
        /// </summary>
        private RewardBox[] rewardBoxes = new RewardBox[4];
        /// <summary>
        /// Static, so it is shared across page instances. OpenVoucherDialogTask sets it before
        /// Passport.Refresh, and the next UpdatePlayButton reads it to choose "Unlock" over
        /// "Unlocked", then clears it.
        /// </summary>
        static bool unlockedJustNow;
        public City City { get; private set; }
        public ArrivalStamp ArrivalStamp { get; private set; }
        public DepartureStamp DepartureStamp { get; private set; }

        public CityRewards(City city, PassportController passport) : base(passport, "LeftPage") {
			City = city;
            Root.RunAnimation("Shown");
            ((IText) Root["CityName"]).OverflowMode = TextOverflowMode.Ellipsis;
            ((IText) Root["Tip/Tip"]).OverflowMode = TextOverflowMode.Ellipsis;
            ((IText)Root["Tip/TipCS"]).OverflowMode = TextOverflowMode.Ellipsis;
            ((IText)Root["TipPortrait/Tip"]).OverflowMode = TextOverflowMode.Ellipsis;
            ((IText) Root["TipPortrait/TipCS"]).OverflowMode = TextOverflowMode.Ellipsis;
            Root["CityName"].Text = city.GetLocalizationName();


            ArrivalStamp = new ArrivalStamp(Root["ArrivalStampGroup"], city);

            UpdatePlayButton();

            // Both tip groups get the same message naming the previous city that must be
            // completed.
            Root["Tip"]["Tip"].Text = city.CompletePreviousCityToUnlockMessage();
            Root["TipPortrait"]["Tip"].Text = city.CompletePreviousCityToUnlockMessage();
            SetupClaims();

            Root["BtnPlay"].Clicked += () => TryLoadCity(City);
            // Sets ellipsis on the title of every BtnUseTravelVouchers button under the page, not
            // only the two wired below.
            foreach (var btn in Root.DescendantsOf<Widget>("BtnUseTravelVouchers"))
                ((IText) btn["Title"]).OverflowMode = TextOverflowMode.Ellipsis;
            // Plain assignment replaces any handler already set, unlike the += used for BtnPlay.
            Root["Tip"]["BtnUseTravelVouchers"].Clicked = BtnUseTravelVouchers_Clicked;
			Root["TipPortrait"]["BtnUseTravelVouchers"].Clicked = BtnUseTravelVouchers_Clicked;
        }

        void BtnUseTravelVouchers_Clicked()
        {
            Root.Tasks.Add(this.OpenVoucherDialogTask());
        }

        /// <summary>
        /// A city counts as temporarily unlocked when it is unlocked, but not because all cities
        /// are unlocked, not through normal progression, and with an expiry that is not permanent.
        /// If that expiry has already passed, the promo range decides. Example: expiry 10:00, now
        /// 11:00, promo end 12:00 gives the "Promo" play button, the "TemporraryUnlocked" name
        /// animation and a countdown to 12:00.
        /// </summary>
        void UpdatePlayButton()
        {
            var isUnlocked = PassportDialog.IsCityUnlocked(City);
            // The "Tip" group falls back to "None" when travelling is disabled, while
            // "TipPortrait" only switches between "Unlocked" and "Locked".
            if (isUnlocked)
                Root["Tip"].RunAnimation("Unlocked");
            else if (Toolbox.IsTravellingEnabled())
                Root["Tip"].RunAnimation("Locked");
            else
                Root["Tip"].RunAnimation("None");
            Root["TipPortrait"].RunAnimation(isUnlocked ? "Unlocked" : "Locked");
            var expiryDate = City.Data(The.Progress).UnlockedUntil;
            var temporarilyUnlocked = isUnlocked
                && !GlobalMap.AllCitiesAreUnlocked
                && !City.IsUnlockedInFlow(The.Progress)
                && !Toolbox.Permanently(expiryDate);
            if(temporarilyUnlocked && TimeServer.GetTime() >= expiryDate)
            {
                Root["BtnPlayGroup"].RunAnimation("Promo");
                CityUnlockRange promoUnlockSE = City.PromoUnlock();
                // The countdown runs only while the promo window is open. Past its end, the name
                // group shows "Unlocked" but the play group still shows "Promo".
                if (TimeServer.GetTime() < promoUnlockSE.End)
                {
                    Root["CityNameGroup"].RunAnimation("TemporraryUnlocked");
                    UpdateUnlockTimer(promoUnlockSE.End);
                    // The timer is filled once right away so its text is set before the task's
                    // first tick.
                    Root.Tasks.Add(UnlockTimerTask(promoUnlockSE.End));
                }
                else
                {
                    Root["CityNameGroup"].RunAnimation("Unlocked");
                }
            }
            else
            {
                // Unlocked gives "Unlock" only on the build right after a voucher dialog,
                // otherwise "Unlocked"; locked gives "Locked".
                Root["BtnPlayGroup"].RunAnimation(isUnlocked ? unlockedJustNow ? "Unlock" : "Unlocked" : "Locked");
                if (temporarilyUnlocked) {
                    Root["CityNameGroup"].RunAnimation("TemporraryUnlocked");
                    UpdateUnlockTimer(expiryDate);
                    Root.Tasks.Add (UnlockTimerTask (expiryDate));
                } 
                else if (isUnlocked)
                {
                    Root["CityNameGroup"].RunAnimation("Unlocked");
                }
                else
                    Root["CityNameGroup"].RunAnimation("Locked");
            }

            // Cleared here so the one-shot "Unlock" animation plays on only one page build.
            unlockedJustNow = false;
        }

        /// <summary>
        /// Refreshes the timer text every frame until the expiry passes, then calls
        /// Passport.Refresh so the changed lock state is shown.
        /// </summary>
        IEnumerator<object> UnlockTimerTask(DateTime expiryDate) {
			while (UpdateUnlockTimer(expiryDate)) {
				yield return null;				
			} 
			Passport.Refresh ();
			yield break;
		}
		
		/// <summary>
		/// Returns true while time remains. For example, 90.7 seconds before expiry it passes 90 to
		/// GetFormattedTime, because the cast drops the fraction. Once expired, it leaves the text
		/// unchanged and returns false.
		/// </summary>
		bool UpdateUnlockTimer(DateTime expiryDate) {
			var now = TimeServer.GetTime();
			if (now < expiryDate) {
				Root["Timer"].Text = Toolbox.GetFormattedTime((long)(expiryDate - now).TotalSeconds);
				return true;
			} 
			return false;
		}
		
        IEnumerator<object> OpenVoucherDialogTask()
        {
            // When travelling is disabled, the task ends at once without showing a dialog.
            if (Toolbox.IsTravellingEnabled()) {

                var dialog = new SpendVouchersDialog(City, SpendVouchersDialog.Mode.Default);
                // The flag is set after the dialog disappears whether or not any vouchers were
                // spent.
                yield return dialog.WaitForDisappear();
                unlockedJustNow = true;
                Passport.Refresh();
            }
        }

        /// <summary>
        /// Inside a crossfade, it closes the passport, then either loads the city's map directly or
        /// opens the global map with the city selected. The global map is the fallback when the
        /// city is not Dessert and its bundle cannot be attached.
        /// </summary>
        private void TryLoadCity(City city)
        {
            new ScreenCrossfade(() => {
                Passport.Close.SafeInvoke();
                if (city == City.Dessert || TryAttachBundle(city))
                    new MapLoader(city);
                else {
                    var gm = GlobalMap.Create(false);
                    gm.SelectCity(gm.GetCityInfo(city), true);
                }
            }, true);
        }

        private static bool TryAttachBundle(City city)
        {
            var bundle = city.GetBundle();
            // A missing bundle counts as failure; otherwise the result of Attach decides.
            return bundle != null && bundle.Attach();
        }


        public void SetupClaims()
        {
            // Slots 0–2 bind the nodes Tier01Btn, Tier02Btn and Tier03Btn, and receive the tier
            // indices 0–2.
            for (int i = 0; i < 3; i++)
                rewardBoxes[i] = new TierReward(Root["Tier0{0}Btn", i + 1], City, i, Passport);
			RewardBox100Percent = new Reward100Percent(Root["100PercentBtn"], City, Passport);

			// Advance(0) steps the reorder task once right away instead of waiting for the next
			// update.
			Root.Tasks.Add(ReorderRewardsTask(Root["100PercentBtn"].Parent)).Advance(0);
		}


        /// <summary>
        /// Each frame, every unclaimed box is moved to index 0 of its parent's nodes. Because each
        /// insert goes to the front, they end up in reverse array order. Example: with tiers 1 and
        /// 3 unclaimed, the order becomes tier 3, tier 1, then the claimed boxes.
        /// </summary>
        IEnumerator<object> ReorderRewardsTask(Node root) {
			while (true) {
				var nodes = root.Nodes;
				foreach (var rewardBox in rewardBoxes.Where(rewardBox => !rewardBox.IsClaimed)) {
					rewardBox.Root.Unlink ();
					nodes.Insert (0, rewardBox.Root);
				}
				yield return 0;
			}
		}

		/// <summary>
		/// Does nothing when no box can be claimed. Otherwise it claims every claimable box and
		/// flies a random number of coins (15 to 35) and boosters (1 to 3) from the SpawnBox
		/// widget.
		/// </summary>
		public override void RunClaimRewardAnimation(float speed, ClaimRewardCutScene cutScene)
		{
            if (rewardBoxes == null) {
				return;
			}

			
			// The query is lazy: Any() runs it once, and the foreach below runs it again, checking
			// CanClaim per box as it claims.
			var claimableRewards = rewardBoxes.Where(rb => rb.CanClaim);
			if (!claimableRewards.Any())
				return;

			int coinToFly = Mathf.RandomInt(15, 35);
			int starToFly = Mathf.RandomInt(1, 3);

			Rectangle spawnZone;
			spawnZone = new Rectangle ();
			var le = Root ["SpawnBox"];
			spawnZone.A = le.GlobalPosition;
			spawnZone.B = le.Size + spawnZone.A;

			foreach (var rewardBox in claimableRewards)
				rewardBox.Claim();

			// Both flights start at the SpawnBox widget and take the cut scene's per-city totals.
			cutScene.FlyCoins(le, coinToFly, cutScene.CoinsPerCity);
			cutScene.FlyBoosters(le, starToFly, cutScene.BoostersPerCity);
        }
    }
}
