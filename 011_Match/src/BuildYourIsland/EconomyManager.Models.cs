/*
 * Holds the in-memory model of the island event: a map of areas with their spots, upgrades,
 * effects and monuments, map-wide statues, reward kinds and ticket offers. Each model pairs a
 * saved Progress object with a Config and links back to its owner, and most properties just read
 * through those two. EconomyManager decides what can be built or bought. The models answer state
 * questions such as built, unlocked or seen, and walk their links to find related items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.BuildYourIsland
{
	public partial class EconomyManager
	{
		/// <summary>
		/// Root of the model graph. Areas reach it back through AreaModel.Map and statues through
		/// MonumentStatueModel.Map, so a monument looks its statue up here by id.
		/// </summary>
		public class MapModel
		{
			public Progress Progress;
			public IdHashSet<AreaModel> Areas = new IdHashSet<AreaModel>();
			public IdHashSet<MonumentStatueModel> MonumentStatues = new IdHashSet<MonumentStatueModel>();

			/// <summary>
			/// The last unlocked area open at the time (and with its assets, when asked), else the first area.
			/// </summary>
			public AreaModel GetCurrentArea(DateTime time, bool requireAssets = false) =>
				Areas.LastOrDefault(a => a.IsUnlocked && a.IsAvailiableAtTime(time) && (!requireAssets || a.IsAssetsAvailiable())) ?? Areas[0];

			/// <summary>
			/// Only statues whose saved progress marks them unlocked, in the set's order.
			/// </summary>
			public IEnumerable<MonumentStatueModel> GetAvailiableMonumentStatues() => MonumentStatues.Where(s => s.IsUnlocked);

			/// <summary>
			/// One area with one spot or upgrade that EconomyManager allows is enough for the whole
			/// map to report work to do.
			/// </summary>
			public bool HasAnythingToBuild(EconomyManager economyManager) => Areas.Any(a => a.HasAnythingToBuild(economyManager));
		}

		/// <summary>
		/// One area of the map, chained to its neighbours through PreviousArea and NextArea; its
		/// spots, upgrades, effects and monuments point back to it through their Area field.
		/// </summary>
		public class AreaModel : IEquitableById
		{
			public string Id { get; set; }
			public string Name;
			public AreaProgress Progress;
			public AreaConfig Config;
			public MapModel Map;
			public IdHashSet<SpotModel> Spots = new IdHashSet<SpotModel>();
			public IdHashSet<UpgradeModel> Upgrades = new IdHashSet<UpgradeModel>();
			public IdHashSet<EffectModel> Effects = new IdHashSet<EffectModel>();
			public IdHashSet<MonumentModel> Monuments = new IdHashSet<MonumentModel>();
			public AreaModel PreviousArea;
			public AreaModel NextArea;

			public string UniqueId => Id;
			public bool IsUnlocked => Progress.IsUnlocked;
			/// <summary>Every spot is built.</summary>
			public bool IsFinished => Spots.All(s => s.IsBuilt);
			/// <summary>Finished, and every upgrade that is not premium is built.</summary>
			public bool IsCompleted => IsFinished && Upgrades.All(u => u.IsPremium || u.IsBuilt);
			public DateTime UnlockTime => Config.UnlockTime;

			/// <summary>
			/// Inclusive: an area whose UnlockTime equals the given time already counts as open.
			/// </summary>
			public bool IsAvailiableAtTime(DateTime time) => UnlockTime <= time;

			/// <summary>
			/// Takes nothing from this area, so every area gives the same answer, read from the
			/// event's global asset state.
			/// </summary>
			public bool IsAssetsAvailiable() => The.EventManager.BuildYourIsland.IsAssetsAvailable();

			/// <summary>
			/// Upgrades are checked with the same true flag that UpgradePurchaseController passes
			/// for its price check, so both judge purchasability alike.
			/// </summary>
			public bool HasAnythingToBuild(EconomyManager economyManager) =>
				Spots.Any(s => economyManager.CanBuildSpot(s)) || Upgrades.Any(u => economyManager.CanPurchaseUpgrade(u, true));

			/// <summary>Built share of spots and non-premium upgrades, 0 to 100.</summary>
			public int GetCompletionPercent()
			{
				// Premium upgrades are left out of both counts, so buying them or not never moves
				// the percentage.
				var total = Spots.Count + Upgrades.Count(u => !u.IsPremium);
				var built = Spots.Count(s => s.IsBuilt) + Upgrades.Count(u => !u.IsPremium && u.IsBuilt);
				// Integer division rounds down: 7 of 9 built gives 700 / 9 = 77. An area with
				// nothing to count reports 100 rather than dividing by zero.
				return total == 0 ? 100 : built * 100 / total;
			}

			public override string ToString() => Id;
		}

		/// <summary>
		/// A build slot in an area. DependantSpots holds the spots this one waits on, and
		/// GetNextSpots searches the same arrays in reverse, so the link is stored in one direction
		/// only.
		/// </summary>
		public class SpotModel : IEquitableById
		{
			public string Id { get; set; }
			public SpotProgress Progress;
			public SpotConfig Config;
			public AreaModel Area;
			public IdHashSet<SpotSkinModel> Skins = new IdHashSet<SpotSkinModel>();
			/// <summary>
			/// Empty by default, so a spot with no prerequisites needs no null check.
			/// </summary>
			public SpotModel[] DependantSpots = new SpotModel[0];
			public bool IsReskinable;

			/// <summary>
			/// Unlocked and built are read from whether a timestamp is set, not from a flag.
			/// </summary>
			public bool IsUnlocked => Progress.UnlockTime != null;
			public bool IsBuilt => Progress.BuildTime != null;
			/// <summary>
			/// An unset time reads as DateTime.MinValue, so ordering by these puts spots that were
			/// never unlocked or built first.
			/// </summary>
			public DateTime UnlockTime => Progress.UnlockTime?.DateTime ?? DateTime.MinValue;
			public DateTime BuildTime => Progress.BuildTime?.DateTime ?? DateTime.MinValue;
			public int BuildCost => Config.Cost;
			public int FameReward => Config.Fame;
			/// <summary>
			/// Null when no skin is chosen or when the saved id matches none of this spot's skins.
			/// </summary>
			public SpotSkinModel CurrentSkin => Progress.SkinId != null && Skins.TryGetValue(Progress.SkinId, out var skin) ? skin : null;

			/// <summary>The spots that wait on this one.</summary>
			public IEnumerable<SpotModel> GetNextSpots() => Area.Spots.Where(s => s.DependantSpots.Contains(this));

			/// <summary>
			/// Ids compose into paths: area A with spot S prints "A/S", and skins, upgrades and
			/// effects build on that form.
			/// </summary>
			public override string ToString() => $"{Area}/{Id}";
		}

		/// <summary>
		/// One look for a spot. Premium skins carry a pack name and a flag for whether that pack
		/// can be bought.
		/// </summary>
		public class SpotSkinModel : IEquitableById
		{
			public string Id { get; set; }
			public SpotSkinProgress Progress;
			public SpotModel Spot;
			public int PurchasePrice;
			public int FameReward;
			public bool IsPremium;
			public string PremiumPackName;
			public bool IsPremiumPackPurchasable;

			public bool IsUnlocked => Progress.UnlockTime != null;
			public bool WasSeen => Progress.WasSeen;
			public bool WasNewSeen => Progress.WasNewSeen;
			/// <summary>
			/// Lowercased full path: skin K on spot "A/S" gives "a/s/k".
			/// </summary>
			public string DataTrackingId => $"{Spot}/{Id}".ToLower();

			public override string ToString() => $"{Spot}/{Id}";
		}

		/// <summary>
		/// An upgrade of an area. Upgrades with the same SharedPlaceId compete for one place.
		/// </summary>
		public class UpgradeModel : IEquitableById
		{
			public string Id { get; set; }
			public UpgradeProgress Progress;
			public UpgradeConfig Config;
			public AreaModel Area;
			public bool IsPremium;
			public string PremiumPackName;
			public string SharedPlaceId;
			public bool IsPremiumPackPurchasable;

			public bool IsBuilt => Progress.IsBuilt;
			/// <summary>
			/// Active also needs built, so a saved active flag on an unbuilt upgrade has no effect.
			/// </summary>
			public bool IsActive => Progress.IsBuilt && Progress.IsActive;
			public bool WasSeen => Progress.WasSeen;
			public bool WasNewSeen => Progress.WasNewSeen;
			public int BuildCost => Config.Cost;
			public int FameReward => Config.Fame;

			/// <summary>The other upgrades of the area that stand on the same place; only one of them is active.</summary>
			public UpgradeModel[] GetSharedUpgrades() => SharedPlaceId == null ? new UpgradeModel[0] :
				Area.Upgrades.Where(u => u != this && u.SharedPlaceId == SharedPlaceId).ToArray();

			public override string ToString() => $"{Area}/{Id}";
		}

		/// <summary>
		/// Has the same built and active pair as an upgrade, but no fame reward and no shared
		/// place.
		/// </summary>
		public class EffectModel : IEquitableById
		{
			public string Id { get; set; }
			public EffectProgress Progress;
			public EffectConfig Config;
			public AreaModel Area;
			public string PremiumPackName;
			public bool IsPremiumPackPurchasable;

			public bool IsBuilt => Progress.IsBuilt;
			public bool IsActive => Progress.IsBuilt && Progress.IsActive;
			public bool WasSeen => Progress.WasSeen;
			public bool WasNewSeen => Progress.WasNewSeen;
			public int BuildCost => Config.Cost;
			public string DataTrackingId => $"{Area}/{Id}".ToLower();

			public override string ToString() => $"{Area}/{Id}";
		}

		/// <summary>
		/// Monuments form a chain through PreviousMonument and NextMonument. The statue placed on
		/// one is found in the map by its saved StatueId.
		/// </summary>
		public class MonumentModel : IEquitableById
		{
			public string Id { get; set; }
			public MonumentProgress Progress;
			public AreaModel Area;
			public MonumentModel PreviousMonument;
			public MonumentModel NextMonument;

			public bool IsPurchased => Progress.IsPurchased;
			/// <summary>
			/// Null when no statue id is saved or the id is not among the map's statues.
			/// </summary>
			public MonumentStatueModel CurrentStatue =>
				Progress.StatueId != null && Area.Map.MonumentStatues.TryGetValue(Progress.StatueId, out var statue) ? statue : null;

			/// <summary>The cooldown goes with the statue; a monument without one keeps its own.</summary>
			public DateTime GetCooldownEndTime(MonumentStatueModel statue = null) =>
				(statue ?? CurrentStatue)?.Progress.CooldownEndTime ?? Progress.CooldownEndTime;

			public override string ToString() => $"{Area}/{Id}";
		}

		/// <summary>
		/// Belongs to the map rather than to an area, so any monument can hold it. Its own progress
		/// carries cooldown, charges and unlock time.
		/// </summary>
		public class MonumentStatueModel : IEquitableById
		{
			public string Id { get; set; }
			public MonumentStatueProgress Progress;
			public MonumentStatueConfig Config;
			public MapModel Map;
			public MonumentModel Monument;

			public string UniqueId => Id;
			public bool IsUnlocked => Progress.IsUnlocked;
			public bool WasSeen => Progress.WasSeen;
			public DateTime UnlockTime => Progress.UnlockTime?.DateTime ?? DateTime.MinValue;
			public MonumentStatueBonusType BonusType => Config.BonusType;
			public int ChargedUses => Progress.ChargedUses;
			public DateTime ChargedUntil => Progress.ChargedUntil;

			public override string ToString() => Id;
		}

		/// <summary>
		/// One fame step: the goal to reach and the chest bonuses listed for it.
		/// </summary>
		public class ThresholdModel
		{
			public int Index;
			/// <summary>Zero-based; the level shown is one higher.</summary>
			public int Level => Index;
			public int FameGoal;
			public List<ChestBonus> Rewards;
		}

		/// <summary>
		/// Marker interface so rewards of every kind fit one list; IFameReward adds the fame they
		/// give.
		/// </summary>
		public interface IReward { }

		public interface IFameReward : IReward
		{
			int Fame { get; }
		}

		/// <summary>Given instead of something already owned.</summary>
		public class DuplicateReward : IReward
		{
			public int Tickets;
		}

		/// <summary>
		/// RandomSpotSkinReward adds nothing but its type, so callers tell a random pick apart with
		/// a type test.
		/// </summary>
		public class SpotSkinReward : IFameReward
		{
			public SpotSkinModel Skin;
			public int Fame { get; set; }
		}

		public class RandomSpotSkinReward : SpotSkinReward { }

		public class UpgradeReward : IFameReward
		{
			public UpgradeModel Upgrade;
			public int Fame { get; set; }
		}

		/// <summary>
		/// Gives no fame, unlike skin and upgrade rewards.
		/// </summary>
		public class EffectReward : IReward
		{
			public EffectModel Effect;
		}

		/// <summary>Tickets for a resource (vouchers, gold, or none for an ad offer).</summary>
		public interface IResourceOfferModel
		{
			int Tickets { get; }
			int Resource { get; }
			bool CanBeUsed();
		}

		/// <summary>
		/// Base of the two daily offers. A subclass only chooses which saved amount counts as the
		/// resource.
		/// </summary>
		public abstract class DailyOfferModel : IResourceOfferModel
		{
			public readonly int Index;
			public readonly DailyOfferProgress Progress;
			private readonly EconomyManager economyManager;

			protected DailyOfferModel(EconomyManager economyManager, DailyOfferProgress progress, int index)
			{
				this.economyManager = economyManager;
				Progress = progress;
				Index = index;
			}

			public int Tickets => Progress.Tickets;
			public abstract int Resource { get; }
			/// <summary>
			/// Usable only while unused and while the manager's shared daily unlock range holds at
			/// server time, so all daily offers open and close together.
			/// </summary>
			public bool CanBeUsed() => !Progress.IsUsed && economyManager.DailyOffersUnlockRange.IsEffective(TimeServer.GetTime());
		}

		public class DailyOfferVouchersModel : DailyOfferModel
		{
			public DailyOfferVouchersModel(EconomyManager economyManager, DailyOfferProgress progress, int index) : base(economyManager, progress, index) { }
			public override int Resource => Progress.Vouchers;
		}

		public class DailyOfferGoldModel : DailyOfferModel
		{
			public DailyOfferGoldModel(EconomyManager economyManager, DailyOfferProgress progress, int index) : base(economyManager, progress, index) { }
			public override int Resource => Progress.Gold;
		}

		/// <summary>
		/// A configured offer. Whether it was bought lives in a set of purchased ids rather than on
		/// the offer, so one set can serve many offers.
		/// </summary>
		public class SpecialOfferModel : IResourceOfferModel
		{
			public string Id;
			public SpecialOfferConfig Config;
			public HashSet<string> Purchased;

			public int Tickets => Config.Tickets;
			public int Resource => Config.Vouchers;
			public UnlockRange UnlockRange => Config.UnlockRange;
			/// <summary>
			/// Both checks must pass: once bought, it is never usable again, whatever the range
			/// says.
			/// </summary>
			public bool CanBeUsed() => !Purchased.Contains(Id) && UnlockRange.IsEffective(TimeServer.GetTime());
		}

		/// <summary>Tickets for watching an ad.</summary>
		public class AdMonOfferModel : IResourceOfferModel
		{
			/// <summary>
			/// No time window: an ad offer stays usable until its progress is marked used.
			/// </summary>
			public AdMonOfferProgress Progress;

			public int Tickets => Progress.Tickets;
			public int Resource => 0;
			public bool CanBeUsed() => !Progress.IsUsed;
		}
	}
}
