/*
 * Sells the starter pack purchase: it shows the pack contents as reward widgets, a discount, an
 * infinite-lives badge, the store price and a countdown. Three root tasks drive it: NetworkWatcher
 * polls connectivity every second, PriceWatcher fetches the store price until it is non-blank and
 * redraws it each frame, and UpdateTimerTask closes the dialog when time runs out. Clicking a
 * reward toggles its description panel, and clicking elsewhere hides it. The purchase event is
 * subscribed in the constructor and unsubscribed in Close, and a successful purchase of this
 * product closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using RainbowDash;

namespace Match
{
	public class StarterPackOffer : Dialog
	{
		private bool networkAvailable;
		private Widget priceGroup;
		private bool descriptionShown;
		/// <summary>
		/// Sentinel meaning no reward's description is selected; currentDescriptionType is reset to
		/// it whenever the panel hides.
		/// </summary>
		private const ChestBonusType InitialDescription = (ChestBonusType)(-1);
		private ChestBonusType currentDescriptionType = InitialDescription;
		private List<Widget> rewardWidgets;

		public StarterPackOffer() : base("Shell/StarterPackOfferNEW", showAnimationId: Layer.Dialog) {
			Sam.Clip(Root);
			Sam.ApplySkin(Root, Sam.Skin.StarterPack);
			priceGroup = Root["PriceGroup"];
			// The network watcher is added before the price watcher, so the first UpdatePrice sees
			// a network flag already set.
			Root.Tasks.Add(NetworkWatcher()).Advance(0);
			Root.Tasks.Add(PriceWatcher()).Advance(0);
			Root["Discount/Text"].Text = "[44]{0} % Off!".Localize(The.Config.StarterPackDeal.PercentOff);
			Root["Discount"].Visible = The.Config.StarterPackDeal.PercentOff > 0;
			(Root["BoosterDescriptionGroup/DescriptionGroup/Text"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			(priceGroup["Price"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			(Root["Discount/Text"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			(Root["TimeLeftToGet"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			(Root["TitleGroup/Title"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			int buffDuration = The.Config.InfiniteLivesDurationForStarterPack;
			Root["InfiniteLivesBadge"].Visible = Toolbox.InfiniteLivesPromoEnabled() && buffDuration > 0;
			// The duration is in seconds and is truncated to whole hours, so 86400 shows 24 h.
			Root["InfiniteLivesBadge/EffectTime"].Text = ("[9335]{0} h").Localize(buffDuration / HoursMinSec.SecondsInHour);
			(Root["InfiniteLivesBadge/EffectTime"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			rewardWidgets = SetupRewards(Root["Rewards"], OnClickReward, true);
			Root["BtnBuy"].Clicked = BtnOkClick;
			Root["BtnCancel"].Clicked = BtnCancelClick;
			Root.Clicked = RootClickHandler;
			Root.Tasks.Add(UpdateTimerTask());
			HideDescription(true);
			Root.Updating += Update;
			BFGPurchaseManager.ProductPurchased += PurchaseHandler;
		}

		/// <summary>
		/// Acts only while the panel is shown. Clicks on reward widgets are left to OnClickReward,
		/// and any other click hides the panel.
		/// </summary>
		private void RootClickHandler()
		{
			if (!descriptionShown) {
				return;
			}
			bool boosterDescriptionNotClicked = !rewardWidgets.Any(w => w.WasClicked());
			if (boosterDescriptionNotClicked) {
				HideDescription(false);
				descriptionShown = false;
				currentDescriptionType = InitialDescription;
			}
		}

		void Update(float delta)
		{
			if (WasCheatsHotSpotClicked()) {
				ShowCheatsMenu();
			}
		}

		/// <summary>
		/// Each add or remove item edits StarterPackContents, then opens a fresh offer and closes
		/// this one, so the rewards are rebuilt from the changed list.
		/// </summary>
		void ShowCheatsMenu()
		{
			var menu = new Menu(The.World);
			var mainSection = menu.Section("Main");
			var addSection = mainSection.SubSection("Add");
			var removeSection = mainSection.SubSection("Remove");

			foreach (var type in Toolbox.GetEnumValues<ChestBonusType>()) {
				addSection.Item(type.ToString(), () => {
					var bonus = new ChestBonusConfig { MaxAmount = 50, MinAmount = 100, Type = type };
					The.Config.StarterPackContents.Add(bonus);
					new StarterPackOffer();
					this.Close();
				});
			}

			for (int i = 0; i < The.Config.StarterPackContents.Count; i++) {
				// Copied per iteration because the lambdas would otherwise share i and all see its
				// final value.
				var itemIndex = i;
				removeSection.Item(itemIndex.ToString(), () => {
					The.Config.StarterPackContents.RemoveAt(itemIndex);
					new StarterPackOffer();
					this.Close();
				});
			}

			Toolbox.AddDebugInfoMenu(menu);

			menu.Show();
		}

		/// <summary>
		/// Clicking the reward whose description is already showing hides it. A different reward
		/// shows the panel if needed and switches the panel animation to that reward type's name.
		/// </summary>
		private void OnClickReward(ChestBonus reward)
		{
			var type = reward.Type;

			if (type == currentDescriptionType) {
				HideDescription(false);
				currentDescriptionType = InitialDescription;
				return;
			}

			if (!descriptionShown) {
				ShowDescription(false);
			}

			currentDescriptionType = type;

			if (type == ChestBonusType.InfiniteLives) {
				var thanksText = ("[10018]Enjoy {0} of Infinite Lives!").Localize(Toolbox.FormatHoursAndMinutesSimultaneously(reward.Amount));
				Root["BoosterDescriptionGroup/DescriptionGroup/TextForInfiniteLives"].Text = thanksText;
			}
			Root["BoosterDescriptionGroup/DescriptionGroup"].RunAnimation(type.ToString());

		}

		/// <summary>
		/// With immediately set and the panel already shown, it jumps straight to the end states;
		/// otherwise it plays the transition animations.
		/// </summary>
		private void ShowDescription(bool immediately)
		{
			if (immediately && descriptionShown) {
				Root["InfoGroup"].RunAnimation("Hidden");
				Root["BtnBuyGroup"].RunAnimation("Hidden");
				Root["BoosterDescriptionGroup"].RunAnimation("Shown");
			} else {
				Root["InfoGroup"].RunAnimation("Hide");
				Root["BtnBuyGroup"].RunAnimation("Hide");
				Root["BoosterDescriptionGroup"].RunAnimation("Show");
			}
			descriptionShown = true;
		}
		private void HideDescription(bool immediately)
		{
			if (immediately) {
				Root["InfoGroup"].RunAnimation("Shown");
				Root["BtnBuyGroup"].RunAnimation("Shown");
				Root["BoosterDescriptionGroup"].RunAnimation("Hidden");
			} else {
				Root["InfoGroup"].RunAnimation("Show");
				Root["BtnBuyGroup"].RunAnimation("Show");
				Root["BoosterDescriptionGroup"].RunAnimation("Hide");
			}
			descriptionShown = false;
		}

		public static List<Widget> SetupRewards(Widget rewardsContainer, Action<ChestBonus> onClick = null, bool showStaterPackAnimationForCoins = false)
		{
			return Toolbox.SetupRewards(The.Config.StarterPackContents, rewardsContainer, onClick, showStaterPackAnimationForCoins);
		}

		public override void Close()
		{
			BFGPurchaseManager.ProductPurchased -= PurchaseHandler;
			base.Close();
		}

		void BtnOkClick()
		{
			BFGPurchaseManager.Purchase(Purchases.StarterPackProductId);
		}

		void BtnCancelClick()
		{
			Close();
		}

		void PurchaseHandler(bool success, string id, string transactionId, bool restoring)
		{
			if (success && id == Purchases.StarterPackProductId) {
				Close();
			}
		}

		/// <summary>
		/// DateTime.MaxValue marks a countdown that has not started. The first showing stores now
		/// plus StarterPackTimeSpan seconds in progress, so later showings continue the same
		/// countdown. Each frame it computes the whole seconds left and closes the dialog at zero
		/// or below.
		/// </summary>
		IEnumerator<object> UpdateTimerTask()
		{
			var timer = Root["TimeLeftToGet"];

			if (The.Progress.StarterPackOfferEndTime == DateTime.MaxValue) {
				The.Progress.StarterPackOfferEndTime = TimeServer.GetTime().AddSeconds(The.Config.StarterPackTimeSpan);
			}

			while (true) {
				var timeLeft = (long)(The.Progress.StarterPackOfferEndTime - TimeServer.GetTime()).TotalSeconds;
				if (timeLeft <= 0) {
					Close();
					yield break;
				}
				timer.Text = "[8171]Time left: {0}".Localize(Toolbox.GetFormattedTime(timeLeft));
				yield return null;
			}
		}

		IEnumerator<object> NetworkWatcher()
		{
			while (true) {
				networkAvailable = Toolbox.IsNetworkAvailable();
				yield return 1;
			}
		}

		/// <summary>
		/// Retries each frame until the store returns a non-blank price, then keeps that price.
		/// </summary>
		IEnumerator<object> PriceWatcher()
		{
			string price = null;
			while (true) {
				if (price == null) {
					price = Purchases.GetPrice(Purchases.StarterPackProductId);
					price = price.IsNullOrWhiteSpace() ? null : price;
				}
				UpdatePrice(price);
				yield return null;
			}
		}

		/// <summary>
		/// Connectivity takes priority: when offline it shows NotConnected even if a price is
		/// known, and when online without a price it shows TryToConnect.
		/// </summary>
		void UpdatePrice(string price)
		{
			if (!networkAvailable) {
				priceGroup.SwitchAnimation("NotConnected");
				return;
			}
			if (price == null) {
				priceGroup.SwitchAnimation("TryToConnect");
				return;
			}
			priceGroup.SwitchAnimation("Connected");
			priceGroup["Price"].Text = price;
		}
	}
}
