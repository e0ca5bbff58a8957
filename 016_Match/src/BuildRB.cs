/*
 * Offers a choice of three resource buildings: industry, science and art. Each one shows its gold
 * price, the output of its first capacity level and its fill time in hours. Building a slot
 * deducts the gold, logs the spend and calls that slot's buy action. When gold is short, it either
 * opens the compact shop and builds once enough gold arrives, or calls NotEnoughCoinsHandler.
 * Every way out goes through CloseHandler, so OnClose runs before the dialog closes.
 */
using System;
using Lime;
using Match.Localization;
using RainbowDash;

namespace Match
{
	public class BuildRB : Dialog
	{
		public Action BuyTech;
        public Action BuySci;
        public Action BuyArt;
		public Action NotEnoughCoinsHandler;
		public Action OnClose;
		readonly City city;
		/// <summary>
		/// When set, every slot costs 0 and the price visuals are hidden, so the gold check always
		/// passes.
		/// </summary>
		readonly bool free;

		public BuildRB (City city, ResourceBuildingDesc cfg, bool free)
			: base("Shell/BuildRBNEW", "Show", Layer.DialogWithResBar)
		{
			this.city = city;
			this.free = free;
			(Root["Title"] as SimpleText).OverflowMode = TextOverflowMode.Ellipsis;
			SetupSlot (Root["ResIndustry"], cfg.TechBuildingPrice, cfg.Capacity [0], cfg.FillTime, () => BuyTech.SafeInvoke ());
			SetupSlot (Root["ResScience"], cfg.SciBuildingPrice, cfg.Capacity [0], cfg.FillTime, () => BuySci.SafeInvoke ());
			SetupSlot (Root["ResArt"], cfg.ArtBuildingPrice, cfg.Capacity [0], cfg.FillTime, () => BuyArt.SafeInvoke ());
			Root ["BtnCancel"].Clicked = CloseHandler;
		}

		void CloseHandler()
		{
			OnClose.SafeInvoke();
			Close();
		}

		void SetupSlot (Widget slotRoot, int price, int capacity, int fillTime, Action buyHandler)
		{
			if (free) {
				price = 0;
			}
			// Whole hours, truncated. For example, 7200 seconds gives 2, and any fill time under
			// 3600 seconds gives 0.
			int hours = fillTime / 3600;
			string hourLoc;
			if (AssetsBundle.CurrentLanguage == "RU") {
				// When the number is between 11 and 19, RU locale needs special handling.
				if (hours >= 11 && hours <= 19) {
					hourLoc = "часов";		
				} else {
					// Russian hour forms chosen by the last digit. For example, 22 ends in 2 and
					// takes the second form, shown as "22 часа". Exactly 1 shows the singular word
					// with no number.
					switch (hours % 10) {
						case 1:
							hourLoc = "час";
							break;
						case 2:
						case 3:
						case 4:
							hourLoc = "часа";
							break;
						default:
							hourLoc = "часов";
							break;
					}
				}
				if (hours != 1) {
					hourLoc = hours + " " + hourLoc;
				}
			} else {
				hourLoc = hours == 1 ? "[642]hour".Localize () : string.Format ("[643]{0} hours".Localize (), hours);
			}
			// The template text already in the scene is localized and then filled with the
			// capacity and the hour phrase.
			slotRoot["Generates"].Text = string.Format (slotRoot["Generates"].Text.Localize (), capacity, hourLoc);
			slotRoot["Price"].Text = price.Localize ();
			slotRoot["BtnBuild"].Clicked = () => {
				// Ignores clicks once the dialog is closed, so one purchase cannot fire twice.
				if (!IsClosed) {
					if (The.Progress.Gold >= price) {
						The.Progress.Gold -= price;
						DataTracking.FireEventSpendGold (price, "build_rc", city);
						buyHandler.SafeInvoke ();
						CloseHandler();
					} else if (Toolbox.AllowContextSensitiveIAPs(Toolbox.CSIAPType.Coins)) {
						Shop.Prepare (() => {
							ShopCompact.ShowOrDefault (city, price, (sender, auto) => {
								// Builds only when the shop closed with auto set and the new
								// balance covers the price. Otherwise this dialog stays open.
								if (auto && The.Progress.Gold >= price) {
									The.Progress.Gold -= price;
									DataTracking.FireEventSpendGold (price, "build_rc", city);
									buyHandler.SafeInvoke ();
									CloseHandler();
								}
							}, true);
						});
					} else {
						NotEnoughCoinsHandler.SafeInvoke ();
					}
				}
			};
			slotRoot["Coins"].Visible = !free;
			slotRoot["Price"].Visible = !free;
			slotRoot["TemplateGreenSquare"].Visible = !free;
		}

		protected override bool HandleAndroidBackButton ()
		{
			CloseHandler();
			return true;
		}
	}
}
