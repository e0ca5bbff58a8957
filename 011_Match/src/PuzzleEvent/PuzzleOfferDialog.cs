/*
 * Shows a coin-priced offer that buys extra unlock time for a puzzle-event city, and uses Type to
 * pick which animation variant plays. The constructor validates the city, then StartLoading runs
 * InitializeTask. That task inserts the city's own content, works out the bought duration from the
 * level count, and wires the buttons, timer, tutorial and network status. Buy runs Purchase and
 * then CoinsPurchaseTask, which extends CityData.UnlockedUntil, spends gold, raises OnPurchase,
 * animates and closes. When there is not enough gold, it opens the coin shop instead. The shared
 * prolongationTime field keeps the timer showing the old remaining time until the increase
 * animation reaches its UpdateTime marker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.ScreensAndDialogs.Map;
using Match.Tutorial;
using TravelMatch;

namespace Match.PuzzleEvent
{
	public class PuzzleOfferDialog : AsyncDialog
	{
		public enum Type
		{
			Prolongation,
			Increasing,
			Activation
		}
		public event Action<TimeSpan> OnPurchase;
		public bool IsPurchased { get; private set; }
		
		private readonly City city;
		private readonly Type type;
		private readonly bool fastShowHide;
		private Widget resBar;
		private IText timerText;
		private Button buttonClose;
		private Button buttonBuy;
		private Button buttonRewardInfo;
		private Widget content;
		private ScoreUpdater coinsScoreUpdater;
		private ScoreUpdater priceScoreUpdater;
		private int price;
		private bool isStoreOpened;
		/// <summary>
		/// Set only while the purchase animation runs. UpdateTimer subtracts it, so the newly
		/// extended unlock time is not shown until IncreaseTime clears it.
		/// </summary>
		private TimeSpan? prolongationTime;
		/// <summary>
		/// Read by Purchase; a false value shows the no-internet dialog instead of buying.
		/// </summary>
		private bool isNetworkAvailable;

		/// <summary>
		/// fastShowHide picks "ShowCityMap" here and "HideCityMap" in Close. The constructor throws
		/// ArgumentException before loading if the city is not a puzzle-event city or its puzzle
		/// config is disabled.
		/// </summary>
		public PuzzleOfferDialog(City city, Type type, bool fastShowHide = false) : base("Game/PuzzleEventCommon/PuzzleOfferDialog",
			fastShowHide ? "ShowCityMap" : "Show",
			Layer.Dialog,
			false,
			DataTracking.PurchaseLocation.None,
			true,
			false)
		{
			if (!city.IsPuzzleEventCity())
			{
				throw new System.ArgumentException("City should be puzzle.");
			}

			if (!The.Config.GetPuzzleEventConfig(city).Enable)
			{
				throw new System.ArgumentException("Puzzle should be Enabled in config.");
			}

			this.city = city;
			this.type = type;
			this.fastShowHide = fastShowHide;
			StartLoading();
		}

		protected override IEnumerator<object> InitializeTask()
		{
			// Loads the city-specific content and puts it in place of the "PurchaseDialogContent"
			// placeholder, at the same position, then disposes the placeholder.
			NodeAssetLoader<Widget> contentLoader = new NodeAssetLoader<Widget>($"Game/Levels/{city.Id()}/PuzzleOfferContent");
			yield return contentLoader.LoadAsync();
			content = contentLoader.Asset;
			Widget dialog = Root["PurchaseDialogContent"];
			content.InsertAfter(dialog);
			content.Position = dialog.Position;
			dialog.UnlinkAndDispose();

			PuzzleEventStaticCityConfig puzzleConfig = PuzzleEventStaticCityConfig.GetConfig(city.Id());
			PuzzleInfo puzzleInfo = new PuzzleInfo(city, null);
			int collectedPuzzlePieces = PuzzleEventCollectionsConfig.GetPuzzlePiecesCollected(puzzleInfo);
			int pieces = puzzleConfig.PuzzlePath.Count;
			Widget progressCounter = Root["ProgressCounter"];

			// One duration is picked per reward interval and clamped to the last configured entry.
			// For example, 30 levels with LevelsForReward 10 give 3 intervals; a duration list of
			// 3 entries allows index 2 at most, so entry 2 is used.
			int intervalsCount = puzzleInfo.CityData.Levels.Count / puzzleConfig.LevelsForReward;
			int duringInterval = The.Config.PuzzlePurchasingProvidedDuration.Count - 1;
			int durationOfInterval = Math.Min(intervalsCount, duringInterval);
			TimeSpan duration = The.Config.PuzzlePurchasingProvidedDuration[durationOfInterval];

			progressCounter.Text = progressCounter.Text.Localize(collectedPuzzlePieces, pieces);

			Widget durationDescription = Root["DurationDescription"];
			durationDescription.Text = durationDescription.Text.Localize(duration.TotalDays);

			price = The.Config.PuzzlePurchasingPrice;
			Widget capPriceText = Root["CaptionGroup"]["Price"];
			// The text in the widget is the localization format, so it is read before the
			// ScoreUpdater overwrites it with a number.
			string priceFormat = capPriceText.Text;
			priceScoreUpdater = new ScoreUpdater(capPriceText);
			priceScoreUpdater.LocalizationFormat = priceFormat;
			priceScoreUpdater.Set(price, true);

			buttonClose = Root.Find<Button>("BtnClose");
			buttonBuy = Root.Find<Button>("BtnBuy");
			buttonRewardInfo = Root.Find<Button>("BtnGiftbox");
			buttonClose.Clicked += Close;
			// The lambda captures the duration computed once above. Purchase reads the price field
			// when clicked, so the tutorial's zero price applies.
			buttonBuy.Clicked += () => Purchase(duration);
			buttonRewardInfo.Clicked += () => new PuzzleRewardInfoDialog(city);
			// Plays the marker named after the offer type in the "Type" animation, so each variant
			// shows its own layout.
			Root.RunAnimation(type.ToString(), "Type");

			resBar = Root["ResBar"];
			coinsScoreUpdater = new ScoreUpdater(resBar["CoinsAmount"]);
			coinsScoreUpdater.Set(The.Progress.Gold, true);
			Widget btnCoins = resBar["BtnCoins"];
			btnCoins.Clicked += () => OpenStore(city);

			// Activation offers have no countdown. timerText is assigned only here, so UpdateTimer
			// runs only for the other two types.
			if (type != Type.Activation)
			{
				timerText = resBar["Timer"] as IText;
				UpdateTimer(0f);
				Root.Updated += UpdateTimer;
			}

			// The first offer is a free tutorial purchase. Close stays disabled so the player
			// cannot leave before claiming it.
			if (!TutorialType.PuzzleOfferFirstPurchaseTutorial.IsShown())
			{
				buttonClose.Enabled = false;
				Root.Tasks.Add(FirstOfferTutorial);
			}
			else
			{
				content.RunAnimation("Idle");
			}

			// A pending tutorial or a city with resources available counts as online. Otherwise
			// the dialog tracks NetworkMonitor, and Close unsubscribes that handler.
			if (city.IsResourcesAvailable() || !TutorialType.PuzzleOfferFirstPurchaseTutorial.IsShown())
			{
				UpdateConnectionStatus(isAvailable: true);
			}
			else
			{
				UpdateConnectionStatus(NetworkMonitor.Instance.IsAvailable);
				NetworkMonitor.NetworkStatusChanged += UpdateConnectionStatus;
			}
		}

		private void UpdateTimer(float delta)
		{
			// Clamped at zero so an expired city shows 00 rather than a negative time. Fractional
			// seconds are truncated by the int cast.
			TimeSpan availabilityTimeLeft = city.GetUnlockRemainingTime();
			if (prolongationTime.HasValue)
			{
				availabilityTimeLeft -= prolongationTime.Value;
			}
			if (availabilityTimeLeft < TimeSpan.Zero)
			{
				availabilityTimeLeft = TimeSpan.Zero;
			}

			timerText.Text = Toolbox.GetFormattedTime((int)availabilityTimeLeft.TotalSeconds);
		}

		private void OpenStore(City city)
		{
			// Guards against opening several shops from repeated taps. The shop's exit action
			// resets the flag and refreshes the coin counter with the new gold total.
			if (isStoreOpened)
			{
				return;
			}

			isStoreOpened = true;
			ShopBuilder.CheckIfReadyAndContinue(() =>
			{
				new ShopBuilder()
					.SetCity(city)
					.SetOnExitAction((sender, auto) =>
					{
						coinsScoreUpdater?.Set(The.Progress.Gold, true);
						The.LeanplumManager.PostTrackingEvent("navigateMapEnter");
						isStoreOpened = false;
					})
					.SetRequestedPage(ShopPages.Coins)
					.Build(ShopType.City);
			});
		}

		public override void Close()
		{
			// Removing a handler that was never added is a no-op, so this is harmless when the
			// dialog never subscribed.
			NetworkMonitor.NetworkStatusChanged -= UpdateConnectionStatus;
			// Declining an extension marks the end message as shown, so it is not offered again
			// until a purchase resets the flag.
			if (!IsPurchased && type == Type.Prolongation)
			{
				city.Data(The.Progress).EndMessageShown = true;
				The.ApplicationData.SaveOnNextFrame();
			}

			string animation = "Hide";
			// After an activation purchase, "HideAfterActivation" takes priority over the city-map
			// hide variant.
			if (type == Type.Activation && IsPurchased)
			{
				animation = "HideAfterActivation";
			}
			else if (fastShowHide)
			{
				animation = "HideCityMap";
			}
			Close(animation);
		}

		protected override bool HandleAndroidBackButton()
		{
			// Always reports the back button as handled, so during the tutorial, while Close is
			// disabled, the press is swallowed.
			if (buttonClose.Enabled)
			{
				Close();
			}
			return true;
		}

		private void Purchase(TimeSpan duration)
		{
			if (isNetworkAvailable)
			{
				Root.Tasks.Add(CoinsPurchaseTask(price, duration));
			}
			else
			{
				new NoInternetConnectionDialog(Layer.Alert);
			}
		}

		private IEnumerator<object> CoinsPurchaseTask(int price, TimeSpan duration)
		{
			// Gold is checked when the task runs, not at click time.
			if (The.Progress.Gold >= price)
			{
				// LockingFrame blocks input until the purchase animations finish.
				using (new LockingFrame(The.World, nameof(CoinsPurchaseTask)))
				{
					PuzzleEventProgress puzzleEventProgress = The.Progress.PuzzleEventData.GetPuzzleEventProgress(city);
					
					CityData cityData = city.Data(The.Progress);
					TimeSpan availabilityTimeLeft = city.GetUnlockRemainingTime();
					// The new duration is added on top of the time still left. For example, 2 days
					// left plus a 3-day duration gives server time plus 5 days.
					cityData.UnlockedUntil = TimeServer.GetTime(false) + availabilityTimeLeft + duration;
					// Both flags are cleared so the timeout handling and the end message can fire
					// again for the new expiry.
					cityData.UnlockTimeoutHandled = false;
					cityData.EndMessageShown = false;

					The.Progress.Gold -= price;
					IsPurchased = true;

					if (type == Type.Activation)
					{
						puzzleEventProgress.ShouldShowIndicationBadge = false;
						puzzleEventProgress.PreviousPuzzleStampType = PuzzleEventStampType.Active;
					}

					// The free tutorial purchase has price 0, so no gold-spend event is sent for
					// it.
					if (price > 0)
					{
						string type = this.type == Type.Activation ? "puzzle_buy" : "puzzle_extension";
						DataTracking.FireEventSpendGold(price, type, city);
					}

					if (!TutorialType.PuzzleOfferFirstPurchaseTutorial.IsShown())
					{
						TutorialType.PuzzleOfferFirstPurchaseTutorial.SetAsShown();
					}
					prolongationTime = duration;
					coinsScoreUpdater?.Set(The.Progress.Gold, false);
					OnPurchase?.Invoke(duration);

					The.ApplicationData.SaveOnNextFrame();

					// The yields run as task steps: a short pause, then the purchased animation.
					// Non-activation offers also hide the panel and play the timer increase before
					// Close runs.
					yield return 0.2f;

					yield return Root.RunAnimation("Show", "PurchasedAnimation");
					if (type != Type.Activation)
					{
						yield return Root.RunAnimation("Hide", "IncreaseHideAnimation");
						yield return IncreaseTime();
					}
				}

				Close();
			}
			else
			{
				using (new LockingFrame(The.World, nameof(CoinsPurchaseTask)))
				{
					// Not enough gold: the dialog plays the warning, then opens the compact coin
					// shop. An exit with auto set retries Purchase with the same duration, which
					// rechecks the network and gold.
					resBar["CoinsIcon"].RunAnimation("NotEnough");
					yield return Root["Dialog"].RunAnimation("Show", "NotEnoughAni");
				}

				ShopBuilder.CheckIfReadyAndContinue(() =>
				{
					CompactShopBuilder.ShowCoinsOrDefault(city, price, (sender, auto) =>
					{
						if (auto)
						{
							Purchase(duration);
						}
					});
				});
			}
		}

		private IEnumerator<object> FirstOfferTutorial()
		{
			if (TutorialType.PuzzleOfferFirstPurchaseTutorial.IsShown())
			{
				yield break;
			}

			// Input stays locked from here until the buy button is lifted above the tutorial
			// layer. Only then is the frame disposed, so the highlighted button is the only thing
			// the player can click.
			LockingFrame lockingFrame = new LockingFrame(nameof(FirstOfferTutorial));

			// Makes the tutorial purchase free; CoinsPurchaseTask reads this field through
			// Purchase.
			price = 0;

			yield return WaitTillShown();

			yield return 1f;

			yield return RunTutorialFreeAnimation();

			Button target = buttonBuy;
			TutorialInfo tutorialInfo = new TutorialInfo
										{
											Text = "[31842]Puzzle event is free for this time! Claim it and all rewards!",
											Accent = TutorialAccent.Fade,
											DimMode = TutorialBackgroundDim.Medium,
											CloseMode = TutorialCloseMode.ManualNonBlocking,
											CalcTargetPoints = () => new[] { target.GlobalCenter },
											UpdateHighlightEveryFrame = true,
											ForcePlacement = TutorialPlacement.Auto,
											ForceSize = TutorialSize.Small,
										};
			Layer layer = Layer.Options;

			TutorialScene tutor = ShowTutorialScene(tutorialInfo, city);
			using (target.PushToLayer(layer))
			using (target.PushToLayer(layer))
			using (target.RestrictInputScopeForTutorialClick(tutor))
			{
				lockingFrame.Dispose();
				// The tutorial waits until CoinsPurchaseTask sets IsPurchased, then fades out
				// before the idle animation starts.
				yield return Task.WaitWhile(() => !IsPurchased);
				tutor.Close(immediate: false);
				yield return tutor.WaitForDisappear();
			}
			content.RunAnimation("Idle");
		}

		private WaitPredicate RunTutorialFreeAnimation()
		{
			Widget dialog = Root["Dialog"];
			Animation animation = dialog.Animations.Find("TutorialFree");
			// The length of the countdown is the time between the "Countdown" and "CountUntilHere"
			// markers.
			float duration = (float)animation.CalcDurationForMarker("Countdown", "CountUntilHere");
			Action countdownAction = null;
			// Counts the price display down to 0 over that span. The handler removes itself, so it
			// fires only once per run.
			countdownAction = () =>
							  {
								  priceScoreUpdater.Set(0, false, duration);
								  animation.Markers["Countdown"].CustomAction -= countdownAction;
							  };
			animation.Markers["Countdown"].CustomAction += countdownAction;
			animation.Run("Run");
			return animation.WaitForAnimation();
		}

		private WaitPredicate IncreaseTime()
		{
			Widget timerGroup = Root["EventCityTimerGroup"];
			(timerGroup["Addition"] as IText).Text = $"+{Toolbox.GetFormattedTime(prolongationTime.Value, true, true, true)}";

			Animation animation = timerGroup.Animations.Find("Increase");
			Marker marker = animation.Markers.Find("UpdateTime");
			// At the "UpdateTime" marker, the timer starts showing the full extended time. Setting
			// CustomAction to null drops every handler on the marker, so the next purchase starts
			// clean.
			marker.CustomAction += () =>
								   {
									   prolongationTime = null;
									   marker.CustomAction = null;
								   };
			animation.Run("Show");

			return animation.WaitForAnimation();
		}

		private void UpdateConnectionStatus(bool isAvailable)
		{
			isNetworkAvailable = isAvailable;
			string state = isNetworkAvailable ? "Connected" : "NotConnected";
			// Switches the "Connection" animation between the "Connected" and "NotConnected"
			// markers without restarting it.
			Root["Dialog"].SwitchAnimation(state, "Connection", false);
		}
	}
}
