/*
 * Shows a dialog for buying a resource cargo port for a city at the configured coin price. It
 * reports the outcome through onClose: true after a purchase, false on exit. BtnBuildClick spends
 * gold directly when the balance covers the price; otherwise it starts OpenLackShopTask, which
 * plays a warning animation and opens a coins shop. The shop callback refreshes the balance and
 * completes the purchase if the shop closes with auto set and enough gold. UpdateCoins keeps the
 * coin counter and the enough/not-enough state current, and GetGoldBar hands the counter to the
 * shared gold bar.
 */
using System;
using System.Collections.Generic;
using Lime;
using TravelMatch;

namespace Match
{
	public class BuildResCargo : Dialog
	{
		protected override bool DisableBackgroundRendering => true;
		protected override bool DisableBackgroundUpdating => true;

		private Action<bool> onClose;
		private City city;
		private ScoreUpdater goldCounter;

		public BuildResCargo(City city, Action<bool> onClose) : base("Shell/BuildResCargo", "Show", Layer.Dialog)
		{
			this.onClose = onClose;
			this.city = city;
			// The counter starts at 0, and the UpdateCoins call below sets it to the current
			// balance.
			goldCounter = new ScoreUpdater(Root["OurCoins"], 0);

			(Root["Title"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			(Root["Description"] as IText).OverflowMode = TextOverflowMode.Ellipsis;

			int price = The.Config.ResCargoPortPriceCoins;
			// The label is built once from the config here, while both purchase paths read the
			// price from the config again.
			Root["Price"].Text = string.Format("<coins> </coins>{0}", price.Localize());

			UpdateCoins();
			Root["BtnBuild"].Clicked = BtnBuildClick;
			Root["BtnExit"].Clicked = ExitButton_Clicked;

		}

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

		void UpdateCoins()
		{
			goldCounter.Set(The.Progress.Gold);
			// Picks the state animation by comparing balance with price, e.g. 90 gold against a
			// price of 100 runs NotEnoughCoins.
			Root["Win"].RunAnimation(The.Progress.Gold >= The.Config.ResCargoPortPriceCoins ? "EnoughCoins" : "NotEnoughCoins");
		}

		IEnumerator<object> OpenLackShopTask()
		{
			using (new LockingFrame(The.World, "OpenLackShopTask"))
			{
				yield return Root.RunAnimation("NotEnoughAni", "NotEnoughAni");
			}
			ShopBuilder.CheckIfReadyAndContinue(() =>
			{
				CompactShopBuilder.ShowCoinsOrDefault(city, The.Config.ResCargoPortPriceCoins, (Dialog sender, bool auto) =>
				{
					// Refreshes on every shop close, so the counter shows bought coins even when
					// no purchase follows.
					UpdateCoins();
					if (auto && The.Progress.Gold >= The.Config.ResCargoPortPriceCoins)
					{
						The.Progress.Gold -= The.Config.ResCargoPortPriceCoins;
						DataTracking.FireEventSpendGold(The.Config.ResCargoPortPriceCoins, "build_port", city);
						EconomyTracker.NewEvent("port", EconomyTracker.EconomyEventType.BuildResourceBuilding, new Resources() { Gold = -The.Config.ResCargoPortPriceCoins }, city, The.Progress);
						onClose.SafeInvoke(true);
						Close();
					}
				}, "build_port", true, true);
			});
		}

		private void BtnBuildClick()
		{
			int price = The.Config.ResCargoPortPriceCoins;

			if (The.Progress.Gold >= price)
			{
				The.Progress.Gold -= price;
				DataTracking.FireEventSpendGold(price, "build_port", city);
				EconomyTracker.NewEvent("port", EconomyTracker.EconomyEventType.BuildResourceBuilding, new Resources() { Gold = -price }, city, The.Progress);
				onClose.SafeInvoke(true);
				Close();
			}
			else
			{
				// Advance(0) steps the new task once right away with zero elapsed time.
				Root.Tasks.Add(OpenLackShopTask).Advance(0);
			}
		}

		public override GoldBar GetGoldBar()
		{
			var goldGroup = Root["CoinsBalance/Coins"];

			// The gold bar updates the counter through Set(amount, false) and plays Collected on
			// delivery only when the coin group's default animation is idle, so overlapping
			// deliveries do not restart it.
			return new GoldBar()
			{
				Icon = goldGroup,
				AmountUpdater = amount => goldCounter.Set(amount, false),
				ItemDeliveryHandler = () => { if (!goldGroup.DefaultAnimation.IsRunning) goldGroup.RunAnimation("Collected"); }
			};
		}

	}
}
