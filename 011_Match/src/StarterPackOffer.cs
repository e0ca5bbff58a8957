/*
 * Presents a timed starter pack purchase offer: up to eight reward slots filled from config, a
 * countdown, a live price and a buy button. InitializeTask wires everything and waits for the
 * reward widgets to load before hooking the shade click that reads them. The purchase and network
 * subscriptions it adds are removed in Close. Tapping a reward swaps the info panel for that
 * reward's description, and tapping it again or the shade swaps back. The dialog closes itself
 * after a successful starter pack purchase, on cancel, or when the stored offer end time passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using RainbowDash;
using Yuzu;

namespace Match
{
	public class StarterPackOffer : AsyncDialog
	{
		/// <summary>
		/// Kept current by NetworkStatusHandler and read by UpdatePrice on every frame.
		/// </summary>
		private bool networkAvailable;
		private Widget priceGroup;
		private bool descriptionShown;
		/// <summary>
		/// Marks that no reward description is selected; OnClickReward compares the tapped type
		/// against currentDescriptionType, and RootClickHandler resets it to this value.
		/// </summary>
		private const ChestBonusType InitialDescription = (ChestBonusType)(-1);
		private ChestBonusType currentDescriptionType = InitialDescription;
		private List<Widget> rewardWidgets;

		protected override bool DisableBackgroundRendering => true;
		protected override bool DisableBackgroundUpdating => true;

		public StarterPackOffer()
			: base("Shell/StarterPackOfferNEW", "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None, true, false)
		{
			StartLoading();
		}

		protected override IEnumerator<object> InitializeTask()
		{
			priceGroup = Root["PriceGroup"];
			// The current status is read once here, and later changes arrive through the event
			// subscribed next.
			networkAvailable = Toolbox.IsNetworkAvailable();
			NetworkMonitor.NetworkStatusChanged += NetworkStatusHandler;
			// Advance steps the watcher once here, so the price group state is set during
			// initialization rather than only on a later frame.
			Root.Tasks.Add(PriceWatcher())
				.Advance();
			Root["DealTag/Discount"].Text = "[44]{0} % Off!".Localize(The.Config.StarterPackDeal.PercentOff);
			((IText)Root["DealTag/Discount"]).OverflowMode = TextOverflowMode.Minify;
			// The tag shows only for a positive discount, so a PercentOff of 0 hides it.
			Root["DealTag"].Visible = The.Config.StarterPackDeal.PercentOff > 0;
			((IText)Root["BoosterDescriptionGroup/DescriptionGroup/Text"]).OverflowMode = TextOverflowMode.Minify;
			((IText)priceGroup["Price"]).OverflowMode = TextOverflowMode.Minify;
			((IText)Root["TimeLeftToGet"]).OverflowMode = TextOverflowMode.Minify;
			((IText)Root["TitleGroup/Title"]).OverflowMode = TextOverflowMode.Minify;
			var widgetsResult = new TaskResult<List<Widget>>();
			// The yield waits until every reward widget is set up, so rewardWidgets is filled
			// before RootClickHandler, which reads it, is attached to the shade.
			yield return SetupRewardsTask(Root["Rewards"], widgetsResult, OnClickReward);
			rewardWidgets = widgetsResult.Value;
			Root["BtnBuy"].Clicked = BtnOkClick;
			Root["BtnCancel"].Clicked = BtnCancelClick;
			Root["CoolShade"].Clicked = RootClickHandler;
			Root["CoolShade"].HitTestTarget = true;
			Root.Tasks.Add(UpdateTimerTask());
			// Snaps to the info panel with no animation and leaves descriptionShown false as the
			// starting state.
			HideDescription(true);
			// Removed again in Close, together with the network handler.
			BFGPurchaseManager.ProductPurchased += PurchaseHandler;
		}

		private void RootClickHandler()
		{
			if (descriptionShown)
			{
				// A tap on a reward is left to OnClickReward rather than also closing the panel
				// here.
				if (!rewardWidgets.Any(w => w.WasClicked()))
				{
					HideDescription(false);
					descriptionShown = false;
					currentDescriptionType = InitialDescription;
				}
			}
		}

		public override void FillDebugMenuItems(Menu menu)
		{
			var mainSection = menu.Section("Main");
			var addSection = mainSection.SubSection("Add");
			var removeSection = mainSection.SubSection("Remove");
			// Each enum value gets an Add item. It appends a config, opens a fresh offer and
			// closes this one, so the new contents are shown.
			foreach (var type in Toolbox.GetEnumValues<ChestBonusType>())
			{
				var description = type.ToString();
				addSection.Item(description, () => {
					var config = new ChestBonusConfig { MaxAmount = 50, MinAmount = 100, Type = type };
					The.Config.StarterPackContents.Add(config);
					new StarterPackOffer();
					Close();
				});
			}
			for (var i = 0; i < The.Config.StarterPackContents.Count; i++)
			{
				// Copied per iteration so each closure removes its own index.
				var itemIndex = i;
				removeSection.Item(itemIndex.ToString(), () => {
					The.Config.StarterPackContents.RemoveAt(itemIndex);
					new StarterPackOffer();
					Close();
				});
			}

			base.FillDebugMenuItems(menu);
		}

		private void OnClickReward(ChestBonus reward)
		{
			var type = reward.Type;

			// Tapping the reward whose description is already open toggles the panel back to the
			// info view.
			if (type == currentDescriptionType)
			{
				HideDescription(false);
				currentDescriptionType = InitialDescription;
				return;
			}

			// The panel is animated in only when hidden; switching between rewards keeps it open
			// and changes only its content.
			if (!descriptionShown)
			{
				ShowDescription(false);
			}
			currentDescriptionType = type;
			// Timed bonuses pass their amount, formatted as hours and minutes, as the text's
			// localize argument.
			if (reward.IsTimedBonus)
			{
				((IText)Root["BoosterDescriptionGroup/DescriptionGroup/Text"]).SetLocalizeArguments(new[] { Toolbox.FormatHoursAndMinutesSimultaneously(reward.Amount) });
			}
			// The animation named after the bonus type selects which description content is
			// displayed.
			Root["BoosterDescriptionGroup/DescriptionGroup"].RunAnimation(type.ToString());
		}

		private void ShowDescription(bool immediately)
		{
			// The snap-to-state branch applies only when the panel is already shown. Otherwise the
			// animated Hide/Show runs even if immediately is true.
			if (immediately && descriptionShown)
			{
				Root["InfoGroup"].RunAnimation("Hidden");
				HideBuyButton(immediately);
				Root["BoosterDescriptionGroup"].RunAnimation("Shown");
			}
			else
			{
				Root["InfoGroup"].RunAnimation("Hide");
				HideBuyButton(immediately);
				Root["BoosterDescriptionGroup"].RunAnimation("Show");
			}
			descriptionShown = true;
		}

		private void HideDescription(bool immediately)
		{
			if (immediately)
			{
				Root["InfoGroup"].RunAnimation("Shown");
				ShowBuyButton(immediately);
				Root["BoosterDescriptionGroup"].RunAnimation("Hidden");
			}
			else
			{
				Root["InfoGroup"].RunAnimation("Show");
				ShowBuyButton(immediately);
				Root["BoosterDescriptionGroup"].RunAnimation("Hide");
			}
			descriptionShown = false;
		}

		private void ShowBuyButton(bool immediately)
		{
			// In portrait these helpers leave the buy group alone; OnOrientationChanged sets its
			// state when the orientation flips.
			if (!The.Application.IsPortraitOrientation)
				Root["BtnBuyGroup"].RunAnimation(immediately ? "Shown" : "Show");
		}

		private void HideBuyButton(bool immediately)
		{
			if (!The.Application.IsPortraitOrientation)
				Root["BtnBuyGroup"].RunAnimation(immediately ? "Hidden" : "Hide");
		}

		protected override void OnOrientationChanged()
		{
			base.OnOrientationChanged();
			// When the orientation flips while a description is open, the buy group is set to
			// match: hidden in landscape and shown in portrait.
			if (descriptionShown)
			{
				if (!The.Application.IsPortraitOrientation)
				{
					Root["BtnBuyGroup"].RunAnimation("Hidden");
				}
				else
				{
					Root["BtnBuyGroup"].RunAnimation("Shown");
				}
			}
		}

		public static IEnumerator<object> SetupRewardsTask(List<ChestBonusConfig> rewardConfigs, int infiniteLives, Widget rewardsContainer, TaskResult<List<Widget>> widgetsResult = null, Action<ChestBonus> onClick = null)
		{
			// Configs are first reduced by GetMinimalReward and then passed through
			// ReplaceBonusesThatShouldNotBeShown before any slot is filled.
			var rewards = Toolbox.ReplaceBonusesThatShouldNotBeShown(Toolbox.GetMinimalReward(rewardConfigs), false);
			List<Widget> result = new List<Widget>();
			List<Widget> rewardsWidgets = new List<Widget>();

			// Eight fixed slots named Reward01 to Reward08 ("{0:00}" pads i+1) are all hidden
			// first, so unused slots stay hidden.
			for (int i = 0; i < 8; i++)
			{
				rewardsWidgets.Add(rewardsContainer["Reward{0:00}", i + 1]);
				rewardsWidgets[i].Visible = false;
			}

			// For example, 10 rewards fill 8 slots and 3 rewards fill 3.
			int rewardsCount = Math.Min(rewards.Count, rewardsWidgets.Count);
			var setupTasks = rewards
				.Take(rewardsCount)
				.Select(r => new Match.RewardDialogs.New.BasicRewardDialog.ChestBonusItem(r))
				.ToArray();
			// All loaders run in parallel, and setup starts only after every one of them has
			// finished.
			yield return TaskExtensions.RunParallel(setupTasks.Select(i => i.Loader.LoadAsyncTask()));
			for (int i = 0; i < rewardsCount; i++)
			{
				Widget widget = rewardsWidgets[i];
				var reward = setupTasks[i].Reward;
				setupTasks[i].Setup(widget);
				widget.Visible = true;
				widget.TryRunAnimation("StarterPack", "State");
				// extra time supporting
				if (reward.Type == ChestBonusType.InfiniteLives && Toolbox.InfiniteLivesPromoEnabled() && infiniteLives > 0)
				{
					widget.RunAnimation("ExtraTime", "TimerSize");
					widget["ExtraTime"].Text = Toolbox.GetFormattedTime(infiniteLives, false, true, true);
					reward.Amount = reward.Amount + infiniteLives;
				}
				if (onClick != null)
				{
					// reward is declared inside the loop, so each handler captures its own reward.
					rewardsWidgets[i].Clicked += () => onClick(reward);
				}
				result.Add(widget);
			}
			if (rewardsCount > 0)
			{
				// The container animation is chosen by count, so 3 rewards run "Get3"; it is
				// skipped when nothing is shown.
				rewardsContainer.TryRunAnimation($"Get{rewardsCount}");
			}
			// The optional holder hands the widget list to callers, since an iterator cannot
			// return it directly.
			if (widgetsResult != null)
			{
				widgetsResult.Value = result;
			}
		}

		public static IEnumerator<object> SetupRewardsTask(Widget rewardsContainer, TaskResult<List<Widget>> widgetsResult = null, Action<ChestBonus> onClick = null)
		{
			// Uses the starter pack contents and the infinite lives duration from config.
			yield return SetupRewardsTask(The.Config.StarterPackContents, The.Config.InfiniteLivesDurationForStarterPack, rewardsContainer, widgetsResult, onClick);
		}

		public override void Close()
		{
			// Both handlers are detached before the base close so they no longer act on this
			// dialog afterwards.
			BFGPurchaseManager.ProductPurchased -= PurchaseHandler;
			NetworkMonitor.NetworkStatusChanged -= NetworkStatusHandler;
			base.Close();
		}

		void BtnOkClick()
		{
			Purchases.StartPurchase(Purchases.StarterPackProductId);
		}

		void BtnCancelClick()
		{
			Close();
		}

		private void PurchaseHandler(bool success, string id, string transactionId, bool restoring)
		{
			// Only a successful purchase of the starter pack closes the dialog. Failures and other
			// products leave it open.
			if (success && id == Purchases.StarterPackProductId)
			{
				Close();
			}
		}

		private IEnumerator<object> UpdateTimerTask()
		{
			var timer = Root["TimeLeftToGet"];
			// MaxValue marks that no end time is set yet. The first run fixes it to now plus
			// StarterPackTimeSpan seconds, stored on The.Progress, so later instances read the
			// same end time.
			if (The.Progress.StarterPackOfferEndTime == DateTime.MaxValue)
				The.Progress.StarterPackOfferEndTime = TimeServer.GetTime().AddSeconds(The.Config.StarterPackTimeSpan);

			while (true)
			{
				// Recomputed every frame; with 90.7 seconds left, the cast truncates to 90.
				long remainingSeconds = (long)(The.Progress.StarterPackOfferEndTime - TimeServer.GetTime()).TotalSeconds;
				// Zero or negative remaining time closes the offer and ends the timer task.
				if (remainingSeconds <= 0)
				{
					Close();
					yield break;
				}
				timer.Text = "[8171]Time left: {0}".Localize(Toolbox.GetFormattedTime(remainingSeconds, true, false, false));
				yield return null;
			}
		}

		private void NetworkStatusHandler(bool isActive)
		{
			networkAvailable = isActive;
		}

		private IEnumerator<object> PriceWatcher()
		{
			string price = null;
			while (true)
			{
				// The price is queried on each frame until a non-blank value arrives, then cached.
				// A blank value becomes null so UpdatePrice shows TryToConnect.
				if (price == null)
				{
					price = Purchases.GetPrice(Purchases.StarterPackProductId);
					price = price.IsNullOrWhiteSpace() ? null : price;
				}
				UpdatePrice(price);
				yield return null;
			}
		}

		private void UpdatePrice(string price)
		{
			// Network state is checked first, so being offline shows NotConnected even when a
			// price is cached.
			if (!networkAvailable)
			{
				priceGroup.SwitchAnimation("NotConnected");
			}
			else if (price == null)
			{
				priceGroup.SwitchAnimation("TryToConnect");
			}
			else
			{
				priceGroup.SwitchAnimation("Connected");
				priceGroup["Price"].Text = price;
			}
		}

		protected override bool HandleAndroidBackButton()
		{
			// With cheats enabled the back button closes the offer; otherwise the base dialog
			// decides.
			if (Toolbox.CheatsEnabled())
			{
				Close();
				return true;
			}
			else
			{
				return base.HandleAndroidBackButton();
			}
		}
	}
}
