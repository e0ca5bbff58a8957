/*
 * Shows a dialog offering three resource-building variants (industry, science and art), each slot
 * wired by SetupSlot with a price, a yield text and a build button. Pressing a build button starts
 * PurchaseTask under one static tag, so taps cannot start a second purchase coroutine while one is
 * pending. PurchaseTask deducts gold, invokes that slot's buy callback and closes the dialog. When
 * gold is short, it plays a warning animation and may open a coins shop whose callback restarts
 * the same task.
 */
using System;
using System.Collections.Generic;
using Lime;
using TravelMatch;
using TravelMatch.Types;

namespace Match
{
	public class BuildRB : Dialog
	{
		public Action BuyTech;
		public Action BuySci;
		public Action BuyArt;
		public Action NotEnoughCoinsHandler;

		/// <summary>
		/// Shared tag for purchase coroutines; the build button checks it, so repeated taps while a
		/// purchase is pending start nothing.
		/// </summary>
		private static readonly object purchaseTag = new object();

		private readonly City city;
		private readonly bool free;
		private readonly ResourceBuildingDesc cfg;

		public BuildRB(City city, ResourceBuildingDesc cfg, bool free) : base("Shell/BuildRBNEW", "Show", Layer.DialogWithResBar)
		{
			this.city = city;
			this.free = free;
			this.cfg = cfg;

			(Root["Title"] as SimpleText).OverflowMode = TextOverflowMode.Ellipsis;

			// Each lambda reads the public action when the button is clicked rather than now, so
			// BuyTech and the others may be assigned after construction.
			SetupSlot(Root["ResIndustry"], cfg.TechBuildingPrice, cfg.Capacity[0], cfg.FillTime, () => BuyTech?.SafeInvoke());
			SetupSlot(Root["ResScience"], cfg.SciBuildingPrice, cfg.Capacity[0], cfg.FillTime, () => BuySci?.SafeInvoke());
			SetupSlot(Root["ResArt"], cfg.ArtBuildingPrice, cfg.Capacity[0], cfg.FillTime, () => BuyArt?.SafeInvoke());
			Root["BtnCancel"].Clicked = Close;
		}

		void SetupSlot(Widget slotRoot, int price, int capacity, int fillTime, Action buyHandler)
		{
			// A free build zeroes the price, so PurchaseTask subtracts nothing and passes its gold
			// check whenever gold is not negative; the price widgets are hidden below.
			if (free)
				price = 0;

			// fillTime is in seconds and is truncated to whole hours, e.g. 5400 s is 1.5 h and is
			// formatted as 1.
			string time = Toolbox.FormatHours((int) TimeSpan.FromSeconds(fillTime).TotalHours);
			// The localized template takes capacity as {0} and the hour string as {1}.
			slotRoot["Generates"].Text = string.Format(slotRoot["Generates"].Text.Localize(), capacity, time);
			slotRoot["Price"].Text = price.Localize();
			slotRoot["BtnBuild"].Clicked = () => {
				if (!Root.Tasks.AnyTagged(purchaseTag)) {
					Root.Tasks.Add(PurchaseTask(price, slotRoot, buyHandler), purchaseTag);
				}
			};
			slotRoot["Coins"].Visible = !free;
			slotRoot["Price"].Visible = !free;
			slotRoot["TemplateGreenSquare"].Visible = !free;
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}

		IEnumerator<object> PurchaseTask(int price, Widget slot, Action buyHandler)
		{
			// Stops a task queued by the shop callback from running after the dialog has already
			// closed.
			if (IsClosed)
			{
				yield break;
			}
			if (The.Progress.Gold >= price)
			{
				The.Progress.Gold -= price;
				DataTracking.FireEventSpendGold(price, "build_rc", city);
				EconomyTracker.NewEvent(cfg.Levels.ToString(), EconomyTracker.EconomyEventType.BuildResourceBuilding, new Resources() { Gold = -price }, city, The.Progress);
				buyHandler?.SafeInvoke();
				Close();
			}
			else
			{
				// The using block disposes the LockingFrame once the warning animation finishes,
				// before the shop flow starts.
				using (new LockingFrame(The.World, "PurchaseTask"))
				{
					NotEnoughCoinsHandler?.SafeInvoke();
					yield return slot.RunAnimation("NotEnoughAni", "NotEnoughAni");
				}
				if (Toolbox.AllowContextSensitiveIAPs(Toolbox.CSIAPType.Coins))
				{
					ShopBuilder.CheckIfReadyAndContinue(() =>
					{
						CompactShopBuilder.ShowCoinsOrDefault(city, price, (Dialog sender, bool auto) =>
						{
							// Only a shop closing with auto set and enough gold retries the
							// purchase, and the retried task checks gold again itself.
							if (auto && The.Progress.Gold >= price)
							{
								Root.Tasks.Add(PurchaseTask(price, slot, buyHandler), purchaseTag);
							}
						}, "build_rc", true, true);
					});
				}
			}
		}
	}
}
