/*
 * Base dialog that lists a boost's store packs in numbered slots and buys one with gold.
 * InitializeTask fills Slot1, Slot2 and so on from the config's packs and wires each button to
 * TryPurchaseTask. A purchase without enough gold plays a not-enough animation, then opens the
 * coin shop if the network is up, and the shop callback retries the purchase once the balance
 * covers the cost. Purchase takes the gold, extends the event, saves, fires OnPurchased and
 * closes.
 */
using Lime;
using Match.Analytics;
using Match.GameConfig;
using RainbowDash;
using System;
using System.Collections.Generic;

namespace Match.ExtraLives
{
	public abstract class BasicBuyPacksDialog : AsyncDialog
	{
		private ScoreUpdater goldCounter;

		protected ExtraLives @event;
		protected City? city;

		public Action OnPurchased;
		public string DataTrackingLocation = "";

		public BasicBuyPacksDialog
		(
			ExtraLives @event,
			string path,
			City? city = null,
			bool loadOnConstruct = true
		) : base(path, "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None)
		{
			this.@event = @event;
			this.city = city;
			
			if (loadOnConstruct)
			{
				StartLoading();
			}
		}

		protected override IEnumerator<object> InitializeTask()
		{
			// Configs without packs, such as the +2 and +6 ones, cannot show this dialog, and the
			// exception ends initialization.
			if (!@event.Config.TryGetStorePacks(out var packs))
			{
				throw new NotPurchasableException(@event);
			}

			Root.RunAnimation(@event.LivesAmount.ToString(), "LivesCount");
			Root.Find<SimpleText>("ELMessage").SetLocalizeArguments(@event.LivesAmount.ToString());

			goldCounter = new ScoreUpdater(Root["OurCoins"], 0);
			goldCounter.Set(The.Progress.Gold, true);

			// Slot names are 1-based, so three packs fill Slot1 to Slot3, and each pack needs a
			// matching slot in the scene.
			int slotNum = 1;
			foreach (var pack in packs)
			{
				var slot = Root[$"Slot{slotNum}"];

				// The duration is rounded to whole days for the labels.
				int days = pack.Duration.TotalDays.Round();

				((IText)slot["Price"]).SetLocalizeArguments(pack.Cost.ToString());
				((IText)slot["Description"]).SetLocalizeArguments(days.ToString());

				var limit = (IText)slot["TimeLimit/Limit"];
				limit.Text = "[24180]{0}d";
				limit.SetLocalizeArguments(days.ToString());

				// The lambda captures this iteration's pack, so each button buys its own pack.
				slot["Btn"].Clicked += () => Root.Tasks.Add(TryPurchaseTask(pack));

				slotNum++;
			}

			Root["BtnCancel"].Clicked = Close;

			yield break;
		}

		private IEnumerator<object> TryPurchaseTask(StorePack pack)
		{
			// check for enough money
			if (The.Progress.Gold < pack.Cost)
			{
				// block input while animating
				using (new LockingFrame(The.World))
				{
					yield return Root["CoinsBalance"].RunAnimation("NotEnoughAni", "NotEnoughAni");
				}

				if (Toolbox.IsNetworkAvailable())
				{
					// open shop if can
					OpenShop(pack);
				}
				else
				{
					yield return (new NoInternetConnectionDialog(Layer.Alert).WaitForDisappear());
				}
				yield break;
			}

			// purchase pack
			Purchase(pack);
		}

		private void OpenShop(StorePack pack)
		{
			ShopBuilder.CheckIfReadyAndContinue(() => CompactShopBuilder.ShowCoinsOrDefault(
				city.GetValueOrDefault(),
				pack.Cost,
				(sender, purchased) =>
				{
					// The counter is refreshed whether or not coins were bought, and the pack is
					// bought only if the new balance covers its cost.
					goldCounter.Set(The.Progress.Gold, true);
					if (purchased && The.Progress.Gold >= pack.Cost)
					{
						Purchase(pack);
					}
				},
				$"store_pack_{pack.Cost}"));
		}

		private void Purchase(StorePack pack)
		{
			DataTracking.FireEventBuyExtraLives(@event, pack, DataTrackingLocation, city);
			The.Progress.Gold -= pack.Cost;
			@event.ApplyBonus(pack.Duration);
			The.ApplicationData.Save();

			OnPurchased?.Invoke();
			Close();
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}
	}
}
