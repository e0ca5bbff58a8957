/*
 * Shows a confirmation dialog for raising a resource building's capacity, with the current and
 * next values, the gold price and the player's gold balance. Confirming runs the caller's callback
 * and closes the dialog only when gold covers the cost. Otherwise it prepares the shop, opens a
 * compact purchase view and confirms only if that view reports an automatic completion with enough
 * gold. The gold counter built in the constructor is the same one GetGoldBar's updater drives. A
 * per-frame task watches a hot spot that opens a debug menu.
 */
using System;
using System.Collections.Generic;
using Lime;
using The = global::Match.The;
using RainbowDash;

namespace Match
{
	public class ResUpgradeDialog : Dialog
	{
		private ScoreUpdater goldCounter;

		public ResUpgradeDialog(
			City city, int capNow, int capNext,
			int costGold, ResourceBuildingType type,
			Action onConfirm) : base(
			"Shell/UpgradeDialogNEW", 
			"Show", Layer.Dialog, true, city)
		{
			var text = Root["OurCoins"];
			goldCounter = new ScoreUpdater(text);
			goldCounter.Set(The.Progress.Gold, true);
			(text as IText).OverflowMode = TextOverflowMode.Ellipsis;

			// Any type other than these three falls back to the "Any" info animation.
			if (type == ResourceBuildingType.Art)
			{
				Root["Info"].RunAnimation("Art");
			}
			else if (type == ResourceBuildingType.Industrial)
			{
				Root["Info"].RunAnimation("Tech");
			}
			else if (type == ResourceBuildingType.Science)
			{
				Root["Info"].RunAnimation("Science");
			}
			else
			{
				Root["Info"].RunAnimation("Any");
			}

			Root["CurrentLevelValue"].Text = capNow.Localize();
			Root["NextLevelValue"].Text = capNext.Localize();
			Root["Price"].Text = $"<coins> </coins>{costGold.Localize()}";

			// OK is disabled for a short balance only when context-sensitive coin purchases are
			// not allowed; otherwise it stays enabled, so the click can lead to the shop.
			if (!Toolbox.AllowContextSensitiveIAPs(Toolbox.CSIAPType.Coins))
			{
				(Root["BtnOk"] as Button).Enabled = The.Progress.Gold >= costGold;
			}

			Root["BtnOk"].Clicked = () =>
			{
				// Gold is checked again at click time because the balance may have changed since
				// the dialog opened.
				if (The.Progress.Gold >= costGold)
				{
					onConfirm.SafeInvoke();
					Close();
				}
				else
				{
					Shop.Prepare(() =>
					{
						ShopCompact.ShowOrDefault(city, costGold, (sender, auto) =>
						{
							// Unless the view reports auto and the balance now covers the cost,
							// nothing is confirmed and the dialog stays open.
							if (auto && The.Progress.Gold >= costGold)
							{
								onConfirm.SafeInvoke();
								Close();
							}
						});
					});
				}
			};
			Root["BtnCancel"].Clicked = () =>
			{
				Close();
			};

			Root.Tasks.Add(CheatMenuTask());
		}

		public override GoldBar GetGoldBar()
		{
			var goldGroup = Root["CoinsBalance/Coins"];
			return new GoldBar
			{
				Icon = goldGroup,
				AmountUpdater = amount =>
				{
					goldCounter.Set(amount);
				},
				ItemDeliveryHandler = () =>
				{
					// The Collected animation starts only when the icon is idle, so a delivery
					// never restarts it while it is playing.
					if (goldGroup.IsStopped)
					{
						goldGroup.RunAnimation("Collected");
					}
				}
			};
		}

		IEnumerator<object> CheatMenuTask()
		{
			while (true) {
				if (WasCheatsHotSpotClicked()) {
					ShowCheatsMenu ();
				}

				yield return null;
			}
		}

		void ShowCheatsMenu()
		{
			var menu = new Menu (The.World, 31);
			Toolbox.AddDebugInfoMenu (menu);

			menu.Show ();
		}
	}
}
