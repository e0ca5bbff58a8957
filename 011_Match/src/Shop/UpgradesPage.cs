/*
 * Builds the Upgrades tab as a lazy slot sequence: extra-lives packs, up to three special booster
 * packs, then fixed lists of boosters and power-ups. When shop offer tracking is on, per-slot info
 * goes into infoAboutBoosters; for boosters and power-ups it is only added after the last slot has
 * been enumerated. Update posts BoosterPackSlotExpired for expired pack slots. The cheats make
 * special booster packs available by giving them an unlock window that starts now.
 */
using Match.Events;
using Match.BuildYourIsland;
using Match.ExtraLives;
using Match.Shop.Upgrades;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Match.Shop
{
	public class UpgradesPage : Page
	{
		public override ShopPages PageType => ShopPages.Upgrades;
		
		public override IEnumerable<Components.ResourceType> ResourceTypes => new[] { Components.ResourceType.Coins };

		public UpgradesPage(ShopDialog shop, EventQueue eventQueue) : base(shop, eventQueue) { }

		protected override IEnumerable<BasicSlot> CreateSlots()
		{
			// Extra Lives Slot
			foreach (var extraLives in The.EventManager.Events.OfType<ExtraLives.ExtraLives>())
			{
				// Each ExtraLives event adds at most one slot, and only when store packs exist;
				// the slot uses the first pack.
				if (extraLives.IsAvailiableForPurchase() && extraLives.Config.TryGetStorePacks(out var packs) && packs.Any())
				{
					var slot = new ExtraLivesSlot(extraLives, packs.First(), eventQueue);
					if (The.Config.TrackingShopOffersEnabled)
					{
						infoAboutBoosters.Add(new ShopOfferDataTrackingInfo(slot.SlotId, slot.Price));
					}
					yield return slot;
				}
			}

			// Booster packs
			for (int pack = 0; pack < 3; pack++)
			{
				var data = new BoosterPackSlot.PackData(pack);
				// Expired packs get no slot.
				if (!data.IsExpired())
				{
					var slot = new BoosterPackSlot(pack, data, eventQueue);
					if (The.Config.TrackingShopOffersEnabled)
					{
						infoAboutBoosters.Add(new ShopOfferDataTrackingInfo(slot.GetSlotName(), slot.Price.ToString()));
					}
					yield return slot;
				}
			}

			// Power ups (Boosters)
			var boosterAndPowerupsInfoList = new List<BoosterOrPowerUpItemInfo>();
			foreach (BoosterType type in new[] { BoosterType.Lightning, BoosterType.Energy, BoosterType.Kites, BoosterType.PlasmaBall })
			{
				var itemInfo = new BoosterOrPowerUpItemInfo(type);
				boosterAndPowerupsInfoList.Add(itemInfo);
				yield return new BoosterSlot(itemInfo, eventQueue);
			}

			// Power ups (Powerups)
			foreach (PowerUpType type in new[] {
				PowerUpType.Shovel, PowerUpType.Shuffle, PowerUpType.Wind, PowerUpType.Waterfall,
				PowerUpType.FrozenTime, PowerUpType.Stripes, PowerUpType.SonicWave, PowerUpType.ColorBomb, PowerUpType.Earthquake,
				PowerUpType.BombFreeze, PowerUpType.Cloud, PowerUpType.Oasis, PowerUpType.Sunshine,
			})
			{
				var itemInfo = new BoosterOrPowerUpItemInfo(type);
				boosterAndPowerupsInfoList.Add(itemInfo);
				yield return new BoosterSlot(itemInfo, eventQueue);
			}


			// This runs only if the caller enumerates to the end, so a partial enumeration leaves
			// the booster and power-up tracking info out.
			if (The.Config.TrackingShopOffersEnabled)
			{
				foreach (var info in boosterAndPowerupsInfoList)
				{
					infoAboutBoosters.AddRange(info.GetInfoForShopOffersDataTracking());
				}
			}
		}

		protected override void Update()
		{
			base.Update();
			// The event is queued on every Update for each expired slot still in Slots, so
			// handlers may see the same slot more than once.
			var expiredPacks = Slots.OfType<BoosterPackSlot>().Where(s => s.Pack.IsExpired());
			foreach (var pack in expiredPacks)
			{
				eventQueue.Enqueue(new BoosterPackSlotExpired { Value = pack });
			}
		}

		public override void AddCheats(RainbowDash.Section pageSection, Action cheatReopen)
		{
			// Special Booster packs
			var sectionBoosterPacks = pageSection.SubSection("Booster packs");
			for (int pack = 0; pack < 3; ++pack)
			{
				// Per-iteration copy, so each menu action enables its own pack number.
				var number = pack;
				sectionBoosterPacks.Item($"Enable special booster pack {number + 1}", () =>
				{
					ForceEnableSpecialBoosterPack(number);
					cheatReopen();
				});
			}

			sectionBoosterPacks.Item("Enable all special booster packs", () =>
			{
				for (int pack = 0; pack < 3; ++pack)
				{
					ForceEnableSpecialBoosterPack(pack);
				}
				cheatReopen();
			});
		}

		private void ForceEnableSpecialBoosterPack(int number)
		{
			switch (number)
			{
				case 0:
					// The window runs from now to one day later, so the pack unlocks immediately;
					// numbers other than 0 to 2 throw.
					The.Config.SpecialBoosterPack1Unlock = new CityUnlockRange
					{
						Begin = TimeServer.GetTime(false),
						End = TimeServer.GetTime(false) + TimeSpan.FromDays(1),
					};
					break;
				case 1:
					The.Config.SpecialBoosterPack2Unlock = new CityUnlockRange
					{
						Begin = TimeServer.GetTime(false),
						End = TimeServer.GetTime(false) + TimeSpan.FromDays(1),
					};
					break;
				case 2:
					The.Config.SpecialBoosterPack3Unlock = new CityUnlockRange
					{
						Begin = TimeServer.GetTime(false),
						End = TimeServer.GetTime(false) + TimeSpan.FromDays(1),
					};
					break;
				default:
					throw new ArgumentOutOfRangeException($"Incorrect special booster pack number {number}");
			}
		}
	}
}
