/*
 * Slot for special booster pack number PackNumber, whose price and deal come from config. PackData
 * fixes the pack's unlock range and generated boosters when it is built. InitializeTask draws one
 * icon per booster, and UpdateVisuals refreshes the price, the time left and a layout animation
 * chosen by booster count and orientation.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match.Shop.Upgrades
{
	public class BoosterPackSlot : BasicSlot, IUpdatableSlot, IShopDealSlot
	{
		public readonly int PackNumber;

		public PackData Pack;

		private BuildYourIsland.EventQueue eventQueue;

		protected override string ScenePath => "Shell/UiScenes/Shop/UpgradesFrame/BoosterPack";

		public ShopDeal Deal => The.Config.GetSpecialBoosterPackDeal(PackNumber);

		public int Price => The.Config.GetSpecialBoosterPackPrice(PackNumber);

		public BoosterPackSlot(int packNumber, PackData packData, BuildYourIsland.EventQueue eventQueue)
		{
			PackNumber = packNumber;
			Pack = packData;
			this.eventQueue = eventQueue;
		}

		protected override IEnumerator<object> InitializeTask()
		{
			Root.Id = $"BoosterPack_{PackNumber}";
			for (int i = 0; i < Pack.Boosters.Count; i++)
			{
				var booster = Pack.Boosters[i];
				// The index is formatted with two digits, so the first booster goes to Ico01.
				var ico = Root["Ico{0:00}", i + 1];
				ico.RunAnimation(booster.Type.ToString(), "Template");
				if (booster.IsTimedBonus)
				{
					// For timed bonuses Amount is treated as a duration and shown as time;
					// otherwise it sets the counter.
					ico["TimerGroup/TimeLeftToGeta"].Text = Toolbox.GetFormattedTime(booster.Amount, false, true, true);
				}
				else
				{
					ico["CounterGroup"].Components.Get<TravelMatch.Types.Components.CounterComponent>().SetCount(booster.Amount);
				}
			}

			// Pack 0 runs Pack01, pack 1 runs Pack02.
			Root["NameGroup"].RunAnimation("Pack0" + (PackNumber + 1));

			Root["Btn"].Clicked = () => eventQueue.Enqueue(new SlotClicked<BoosterPackSlot>() { Value = this });

			yield break;
		}

		public void UpdateVisuals()
		{
			Root["Price"].Text = The.Application.IsPortraitOrientation ? "<coins> </coins>\n" + Price.Localize() : "<coins> </coins>" + Price.Localize();
			// When the pack has expired, the time-left text is not updated.
			if (!Pack.IsExpired())
			{
				var timeToExpire = (long)Pack.UnlockRange.TimeRemaining(TimeServer.GetTime()).TotalSeconds;
				Root["TimeLeftToGet"].Text = "[8171]Time left: {0}".Localize(Toolbox.GetFormattedTime(timeToExpire, true, false, false));
			}

			// Three boosters in portrait give the call the names 3 and Portrait.
			Root.RunAnimation(Pack.Boosters.Count.ToString(), The.Application.IsPortraitOrientation ? "Portrait" : "Landscape");
		}

		public string GetSlotName()
		{
			switch (PackNumber)
			{
				case 0:
					return "Boost Pack";
				case 1:
					return "Mega Boost Pack";
				case 2:
					return "Ultra Boost Pack";
				default:
					// Pack numbers other than 0 to 2 get an empty name.
					return string.Empty;
			}
		}

		public struct PackData
		{
			public readonly List<ChestBonus> Boosters;
			public readonly CityUnlockRange UnlockRange;

			public PackData(int packNumber)
			{
				UnlockRange = The.Config.GetSpecialBoosterPackUnlock(packNumber);
				// Bonuses are generated once here; each new PackData calls GenerateBonuses again.
				Boosters = The.Config.GetSpecialBoosterPack(packNumber).GenerateBonuses();
			}

			public bool IsExpired()
			{
				// Expired when outside the unlock range at server time, or when the pack holds no
				// boosters.
				return !UnlockRange.IsEffective(TimeServer.GetTime(), The.Progress) || Boosters.Count == 0;
			}
		}
	}
}
