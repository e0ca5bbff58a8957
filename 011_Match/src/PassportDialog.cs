/*
 * Builds and drives the passport dialog. InitializeTask creates a PassportController over the
 * "Book" widget and hands it callbacks: fanfare start and stop, flying vouchers, counter refresh,
 * page swap and close. It then wires the buttons, builds the resource counters and starts
 * OpenTask. OpenTask runs one of three first-visit flows (Sydney intro, bulk reward claim for
 * older saves, or a plain open) or, once PassportRewardClaiming is shown, a fixed chain of
 * one-shot tutorials. Each tutorial marks its TutorialType as shown, so it appears once. The
 * fly-item tasks share flyingItemCount and shouldKeepResourceBar to decide when the resource bar
 * may hide.
 */
using Lime;
using Match.DecorativeEvents;
using Match.DecorativeEventsLite;
using Match.Events.GummyOlympics.Dialogs.TrophyRoom;
using Match.Passport;
using Match.PuzzleEvent;
using Match.Tutorial;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TravelMatch;
using TravelMatch.Types;
using TravelMatch.Types.Components;
using TravelMatch.Types.Sam;
using Yuzu;
using Yuzu.Json;
using Action = System.Action;
using RainbowDash;
using Mathf = Lime.Mathf;

namespace Match
{
	public class PassportDialog : AsyncDialog
	{
		/// <summary>
		/// Counting lock on Android back handling: each instance raises disableBackButtonHandling
		/// and Dispose lowers it. Nested locks stack, so back closes the dialog only when every
		/// lock is disposed and the count is back to 0.
		/// </summary>
		public class BackButtonLock : IDisposable
		{
			protected PassportDialog passport;
			public BackButtonLock(PassportDialog passport)
			{
				this.passport = passport;
				passport.disableBackButtonHandling++;
			}

			public virtual void Dispose()
			{
				passport.disableBackButtonHandling--;
			}
		}

		/// <summary>
		/// Adds to the back-button lock by disabling BtnCancel for the lock's lifetime. The
		/// tutorial tasks wrap themselves in it so neither close path can interrupt them.
		/// </summary>
		private class CancelButtonLock : BackButtonLock
		{
			public CancelButtonLock(PassportDialog passport) : base(passport)
			{
				passport.Root["BtnCancel"].Enabled = false;
			}

			public override void Dispose()
			{
				base.Dispose();
				passport.Root["BtnCancel"].Enabled = true;
			}
		}

		/// <summary>
		/// Full-screen intro dialog for saves that already had unclaimed rewards when the passport
		/// first opened. Its Sam skin comes from the owner city, which may be null.
		/// </summary>
		private class PassportTutorialForOldUsersDialog : Dialog
		{
			public PassportTutorialForOldUsersDialog(City? city) : base("Shell/Tutorial.CenterPassport", "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None)
			{
				Root.Find<SamWidget>("Sam").Skin = city.GetSamSkin();
				Widget btnPassportOk = Root["BtnPassportOk"];
				// All three buttons (ok, back, skip) do the same thing: close the dialog.
				Action action = Root["BtnBack"].Clicked = (Root["BtnSkipTutorial"].Clicked = Close);
				btnPassportOk.Clicked = action;
			}

			/// <summary>
			/// Stretches the root over the whole world and places it by its pivot. With pivot (0.5,
			/// 0.5) on a 1024x768 world, the size is 1024x768 and the position is (512, 384).
			/// </summary>
			protected override void AdjustInterfaceSize()
			{
				Root.Size = The.World.Size;
				Root.Position = Root.Pivot * The.World.Size;
			}
		}

		/// <summary>
		/// Static so other code can read it after the dialog is gone. The constructor resets it,
		/// and the decorative-event tutorial sets it once that tutorial reaches its right page.
		/// </summary>
		public static bool WasPassportOpenedWithDecorativeEventPage;

		public static bool WasPassportOpenedWithDecorativeEventLitePage;

		private Widget flyingVoucherPrototype;

		private Widget flyingBoosterPrototype;

		private Widget flyingCoinPrototype;

		private Action onClose;

		private PassportController passport;

		private Widget ResourceBar => Root["ResInfoGroup"];

		private Widget ClaimButton => Root["ClaimGroup"];

		private ScoreUpdater voucherCounter;

		private ScoreUpdater goldCounter;

		private ScoreUpdater boosterCounter;

		/// <summary>
		/// Number of FlyItem tasks started and not yet finished. The first flight of a batch resets
		/// the booster counter, and only the last one to finish hides the resource bar.
		/// </summary>
		private int flyingItemCount;

		/// <summary>
		/// While true, FlyItem leaves the resource bar up and does not lower flyingItemCount.
		/// ClaimEveryCity sets it around its cut scene.
		/// </summary>
		private bool shouldKeepResourceBar;

		/// <summary>
		/// Raised and lowered only by BackButtonLock. HandleAndroidBackButton closes the dialog
		/// only at 0.
		/// </summary>
		private int disableBackButtonHandling;

		private City? ownerCity;

		/// <summary>
		/// Captured in InitializeTask before PassportDialogWasOpened is set. It stays true only on
		/// the very first opening, when the claiming tutorial has not been shown.
		/// </summary>
		private bool firstTime;

		private PassportParams @params;

		/// <summary>
		/// Guards the firework animation so repeated Start or Stop calls from the controller do not
		/// restart it.
		/// </summary>
		private bool fanfaresRunning;

		/// <summary>
		/// Recomputed after each event-city tutorial is marked shown and copied into the
		/// controller, so the controller sees the new value.
		/// </summary>
		private bool IsEventCityPassportTutorialsWillBeShown
			=> IsNeedToShowEventCityPassportDialogTutorial || IsNeedToShowEventCityPassportStatisticsTutorial;
		/// <summary>
		/// Requires the global-map pin tutorial to be done, this page tutorial not yet shown, and
		/// the events bookmark to be available in the controller.
		/// </summary>
		private bool IsNeedToShowEventCityPassportDialogTutorial =>
			TutorialType.GlobalMapPinPick.IsShown()
			&& !TutorialType.EventCityPassportPageTutorial.IsShown() && passport.IsEventsBookmarkAvailable;

		/// <summary>
		/// Same gate as the page tutorial, but needs at least one page in the EventCity group
		/// instead of the bookmark.
		/// </summary>
		private bool IsNeedToShowEventCityPassportStatisticsTutorial =>
			TutorialType.GlobalMapPinPick.IsShown() 
			&& !TutorialType.EventCityPassportStatisticsTutorial.IsShown()
			&& passport.EnumeratePagesByGroup(PagesGroup.EventCity).Any();
		/// <summary>
		/// Only stores the parameters and clears the two static decorative-event flags. Loading and
		/// the controller are left to InitializeTask.
		/// </summary>
		public PassportDialog(PassportParams @params, City? ownerCity) : base("Shell/PassportDialog_NEW", null, Layer.Dialog, false, DataTracking.PurchaseLocation.Passport, true, false)
		{
			this.@params = @params;
			this.ownerCity = ownerCity;
			WasPassportOpenedWithDecorativeEventPage = false;
			WasPassportOpenedWithDecorativeEventLitePage = false;
		}

		/// <summary>Set by purchases made inside the passport; billing answers unpaid here, so they stay false.</summary>
		public bool ResourcesWerePurchased, SuccessfulWorldEventPurchase;

		/// <summary>Opens the passport on the page the strategy picks; onClose gets this dialog.</summary>
		public PassportDialog(IPageSelectionStrategy strategy, Action<PassportDialog> onClose) : this(new PassportParams { PageSelectionStrategy = strategy }, null)
		{
			// Wraps the two-argument callback so the caller receives this dialog. The wrapper is
			// what InitializeTask later copies into the onClose field.
			@params.OnClose = () => onClose?.Invoke(this);
			StartLoading();
		}

		/// <summary>
		/// Runs once while the dialog loads. The controller is created here, so any code using
		/// passport has to run after this point.
		/// </summary>
		protected override IEnumerator<object> InitializeTask()
		{
			// Resets the stored avatar when it is invalid for the current progress, before any
			// page can display it.
			if (The.Config.NewAvatarsEnabled && The.Progress.UserAvatar.IsInvalid(The.Progress))
			{
				The.Progress.InvalidateUserAvatar();
			}
			// Computed before the flag below is set. Otherwise it would always be false.
			firstTime = !The.Progress.PassportDialogWasOpened && !TutorialType.PassportRewardClaiming.IsShown();
			if (!The.Progress.PassportDialogWasOpened)
			{
				The.Progress.PassportDialogWasOpened = true;
				// The opened flag is saved at once so it persists even if the session ends while
				// the dialog is up.
				The.ApplicationData.Save();
			}
			// Copied to a field so Close and the controller's Close delegate can clear it.
			onClose = @params.OnClose;
			passport = new PassportController(Root["Book"])
			{
				StartFanfareAction = StartFanfare,
				StopFanfareAction = StopFanfare,
				FlyVouchersAction = delegate(Widget rect, int amount, int score)
				{
					// The controller passes a fixed score, so the counter's final value is that
					// number. It is not read back from progress.
					FlyVouchers(rect, amount, () => score);
				},
				UpdateVoucherCounter = UpdateVoucherCounter,
				SwapPage = HideResourceBar,
				Close = delegate
				{
					// Closing through the controller clears onClose first, so the caller's close
					// callback is skipped on this path.
					onClose = null;
					Close();
				}
			};
			// Snapshot of the current value; the event-city tutorial refreshes it after marking
			// itself shown.
			passport.IsEventCityPassportTutorialsWillBeShown = IsEventCityPassportTutorialsWillBeShown;
			SetupButtons();
			yield return null;
			SetupVouchers();
			// OpenTask runs as a root task after loading, so it can wait on animations and
			// tutorial dialogs frame by frame.
			Root.Tasks.Add(OpenTask(@params.PageSelectionStrategy));
			The.Application.OrientationChanged += OnOrientationChanged;
			// The counter stops at 3, the threshold TryShowNotPayToPlayTutorialTask checks, so it
			// never grows further.
			if (The.Progress.NumberOfTimesPassportWasOpened < 3)
			{
				The.Progress.NumberOfTimesPassportWasOpened++;
			}
		}

		private void SetupButtons()
		{
			Root["BtnCancel"].Clicked = delegate
			{
				// Ignored while the controller reports its buttons locked, for example during a
				// page switch.
				if (!passport.ButtonsLocked())
				{
					Close();
				}
			};
			Root["CloseBuildingTip"].Clicked = delegate
			{
				passport.HideTips();
			};
			// The claim group starts hidden.
			ClaimButton.RunAnimation("Hidden");
		}

		/// <summary>
		/// One-time bulk payout for saves that had unclaimed city rewards before the passport
		/// existed. Config reward tables are indexed by how many cities fall into each category.
		/// The total is split into coins and a random booster pack, and key buildings are turned
		/// into capped vouchers. The reward cut scene plays, the rewards are applied, and every
		/// built key building's stamp is marked claimed so nothing is paid twice.
		/// </summary>
		private IEnumerator<object> ClaimEveryCity()
		{
			// Flow and event cities only. Event cities count only when a promo unlocked them.
			List<City> cities = Toolbox.EnumerateAvailableCities().Where(
				(City city) => city.IsInFlowOrEvent() && (!city.IsEventCity() || CityTools.IsUnlockedByPromo(city))).ToList();
			List<CityData> cityDatas = (from city in cities
				where city.IsCompleted()
				select The.Progress.GetCityData(city)).ToList();
			// Completed cities pick the "unlocked" reward.
			int existingUserCitiesUnlockedReward = GetRewardForListCount(cityDatas, The.Config.ExistingUserCitiesUnlocked);
			// Materialised once, so the category queries and sums below walk the same list.
			IEnumerable<CityData> source = (from city in cities
				select The.Progress.GetCityData(city)).ToList();
			List<CityData> citiesLessTier1Reward = (from data in source
				where data.LessTier1Reward
				select data).ToList();
			int payout50PerecentTier1Reward = GetRewardForListCount(citiesLessTier1Reward, The.Config.ExistingUserPayoutTier1);
			List<CityData> citiesLessTier2Reward = (from data in source
				where data.LessTier2Reward
				select data).ToList();
			int payout50PerecentTier2Reward = GetRewardForListCount(citiesLessTier2Reward, The.Config.ExistingUserPayoutTier2);
			List<CityData> citiesLessTier3Reward = (from data in source
				where data.LessTier3Reward
				select data).ToList();
			int payout50PerecentTier3Reward = GetRewardForListCount(citiesLessTier3Reward, The.Config.ExistingUserPayoutTier3);
			List<CityData> citiesLess100PercentReward = (from data in source
				where data.Less100PercentReward
				select data).ToList();
			int payout100PerecentReward = GetRewardForListCount(citiesLess100PercentReward, The.Config.ExistingUserPayout100Perecent);
			// Counts true entries across every city that has a key-building list. Cities whose
			// list is null add nothing.
			int totalBuiltkeyBuildings = source.Where((CityData cityData) => cityData.KeyBuildings != null).Sum((CityData cityData) => cityData.KeyBuildings.Count((bool built) => built));
			int totalReward = payout50PerecentTier1Reward + payout50PerecentTier2Reward + payout50PerecentTier3Reward + existingUserCitiesUnlockedReward + payout100PerecentReward;
			// Coin share of the total. With totalReward 1000 and a percentage of 0.3, payoutCoins
			// is 300 and the remaining 700 go to the random pack below.
			int payoutCoins = (int)((float)totalReward * The.Config.ExistingUserPayoutCoinPercentage);
			// Vouchers per built key building, clamped to [0, cap]. With 12 buildings, 5 per
			// building and a cap of 50, the product 60 becomes 50.
			int amount = Mathf.Clamp(totalBuiltkeyBuildings * The.Config.KeyBuildingStampVouchersReward, 0, The.Config.ExistingUserVoucherCap);
			ChestBonus coinsBonus = new ChestBonus
			{
				Type = ChestBonusType.Coins,
				Amount = payoutCoins
			};
			List<ChestBonus> rewards = new List<ChestBonus>
			{
				new ChestBonus
				{
					Amount = amount,
					Type = ChestBonusType.Vouchers
				},
				coinsBonus
			};
			// Fills the non-coin remainder with a random pack drawn from the tier-3 bonus types,
			// at most 4 of them. The score reported through out is then added to the coins bonus.
			rewards.AddRange(The.Config.GenerateRandomPack(totalReward - payoutCoins, The.Config.CityTier3CompleteRewardBonuses.Select((ChestBonusConfig bonus) => bonus.Type).ToList(), out var score, 4));
			// Only the coins ChestBonus grows here. The cut-scene totals below use payoutCoins as
			// computed before this addition.
			coinsBonus.Amount += score;
			// Per-city figures divide by the number of cities with any pending reward. For
			// example, 300 coins over 4 such cities gives 75 per city.
			int totalCitiesWithRweards = source.Count((CityData cd) => cd.LessAnyReward());
			int totalBoosters = rewards.Where((ChestBonus b) => b.IsBooster || b.IsPowerUp).Sum((ChestBonus b) => b.Amount);
			ClaimRewardCutScene cutScene = new ClaimRewardCutScene
			{
				TotalCoins = payoutCoins,
				TotalBoosters = totalBoosters,
				TotalVouchers = amount,
				CoinsPerCity = (float)payoutCoins / (float)totalCitiesWithRweards,
				BoostersPerCity = (float)totalBoosters / (float)totalCitiesWithRweards,
				VouchersPerCity = (float)amount / (float)totalCitiesWithRweards,
				FlyBoostersAction = delegate(Widget rectangle, int flyAmount, int addedAmount, List<ChestBonus> r)
				{
					// Each fly callback makes the counter end at its current value plus the amount
					// the cut scene reports, read when the items land.
					FlyBoosters(rectangle, flyAmount, () => boosterCounter.Value + addedAmount, r);
				},
				FlyVoucherAction = delegate(Widget rectangle, int flyAmount, int addedAmount)
				{
					FlyVouchers(rectangle, flyAmount, () => voucherCounter.Value + addedAmount);
				},
				FlyCoinsAction = delegate(Widget rectangle, int flyAmount, int addedAmount)
				{
					FlyCoins(rectangle, flyAmount, () => goldCounter.Value + addedAmount);
				},
				Rewards = rewards
			};
			// Page swaps would hide the resource bar during the cut scene, so the swap hook is
			// removed until the animation ends.
			passport.SwapPage = null;
			ShowResourceBar();
			// The booster counter shows only what this claim adds, so it starts from 0.
			boosterCounter.Set(0, immediate: true);
			shouldKeepResourceBar = true;
			// A blank page gives the cut scene an empty book to play over. The loop waits until
			// the book is open and not switching.
			passport.Open(new BlankPageStrategy());
			while (!passport.IsOpened || passport.SwitchLocked)
			{
				yield return null;
			}
			yield return passport.ClaimRewardAnimation(cutScene);
			passport.SwapPage = HideResourceBar;
			shouldKeepResourceBar = false;
			// Rewards reach progress only after the animation. The counters then animate to the
			// real totals, and the result is saved.
			Toolbox.Apply(rewards);
			voucherCounter.Set(The.Progress.Vouchers, immediate: false);
			goldCounter.Set(The.Progress.Gold, immediate: false);
			The.ApplicationData.Save();
			foreach (City item in cities)
			{
				CityConfigLight configLight = item.GetConfigLight();
				CityData cityData = The.Progress.GetCityData(item);
				List<bool> keyBuildingStampsClaimed = cityData.KeyBuildingStampsClaimed;
				// Pads the claimed list to the city's key-building count with false. With 5 key
				// buildings and 3 entries, 2 false entries are appended; a negative difference
				// adds none.
				int missingStamps = configLight.KeyBuildingsCount - keyBuildingStampsClaimed.Count;
				keyBuildingStampsClaimed.AddRange(Enumerable.Repeat(element: false, Math.Max(0, missingStamps)));
				List<bool> keyBuildings = cityData.KeyBuildings;
				if (keyBuildings == null)
				{
					continue;
				}
				for (int j = 0; j < keyBuildings.Count; j++)
				{
					if (keyBuildings[j])
					{
						// Every built key building becomes a claimed stamp, so the rewards paid
						// above are not offered again.
						keyBuildingStampsClaimed[j] = true;
					}
				}
			}
			// Saved a second time so the stamp changes persist apart from the reward save above.
			The.ApplicationData.Save();
		}

		/// <summary>
		/// Picks the reward for a category by its city count. Empty gives 0, and the count minus
		/// one is clamped to the table. With a 5-entry table, 3 cities use index 2 and 8 cities use
		/// index 4, the last entry.
		/// </summary>
		private int GetRewardForListCount(List<CityData> list, IList<int> rewards)
		{
			if (!list.Any())
			{
				return 0;
			}
			return rewards[Mathf.Clamp(list.Count - 1, 0, rewards.Count - 1)];
		}

		private void SetBookmarksVisible(bool value)
		{
			Root["Bookmarks"].Visible = value;
		}

		/// <summary>
		/// Both counters start at 0 and then animate up to the current gold and voucher totals. The
		/// coin effect is unlinked from the tree and kept only as a prototype to clone. The booster
		/// counter also mirrors its value into the CounterComponent on each update.
		/// </summary>
		private void SetupVouchers()
		{
			goldCounter = new ScoreUpdater(Root["TxtMoney"], 0);
			goldCounter.Set(The.Progress.Gold);
			flyingCoinPrototype = Root["CoinFlyEffect"];
			flyingCoinPrototype.Unlink();
			boosterCounter = new ScoreUpdater(Root["Boosters"]["Counter"], 0, delegate (int value)
			{
				Root["Boosters"]["CounterGroup"].Components.Get<CounterComponent>().SetCount(boosterCounter.Value);
			});
			flyingBoosterPrototype = Toolbox.PrepareFlyingAnimationTemplate(Root, "BoosterFlying", completeOnTrigger: true);
			voucherCounter = new ScoreUpdater(Root["TravelVouchersAmount"], 0);
			voucherCounter.Set(The.Progress.Vouchers);
			flyingVoucherPrototype = Toolbox.PrepareFlyingAnimationTemplate(Root, "TravelVoucherFlying", completeOnTrigger: true);
			// Runs for the dialog's lifetime and toggles the boosters tip.
			Root.Tasks.Add(ShowScoreTipTask(Root["Boosters"]));
		}

		/// <summary>
		/// Endless loop: it waits for a click on the group while the tip is not animating, then
		/// shows the tip. The tip hides on the next mouse press that is not itself a click on the
		/// group.
		/// </summary>
		private IEnumerator<object> ShowScoreTipTask(Widget scoreGroup)
		{
			Widget tip = scoreGroup["Tip"];
			while (true)
			{
				while (!scoreGroup.WasClicked() || tip.DefaultAnimation.IsRunning)
				{
					yield return 0;
				}
				tip.RunAnimation("Show");
				yield return tip;
				while (!Dialog.Input.WasMousePressed() || scoreGroup.WasClicked())
				{
					yield return 0;
				}
				tip.RunAnimation("Hide");
			}
		}

		private void FlyCoins(Widget source, int flyAmount, Func<int> score)
		{
			// Coins fly to the coin group inside "NotEnoughCoins" and drive the gold counter.
			Root.Tasks.Add(FlyItem(() => flyingCoinPrototype.Clone<Widget>(), source, Root["NotEnoughCoins"]["CoinsGroup"], goldCounter, flyAmount, score));
		}

		/// <summary>
		/// Each flying booster shows a random pick among the boosters, power-ups and lives in the
		/// reward list. Lives use the "Prize" animation, and the rest use "BoosterType". useCheck
		/// plays the group's "Done" mark when all have landed.
		/// </summary>
		private void FlyBoosters(Widget source, int flyAmount, Func<int> score, List<ChestBonus> rewards)
		{
			List<ChestBonus> boosters = rewards.Where((ChestBonus r) => r.IsBooster || r.IsPowerUp || r.Type == ChestBonusType.Lives || r.Type == ChestBonusType.InfiniteLives).ToList();
			Func<Widget> itemFactory = delegate
			{
				Widget widget = flyingBoosterPrototype.Clone<Widget>();
				widget["CounterGroup"].Visible = false;
				widget["EffectTime"].Visible = false;
				widget["Bar"].Visible = false;
				ChestBonus chestBonus = Toolbox.Random(boosters);
				if (chestBonus.Type == ChestBonusType.Lives || chestBonus.Type == ChestBonusType.InfiniteLives)
				{
					widget["Prize"].RunAnimation(chestBonus.Id());
				}
				else
				{
					widget["BoosterType"].RunAnimation(chestBonus.Id());
				}
				return widget;
			};
			Root.Tasks.Add(FlyItem(itemFactory, source, Root["Boosters"]["Boosters"], boosterCounter, flyAmount, score, useCheck: true));
		}

		public void FlyVouchers(Widget source, int flyAmount, Func<int> score)
		{
			Root.Tasks.Add(FlyItem(() => flyingVoucherPrototype.Clone<Widget>(), source, Root["Vouchers"]["TravelVoucher"], voucherCounter, flyAmount, score));
		}

		/// <summary>
		/// Spawns flyAmount clones along a spline from source to target at random speeds of 0.8 to
		/// 1.2. The counter is set once, when the first item lands, and the task then waits for the
		/// rest. For flyAmount 4, progress climbs to 4 and counts down to 0 as each animation
		/// stops. The resource bar is shown at the start and hidden only when this is the last
		/// active flight and shouldKeepResourceBar is false.
		/// </summary>
		private IEnumerator<object> FlyItem(Func<Widget> itemFactory, Widget source, Widget target, ScoreUpdater scoreUpdater, int flyAmount, Func<int> score, bool useCheck = false)
		{
			ShowResourceBar();
			// First flight of a batch: the booster counter restarts at 0 so it shows only what
			// this batch adds.
			if (flyingItemCount == 0)
			{
				boosterCounter.Set(0, immediate: true);
			}
			flyingItemCount++;
			yield return ResourceBar;
			bool flown = false;
			int progress = 0;
			for (int i = 0; i < flyAmount; i++)
			{
				Widget item = itemFactory();
				item.Unlink();
				item.Visible = true;
				Widget widget = item["Spline"];
				// The first item leaves from the centre of the source rectangle and the others
				// from random points inside it, so the group spreads out.
				Vector2 position = ((i != 0) ? Toolbox.RandomInRectangle(new Rectangle(Vector2.Zero, source.Size)) : (source.Size / 2f));
				// Spline points are stored in the spline widget's normalised space, so positions
				// are converted into it and divided by its size.
				widget.Find<SplinePoint>("Start").Position = source.CalcTransitionToSpaceOf(widget).TransformVector(position) / widget.Size;
				widget.Find<SplinePoint>("End").Position = target.CalcPositionInSpaceOf(widget) / widget.Size;
				Root["Window"].PushNode(item);
				// Updated once at time 0 so the clone takes its spline positions before its first
				// visible frame.
				item.Update(0f);
				item.RunAnimation("Start");
				item.AnimationStopped += delegate
				{
					item.Unlink();
					// "Collected" starts only when the target is idle, so several landings do not
					// keep restarting it.
					if (!target.DefaultAnimation.IsRunning)
					{
						target.RunAnimation("Collected");
					}
					flown = true;
					progress--;
				};
				item.AnimationSpeed = Mathf.RandomFloat(0.8f, 1.2f);
				progress++;
			}
			while (!flown)
			{
				yield return null;
			}
			// The score function is evaluated here, after the first landing, so values read from
			// counters reflect that moment.
			scoreUpdater.Set(score(), immediate: false);
			while (progress > 0)
			{
				yield return null;
			}
			if (useCheck)
			{
				target.Parent.AsWidget["Done"].RunAnimation("Start");
			}
			// While a claim cut scene holds the bar, the task neither hides it nor lowers
			// flyingItemCount.
			if (!shouldKeepResourceBar)
			{
				yield return 2;
				if (flyingItemCount == 1)
				{
					HideResourceBar();
				}
				flyingItemCount--;
			}
		}

		private void UpdateVoucherCounter()
		{
			voucherCounter.Set(The.Progress.Vouchers, immediate: false);
		}

		private void ShowResourceBar()
		{
			ResourceBar.SwitchAnimation("Show");
			ResourceBar["NotEnoughCoins/Done"].RunAnimation("Hidden");
			ResourceBar["Vouchers/Done"].RunAnimation("Hidden");
			ResourceBar["Boosters/Done"].RunAnimation("Hidden");
		}

		/// <summary>
		/// When the bar has no current animation yet, it is set to "Hide" directly before the
		/// switch call.
		/// </summary>
		private void HideResourceBar()
		{
			if (ResourceBar.CurrentAnimation == null)
			{
				ResourceBar.CurrentAnimation = "Hide";
			}
			ResourceBar.SwitchAnimation("Hide");
		}

		/// <summary>
		/// Unsubscribes from orientation changes before the closed check, so a repeated call still
		/// detaches the handler. The caller's callback can fire at the "Fade" marker, if the root
		/// animation has one, and again in the Hidden handler. The marker handler clears onClose
		/// after invoking it, so the Hidden handler then finds it null. Input to the world stays
		/// locked until the dialog is hidden and the controller disposed.
		/// </summary>
		public override void Close()
		{
			"passport_close".LogCustomPlacement();
			The.Application.OrientationChanged -= OnOrientationChanged;
			if (IsClosed)
			{
				return;
			}
			Marker marker = Root.DefaultAnimation.Markers.TryFind("Fade");
			if (marker != null)
			{
				marker.CustomAction += delegate
				{
					onClose.SafeInvoke();
					onClose = null;
				};
			}
			LockingFrame inputLock = new LockingFrame(The.World);
			Hidden += delegate
			{
				onClose.SafeInvoke();
				passport?.Dispose();
				inputLock.Dispose();
			};
			base.Close();
		}

		/// <summary>
		/// Always reports the back press as handled. The dialog closes only when the controller's
		/// buttons are free and no BackButtonLock is alive.
		/// </summary>
		protected override bool HandleAndroidBackButton()
		{
			if (!passport.ButtonsLocked() && disableBackButtonHandling == 0)
			{
				Close();
			}
			return true;
		}

		protected override void OnOrientationChanged()
		{
			base.OnOrientationChanged();
			// passport is null until InitializeTask runs, hence the null checks.
			passport?.OrientationChanged();
			passport?.AfterOrientationChanged?.Invoke();
		}

		/// <summary>
		/// When the global map reports all cities unlocked, every city counts as unlocked;
		/// otherwise the city's own state decides.
		/// </summary>
		public static bool IsCityUnlocked(City city)
		{
			if (!GlobalMap.AllCitiesAreUnlocked)
			{
				return city.IsUnlocked();
			}
			return true;
		}
		/// <summary>
		/// Logs the open, posts a tracking event and, only when the passport is available, creates
		/// the dialog and waits for it to load. The caller's onClose is stored in the parameters
		/// and reaches the dialog's field in InitializeTask.
		/// </summary>
		public static IEnumerator<object> Open(IPageSelectionStrategy pageSelectionStrategy, System.Action onClose, City? ownerCity)
		{
			"passport_open".LogCustomPlacement();
			The.LeanplumManager.PostTrackingEvent("navigatePassportEnter");
			PassportParams params_ = new PassportParams
			{
				OnClose = onClose,
				PageSelectionStrategy = pageSelectionStrategy
			};
			if (Toolbox.IsPassportAvailable())
			{
				yield return new PassportDialog(params_, ownerCity).StartLoading().WaitTillLoaded();
			}
		}

		/// <summary>
		/// Holds a back-button lock for the whole opening sequence. Once PassportRewardClaiming is
		/// shown, the page is opened with the requested strategy and the one-shot tutorials run in
		/// a fixed order, each returning at once when not due. Otherwise the first visit runs: the
		/// Sydney intro, the bulk claim for older saves, or a plain open when nothing is unclaimed.
		/// The first two end with the player-info tip and the voucher tutorial.
		/// </summary>
		private IEnumerator<object> OpenTask(IPageSelectionStrategy pageSelectionStrategy)
		{
			using (new BackButtonLock(this))
			{
				Root.RunAnimation("Show");
				if (TutorialType.PassportRewardClaiming.IsShown())
				{
					passport.Open(pageSelectionStrategy);
					// Tutorials below need a settled page, so the task waits until the book is
					// open and no switch is running.
					while (!passport.IsOpened || passport.SwitchLocked)
					{
						yield return null;
					}
					yield return TryShowHonoraryCitizenRewardTask();
					yield return TryShowSelectAvatarTutorialTask();
					yield return TryShowNotPayToPlayTutorialTask();
					yield return TryShowDecorativeEventsPageTutorialTask();
					yield return TryShowDecorativeEventsLitePageTutorialTask();
					yield return TryShowPuzzleEventBookmarkTutorialTask();
					yield return TryShowPuzzleEventCompletedTutorial();
					yield return TryShowVIPAccountTutorial();
					yield return TryShowEventCityTutorial();
					yield return TryShowShortGummyOlympicsTrophyRoomTutorialTask();
					yield return TryShowGummyOlympicsTrophyRoomTutorialTask();
					yield break;
				}
				// Total unclaimed rewards over all available cities, used to pick the first-visit
				// branch and the follow-up hint.
				int unclaimedRewards = Toolbox.EnumerateAvailableCities().Sum((City city) => city.GetUnclaimedRewardsCount());
				if (The.Progress.GetCurrentCity() == City.Sydney)
				{
					using (new LockingFrame(Root, RootLayer))
					{
						// The background appears first so the intro tutorial sits over an empty
						// book, and the book opens on Sydney afterwards.
						Root.RunAnimation("ShowBGFirst");
						yield return Root;
						TutorialInfo info = new TutorialInfo
						{
							Text = "[4040]Your passport is a record of your progress and achievements. Here, you’ll keep track of the monuments you build – these will earn you valuable travel vouchers!",
							DimMode = TutorialBackgroundDim.Light,
							Accent = TutorialAccent.Fade,
							ForcePlacement = TutorialPlacement.Center,
							SamAnimation = SamAnimation.Intro,
							EnableCloseButton = true
						};
						yield return ShowTutorialSceneAndWait(info);
						Root.RunAnimation("Show");
						passport.Open(new OpenCityStrategy(City.Sydney));
						while (!passport.IsOpened || passport.SwitchLocked)
						{
							yield return null;
						}
						// Nothing to claim on the opened page: the claiming tutorial is marked
						// shown and the task ends, skipping the player-info tip below.
						if (!(passport.RightPage is StampsPage stampsPage) || stampsPage.UnclaimedRewardCount == 0)
						{
							TutorialType.PassportRewardClaiming.SetAsShown();
							yield break;
						}
						Stamp stamp = ((StampsPage)passport.RightPage).Stamps[0];
						// Input is narrowed to the first stamp and page switching is locked, so
						// the only action left is claiming that stamp.
						stamp.Root.Input.RestrictScope();
						passport.SwitchLocked = true;
						info = new TutorialInfo
						{
							Text = "[3971]Passport claim tutorial",
							Highlight = TutorialHighlight.Arrow,
							Accent = TutorialAccent.Circle,
							CalcTargetPoint = () => stamp.Postage.CalcPositionInSpaceOf(The.World),
							SamAnimation = SamAnimation.Intro,
							CloseMode = TutorialCloseMode.ManualNonBlocking
						};
						TutorialScene tutorial = ShowTutorialScene(info, ownerCity);
						while (!stamp.Button.WasClicked())
						{
							yield return null;
						}
						// Closes the hint only if the player's click has not already closed it.
						// Both paths pause 0.3 before input is released.
						if (tutorial.Dialog != null && !tutorial.Dialog.IsClosed)
						{
							tutorial.Close();
							yield return 0.3f;
						}
						else
						{
							yield return 0.3f;
						}
						stamp.Root.Input.DerestrictScope();
						// A second hint appears only when more rewards remain. With 3 unclaimed,
						// it shows; with 1, the single stamp was the last.
						if (unclaimedRewards > 1)
						{
							info = new TutorialInfo
							{
								Text = "[4016]Now collect the rest",
								SamAnimation = SamAnimation.Intro,
								CloseMode = TutorialCloseMode.TapAnywhere
							};
							yield return ShowTutorialSceneAndWait(info);
						}
						passport.SwitchLocked = false;
					}
				}
				else if (unclaimedRewards > 0)
				{
					using (new LockingFrame(Root, RootLayer))
					{
						// Bookmarks stay hidden during the old-user flow and come back only after
						// the bulk claim.
						SetBookmarksVisible(false);
						Root.RunAnimation("ShowBGFirst");
						yield return Root;
						yield return ShowFirstTutorialForOldUsers();
						Root.RunAnimation("Show");
						// Cleared before the claim, so this branch's first-time state is not
						// repeated on a later open.
						The.Progress.FirstTimeInPassport = false;
						yield return ClaimEveryCity();
						SetBookmarksVisible(true);
						TutorialInfo info = new TutorialInfo
						{
							Text = "[3970]That’s a lot of loot! But there’s more where that came from – keep playing cities and go back to completed cities to earn even more rewards!.",
							ForcePlacement = TutorialPlacement.Center,
							Accent = TutorialAccent.Fade,
							DimMode = TutorialBackgroundDim.Light,
							SamAnimation = SamAnimation.Intro
						};
						yield return ShowTutorialSceneAndWait(info);
					}
				}
				else
				{
					passport.Open(pageSelectionStrategy);
					TutorialType.PassportRewardClaiming.SetAsShown();
					yield break;
				}
				// Both first-visit branches finish on the player-info page with a tip, then mark
				// claiming shown and open the requested page.
				passport.OpenPageGroup(PagesGroup.PlayerInfo);
				TutorialInfo playerInfoTip = new TutorialInfo
				{
					Text = "[4020]Check and update the information in your passport before you fly!",
					SamAnimation = SamAnimation.Intro,
					CloseMode = TutorialCloseMode.TapAnywhere
				};
				yield return ShowTutorialSceneAndWait(playerInfoTip);
				// Input is locked until the page switch to the requested strategy completes.
				using (new LockingFrame(Root))
				{
					TutorialType.PassportRewardClaiming.SetAsShown();
					passport.Open(pageSelectionStrategy);
					while (passport.SwitchLocked)
					{
						yield return null;
					}
				}
				yield return ShowVoucherTutorialTask();
				The.ApplicationData.Save();
			}
		}

		/// <summary>
		/// Marked shown before displaying, so the tip is not repeated even if the dialog closes
		/// while it is up.
		/// </summary>
		private IEnumerator<object> ShowVoucherTutorialTask()
		{
			TutorialType.Voucher.SetAsShown();
			TutorialInfo info = new TutorialInfo
			{
				Text = "[3993]Soon you will be able to use travel vouchers to unlock cities before completing the one you’re on!",
				SamAnimation = SamAnimation.Intro,
				CloseMode = TutorialCloseMode.TapAnywhere
			};
			yield return ShowTutorialSceneAndWait(info);
		}

		/// <summary>
		/// Runs only while the VIP wheel event is active and this tutorial is unshown. It is marked
		/// shown, the player-info page is opened, and the avatar is highlighted on the first left
		/// page. If that page is not there, it exits already marked.
		/// </summary>
		private IEnumerator<object> TryShowVIPAccountTutorial()
		{
			if (!The.EventManager.VIPAccount.SpinTheWheelEvent.IsActive() || TutorialType.VIPAccountAvatarPassport.IsShown())
			{
				yield break;
			}
			TutorialScene tutorial;
			// Input is locked only while the page opens and the tutorial appears. The task then
			// waits for the tutorial to disappear without the lock.
			using (new LockingFrame(Root))
			{
				TutorialType.VIPAccountAvatarPassport.SetAsShown();
				passport.OpenPageGroup(PagesGroup.PlayerInfo);
				while (!passport.IsOpened || passport.SwitchLocked)
				{
					yield return null;
				}
				if (!(passport.LeftPage is FirstLeftPage leftPage))
				{
					yield break;
				}
				TutorialInfo info = new TutorialInfo
				{
					Text = "[27765]You've got a VIP avatar frame, now it will be shown with your avatar!",
					Accent = TutorialAccent.Circle,
					DimMode = TutorialBackgroundDim.ExtraDark,
					Highlight = TutorialHighlight.None,
					CalcTargetPoint = () => leftPage.Root["Avatar"].CalcPositionInSpaceOf(The.World),
					SamAnimation = SamAnimation.Intro,
					CloseMode = TutorialCloseMode.TapAnywhere,
					UpdateHighlightEveryFrame = true,
				};
				tutorial = ShowTutorialScene(info, ownerCity);
			}
			yield return tutorial.WaitForDisappear();
		}
		
		/// <summary>
		/// Two steps, each gated by its own property: a highlight on the events bookmark, then,
		/// after a frame, a switch to the Events group and a tab highlight. Each marks its type
		/// shown and refreshes the controller's flag first.
		/// </summary>
		private IEnumerator<object> TryShowEventCityTutorial()
		{
			if (IsNeedToShowEventCityPassportDialogTutorial)
			{
				TutorialType.EventCityPassportPageTutorial.SetAsShown();
				passport.IsEventCityPassportTutorialsWillBeShown = IsEventCityPassportTutorialsWillBeShown;
				yield return ShowSimpleHighlight("[30047]An Event City is here! Now you can find statistics of all Event cities!");
			}
			yield return null;
			if (IsNeedToShowEventCityPassportStatisticsTutorial)
			{
				TutorialType.EventCityPassportStatisticsTutorial.SetAsShown();
				passport.IsEventCityPassportTutorialsWillBeShown = IsEventCityPassportTutorialsWillBeShown;
				passport.OpenPageGroup(PagesGroup.Events);
				yield return ShowSimpleHighlight("[30048]You can tap on the tab to switch between Event city information!");
			}
		}

		/// <summary>
		/// Circles the events bookmark and limits input to it until the tutorial releases. A click
		/// on the bookmark also closes the tutorial. The click handler is detached after the
		/// tutorial disappears, so later clicks do not reach a closed scene.
		/// </summary>
		private IEnumerator<object> ShowSimpleHighlight(string tutorialText)
		{
			Widget target = Root["BtnEventsGroup/BtnBookmark"];
			target.Input.RestrictScope();
			TutorialScene tutorialScene = null;
			TutorialInfo info = new TutorialInfo
			{
				Text = tutorialText,
				Accent = TutorialAccent.Circle,
				Highlight = TutorialHighlight.None,
				CalcTargetPoints = () => new[] { target["Icon"].CalcPositionInSpaceOf(The.World) },
				CalcCircleAccentRadius = () => Mathf.Max(target["Icon"].Size.X, target["Icon"].Size.Y),
				ReleaseCallback = delegate
				{
					target.Input.DerestrictScope();
				},
				SamAnimation = SamAnimation.Intro,
				CloseMode = TutorialCloseMode.ClickThrough,
				UpdateHighlightEveryFrame = true
			};
			tutorialScene = ShowTutorialScene(info, ownerCity);
			Action closeTutorial = delegate
			{
				tutorialScene.Close();
			};
			target.Clicked += closeTutorial;
			yield return tutorialScene.Dialog.WaitForDisappear();
			target.Clicked -= closeTutorial;
		}

		/// <summary>
		/// Shown once, and only from the third recorded opening, since InitializeTask caps the
		/// counter at 3.
		/// </summary>
		private IEnumerator<object> TryShowNotPayToPlayTutorialTask()
		{
			if (TutorialType.NotPayToPlay.IsShown() || The.Progress.NumberOfTimesPassportWasOpened < 3)
			{
				yield break;
			}
			TutorialType.NotPayToPlay.SetAsShown();
			TutorialInfo info = new TutorialInfo
			{
				Text = "[4477]The next city on the city list unlocks FREE if you build all the city's monuments first! To visit a city further down the list, use travel vouchers earned from building monuments to go anywhere you like!",
				SamAnimation = SamAnimation.Intro,
				CloseMode = TutorialCloseMode.TapAnywhere
			};
			yield return ShowTutorialSceneAndWait(info);
		}

		/// <summary>
		/// With new puzzle collections, the gate is the globe completion tutorial; otherwise it is
		/// any completed puzzle in progress.
		/// </summary>
		private bool ShouldShowPuzzleEventBookmarkTutorial()
		{
			if (The.Config.UseNewPuzzleCollections)
			{
				return !TutorialType.PuzzleEventBookmarkTutorial.IsShown() && TutorialType.PuzzleEventCompletedGlobeTutorial.IsShown();
			}
			return !TutorialType.PuzzleEventBookmarkTutorial.IsShown() && PuzzleEventCollectionsConfig.AnyPuzzleCompleted(The.Progress);
		}

		/// <summary>
		/// Guides the player to the puzzle bookmark and, after the page switch, to the puzzle
		/// content. Without new collections, it points at the "Button" inside the old right page's
		/// target after its "NewStamp" animation ends. With new collections, it runs the
		/// collections, completed and purchase tutorials in turn, but only the first time the
		/// collection tutorial is due.
		/// </summary>
		private IEnumerator<object> TryShowPuzzleEventBookmarkTutorialTask()
		{
			if (!ShouldShowPuzzleEventBookmarkTutorial())
			{
				yield break;
			}
			TutorialScene tutorial;
			using (new CancelButtonLock(this))
			{
				TutorialType.PuzzleEventBookmarkTutorial.SetAsShown();
				Widget target = Root["BtnPuzzleGroup"]["BtnBookmark"];
				target.Input.RestrictScope();
				TutorialInfo info = new TutorialInfo
				{
					Highlight = TutorialHighlight.None,
					CalcTargetPoints = () => new[] { target["Icon"].CalcPositionInSpaceOf(The.World) },
					Text = "[22704]Puzzle bookmark tutorial",
					Accent = TutorialAccent.Circle,
					CalcCircleAccentRadius = () => Mathf.Max(target.Size.X, target.Size.Y),
					ReleaseCallback = delegate
					{
						target.Input.DerestrictScope();
					},
					CloseMode = TutorialCloseMode.ManualNonBlocking,
					UpdateHighlightEveryFrame = true
				};
				tutorial = ShowTutorialScene(info, ownerCity);
				target.Clicked += delegate
				{
					tutorial.Close();
				};
				TutorialSceneDialog bookmarkDialog = tutorial.Dialog;
				// Waits for the tutorial to close, then locks the world until it has faded and the
				// page switch triggered by the click has finished.
				yield return bookmarkDialog.WaitTillClosed();
				using (new LockingFrame(The.World))
				{
					yield return bookmarkDialog.WaitForDisappear();
					yield return Task.WaitWhile(() => passport.SwitchLocked);
				}
				if (!The.Config.UseNewPuzzleCollections)
				{
					if (!(passport.RightPage is PuzzleCollectionsRightPageOld puzzleCollectionsRightPageOld) || puzzleCollectionsRightPageOld.TutorialTarget == null)
					{
						yield break;
					}
					target = puzzleCollectionsRightPageOld.TutorialTarget;
					using (new LockingFrame(Root))
					{
						yield return Task.WaitForAnimation(target.Animations.Find("NewStamp"));
					}
					Button completeButton = target.Find<Button>("Button");
					completeButton.Input.RestrictScope();
					// Plays the tap hint on the button's parent. The click handler replays it and
					// stops "TapAni", leaving the parent in its shown state.
					completeButton.ParentWidget.RunAnimation("Show", "TapAni");
					TutorialInfo completeButtonTip = new TutorialInfo
					{
						Highlight = TutorialHighlight.None,
						CalcTargetPoints = () => new[] { completeButton.CalcPositionInSpaceOf(The.World) },
						Text = "[25568]Here you can visit any completed Puzzle event.",
						Accent = TutorialAccent.Circle,
						ReleaseCallback = delegate
						{
							completeButton.Input.DerestrictScope();
						},
						CloseMode = TutorialCloseMode.ManualNonBlocking,
						UpdateHighlightEveryFrame = true
					};
					tutorial = ShowTutorialScene(completeButtonTip, ownerCity);
					completeButton.Clicked += delegate
					{
						tutorial.Close();
						completeButton.ParentWidget.RunAnimation("Show", "TapAni");
						(completeButton.ParentWidget.Animations.Find("TapAni")).IsRunning = false;
					};
					yield return tutorial.Dialog.WaitForDisappear();
					yield break;
				}
				// The map reminder is marked shown here so it is not offered after the player has
				// found the bookmark.
				TutorialType.PuzzleCollectionsNewGlobalMapTutorialReminder.SetAsShown();
				if (TutorialType.PuzzleCollectionsCollectionTutorial.IsShown())
				{
					yield break;
				}
				TutorialType.PuzzleCollectionsCollectionTutorial.SetAsShown();
				yield return TryShowPuzzleCollectionsPageTutorial();
				using (new LockingFrame(The.World))
				{
					yield return Task.WaitWhile(() => passport.SwitchLocked);
				}
				yield return TryShowPuzzleEventCompletedTutorial();
				yield return TryShowPuzzlePurchaseTutorial();
			}
		}

		/// <summary>
		/// Points at the collections entry on the main right page and exits if that page or its
		/// target is missing. The target is pushed up 28 layers so it shows above the tutorial, and
		/// the finally block restores it even if the task is cut short. Input moves to the button
		/// only after the tutorial is shown, under a world lock.
		/// </summary>
		private IEnumerator<object> TryShowPuzzleCollectionsPageTutorial()
		{
			if (!(passport.RightPage is PuzzleCollectionsMainRightPage puzzleCollectionsRightPage) || puzzleCollectionsRightPage.GetTutorialTarget() == null)
			{
				yield break;
			}
			Widget target = puzzleCollectionsRightPage.GetTutorialTarget();
			WidgetExtensions.LayerPusher pusher = new WidgetExtensions.LayerPusher(target, 28);
			try
			{
				Button button = target.Find<Button>("Button");
				TutorialInfo info = new TutorialInfo
				{
					Text = "[31844] All Puzzles are arranged in the Collections! Move inside to see them.",
					CalcTargetPoints = () => new[] { target.CalcCenterInSpaceOf(The.World) },
					CloseMode = TutorialCloseMode.ClickThrough,
					Accent = TutorialAccent.Fade,
					CircleAccentRadius = 75,
					UpdateHighlightEveryFrame = true,
					ForceInputSource = button,
					ReleaseCallback = delegate (TutorialScene scene)
					{
						button.Input.DerestrictScope();
					}
				};
				var tutorialScene = ShowTutorialScene(info);
				var tutorialSceneDialog = tutorialScene.Dialog;
				using (new LockingFrame(The.World))
				{
					yield return tutorialSceneDialog.WaitTillShown();
				}
				((Widget)button).Input.RestrictScope();
				button.Clicked += delegate
				{
					tutorialScene?.Close();
				};
				yield return tutorialSceneDialog.WaitTillClosed();
				using (new LockingFrame(The.World))
				{
					yield return tutorialSceneDialog.WaitForDisappear();
				}
			}
			finally
			{
				pusher.Dispose();
			}
		}

		/// <summary>
		/// Highlights the first unfinished puzzle once, raised 28 layers. Input is narrowed to it
		/// only after the tutorial shows and a 0.6 pause under a world lock, and released when the
		/// tutorial closes. The layer push ends when this dialog stops being top or the tutorial
		/// root is detached, whichever comes first.
		/// </summary>
		private IEnumerator<object> TryShowPuzzlePurchaseTutorial()
		{
			if (TutorialType.PuzzlePurchaseFromPassportTutorial.IsShown())
			{
				yield break;
			}
			if (!(passport.RightPage is PuzzleCollectionsRightPage puzzleCollectionsRightPage) || puzzleCollectionsRightPage.FirstUnfinishedTutorialTarget == null)
			{
				yield break;
			}
			TutorialType.PuzzlePurchaseFromPassportTutorial.SetAsShown();
			Widget widget = puzzleCollectionsRightPage.FirstUnfinishedTutorialTarget;
			WidgetExtensions.LayerPusher zOrderPusher = new WidgetExtensions.LayerPusher(widget, 28);
			TutorialInfo info = new TutorialInfo
			{
				Text = "[31845] You can prolong any unfinished Puzzle to complete it and get awesome rewards!",
				CalcTargetPoints = () => new[] { widget.CalcCenterInSpaceOf(The.World) },
				CloseMode = TutorialCloseMode.ClickThrough,
				Accent = TutorialAccent.Fade,
				ForceInputSource = widget
			};
			TutorialSceneDialog dialog = ShowTutorialScene(info).Dialog;
			using (new LockingFrame(The.World))
			{
				yield return dialog.WaitTillShown();
				yield return 0.6;
			}
			widget.Input.RestrictScope();
			yield return dialog.WaitTillClosed();
			widget.Input.DerestrictScope();
			Widget rootWidget = (Widget)(dialog.RootWrapper ?? dialog.Root);
			yield return TaskExtensions.WaitAny(new[] { Task.WaitWhile(() => Top == this), Task.WaitWhile(() => rootWidget.Parent != null) });
			zOrderPusher.Dispose();
			yield return dialog.WaitForDisappear();
		}

		/// <summary>
		/// Highlights the last completed puzzle once. A world lock covers a 3 second pause and the
		/// tutorial's appearance, so nothing is tapped early. After the tutorial goes, the task
		/// waits for a PuzzleEventCompletedDialog to become top and locks the world again while
		/// that dialog fades out.
		/// </summary>
		private IEnumerator<object> TryShowPuzzleEventCompletedTutorial()
		{
			if (TutorialType.PuzzleEventFirstCompleteTutorial.IsShown())
			{
				yield break;
			}
			if (!(passport.RightPage is PuzzleCollectionsRightPage puzzleCollectionsRightPage) || puzzleCollectionsRightPage.LastCompletedTutorialTarget == null)
			{
				yield break;
			}
			TutorialType.PuzzleEventFirstCompleteTutorial.SetAsShown();
			var widget = puzzleCollectionsRightPage.LastCompletedTutorialTarget;
			var button = widget.Find<Button>("Button");
			var lockingFrame = new LockingFrame(The.World);
			yield return 3f;
			WidgetExtensions.LayerPusher zOrderPusher = new WidgetExtensions.LayerPusher(widget, 28);
			TutorialInfo info = new TutorialInfo
			{
				Text = "[31846] Here you can visit any completed Puzzle event.",
				CalcTargetPoints = () => new[] { widget.CalcCenterInSpaceOf(The.World) },
				CloseMode = TutorialCloseMode.ClickThrough,
				Accent = TutorialAccent.Fade,
				ReleaseCallback = delegate
				{
					button.Input.DerestrictScope();
					zOrderPusher.Dispose();
				}
			};
			var tutorial = ShowTutorialScene(info);
			var dialog = tutorial.Dialog;
			yield return dialog.WaitTillShown();
			lockingFrame.Dispose();
			button.Input.RestrictScope();
			button.Clicked += delegate
			{
				tutorial?.Close();
			};
			yield return dialog.WaitForDisappear();
			var completeEventWindowShownCondition = Task.WaitWhile(() => !(Dialog.Top is PuzzleEventCompletedDialog));
			yield return completeEventWindowShownCondition;
			var puzzleDialog = Dialog.Top;
			yield return puzzleDialog.WaitTillClosed();
			lockingFrame = new LockingFrame(The.World);
			yield return puzzleDialog.WaitForDisappear();
			lockingFrame.Dispose();
		}

		/// <summary>
		/// Points at the decoration bookmark once it is visible. After the click and page switch it
		/// points at the "Complete" button on the decorative-events right page. If the page or its
		/// target is missing, the tutorial is marked shown and ends early. Sam takes the active
		/// event's skin when that event is running.
		/// </summary>
		private IEnumerator<object> TryShowDecorativeEventsPageTutorialTask()
		{
			if (!TutorialType.DecorativeEventPassport.IsShown() && The.Progress.DecorativeEventData.CompletedDecorativeEventProgresses.Any())
			{
				TutorialScene tutorial;
				using (new CancelButtonLock(this))
				{
					SamSkin? samSkin = null;
					if (The.EventManager.DecorativeEvent.IsActive())
					{
						samSkin = The.EventManager.DecorativeEvent.GetSamSkin(The.Progress.DecorativeEventData.CurrentProgress.EventName);
					}
					Widget target = Root["BtnDecoration/BtnBookmark"];
					TutorialInfo info = new TutorialInfo
					{
						Highlight = TutorialHighlight.None,
						CalcTargetPoint = () => target["Ico"].CalcPositionInSpaceOf(The.World),
						Text = "[20874]Tap on the decoration tab",
						Accent = TutorialAccent.Circle,
						CalcCircleAccentRadius = () => Mathf.Max(target.Size.X, target.Size.Y),
						ReleaseCallback = delegate
						{
							target.Input.DerestrictScope();
						},
						CloseMode = TutorialCloseMode.ManualNonBlocking,
						UpdateHighlightEveryFrame = true
					};
					using (new LockingFrame(Root))
					{
						yield return Task.WaitWhile(() => !target.GloballyVisible);
					}
					target.Input.RestrictScope();
					tutorial = ShowTutorialScene(info, ownerCity, samSkin);
					target.Clicked += delegate
					{
						tutorial.Close();
					};
					yield return tutorial.Dialog.WaitForDisappear();
					while (!passport.IsOpened || passport.SwitchLocked)
					{
						yield return null;
					}
					if (!(passport.RightPage is DecorativeEventsRightPage decorativeEventsRightPage))
					{
						TutorialType.DecorativeEventPassport.SetAsShown();
						yield break;
					}
					// Set once the decorative right page has opened from this tutorial.
					WasPassportOpenedWithDecorativeEventPage = true;
					target = decorativeEventsRightPage.TutorialTarget;
					if (target == null)
					{
						TutorialType.DecorativeEventPassport.SetAsShown();
						yield break;
					}
					// The stamp animation is optional here. The task waits for it under a root
					// lock only when the parent has one named "NewStamp".
					Animation animation = target.Parent.Animations.FirstOrDefault((Animation a) => a.Id == "NewStamp");
					if (animation != null)
					{
						using (new LockingFrame(Root))
						{
							yield return Task.WaitForAnimation(animation);
						}
					}
					Button completeButton = target.Find<Button>("Complete");
					completeButton.Input.RestrictScope();
					completeButton.ParentWidget.RunAnimation("Show", "TapAni");
					info = new TutorialInfo
					{
						Highlight = TutorialHighlight.None,
						CalcTargetPoint = () => completeButton.CalcPositionInSpaceOf(The.World),
						Text = "[20875]Here you can visit any completed decoration event and change something.",
						Accent = TutorialAccent.Circle,
						ReleaseCallback = delegate
						{
							completeButton.Input.DerestrictScope();
						},
						CloseMode = TutorialCloseMode.ManualNonBlocking,
						UpdateHighlightEveryFrame = true
					};
					tutorial = ShowTutorialScene(info, ownerCity, samSkin);
					completeButton.Clicked += delegate
					{
						tutorial.Close();
						completeButton.ParentWidget.RunAnimation("Show", "TapAni");
						(completeButton.ParentWidget.Animations.Find("TapAni")).IsRunning = false;
					};
					TutorialType.DecorativeEventPassport.SetAsShown();
					yield return tutorial.Dialog.WaitForDisappear();
					// Holds the cancel lock until this dialog is top again, for example after a
					// dialog opened from the complete button closes.
					yield return Task.WaitWhile(() => Top != this);
				}
			}
		}

		/// <summary>
		/// Runs once when new avatars are on. It switches to the player-info page without animation
		/// if needed and points at the avatar group of the login slot. The target is raised one
		/// layer above the tutorial so it stays tappable, and the release callback restores its
		/// saved layer and input scope.
		/// </summary>
		private IEnumerator<object> TryShowSelectAvatarTutorialTask()
		{
			if (TutorialType.AvatarPassportTutorial.IsShown() || !The.Config.NewAvatarsEnabled)
			{
				yield break;
			}
			TutorialScene tutorial;
			using (new CancelButtonLock(this))
			{
				if (!(passport.LeftPage is FirstLeftPage))
				{
					passport.OpenPageGroup(PagesGroup.PlayerInfo, immediately: true);
				}

				yield return Task.WaitWhile(() => passport.SwitchLocked);
				if (!(passport.LeftPage is FirstLeftPage firstLeftPage))
				{
					yield break;
				}
				Widget target = firstLeftPage.LoginSlot.Root["AvatarGroup"];
				int savedLayer = target.Layer;

				TutorialInfo info = new TutorialInfo
				{
					Text = "[32226]Tap here to edit your avatar!",
					Highlight = TutorialHighlight.Arrow,
					CalcTargetRect = () => target.CalcAABBInSpaceOf(The.World),
					CloseMode = TutorialCloseMode.ManualNonBlocking,
					Accent = TutorialAccent.Fade,
					ForceInputSource = target,
					ForcePlacement = TutorialPlacement.Bottom,
					CalcHighlightScale = () => target.ParentWidget.Scale,
					CalcHighlightOffset = () => new Vector2(target.CalcAABBInSpaceOf(The.World).Height / 4f, -target.CalcAABBInSpaceOf(The.World).Height / 4f),
					DimMode = TutorialBackgroundDim.Dark,
					UpdateHighlightEveryFrame = true,
					CalcHighlightRotationAngle = () => 90,
					ReleaseCallback = delegate
					{
						target.Input.DerestrictScope();
						target.Layer = savedLayer;
					}
				};
				// Marking the map variant too keeps the avatar tutorial from appearing again on
				// the map.
				TutorialType.AvatarMapTutorial.SetAsShown();
				TutorialType.AvatarPassportTutorial.SetAsShown();

				target.Input.RestrictScope();
				tutorial = ShowTutorialScene(info, ownerCity);

				target.Layer = tutorial.Dialog.RootLayer + 1;
				target.Clicked += delegate { tutorial?.Close(); };
				yield return tutorial.Dialog.WaitForDisappear();
				yield return Task.WaitWhile(() => Top != this);
			}
		}

		/// <summary>
		/// Full trophy-room tutorial, shown after the event intro tutorial and only when the
		/// event's assets are available. When another page is open, it first points at the
		/// first-page bookmark and locks the root during the page switch that follows. The lock is
		/// released before the trophy-room button is highlighted or when that page is not reached.
		/// </summary>
		private IEnumerator<object> TryShowGummyOlympicsTrophyRoomTutorialTask()
		{
			if (TutorialType.GummyOlympicsPassportTutorial.IsShown() || !TutorialType.GummyOlympicsIntroTutorial.IsShown() || !The.EventManager.GummyOlympics.IsAssetsAvailable())
			{
				yield break;
			}

			using CancelButtonLock _ = new CancelButtonLock(this);
			LockingFrame pageSwitchLock = null;
			SamSkin? samSkin = SamSkin.GummyOlympics;

			if (!(passport.LeftPage is FirstLeftPage))
			{
				Widget target = Root["BtnFirstPageGroup/BtnBookmark"];
				// Bounds are taken once in root space, so the circle radius does not follow later
				// bookmark changes.
				Rectangle bookmarkBounds = target.CalcAABBInSpaceOf(Root);
				TutorialInfo bookmarkTutorial = new TutorialInfo
				{
					Highlight = TutorialHighlight.FingerTap,
					CalcTargetPoints = () => new[] { target["Ico"].CalcPositionInWorldSpace() },
					Text = "[30929]Here's a new feature unlocked in your passport!",
					Accent = TutorialAccent.Circle,
					CalcCircleAccentRadius = () => Mathf.Max(bookmarkBounds.Size.X, bookmarkBounds.Size.Y),
					ReleaseCallback = delegate { target.Input.DerestrictScope(); },
					CloseMode = TutorialCloseMode.ManualNonBlocking,
					UpdateHighlightEveryFrame = true,
					ForceInputSource = target
				};
				
				using (new LockingFrame(Root, "TryShowGummyOlympicsTrophyRoomTutorialTask"))
				{
					yield return Task.WaitWhile(() => !target.GloballyVisible);
				}
				
				target.Input.RestrictScope();
				TutorialScene bookmarkTutorialScene = ShowTutorialScene(bookmarkTutorial, ownerCity, samSkin);
				target.Clicked += delegate { bookmarkTutorialScene.Close(); };
				yield return bookmarkTutorialScene.Dialog.WaitTillClosed();
				
				pageSwitchLock = new LockingFrame(Root, "TryShowGummyOlympicsTrophyRoomTutorialTask");
				while (!passport.IsOpened || passport.SwitchLocked)
				{
					yield return null;
				}
			}

			if (!(passport.LeftPage is FirstLeftPage firstLeftPage))
			{
				pageSwitchLock?.Dispose();
				TutorialType.GummyOlympicsPassportTutorial.SetAsShown();
				yield break;
			}

			Widget targetWidget = firstLeftPage.GummyOlympicsInfoSlot.Root["ButtonTrophyRoom"];
			TutorialInfo info = new TutorialInfo
			{
				Highlight = TutorialHighlight.FingerTap,
				CalcTargetPoints = () => new[] { targetWidget.CalcPositionInWorldSpace() },
				Text = "[30930]You opened a Trophy room! Let’s check it out!",
				Accent = TutorialAccent.Circle,
				CalcCircleAccentRadius = () => Mathf.Max(targetWidget.Size.X, targetWidget.Size.Y) * 0.8f,
				ReleaseCallback = delegate { targetWidget.Input.DerestrictScope(); },
				CloseMode = TutorialCloseMode.ManualNonBlocking,
				UpdateHighlightEveryFrame = true,
				ForceInputSource = targetWidget
			};
			pageSwitchLock?.Dispose();
			targetWidget.Input.RestrictScope();
			TutorialScene tutorial = ShowTutorialScene(info, ownerCity, samSkin);
			targetWidget.Clicked += delegate { tutorial?.Close(); };

			TutorialType.GummyOlympicsPassportTutorial.SetAsShown();
			yield return tutorial.Dialog.WaitForDisappear();
			yield return Task.WaitWhile(() => !IsTopDialog());
		}

		/// <summary>
		/// Short variant for when the event is active and its main reward is already received.
		/// Tapping inside the circle closes the tutorial and opens the trophy room dialog directly.
		/// Input stays restricted to the button until this dialog is top again. It marks the same
		/// TutorialType as the full variant, so only one of the two ever runs.
		/// </summary>
		private IEnumerator<object> TryShowShortGummyOlympicsTrophyRoomTutorialTask()
		{
			var gummyOlympics = The.EventManager.GummyOlympics;
			if (TutorialType.GummyOlympicsPassportTutorial.IsShown() || !TutorialType.GummyOlympicsIntroTutorial.IsShown() || !gummyOlympics.IsActive() || !gummyOlympics.Progress.Data.MainRewardReceived || !The.EventManager.GummyOlympics.IsAssetsAvailable())
			{
				yield break;
			}

			using CancelButtonLock _ = new CancelButtonLock(this);
			SamSkin? samSkin = SamSkin.GummyOlympics;
			while (!(passport.IsOpened && !passport.SwitchLocked))
			{
				yield return null;
			}

			if (!(passport.LeftPage is FirstLeftPage firstLeftPage))
			{
				yield break;
			}
			
			Widget target = firstLeftPage.GummyOlympicsInfoSlot.Root["ButtonTrophyRoom"];
			TutorialInfo info = new TutorialInfo
			{
				Highlight = TutorialHighlight.None,
				CalcTargetPoints = () => new[] { target.CalcPositionInWorldSpace() },
				Text = "[30931]You can always visit the Trophy room through your passport!",
				Accent = TutorialAccent.Circle,
				CalcCircleAccentRadius = () => Mathf.Max(target.Size.X, target.Size.Y) * 0.8f,
				CloseMode = TutorialCloseMode.TapAnywhere,
				UpdateHighlightEveryFrame = true,
				AccentAreaHitCallback = (scene) =>
				{
					scene?.Close();
					new GummyOlympicsTrophyRoomDialog(gummyOlympics);
				}
			};
			target.Input.RestrictScope();
			TutorialScene tutorial = ShowTutorialScene(info, ownerCity, samSkin);
				
			TutorialType.GummyOlympicsPassportTutorial.SetAsShown();
			yield return tutorial.Dialog.WaitForDisappear();
			yield return Task.WaitWhile(() => !IsTopDialog());
			target.Input.DerestrictScope();
		}

		/// <summary>
		/// Same flow as the decorative-events tutorial, using the Lite bookmark, page, data and
		/// event. Here the stamp animation is always waited for under a root lock.
		/// </summary>
		private IEnumerator<object> TryShowDecorativeEventsLitePageTutorialTask()
		{
			if (!TutorialType.DecorativeEventLitePassport.IsShown() && The.Progress.DecorativeEventLiteData.CompletedDecorativeEventProgresses.Any())
			{
				TutorialScene tutorial;
				using (new CancelButtonLock(this))
				{
					SamSkin? samSkin = null;
					if (The.EventManager.DecorativeEventLite.IsActive())
					{
						samSkin = The.EventManager.DecorativeEventLite.GetSamSkin(The.Progress.DecorativeEventLiteData.CurrentProgress.EventName);
					}
					Widget target = Root["BtnDecorationLite/BtnBookmark"];
					TutorialInfo info = new TutorialInfo
					{
						Highlight = TutorialHighlight.None,
						CalcTargetPoint = () => target["Ico"].CalcPositionInSpaceOf(The.World),
						Text = "[24856]Tap on the decoration Lite tab",
						Accent = TutorialAccent.Circle,
						CalcCircleAccentRadius = () => Mathf.Max(target.Size.X, target.Size.Y),
						ReleaseCallback = delegate
						{
							target.Input.DerestrictScope();
						},
						CloseMode = TutorialCloseMode.ManualNonBlocking,
						UpdateHighlightEveryFrame = true
					};
					using (new LockingFrame(Root))
					{
						yield return Task.WaitWhile(() => !target.GloballyVisible);
					}
					target.Input.RestrictScope();
					tutorial = ShowTutorialScene(info, ownerCity, samSkin);
					target.Clicked += delegate
					{
						tutorial.Close();
					};
					yield return tutorial.Dialog.WaitForDisappear();
					while (!passport.IsOpened || passport.SwitchLocked)
					{
						yield return null;
					}
					if (!(passport.RightPage is DecorativeEventsLiteRightPage decorativeEventsRightPage) || decorativeEventsRightPage.TutorialTarget == null)
					{
						TutorialType.DecorativeEventLitePassport.SetAsShown();
						yield break;
					}
					WasPassportOpenedWithDecorativeEventLitePage = true;
					target = decorativeEventsRightPage.TutorialTarget;
					if (target == null)
					{
						TutorialType.DecorativeEventLitePassport.SetAsShown();
						yield break;
					}
					using (new LockingFrame(Root))
					{
						yield return Task.WaitForAnimation(target.Animations.Find("NewStamp"));
					}
					Button completeButton = target.Find<Button>("Complete");
					completeButton.Input.RestrictScope();
					completeButton.ParentWidget.RunAnimation("Show", "TapAni");
					info = new TutorialInfo
					{
						Highlight = TutorialHighlight.None,
						CalcTargetPoint = () => completeButton.CalcPositionInSpaceOf(The.World),
						Text = "[24857]Here you can visit any completed Paint the Picture event.",
						Accent = TutorialAccent.Circle,
						ReleaseCallback = delegate
						{
							completeButton.Input.DerestrictScope();
						},
						CloseMode = TutorialCloseMode.ManualNonBlocking,
						UpdateHighlightEveryFrame = true
					};
					tutorial = ShowTutorialScene(info, ownerCity, samSkin);
					completeButton.Clicked += delegate
					{
						tutorial.Close();
						completeButton.ParentWidget.RunAnimation("Show", "TapAni");
						(completeButton.ParentWidget.Animations.Find("TapAni")).IsRunning = false;
					};
					TutorialType.DecorativeEventLitePassport.SetAsShown();
					yield return tutorial.Dialog.WaitForDisappear();
					yield return Task.WaitWhile(() => Top != this);
				}
			}
		}

		/// <summary>
		/// Only for honorary citizens, shown once. The player-info page opens without animation,
		/// and the task waits for the switch before pointing at the badge.
		/// </summary>
		private IEnumerator<object> TryShowHonoraryCitizenRewardTask()
		{
			if (TutorialType.HonoraryBadge.IsShown() || !The.Progress.HonoraryCitizen)
			{
				yield break;
			}
			TutorialType.HonoraryBadge.SetAsShown();
			passport.OpenPageGroup(PagesGroup.PlayerInfo, immediately: true);
			while (passport.SwitchLocked)
			{
				yield return null;
			}
			TutorialInfo info = new TutorialInfo
			{
				Text = "[4254]As a reward for being ahead of the crowd, we’ve made you a Jet Setter – and the golden frame around your passport photo will always be visible to your friends and the world!",
				CalcTargetPoint = () => Root["HonorCitizenTiny"].GlobalPosition,
				Accent = TutorialAccent.Circle,
				Highlight = TutorialHighlight.Arrow,
				SamAnimation = SamAnimation.Intro,
				CloseMode = TutorialCloseMode.TapAnywhere
			};
			yield return ShowTutorialSceneAndWait(info);
		}

		/// <summary>
		/// Shows the tutorial with the owner city's Sam and returns when it has disappeared.
		/// </summary>
		private IEnumerator<object> ShowTutorialSceneAndWait(TutorialInfo info)
		{
			TutorialScene tutorialScene = ShowTutorialScene(info, ownerCity);
			yield return tutorialScene.Dialog.WaitForDisappear();
		}

		/// <summary>
		/// Polls each frame until the old-user intro dialog closes.
		/// </summary>
		private IEnumerator<object> ShowFirstTutorialForOldUsers()
		{
			PassportTutorialForOldUsersDialog dialog = new PassportTutorialForOldUsersDialog(ownerCity);
			while (!dialog.IsClosed)
			{
				yield return null;
			}
		}

		/// <summary>
		/// Called by the controller, possibly repeatedly; the flag lets only the first call after a
		/// stop start the fireworks.
		/// </summary>
		public void StartFanfare()
		{
			if (!fanfaresRunning)
			{
				Root["FireworkGroup"].RunAnimation("Start");
				fanfaresRunning = true;
			}
		}

		public void StopFanfare()
		{
			if (fanfaresRunning)
			{
				Root["FireworkGroup"].RunAnimation("Stop");
				fanfaresRunning = false;
			}
		}

		/// <summary>
		/// Debug entries add vouchers, show the VIP reward dialog and complete or uncomplete each
		/// puzzle event city. Completing runs the cheat task, then closes through base.Close and
		/// reopens the passport on that puzzle. That route skips this class's Close, so the
		/// orientation handler is removed by hand, and the new dialog gets the same onClose and
		/// owner city.
		/// </summary>
		public override void FillDebugMenuItems(Menu menu)
		{
			Section section = menu.Section("Main");
			section.Item("Show resource bar", ShowResourceBar);
			section.Item("Get 5000 vouchers", delegate
			{
				The.Progress.Vouchers += 5000;
				The.ApplicationData.Save();
				UpdateVoucherCounter();
			});
			section.Item("Show VIP reward dialog", delegate
			{
				new HonoraryCitizenReward();
			});
			Section puzzleSection = section.SubSection("Complete puzzle");
			foreach (City puzzleCity in Toolbox.GetEnumValues<City>().Where((City c) => c.IsPuzzleEventCity()))
			{
				string cityId = puzzleCity.Id();
				Section citySection = puzzleSection.SubSection(cityId);
				citySection.Item("Complete", delegate
				{
					Root.Tasks.Add(Toolbox.ContinueWith(PuzzleEventCollectionsConfig.CompletePuzzleCheatTask(cityId, puzzleCity), delegate
					{
						The.Application.OrientationChanged -= OnOrientationChanged;
						base.Close();
						The.World.Tasks.Add(Open(new OpenPuzzleStrategy(cityId), onClose, ownerCity));
					}));
				});
				citySection.Item("Uncomplete", delegate
				{
					// Removing the city's reskin data reverts the puzzle. The passport then
					// reopens with a null puzzle strategy.
					The.Progress.ReskinnableCitiesData.Remove(cityId);
					The.Application.OrientationChanged -= OnOrientationChanged;
					base.Close();
					The.World.Tasks.Add(Open(new OpenPuzzleStrategy(null), onClose, ownerCity));
				});
			}
			base.FillDebugMenuItems(menu);
		}
	}
}
