/*
 * Shows the passport book dialog. It connects a PassportController to callbacks that fly coins,
 * vouchers and boosters into a resource bar and that start or stop fireworks. The constructor
 * records first-open state, builds the controller and sets up counters and buttons. It then queues
 * coroutines on Root.Tasks: the opening sequence, a button-refresh loop, a tip loop and a
 * debug-menu poller. The opening sequence either opens the book straight away or runs a guided
 * tutorial; outside Sydney, players with unclaimed rewards get everything claimed at once through
 * ClaimEveryCity. Fly animations share flyingItemCount and shouldKeepResourceBar to decide when
 * the resource bar may hide again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Tutorial;
using RainbowDash;
using Match.Passport;
using Match.Avatars.UnlockConditions;

namespace Match
{
	public class PassportDialog : Dialog
	{
		Widget flyingVoucherPrototype;
		Widget flyingBoosterPrototype;
		Widget flyingCoinPrototype;
		System.Action onClose;
		Passport.PassportController passport;
		ScoreUpdater voucherCounter;
		ScoreUpdater goldCounter;
		ScoreUpdater boosterCounter;
		/// <summary>
		/// Number of FlyItem runs still counted as active. The booster counter is reset only when
		/// this is zero, and the resource bar hides only when the last counted run finishes.
		/// </summary>
		int flyingItemCount;
		/// <summary>
		/// Set during the claim-all cut-scene so that FlyItem runs neither wait, hide the bar, nor
		/// decrement flyingItemCount.
		/// </summary>
		bool shouldKeepResourceBar;
		/// <summary>
		/// True while the first-time tutorial runs, so the Android back button is consumed without
		/// closing the dialog.
		/// </summary>
		bool disableBackButtonHandling;
		City? ownerCity;
		/// <summary>
		/// True only when the dialog had never been opened and the claiming tutorial had not been
		/// shown; it gates the close analytics event.
		/// </summary>
		bool firstTime;
		/// <summary>
		/// Makes StartFanfare and StopFanfare idempotent, so repeated calls do not restart or
		/// re-stop the firework animation.
		/// </summary>
		bool fanfaresRunning;

		public PassportDialog (PassportParams @params, City? ownerCity) : base ("Shell/PassportDialog_NEW")
		{
			// Computed before the opened flag is set below; otherwise it would always be false.
			firstTime = The.Progress.PassportDialogWasOpened == false && TutorialType.PassportRewardClaiming.IsShown () == false;
			if (The.Progress.PassportDialogWasOpened == false) {
				The.Progress.PassportDialogWasOpened = true;
				The.ApplicationData.Save ();
			}

			if (firstTime) {
				// Reports a tracking custom event on the first open only.
				Com.Dalrivel.Belvadex.Bfgreporting.BfgHasOffers.SharedInstance().LogMobileAppTrackingCustomEvent("receivedpassport");
			}

			this.ownerCity = ownerCity;
			onClose = @params.OnClose;
			// The controller drives the "Book" widget and reports back through these delegates.
			// Each Fly action wraps the final counter value in a lambda so that FlyItem reads it
			// only after items land.
			passport = new Passport.PassportController (Root ["Book"]) {
				StartFanfareAction = StartFanfare,
				StopFanfareAction = StopFanfare,
				FlyVouchersAction = (rect, amount, score) => FlyVouchers(rect, amount, () => score),
				FlyBoosterAction = (rect, amount, score, rewards) => FlyBoosters (rect, amount, () => score, rewards),
				FlyCoinsAction = (rect, amount, score) => FlyCoins (rect, amount, () => score),
				UpdateVoucherCounter = UpdateVoucherCounter,
				SwapPage = HideResourceBar,
				Close = () => {
					// Clearing onClose first means Close skips the caller's callback when the
					// controller itself asks to close.
					onClose = null;
					Close ();
				}
			};
			SetupButtons ();
			SetupVouchers ();
			Root.Tasks.Add (OpenTask (@params.StartCity));
			Root.Tasks.Add (CheatMenuTask ());
			// Unsubscribed again in Close.
			The.Application.OrientationChanged += OnOrientationChanged;
			// The count stops at 3, which is the threshold TryShowNotPayToPlayTutorialTask checks.
			if (The.Progress.NumberOfTimesPassportWasOpened < 3) {
				The.Progress.NumberOfTimesPassportWasOpened++;
			}
		}

		Widget ResourceBar => Root["ResInfoGroup"];
		public static int UnclaimedRewardsCount => PassportController.UnclaimedRewardsCount;
		Widget ClaimButton => Root ["ClaimGroup"];

		void SetupButtons ()
		{
			// Cancel is ignored while the controller reports its buttons as locked.
			Root ["BtnCancel"].Clicked = () => {
				if (!passport.ButtonsLocked ()) {
					Close ();
				}
			};

			Root ["CloseBuildingTip"].Clicked = () => {
				passport.HideTips ();
			};

			Root.Tasks.Add (RefreshButtonsTask ());
			ClaimButton.RunAnimation ("Hidden");
		}

		/// <summary>
		/// Grants a one-off catch-up reward across the available cities, excluding Las Vegas and
		/// any event city not unlocked by promo. Each reward tier pays from a config table indexed
		/// by how many cities qualify. Part of the total becomes coins, the rest buys a random
		/// bonus pack, and built key buildings give capped vouchers. Once the animation ends,
		/// rewards are applied and saved, and every built key building's stamp is marked claimed.
		/// </summary>
		IEnumerator<object> ClaimEveryCity ()
		{
			var cities = Toolbox.EnumerateAvailableCities ().Where (city => city != City.LasVegas && (!city.IsEventCity () || CityTools.IsUnlockedByPromo(city))).ToList ();
			var completeCities = cities.Where (city => city.IsCompleted (null)).Select (city => The.Progress.GetCityData (city)).ToList ();
			var totalPayout = GetRewardForListCount (completeCities, The.Config.ExistingUserCitiesUnlocked);

			var staredCities = cities.Select (city => The.Progress.GetCityData (city)).ToList ();
			var tier1Cities = staredCities.Where (data => data.LessTier1Reward).ToList ();
			var reward1Payout = GetRewardForListCount (tier1Cities, The.Config.ExistingUserPayoutTier1);
			var tier2Cities = staredCities.Where (data => data.LessTier2Reward).ToList ();
			var reward2Payout = GetRewardForListCount (tier2Cities, The.Config.ExistingUserPayoutTier2);
			var tier3Cities = staredCities.Where (data => data.LessTier3Reward).ToList ();
			var reward3Payout = GetRewardForListCount (tier3Cities, The.Config.ExistingUserPayoutTier3);
			var reward100PercentCities = staredCities.Where (data => data.Less100PercentReward).ToList ();
			var reward100PercentPayout = GetRewardForListCount (reward100PercentCities, The.Config.ExistingUserPayout100Perecent);
			var keyBuildingStampsForEveryCity = staredCities.Where (cityData => cityData.KeyBuildings != null).Sum (cityData => cityData.KeyBuildings.Count (built => built));

			// Example: tier payouts 100, 50 and 0, completion 200 and full 0 give 350. With a coin
			// percentage of 0.4, coinsPayout is 140 and leftPayout is 210.
			int payOut = reward1Payout + reward2Payout + reward3Payout + totalPayout + reward100PercentPayout;
			var coinsPayout = (int)(payOut * The.Config.ExistingUserPayoutCoinPercentage);
			// Example: 7 built key buildings at 5 vouchers each gives 35, clamped between 0 and
			// the existing-user cap.
			var vouchers = Mathf.Clamp (keyBuildingStampsForEveryCity * The.Config.KeyBuildingStampVouchersReward, 0, The.Config.ExistingUserVoucherCap);
			var goldBonus = new ChestBonus { Type = ChestBonusType.Coins, Amount = coinsPayout};
			var rewards = new List<ChestBonus> {
				new ChestBonus { Amount = vouchers, Type = ChestBonusType.Vouchers },
				goldBonus
			};
			var leftPayout = payOut - coinsPayout;
			int unspentPayout;
			// The remaining payout is spent on a random pack drawn from the bonus types of the
			// tier-3 completion rewards. Whatever the pack cannot spend comes back through
			// unspentPayout and is added to the gold bonus.
			rewards.AddRange (The.Config.GenerateRandomPack (leftPayout, The.Config.CityTier3CompleteRewardBonuses.Select (bonus => bonus.Type).ToList (), out unspentPayout, 4));
			goldBonus.Amount += unspentPayout;
			var citiesWithRewards = staredCities.Count (cd => cd.LessAnyReward ());
			var boostersAmount = rewards.Where (b => b.IsBooster || b.IsPowerUp).Sum (b => b.Amount);
			// Per-city amounts divide the totals by the number of cities with any unclaimed
			// reward. The fly lambdas add each amount to the counter's value at the moment the
			// items land.
			var cutScene = new ClaimRewardCutScene {
				TotalCoins = coinsPayout,
				TotalBoosters = boostersAmount,
				TotalVouchers = vouchers,
				CoinsPerCity = coinsPayout / (float)citiesWithRewards,
				BoostersPerCity = boostersAmount / (float)citiesWithRewards,
				VouchersPerCity = vouchers / (float)citiesWithRewards,
				FlyBoostersAction = (rectangle, flyAmount, amount, r) => FlyBoosters (rectangle, flyAmount, () => boosterCounter.Value + amount, r),
				FlyVoucherAction = (rectangle, flyAmount, amount) => FlyVouchers (rectangle, flyAmount, () => voucherCounter.Value + amount),
				FlyCoinsAction = (rectangle, flyAmount, amount) => FlyCoins (rectangle, flyAmount, () => goldCounter.Value + amount),
				Rewards = rewards
			};

			// SwapPage is detached so page swaps during the cut-scene don't hide the bar, and
			// shouldKeepResourceBar stops FlyItem from hiding it. Both are restored after the
			// animation.
			passport.SwapPage = null;
			ShowResourceBar ();
			// Starting the booster counter from zero makes it show only boosters gained in this
			// claim.
			boosterCounter.Set (0, true);
			shouldKeepResourceBar = true;
			yield return passport.ClaimRewardAnimation (cutScene);
			passport.SwapPage = HideResourceBar;
			shouldKeepResourceBar = false;

			// Rewards are applied only after the animation; the counters then jump to the real
			// progress values.
			Toolbox.Apply (rewards);
			voucherCounter.Set (The.Progress.Vouchers, false);
			goldCounter.Set (The.Progress.Gold, false);
			The.ApplicationData.Save ();

			//fill other passports
			foreach (var city in cities) {
				var cityCfg = city.GetConfigLight();
				var cityData = The.Progress.GetCityData (city);
				var stampClaimed = cityData.KeyBuildingStampsClaimed;

				// Pads the claimed-stamp list up to the configured key building count. Math.Max
				// keeps a negative difference away from Enumerable.Repeat, which throws on a
				// negative count.
				var count = cityCfg.KeyBuildingsCount - stampClaimed.Count;
				stampClaimed.AddRange (Enumerable.Repeat (false, Math.Max (0, count)));
				var buildings = cityData.KeyBuildings;
				if (buildings != null) {
					// Copies built flags into claimed flags so these stamps are not offered again.
					for (int i = 0; i < buildings.Count; i++) {
						if (buildings [i]) {
							stampClaimed [i] = true;
						}
					}
				}
			}

			// Logs the chest worth with per-tier city counts, then logs the vouchers collected as
			// a separate economy event.
			Kontagent.FireEvent ("claim_all", The.Config.CalculateChestWorth (rewards), 1, "passport", "", "", new {
				CompletedCities = cities.Count (city => city.IsCompleted (null)),
				Tier1Cities = tier1Cities.Count,
				Tier2Cities = tier2Cities.Count,
				Tier3Cities = tier3Cities.Count,
				FullCities = reward100PercentCities.Count
			}, null, false);
			Kontagent.FireEvent ("voucher", vouchers, 1, "economy", "voucher_collect", "claim_all", null, null, false);
		}

		/// <summary>
		/// Returns 0 for an empty list; otherwise it returns the entry at count minus one, clamped
		/// to the table. Counts past the table use its last entry, so 5 cities with a 3-entry table
		/// return rewards[2].
		/// </summary>
		int GetRewardForListCount (List<CityData> list, IList<int> rewards)
		{
			if (!list.Any ()) {
				return 0;
			}
			return rewards [Mathf.Clamp (list.Count - 1, 0, rewards.Count - 1)];
		}

		void SetBookmarksVisible (bool value)
		{
			Root ["Bookmarks"]["BtnHomeLeftGroup"].Visible = value;
			Root ["Bookmarks"]["BtnHomeRightGroup"].Visible = value;
			Root ["Bookmarks"]["BtnFirstPageGroup"].Visible = value;

			Root ["Bookmarks"].Visible = value;
		}

		/// <summary>
		/// Creates the three counters from current progress and detaches the flying templates so
		/// that clones can be placed under Window. The booster counter starts at 0, and its
		/// callback resizes the counter group to fit the text.
		/// </summary>
		void SetupVouchers ()
		{
			goldCounter = new ScoreUpdater(Root ["TxtMoney"]);
			goldCounter.Set (The.Progress.Gold, true);

			flyingCoinPrototype = Root ["CoinFlyEffect"];
			flyingCoinPrototype.Unlink ();

			boosterCounter = new ScoreUpdater (Root ["Boosters"]["Counter"], 0, () => {
                Toolbox.AdjustForLength (Root ["Boosters"]["CounterGroup"], boosterCounter.GetWidget ().Text);
			});
			flyingBoosterPrototype = Toolbox.PrepareFlyingAnimationTemplate (Root, "BoosterFlying");
			voucherCounter = new ScoreUpdater (Root ["TravelVouchersAmount"]);
			voucherCounter.Set (The.Progress.Vouchers, true);
			flyingVoucherPrototype = Toolbox.PrepareFlyingAnimationTemplate (Root, "TravelVoucherFlying");
			Root.Tasks.Add (ShowScoreTipTask (Root ["Boosters"]));
		}

		/// <summary>
		/// Runs forever. A click on the group shows its tip and waits for the show animation to
		/// finish. The tip then stays up until a mouse press that is not on the group, and is
		/// hidden.
		/// </summary>
		IEnumerator<object> ShowScoreTipTask (Widget scoreGroup)
		{
			var tip = scoreGroup ["Tip"];
			while (true) {
				if (scoreGroup.WasClicked () && !tip.IsRunning) {
					tip.RunAnimation ("Show");
					yield return tip;
					// A press that also clicks the group does not dismiss the tip.
					while (!Input.WasMousePressed () || scoreGroup.WasClicked ()) {
						yield return null;
					}
					tip.RunAnimation ("Hide");
				}
				yield return null;
			}
		}

		/// <summary>
		/// On every frame, updates the event bookmark badge with the sum of unclaimed event-city
		/// rewards, then waits while Page is -1. After that it asks the controller whether claims
		/// exist on either side; the ref argument receives the page to jump to, and each arrow
		/// button is re-bound to switch there.
		/// </summary>
		IEnumerator<object> RefreshButtonsTask()
		{
			while (true) {
                int eventRewards = passport.cities.Where (c => c.IsEventCity ()).Sum (c => CityTools.GetUnclaimedRewardsCount (c));
				var eventCounter = Root ["Bookmarks/BtnEventsGroup/Ico/Text"];
				eventCounter.Visible = eventRewards > 0;
				if (eventCounter.Visible) {
					eventCounter.Text = eventRewards.Localize ();
				}

				while (passport.Page == -1) {
					yield return null;
				}

				// Page is copied into a local declared inside the loop. HaveClaimsToTheLeft
				// rewrites it by ref, and the click handler captures this frame's value.
				int leftClaimsOnPage = passport.Page;
				var leftClaimCount = passport.HaveClaimsToTheLeft (ref leftClaimsOnPage);
				var btnRewardsLeft = Root ["BtnRewardsLeft"];
				btnRewardsLeft.SwitchAnimation (leftClaimCount > 0 ? "Show" : "Hide");
				btnRewardsLeft ["BtnRewards"].Clicked = () => {
					passport.MassPageSwitch (leftClaimsOnPage);
				};

				int rightClaimsOnPage = passport.Page;
				var rightClaimCount = passport.HaveClaimsToTheRight (ref rightClaimsOnPage);
				var btnRewardsRight = Root ["BtnRewardsRight"];
				btnRewardsRight.SwitchAnimation (rightClaimCount > 0 ? "Show" : "Hide");
				btnRewardsRight ["BtnRewards"].Clicked = () => {
					passport.MassPageSwitch (rightClaimsOnPage);
				};
				yield return null;
			}
		}

		void FlyCoins (Rectangle rectangle, int flyAmount, Func<int> score)
		{
			Root.Tasks.Add (FlyItem (() => flyingCoinPrototype.DeepCloneFast<Widget> (),
				rectangle, Root ["NotEnoughCoins"]["CoinsGroup"], goldCounter, flyAmount, score));
		}

		/// <summary>
		/// Each cloned widget shows one randomly chosen booster, power-up or lives reward. Lives
		/// use the Prize animation and the others use BoosterType. Passing true makes FlyItem play
		/// Done on the target's parent after everything lands.
		/// </summary>
		void FlyBoosters (Rectangle rectangle, int flyAmount, Func<int> score, List<ChestBonus> rewards)
		{
			var boosters = rewards.Where (r => r.IsBooster || r.IsPowerUp || r.Type == ChestBonusType.Lives || r.Type == ChestBonusType.InfiniteLives)
				.ToList ();
			Func<Widget> itemFactory = () => {
				var widget = flyingBoosterPrototype.DeepCloneFast<Widget> ();
				widget ["CounterGroup"].Visible = false;
				widget ["EffectTime"].Visible = false;
				widget ["Bar"].Visible = false;
				var randomBooster = boosters.Random ();
				if (randomBooster.Type == ChestBonusType.Lives || randomBooster.Type == ChestBonusType.InfiniteLives) {
					widget ["Prize"].RunAnimation (randomBooster.Id ());
				} else {
					widget ["BoosterType"].RunAnimation (randomBooster.Id ());
				}
				return widget;
			};
			Root.Tasks.Add (FlyItem (itemFactory, rectangle, Root ["Boosters"]["Boosters"], boosterCounter, flyAmount, score, true));
		}

		public void FlyVouchers (Rectangle rectangle, int flyAmount, Func<int> score)
		{
			Root.Tasks.Add (FlyItem (() => flyingVoucherPrototype.DeepCloneFast<Widget> (),
				rectangle, Root ["Vouchers"]["TravelVoucher"], voucherCounter, flyAmount, score));
		}

		/// <summary>
		/// Spawns flyAmount clones at random points in the rectangle, each flying along its spline
		/// to the target's centre in Window space at a random speed between 0.8 and 1.2. The
		/// counter is set to score() once the first item lands. The run then waits until progress,
		/// the number of items still in flight, reaches zero.
		/// </summary>
		IEnumerator<object> FlyItem (Func<Widget> itemFactory, Rectangle rectangle,
			Widget target, ScoreUpdater scoreUpdater, int flyAmount, Func<int> score, bool useCheck = false)
		{
			ShowResourceBar ();
			// Resetting boosters only when no other run is active keeps concurrent runs from
			// zeroing each other's count.
			if (flyingItemCount == 0) {
				boosterCounter.Set (0, true);
			}
			flyingItemCount++;
			var flown = false;
			var progress = 0;
			for (var i = 0; i < flyAmount; i++) {
				var flyingObject = itemFactory ();
				flyingObject.Unlink ();
				flyingObject.Visible = true;
				var spline = flyingObject ["Spline"];
				var flyStart = Toolbox.RandomInRectangle (rectangle);
				// Positions are divided by spline.Size, so spline points are set relative to the
				// spline's size rather than in pixels.
				spline.Find<SplinePoint> ("Start").Position = flyStart / spline.Size;
				spline.Find<SplinePoint> ("End").Position =
					(target.CalcTransitionToSpaceOf (Root ["Window"]) * (target.Size * 0.5f)) / spline.Size;
				Root ["Window"].PushNode (flyingObject);
				flyingObject.Update (0);
				flyingObject.RunAnimation ("Start");
				flyingObject.AnimationStopped += () => {
					flyingObject.Unlink ();
					if (target.IsStopped) {
						target.RunAnimation ("Collected");
					}
					flown = true;
					progress--;
				};
				flyingObject.AnimationSpeed = Mathf.RandomFloat (0.8f, 1.2f);
				progress++;
			}
			while (!flown) {
				yield return null;
			}
			scoreUpdater.Set (score (), false);
			while (progress > 0) {
				yield return null;
			}
			if (useCheck) {
				target.Parent.AsWidget ["Done"].RunAnimation ("Start");
			}
			// Unless the cut-scene holds the bar, waits 2 seconds and hides the bar only if this
			// is the last counted run.
			if (!shouldKeepResourceBar) {
				yield return Task.WaitForSeconds (2);
				if (flyingItemCount == 1) {
					HideResourceBar ();
				}
				flyingItemCount--;
			}
		}

		void UpdateVoucherCounter ()
		{
			voucherCounter.Set (The.Progress.Vouchers, false);
		}

		/// <summary>
		/// Showing the bar also resets all three Done markers, so earlier checkmarks don't linger.
		/// </summary>
		void ShowResourceBar ()
		{
			ResourceBar.SwitchAnimation ("Show");
			ResourceBar ["NotEnoughCoins"]["Done"].RunAnimation ("Hidden");
			ResourceBar ["Vouchers"]["Done"].RunAnimation ("Hidden");
			ResourceBar ["Boosters"]["Done"].RunAnimation ("Hidden");
		}

		void HideResourceBar ()
		{
			// Gives the bar a current animation before the switch when none has run yet.
			if (ResourceBar.CurrentAnimation == null) {
				ResourceBar.CurrentAnimation = "Hide";
			}
			ResourceBar.SwitchAnimation ("Hide");
		}

		/// <summary>
		/// The close event fires only on a first-time open. The handler is removed on every call,
		/// but the callback and base close run only while the dialog is not yet closed.
		/// </summary>
		public override void Close ()
		{
			if (firstTime) {
				Kontagent.FireEvent ("passport_close", 0, 0, "passport", ownerCity.HasValue ? ownerCity.Value.KontagentName () : "globe");
			}
			Toolbox.LogCustomPlacement ("passport_close");
			The.Application.OrientationChanged -= OnOrientationChanged;
			if (!IsClosed) {
				onClose.SafeInvoke ();
				base.Close ();
			}
		}

		protected override bool HandleAndroidBackButton ()
		{
			if (!passport.ButtonsLocked () && !disableBackButtonHandling) {
				Close ();
			}
			// Always returns true, so back presses are consumed even when they are ignored.
			return true;
		}

		protected override void OnOrientationChanged ()
		{
			// The controller gets hooks before and after the base layout update, then its own
			// orientation handling.
			if (passport != null) {
				passport.BeforeOrientationChanged.SafeInvoke ();
			}
			base.OnOrientationChanged ();

			if (passport != null) {
				passport.AfterOrientationChanged.SafeInvoke ();
				passport.OrientationChanged ();
			}
		}

		public static bool IsCityUnlocked (City city)
		{
			return GlobalMap.AllCitiesAreUnlocked || CityTools.IsUnlocked (city);
		}

		/// <summary>
		/// The dialog is built only when the passport is available; construction alone starts the
		/// show, because the constructor queues OpenTask.
		/// </summary>
		public static void Open (City? startCity, Action onClose, City? ownerCity)
		{
			Toolbox.LogCustomPlacement ("passport_open");
			var @params = new PassportParams {
				OnClose = onClose,
				StartCity = startCity
			};
			if (Toolbox.IsPassportAvailable()) {
				new PassportDialog (@params, ownerCity);
			}
		}

		/// <summary>
		/// If the claiming tutorial was already shown, opens the book and may show the honorary and
		/// not-pay-to-play tips. Otherwise there are three cases: the current city is Sydney, which
		/// gets the first-claim walkthrough; other players with unclaimed rewards, who get
		/// everything claimed at once; and nothing to claim, which simply opens the book.
		/// </summary>
		IEnumerator<object> OpenTask (City? startCity)
		{
			Root.RunAnimation ("Show");
			if (TutorialType.PassportRewardClaiming.IsShown ()) {
				passport.Open(startCity);
				while (!passport.IsOpened || passport.SwitchLocked) {
					yield return null;
				}
                if (startCity.HasValue) {
                    yield return TryShowHonoraryCitizenRewardTask (startCity.Value);
                }
				yield return TryShowNotPayToPlayTutorialTask ();
            } else {
				disableBackButtonHandling = true;
				var unclaimedRewards = UnclaimedRewardsCount;
				if (The.Progress.GetCurrentCity () == City.Sydney) {
					using (new LockingFrame (Root, RootLayer)) {
						Root.RunAnimation ("ShowBGFirst");
						yield return Root;
						yield return NewTutorialDialogAndWait (new TutorialData {
							Text = "[4040]Your passport is a record of your progress and achievements. Here, you’ll keep track of the monuments you build – these will earn you valuable travel vouchers!",
							Highlight = Highlight.GentleFade,
							IsCentered = true
						});
						Root.RunAnimation ("Show");
						passport.Open (startCity);
						while (!passport.IsOpened || passport.SwitchLocked) {
							yield return null;
						}
						
						var stampsPage = passport.RightPage as StampsPage;
						// With no stamps page or nothing to claim, the tutorial is marked shown
						// and the task ends; the using block still disposes the locking frame.
						if (stampsPage == null || stampsPage.UnclaimedRewardCount == 0) {
							TutorialType.PassportRewardClaiming.SetAsShown ();
							yield break;
						}

						var stamp = ((StampsPage)passport.RightPage).Stamps [0];
						// Captures input on the first stamp and locks page switching, so the
						// player can only press that stamp.
						stamp.Root.Input.CaptureAll ();
						passport.SwitchLocked = true;
						var tutorialData = new TutorialData {
							Text = "[3971]Passport claim tutorial",
							Highlight = Highlight.Arrow,
							HighlightPositionFunc = () => stamp.Postage.CalcPositionInSpaceOf (The.World),
							HideCloseButton = true
						};
						var dialog1 = NewTutorialDialog (tutorialData, ownerCity);
						while (!stamp.Button.WasClicked ()) {
							yield return null;
						}
						// If the player already closed the tip, a short 0.3 second pause is taken
						// instead of waiting for it to disappear.
						if (dialog1.IsClosed == false) {
							dialog1.Close ();
							yield return dialog1.WaitForDisappear ();
						} else {
							yield return 0.3f;
						}

						stamp.Root.Input.ReleaseAll ();

						// The follow-up prompt appears only when more than one reward was
						// unclaimed at the start.
						if (unclaimedRewards > 1) {
							var dialog2 = NewTutorialDialog (new TutorialData {
								Text = "[4016]Now collect the rest"
							}, ownerCity);
							yield return dialog2.WaitForDisappear ();
						}
						
						passport.SwitchLocked = false;
					}
				} else if (unclaimedRewards > 0) {
					using (new LockingFrame (Root, RootLayer)) {
						SetBookmarksVisible (false);
						Root.RunAnimation ("ShowBGFirst");
						yield return Root;
						
						yield return ShowFirstTutorialForOldUsers ();
						
						Root.RunAnimation ("Show");
						// Cleared before ClaimEveryCity, so the catch-up claim is recorded as
						// already seen.
						The.Progress.FirstTimeInPassport = false;
						yield return ClaimEveryCity ();
						
						SetBookmarksVisible (true);
						yield return NewTutorialDialogAndWait (new TutorialData {
							Highlight = Highlight.GentleFade,
							Text = "[3970]That’s a lot of loot! But there’s more where that came from – keep playing cities and go back to completed cities to earn even more rewards!.",
							IsCentered = true
						});
					}
				} else {
					// Nothing to claim: opens directly, marks the tutorial shown and re-enables
					// the back button.
					passport.Open(startCity);
					TutorialType.PassportRewardClaiming.SetAsShown ();
					disableBackButtonHandling = false;
					yield break;
				}

				// Both tutorial branches end on page 0, then move to the start city's page, whose
				// index is the city value plus one.
				passport.SetPage (0, false);
				yield return NewTutorialDialogAndWait (new TutorialData {
					Text = "[4020]Check and update the information in your passport before you fly!"});
				TutorialType.PassportRewardClaiming.SetAsShown ();
				if (startCity.HasValue) {
					passport.SetPage ((int)startCity.Value + 1, false);
				}
				while (passport.SwitchLocked) {
					yield return null;
				}
				yield return ShowVoucherTutorialTask();
                The.ApplicationData.Save ();
				disableBackButtonHandling = false;
			}
		}

		IEnumerator<object> ShowVoucherTutorialTask ()
		{
			TutorialType.Voucher.SetAsShown ();
			var voucherGroup = Root ["Vouchers"];
			var tutorialData = new TutorialData {
				Text = "[3993]Soon you will be able to use travel vouchers to unlock cities before completing the one you’re on!",
				HighlightPositionFunc = () => voucherGroup.CalcPositionInSpaceOf (The.World)
			};
			yield return NewTutorialDialog (tutorialData, ownerCity).WaitForDisappear ();
		}

		IEnumerator<object> TryShowNotPayToPlayTutorialTask ()
		{
			// Shown once, and only from the third passport opening onward.
			if (TutorialType.NotPayToPlay.IsShown () || The.Progress.NumberOfTimesPassportWasOpened < 3) {
				yield break;
			}
			TutorialType.NotPayToPlay.SetAsShown ();
			var tutorialData = new TutorialData {
				Text = "[4477]The next city on the city list unlocks FREE if you build all the city's monuments first! To visit a city further down the list, use travel vouchers earned from building monuments to go anywhere you like!"
			};

			yield return NewTutorialDialog (tutorialData, ownerCity).WaitForDisappear ();
		}

		/// <summary>
		/// Shown once, and only to honorary citizens. It returns to the city's page afterwards and
		/// waits for each page switch to finish.
		/// </summary>
		IEnumerator<object> TryShowHonoraryCitizenRewardTask(City cityAfterReward) {

			if (TutorialType.HonoraryBadge.IsShown () ||
				! The.Progress.HonoraryCitizen) {
				yield break;
			}

			TutorialType.HonoraryBadge.SetAsShown ();

			// switching the page from the stamp page to the city page causes the VIP page to flash
			// so switch to the home page to avoid the city page where the VIP page appears by default
			passport.MassPageSwitch (0);
			while (passport.SwitchLocked) {
				yield return null;
			}

			yield return NewTutorialDialogAndWait (new TutorialData {
					Text = "[4254]As a reward for being ahead of the crowd, we’ve made you a Jet Setter – and the golden frame around your passport photo will always be visible to your friends and the world!",
				HighlightPositionFunc = () => Root["HonorCitizenTiny"].GlobalPosition,
				Highlight = Highlight.None,
				Accent = Accent.Enabled
			});

			passport.OpenCityPage (cityAfterReward);
			while (passport.SwitchLocked) {
				yield return null;
			}
		}

		IEnumerator<object> NewTutorialDialogAndWait (TutorialData td)
		{
			var dialog = NewTutorialDialog (td, ownerCity);
			yield return dialog.WaitForDisappear ();
		}

		/// <summary>
		/// Swaps the tutorial dialog's centre group for a passport view and waits until the dialog
		/// reports closed.
		/// </summary>
		IEnumerator<object> ShowFirstTutorialForOldUsers ()
		{
			var td = new TutorialData {
				Text = "[4017]You’ve made so much progress and your passport marks this!",
				Highlight = Highlight.GentleFade,
				IsCentered = true
			};

			var dialog = NewTutorialDialog (td, ownerCity);
			dialog.Root ["CenterGroup"].Visible = false;
			dialog.Root ["CenterPassport"].Visible = true;
			dialog.SetupSam (dialog.Root ["CenterPassport"]);

			while (!dialog.IsClosed) {
				yield return null;
			}
		}

		public void StartFanfare ()
		{
			if (!fanfaresRunning) {
				Root ["FireworkGroup"].RunAnimation ("Start");
				fanfaresRunning = true;
			}
		}

		public void StopFanfare ()
		{
			if (fanfaresRunning) {
				Root ["FireworkGroup"].RunAnimation ("Stop");
				fanfaresRunning = false;
			}
		}

		/// <summary>
		/// Debug menu to toggle simulated avatar authorization, show the bar, add 5000 vouchers
		/// with a save, or open the VIP reward dialog.
		/// </summary>
		private void ShowCheatsMenu ()
		{
			var menu = new Menu (The.World);
			var mainSection = menu.Section ("Main");
			mainSection.Item ("Simulate authorizing for avatars", () => {
				Authorize.SimulateAuthorized = !Authorize.SimulateAuthorized;
			});
			mainSection.Item ("Show resource bar", ShowResourceBar);
			mainSection.Item ("Get 5000 vouchers", () => {
				The.Progress.Vouchers += 5000;
				The.ApplicationData.Save ();
				UpdateVoucherCounter ();
			});
			mainSection.Item ("Show VIP reward dialog", () => {
				new HonoraryCitizenReward ();
			});
			Toolbox.AddDebugInfoMenu (menu);
			menu.Show ();
		}

		/// <summary>
		/// Polls the debug hot spot once per frame for as long as the dialog's tasks run.
		/// </summary>
		private IEnumerator<object> CheatMenuTask()
		{
			while (true) {
				if (WasCheatsHotSpotClicked ()) {
					ShowCheatsMenu ();
				}
				yield return null;
			}
		}
    }
}
