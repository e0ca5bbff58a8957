/*
 * Quotes a gold price for topping up exactly the resources a building still lacks. On confirmation
 * it deducts the gold, grants the resources and saves. If gold is short, it opens the compact
 * shop; when the shop closes, it either retries the purchase or recomputes the quote. Closed fires
 * on every close, which lets BuildThisBuilding rerun its Setup.
 */
using Lime;
using RainbowDash;
using System;

namespace Match
{
	public class BuyNeededRes : Dialog
	{
		private City city;
		private KeyBuildingDesc desc;
		/// <summary>
		/// The missing amounts per resource, recomputed by Setup and shared by CalculatePrice and
		/// TryBuy.
		/// </summary>
		private int givesTech;
		private int givesScience;
		private int givesArt;
		private int givesGems;
		public Action Closed;
		public Action<bool> RefreshMoneyAndResources;

		public BuyNeededRes(City city, KeyBuildingDesc desc)
			: base("Shell/BuyNeededRes", showAnimationId: Layer.Dialog)
		{
			this.city = city;
			this.desc = desc;
			Setup();
			Root["BtnOk"].Clicked = BtnOkClick;
			Root["BtnCancel"].Clicked = Close;
		}

		void Setup()
		{
			var cityData = The.Progress.GetCityData(city);
			givesTech = 0;
			givesScience = 0;
			givesArt = 0;
			givesGems = 0;
			var c = 0;
			if (cityData.TechResources < desc.CostTech) {
				c++;
				givesTech = desc.CostTech - cityData.TechResources;
				SetupResourceSlot(c, "Tech", givesTech);
			}
			if (cityData.ScienceResources < desc.CostScience) {
				c++;
				givesScience = desc.CostScience - cityData.ScienceResources;
				SetupResourceSlot(c, "Science", givesScience);
			}
			if (cityData.ArtResources < desc.CostArt) {
				c++;
				givesArt = desc.CostArt - cityData.ArtResources;
				SetupResourceSlot(c, "Art", givesArt);
			}
			// Gems are offered only once the green gem factory is built; otherwise givesGems stays
			// 0 and gems are neither priced nor granted.
			if (The.Progress.GemsResources < desc.CostGems && The.Progress.IsGreenGemFactoryConstructed()) {
				c++;
				givesGems = desc.CostGems - The.Progress.GemsResources;
				SetupResourceSlot(c, "GreenGem", givesGems);
			}
			if (c > 0) {
				Root["ResGroup"].Visible = true;
				Root["ResGroup"].RunAnimation("Need" + c + "Res");
			} else {
				Root["ResGroup"].Visible = false;
			}
			int price = CalculatePrice();
			Root["Price"].Text = price.Localize();
			Root["Win"].RunAnimation(price > The.Progress.Gold ? "NotEnoughCoins" : "Def"); 
		}

		void SetupResourceSlot(int id, string res, int value)
		{
			var slot = Root["Res" + id];
			slot["IconGroup"].RunAnimation(res);
			slot["Score"].Text = value.Localize();
		}

		/// <summary>
		/// Each resource costs amount times ExchangeTransactionCoins divided by its buy rate times
		/// cityCoef, with each term truncated by integer division. Example: 250 tech with 10
		/// transaction coins, rate 100 and coefficient 1 costs 2500/100 = 25. Gems cost the
		/// midpoint of the offer range each. The multiplier applies everywhere except Sydney before
		/// Sydney is completed.
		/// </summary>
		int CalculatePrice()
		{
			int cityCoef = (city != City.Sydney || The.Progress.GetCityData(City.Sydney).IsCityCompleted()) ? The.Config.TokyoResourceMultiplier : 1;
			return
				givesTech * The.Config.ExchangeTransactionCoins / (The.Config.ExchangeTechBuyRate * cityCoef) +
				givesScience * The.Config.ExchangeTransactionCoins / (The.Config.ExchangeScienceBuyRate * cityCoef) +
				givesArt * The.Config.ExchangeTransactionCoins / (The.Config.ExchangeArtBuyRate * cityCoef) +
				givesGems * ((The.Config.GreenGemOfferMinCoins +	The.Config.GreenGemOfferMaxCoins) / 2);
		}

		public override void Close()
		{
			Closed.SafeInvoke();
			base.Close();
		}

		/// <summary>
		/// All or nothing: nothing changes unless the gold covers the whole price.
		/// </summary>
		bool TryBuy()
		{
			var price = CalculatePrice();
			if (The.Progress.Gold >= price) {
				The.Progress.Gold -= price;
				The.Progress.GemsResources += givesGems;
				The.Progress.GetCityData(city).TechResources += givesTech;
				The.Progress.GetCityData(city).ScienceResources += givesScience;
				The.Progress.GetCityData(city).ArtResources += givesArt;
				The.ApplicationData.Save();
				return true;
			}
			return false;
		}

		void BtnOkClick()
		{
			if (TryBuy()) {
				RefreshMoneyAndResources.SafeInvoke(false);
				this.Close();
				return;
			}
			// When the shop closes with the auto flag and the purchase is now affordable, the
			// purchase finishes. Otherwise the owner is refreshed with true and the quote is
			// redrawn.
			Shop.Prepare(() => {
				var shopClosed = new Action<Dialog, bool>((_, auto) => {
					if (auto && TryBuy()) {
						RefreshMoneyAndResources.SafeInvoke(false);
						this.Close();
						return;
					}
					RefreshMoneyAndResources.SafeInvoke(true);
					this.Setup();
				});
				ShopCompact.ShowOrDefault(city, CalculatePrice(), shopClosed, autoRedirect: true);
			});
		}
	}
}
