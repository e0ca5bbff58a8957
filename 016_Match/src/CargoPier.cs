using System;
using System.Collections.Generic;
using Lime;
using Match.SocialManager;
using Match.Purchasing;
using Match.PictureManagers;
using Raven = Com.Dalrivel.Belvadex.Bfgreporting.BfgRave;

namespace Match
{
	public static class ISocialManagerExtensions
	{
		public static bool IsRaveInitialized(this ISocialManager sm)
		{
			return Raven.SharedInstance().IsRaveInitialized;
		}
	}

	public class BuildResCargo : Dialog
	{
		private Action<bool> onClose;
		/// <summary>
		/// Las Vegas uses its own scene and price table; every other city uses the shared scene and
		/// the configured port price.
		/// </summary>
		public BuildResCargo(City city, Action<bool> onClose) : base(city == City.LasVegas ? "Game/Levels/LasVegas/BuildResCargo" : "Shell/BuildResCargo")
		{
			this.onClose = onClose;
			this.city = city;
			goldCounter = new ScoreUpdater(Root["OurCoins"], 0);

			(Root["Title"] as IText).OverflowMode = TextOverflowMode.Minify;
			(Root["Description"] as IText).OverflowMode = TextOverflowMode.Minify;

			// The shown price comes from the Las Vegas table for that city, but UpdateCoins and
			// the shop path use the configured price.
			var buildPrice = city.IsLasVegas() ? new LasVegasConfig(city).Costs[0] : The.Config.ResCargoPortPriceCoins;
			Root["Price"].Text = "<coins> </coins>" + buildPrice.Localize();
			UpdateCoins();

			Root["BtnBuild"].Clicked = BtnBuildClick;
			Root["BtnExit"].Clicked = ExitButton_Clicked;

			#region Cheat Menu

			Root.Tasks.Add(CheatMenuTask());

			#endregion // Cheat Menu
		}

		/// <summary>
		/// Returning true marks the back press as handled. It acts like Exit, reporting false.
		/// </summary>
		protected override bool HandleAndroidBackButton()
		{
			ExitButton_Clicked();

			return true;
		}

		private void ExitButton_Clicked()
		{
			onClose.SafeInvoke(false);
			Close();
		}

		private void UpdateCoins()
		{
			goldCounter.Set(The.Progress.Gold);
			Root["Win"].RunAnimation(The.Progress.Gold >= The.Config.ResCargoPortPriceCoins ? "EnoughCoins" : "NotEnoughCoins");
		}
		private void OpenShop(bool autoBuy)
		{
			// The shop is asked for the port price only when opened for auto-buy. On return, if it
			// auto-bought and gold now covers the configured price, the port is paid for and the
			// dialog closes with success.
			Shop.Prepare(() => { ShopCompact.ShowOrDefault(city, autoBuy ? The.Config.ResCargoPortPriceCoins : 0, (sender, auto) => {
			UpdateCoins();
			if (auto && The.Progress.Gold >= The.Config.ResCargoPortPriceCoins)
			{
					The.Progress.Gold -= The.Config.ResCargoPortPriceCoins;
					DataTracking.FireEventSpendGold(The.Config.ResCargoPortPriceCoins, "build_port", city);
					onClose.SafeInvoke(true);
					Close ();
					} 
				}); 
			});
		}
		#region Cargo
		private void BtnBuildClick()
		{
			var lvConfig = new LasVegasConfig(city);
			var buildPrice = city.IsLasVegas() ? lvConfig.Costs[0] : The.Config.ResCargoPortPriceCoins;
			// Gold is deducted and the spend tracked before onClose(true), so the callback sees
			// the new balance.
			if (The.Progress.Gold >= buildPrice)
			{
				The.Progress.Gold -= buildPrice;
				DataTracking.FireEventSpendGold(buildPrice, "build_port", city);
				onClose.SafeInvoke(true);
				Close();
				return;
			}
			else
			 {
				OpenShop(true);
				return;
			 }
		}
		#endregion // Cargo

		#region GoldBar
		public override GoldBar GetGoldBar()
		{
			var goldGroup = Root["CoinsBalance/Coins"];

			return new GoldBar
			{
				Icon = goldGroup,
				AmountUpdater = (amount) => 
				{
					goldCounter.Set(amount, false);
				},
				ItemDeliveryHandler = () =>
				{
					// A new collect animation starts only when the previous one has finished, so
					// rapid deliveries don't restart it.
					if (goldGroup.IsStopped)
					{
						goldGroup.RunAnimation("Collected");
					}
				}
			};
		}
		#endregion // GoldBar

		#region CheatMenu

		private City city;
		ScoreUpdater goldCounter;

		/// <summary>
		/// Polls the hotspot every frame for as long as the dialog's task list runs.
		/// </summary>
		private IEnumerator<object> CheatMenuTask()
		{
			while (true)
			{
				if (WasCheatsHotSpotClicked())
				{
					ShowCheatsMenu();
				}

				yield return null;
			}
		}

		private void ShowCheatsMenu()
		{
			var menu = new RainbowDash.Menu(The.World, 31);
			Match.Toolbox.AddDebugInfoMenu(menu);
			menu.Show();
		}
		#endregion // CheatMenu
	}
}
