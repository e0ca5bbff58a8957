/*
 * Wraps a resource-bar widget tree. The constructor binds five animated counters and four icons
 * from named children and starts the bar hidden; Show and Hide play its animations, and
 * RefreshMoneyAndResources copies values from game progress into the counters picked by a bit
 * mask. The static helpers work on any resource bar through the same six named plus buttons: they
 * toggle the buttons' visibility, and they install or clear a per-frame task that raises Clicked
 * when the mouse is released over a button. EnableClicksFromOtherDialogs adds a task on every
 * call, and only DisableClicksFromOtherDialogs removes them, so the two must be paired.
 */
using Lime;
using System;
using System.Collections.Generic;
using Yuzu;

namespace Match.ScreensAndDialogs
{
	class HUD
	{
		public Lime.Widget Root;
		public Match.ScoreUpdater ScoreCoins;
		public Match.ScoreUpdater ScoreHats;
		public Match.ScoreUpdater ScoreBricks;
		public Match.ScoreUpdater ScoreDiamonds;
		public Match.ScoreUpdater ScoreGreenGems;
		public Lime.Widget IcoBrick;
		public Lime.Widget IcoHat;
		public Lime.Widget IcoDiamond;
		public Lime.Widget IcoCoin;

		public void Show()
		{
			Root.RunAnimation("Show");
		}

		public void Hide()
		{
			Root.RunAnimation("Hide");
		}

		public HUD(Lime.Widget root)
		{
			Root = root;
			// The numeric second argument differs per counter and is only passed through to
			// ScoreUpdater; note that each field reads a differently named child, e.g. diamonds
			// use "ArtAmount".
			ScoreDiamonds = new Match.ScoreUpdater(Root["ArtAmount"], 1000000);
			ScoreBricks = new Match.ScoreUpdater(Root["TechAmount"], 1000000);
			ScoreHats = new Match.ScoreUpdater(Root["ScienceAmount"], 1000000);
			ScoreGreenGems = new Match.ScoreUpdater(Root["GemsAmount"], 1000);
			ScoreCoins = new Match.ScoreUpdater(Root["CoinsAmount"], 10000000);
			IcoBrick = Root["TechIcon"].AsWidget;
			IcoHat = Root["ScienceIcon"].AsWidget;
			IcoDiamond = Root["ArtIcon"].AsWidget;
			IcoCoin = Root["CoinsIcon"].AsWidget;
			// Playing "Hidden" keeps the bar out of view until Show is called.
			Root.RunAnimation("Hidden");
		}

		public static void EnableClicksFromOtherDialogs(Lime.Widget resBar)
		{
			var buttonNames = new[] {
				"BtnCoins",
				"BtnGems",
				"BtnTech",
				"BtnScience",
				"BtnArt",
				"BtnVouchers",
			};

			foreach (var buttonName in buttonNames) {
				var button = resBar.TryFind<Lime.Widget>(buttonName);
				if (button != null) {
					// With cheats enabled, a button that already has a task throws, which catches
					// a second enable without a disable in between; with cheats off, a repeated
					// call stacks another click poller.
					if (button.Tasks.Count > 0 && Toolbox.CheatsEnabled()) {
						throw new Exception("Invalid state for plus buttons in res bar.");
					}
					button.Tasks.Add(HandleClickManually(button));
				}
			}
		}

		public static void DisableClicksFromOtherDialogs(Lime.Widget resBar)
		{
			var buttonNames = new[] {
				"BtnCoins",
				"BtnGems",
				"BtnTech",
				"BtnScience",
				"BtnArt",
				"BtnVouchers",
			};

			foreach (var buttonName in buttonNames) {
				var button = resBar.TryFind<Lime.Widget>(buttonName);
				if (button != null) {
					// More than one task means enable ran twice; Clear then removes every task on
					// the button, including any added elsewhere.
					if (button.Tasks.Count > 1 && Toolbox.CheatsEnabled()) {
						throw new Exception("Invalid state for plus buttons in res bar.");
					}
					button.Tasks.Clear();
				}
			}
		}

		static System.Collections.Generic.IEnumerator<object> HandleClickManually(Lime.Widget widget)
		{
			// Runs once per frame for as long as the task stays in the button's Tasks, since yield
			// return null waits one frame. Clicked fires only when the widget is visible and this
			// frame's mouse release lands inside its hit area.
			while (true) {
				if (widget.Visible && The.Window.Input.WasMouseReleased() && widget.HitTest(The.Window.Input.MousePosition)) {
					widget.Clicked.SafeInvoke();
				}
				yield return null;
			}
		}

		public static void HideResAddButtons(Lime.Widget resBar)
		{
			var buttonNames = new[] {
				"BtnCoins",
				"BtnGems",
				"BtnTech",
				"BtnScience",
				"BtnArt",
				"BtnVouchers",
			};

			foreach (var buttonName in buttonNames) {
				var button = resBar.TryFind<Lime.Widget>(buttonName);
				if (button != null) {
					button.Visible = false;
				}
			}
		}

		public static void ShowResAddButtons(Lime.Widget resBar)
		{
			var iconNames = new[] {
				"CoinsIcon",
				"GemsIcon",
				"TechIcon",
				"ScienceIcon",
				"ArtIcon",
				"VouchersIcon",
			};

			var buttonNames = new[] {
				"BtnCoins",
				"BtnGems",
				"BtnTech",
				"BtnScience",
				"BtnArt",
				"BtnVouchers",
			};

			for (int i = 0; i < buttonNames.Length; i++) {
				var button = resBar.TryFind<Lime.Widget>(buttonNames[i]);
				var icon = resBar.TryFind<Lime.Widget>(iconNames[i]);

				// A button is shown only if the icon at the same index exists and is visible
				// through its whole parent chain, so both arrays must stay in the same order; a
				// hidden icon keeps its plus button hidden.
				if (button != null && icon != null && icon.GloballyVisible) {
					button.Visible = true;
				}
			}
		}

		public static void SetResAddButtonsVisibility(Widget resBar, bool visible)
		{
			if (visible) {
				ShowResAddButtons(resBar);
			} else {
				HideResAddButtons(resBar);
			}
		}

		public static void EnableResAddButton(Widget button, Action handler, bool showButton = true)
		{
			// A null button is ignored; each call adds the handler again, so after two calls a
			// single click runs it twice.
			if (button != null) {
				button.Visible = showButton;
				button.Clicked += handler;
			}
		}

		/// <summary>Sets the flagged counters to the Las Vegas resources, the gems and the gold.</summary>
		public void RefreshMoneyAndResources(bool immediate = true, RefreshFlags flags = RefreshFlags.All)
		{
			var cityData = The.Progress.GetCityData(City.LasVegas);
			// Each flag is tested on its own, e.g. flags = Resources (30) skips coins because 30 &
			// 1 == 0.
			if ((flags & RefreshFlags.Diamonds) != 0)
				ScoreDiamonds.Set(cityData.ArtResources, immediate);
			if ((flags & RefreshFlags.Bricks) != 0)
				ScoreBricks.Set(cityData.TechResources, immediate);
			if ((flags & RefreshFlags.Hats) != 0)
				ScoreHats.Set(cityData.ScienceResources, immediate);
			if ((flags & RefreshFlags.GreenGems) != 0)
				ScoreGreenGems.Set(The.Progress.GemsResources, immediate);
			if ((flags & RefreshFlags.Coins) != 0)
				ScoreCoins.Set(The.Progress.Gold, immediate);
		}

		public bool Rolling()
		{
			// True while any of the five counters is still animating toward its target.
			return ScoreDiamonds.Playing || ScoreBricks.Playing || ScoreHats.Playing || ScoreGreenGems.Playing || ScoreCoins.Playing;
		}

		public void NotEnoughCoins()
		{
			Root["CoinGroup"].RunAnimation("Start");
			Toolbox.LogCustomPlacement("Purchase_inability");
		}

		// 016's Las Vegas slot machine shows a bet taken from the coins.
		public void SubtractCoins(int amount)
		{
			Root["CoinSubstract"]["Amount"].Text = amount.Localize();
			Root["CoinSubstract"].RunAnimation("Start");
		}

		[Flags]
		public enum RefreshFlags
		{
			/// <summary>
			/// Single bits so values can be combined; All works out to 31.
			/// </summary>
			Coins = 1 << 0,
			Diamonds = 1 << 1,
			Bricks = 1 << 2,
			Hats = 1 << 3,
			GreenGems = 1 << 4,
			Resources = Diamonds | Bricks | Hats | GreenGems,
			All = Coins | Resources,
		}
	}
}
