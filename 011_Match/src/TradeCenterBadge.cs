/*
 * Badge for the resource exchange. It is visible when the city allows it and either the exchange
 * building is built or the ability is purchased. Show plays shownAni only until that animation has
 * once stopped, and plays "Def" after that. Update works out the request count and touches the
 * counter widgets only when the count changes. GetTimeLeft is always zero.
 */
using System;
using Lime;

namespace Match
{
	public class TradeCenterBadge : Badge
	{
		private City city;
		/// <summary>
		/// -1 matches no real count, so the first Update always writes the counter.
		/// </summary>
		private int displayedRequestsOnExchangeButton = -1;

		public TradeCenterBadge(City city, Action onClick)
		{
			this.city = city;
			this.onClick = onClick;
			InitOnce = false;
		}

		protected override void InitInternal()
		{
			Root = Node.Load<Widget>("Shell/UiScenes/TradeCenterBadge");
			Root.MinMaxSize = Root.Size;
			Root.Visible = false;

			var bntExchange = Root["BtnExchange"];
			bntExchange.Clicked = () => onClick.SafeInvoke();
		}

		public override void Show()
		{
			Root.Visible = true;
			Shown = true;

			if (!The.ApplicationData.PlayedResourceExchangeAnimation) {
				Root.RunAnimation(shownAni);
				// The flag is set when the animation stops, so later Shows go to the "Def" branch.
				Root.AnimationStopped += () => {
					The.ApplicationData.PlayedResourceExchangeAnimation = true;
				};
			} else {
				Root.RunAnimation("Def");
			}
		}

		public override void ShowImmediately()
		{
			// No separate instant path: this is the same as Show.
			Show();
		}

		public override bool ShouldHide()
		{
			return !city.IsTradeCenterBadgeAllowed() || (!The.Progress.IsResourceExchangeBuildingConstructed() && !The.Progress.IsPurchased("AbilityResourceExchange"));
		}

		public override bool ShouldShow()
		{
			return city.IsTradeCenterBadgeAllowed() && (The.Progress.IsResourceExchangeBuildingConstructed() || The.Progress.IsPurchased("AbilityResourceExchange"));
		}

		public override void Update(float delta)
		{
			// The default comes from config, max or min depending on the upgrade flag. It is used
			// when there are no offers or they are a day old or older.
			var requestsOnExchangeButton = The.Progress.UpgradeSellOffersCount ? The.Config.ExchangeSellOffersCountMax : The.Config.ExchangeSellOffersCountMin;
			if (The.Progress.SellOffers != null) {
				// Offers generated less than 24h ago win: for example, 5h ago with 3 offers gives
				// 3, a null list gives 0, and 30h ago falls back to config.
				if ((TimeServer.GetTime() - The.Progress.SellOffers.GeneratedTimeStamp).TotalDays < 1) {
					requestsOnExchangeButton = The.Progress.SellOffers.Offers != null ? The.Progress.SellOffers.Offers.Count : 0;
				}
			}

			if (displayedRequestsOnExchangeButton != requestsOnExchangeButton) {
				displayedRequestsOnExchangeButton = requestsOnExchangeButton;
				// A count of zero hides the counter entirely.
				if (requestsOnExchangeButton > 0) {
					Root["NumExchangeRequests"].Visible = true;
					Root["NumExchangeRequests"]["Counter"].Text = requestsOnExchangeButton.ToString();
				} else {
					Root["NumExchangeRequests"].Visible = false;
				}
			}
		}

		public override TimeSpan GetTimeLeft()
		{
			return new TimeSpan();
		}
	}
}
