/*
 * Wraps a heads-up display widget tree. The constructor binds five ScoreUpdater counters and four
 * icons to named children and starts the tree hidden; Show and Hide play the matching animations
 * after that. RefreshMoneyAndResources copies gold, gems and the LasVegas city's resources from
 * The.Progress into the counters picked by RefreshFlags. The static helpers work on any resource
 * bar found by child name: they wire plus buttons to a shop opener, set their visibility, and
 * attach or clear per-frame tasks that raise Clicked by polling the mouse.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.ScreensAndDialogs
{
	class HUD
	{
		public Widget Root;

		public ScoreUpdater ScoreCoins;
		public ScoreUpdater ScoreHats;
		public ScoreUpdater ScoreBricks;
		public ScoreUpdater ScoreDiamonds;
		public ScoreUpdater ScoreGreenGems;

		public Widget IcoBrick;
		public Widget IcoHat;
		public Widget IcoDiamond;
		public Widget IcoCoin;

		public void Show()
		{
			Root.RunAnimation("Show");
		}

		public void Hide()
		{
			Root.RunAnimation("Hide");
		}
			
		public HUD(Widget root)
		{
			Root = root;
			// Each counter is bound by child name, and the Diamonds, Bricks and Hats counters use
			// the Art, Tech and Science children, which matches the city data fields that
			// RefreshMoneyAndResources reads.
			ScoreDiamonds = new ScoreUpdater(Root["ArtAmount"], 1000000);
			ScoreBricks = new ScoreUpdater(Root["TechAmount"], 1000000);
			ScoreHats = new ScoreUpdater(Root["ScienceAmount"], 1000000);
			ScoreGreenGems = new ScoreUpdater(Root["GemsAmount"], 1000);
			ScoreCoins = new ScoreUpdater(Root["CoinsAmount"], 10000000);
			IcoBrick = Root["TechIcon"].AsWidget;
			IcoHat = Root["ScienceIcon"].AsWidget;
			IcoDiamond = Root["ArtIcon"].AsWidget;
			IcoCoin = Root["CoinsIcon"].AsWidget;
			// Starting in the "Hidden" animation means the HUD appears only after Show plays.
			Root.RunAnimation("Hidden");
		}

		public static void EnableResAddButtons(Widget resBar, bool allowAddResources, System.Action<int, System.Action<Shop>> openShop, bool alwaysShowGoldButton = false, bool showVouchers = false) 
		{
			// The coin button stays hidden while Gold is zero or below, unless the caller forces
			// it. The other buttons are made visible when they are wired. EnableResAddButton skips
			// any button the bar does not contain.
			var showGoldButton = The.Progress.Gold > 0 || alwaysShowGoldButton;
			EnableResAddButton(resBar.TryFind<Widget>("BtnCoins"), () => openShop(0, shop => shop.openedFrom = "resource_bar"), showGoldButton);
			if (allowAddResources) {
				EnableResAddButton(resBar.TryFind<Widget>("BtnGems"), () => openShop(2, shop => {
					shop.openedFrom = "resource_bar";
					shop.ScrollToDrillOnLateUpdate(true);
				}), true);
				EnableResAddButton(resBar.TryFind<Widget>("BtnTech"), () => openShop(2, shop => {
					shop.openedFrom = "resource_bar";
					shop.ScrollToResources(true);
				}), true);
				EnableResAddButton(resBar.TryFind<Widget>("BtnScience"), () => openShop(2, shop => {
					shop.openedFrom = "resource_bar";
					shop.ScrollToResources(true);
				}), true);
				EnableResAddButton(resBar.TryFind<Widget>("BtnArt"), () => openShop(2, shop =>{
					shop.openedFrom = "resource_bar";
					shop.ScrollToResources(true);
				}), true);
			}
			if (showVouchers) {
				EnableResAddButton(resBar.TryFind<Widget>("BtnVouchers"), () => openShop(3, shop => shop.openedFrom = "resource_bar"), true);
			}
		}

		public static void EnableClicksFromOtherDialogs(Widget resBar)
		{		
			// Adds a click-polling task to each button that exists. With cheats enabled, a button
			// that already has a task counts as a double enable and throws, so each enable call is
			// expected to be paired with DisableClicksFromOtherDialogs.
			foreach (var btnName in new [] { "BtnCoins", "BtnGems", "BtnTech", "BtnScience", "BtnArt", "BtnVouchers"}) {
				var btn = resBar.TryFind<Widget>(btnName);
				if (btn != null) {
					if (btn.Tasks.Count > 0 && Toolbox.CheatsEnabled()) {
						throw new System.Exception("Invalid state for plus buttons in res bar.");
					}
					btn.Tasks.Add(HandleClickManually(btn));
				}
			}
		}

		public static void DisableClicksFromOtherDialogs(Widget resBar)
		{		
			foreach (var btnName in new [] { "BtnCoins", "BtnGems", "BtnTech", "BtnScience", "BtnArt", "BtnVouchers"}) {
				var btn = resBar.TryFind<Widget>(btnName);
				if (btn != null) {				
					if (btn.Tasks.Count > 1 && Toolbox.CheatsEnabled()) {
						throw new System.Exception("Invalid state for plus buttons in res bar.");
					}
					// Clear removes every task on the button, not only the one added by
					// EnableClicksFromOtherDialogs. In cheat mode, the check above throws if more
					// than one task was present.
					btn.Tasks.Clear();
				}
			}
		}
		
		/// <summary>
		/// Runs once per frame as a widget task and never ends by itself. It raises Clicked only
		/// when the widget is visible, the mouse was released and the pointer hits the widget. It
		/// stops only when the task is removed.
		/// </summary>
		static IEnumerator<object> HandleClickManually(Widget widget)
		{
			while (true) {
				if (widget.Visible && The.Window.Input.WasMouseReleased() && widget.HitTest(The.Window.Input.MousePosition)) {
					widget.Clicked.SafeInvoke();
				}
				yield return null;
			}
		}
		
		public static void HideResAddButtons(Widget resBar)
		{		
			foreach (var btnName in new [] { "BtnCoins", "BtnGems", "BtnTech", "BtnScience", "BtnArt", "BtnVouchers"}) {
				var btn = resBar.TryFind<Widget>(btnName);
				if (btn != null) {
					btn.Visible = false;					
				}
			}
		}

		public static void ShowResAddButtons(Widget resBar)
		{
			var iconNames = new [] { "CoinsIcon", "GemsIcon", "TechIcon", "ScienceIcon", "ArtIcon", "VouchersIcon"};
			var btnNames = new [] { "BtnCoins", "BtnGems", "BtnTech", "BtnScience", "BtnArt", "BtnVouchers"};

			// The two arrays are paired by index, so BtnTech at i=2 is shown only if TechIcon
			// exists and is globally visible. This method never hides a button.
			for (int i=0; i<btnNames.Length; ++i) {
				var btn = resBar.TryFind<Widget>(btnNames[i]);
				var ico = resBar.TryFind<Widget>(iconNames[i]);

				if (btn!=null && ico!=null && ico.GloballyVisible) {
					btn.Visible = true;					
				}						
			}
		}

		public static void EnableResAddButton(Widget button, System.Action handler, bool showButton = true)
		{
			if (button != null) {
				button.Visible = showButton;
				button.Clicked += handler;
			}
		}

		private void RefreshHud()
		{
		}

		[System.Flags]
		public enum RefreshFlags
		{
			Coins = 0x01,
			Diamonds = 0x02,
			Bricks = 0x04,
			Hats = 0x08,
			GreenGems = 0x10,

			/// <summary>
			/// Resources is 0x0E and All is 0x1F, which covers every single flag.
			/// </summary>
			Resources = Diamonds | Bricks | Hats,
			All = Resources | Coins | GreenGems,
		}

		public void RefreshMoneyAndResources(bool immediate = true, RefreshFlags flags = RefreshFlags.All)
		{
			// Example: for flags Coins | Hats (0x09), the Resources test is nonzero, so RefreshHud
			// runs, and then only ScoreHats and ScoreCoins are set.
			if ((flags & RefreshFlags.Resources) > 0) {
				RefreshHud();
			}
			var cityData = The.Progress.GetCityData(City.LasVegas);
			if ((flags & RefreshFlags.Diamonds) > 0) {
				ScoreDiamonds.Set(cityData.ArtResources, immediate);
			}

			if ((flags & RefreshFlags.Bricks) > 0) {
				ScoreBricks.Set(cityData.TechResources, immediate);
			}

			if ((flags & RefreshFlags.Hats) > 0) {
				ScoreHats.Set(cityData.ScienceResources, immediate);
			}

			if ((flags & RefreshFlags.GreenGems) > 0) {
				ScoreGreenGems.Set(The.Progress.GemsResources, immediate);
			}

			if ((flags & RefreshFlags.Coins) > 0) {
				ScoreCoins.Set(The.Progress.Gold, immediate);
			}
		}

		public bool Rolling()
		{
			// True while any of the five counters is still playing.
			return ScoreDiamonds.Playing || ScoreBricks.Playing || ScoreHats.Playing || ScoreGreenGems.Playing || ScoreCoins.Playing;
		}

		public void NotEnoughCoins()
		{
			Root["CoinGroup"].RunAnimation("Start");
			Toolbox.LogCustomPlacement("Purchase_inability");
		}
		public void SubtractCoins (int amount)
		{
			// Writes the localized amount into the Amount child before starting the animation, so
			// the animation shows the new value.
			Root ["CoinSubstract"] ["Amount"].Text = amount.Localize ();
			Root ["CoinSubstract"].RunAnimation ("Start");
		}
	}
}
