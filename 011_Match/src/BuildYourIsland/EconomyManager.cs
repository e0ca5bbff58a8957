using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Tutorial;

namespace Match.BuildYourIsland
{
	/// <summary>
	/// The island's economy: tickets, pearls and fame, building spots, upgrades and effects, monuments and their
	/// statues, level thresholds, scheduled rewards and the ticket offers. It changes the event's progress and
	/// grants rewards; saving is left to the callers.
	/// </summary>
	public partial class EconomyManager
	{
		private readonly BuildYourIsland @event;

		protected virtual EconomyProgress EconomyProgress => @event.Progress.EconomyProgress;
		protected virtual Config Config => @event.Config;
		public virtual bool IsTrackingEnabled => true;

		public EconomyManager(BuildYourIsland @event)
		{
			this.@event = @event;
		}

		#region Currencies
		public int Tickets => EconomyProgress.Tickets;
		public int Pearls => EconomyProgress.Pearls;
		public int Fame => EconomyProgress.Fame;
		/// <summary>The number of thresholds completed.</summary>
		public int CurrentLevel => EconomyProgress.ReachedThresholdIndex;

		public void IncreaseTickets(int amount) => EconomyProgress.Tickets += amount;

		public void DecreaseTickets(int amount)
		{
			if (amount > Tickets) {
				throw new InvalidOperationException($"Not enough tickets: {Tickets} < {amount}");
			}
			EconomyProgress.Tickets -= amount;
		}

		public void IncreasePearls(int amount) => EconomyProgress.Pearls += amount;

		public void DecreasePearls(int amount)
		{
			if (amount > Pearls) {
				throw new InvalidOperationException($"Not enough pearls: {Pearls} < {amount}");
			}
			EconomyProgress.Pearls -= amount;
		}

		public void IncreaseFame(int amount) => EconomyProgress.Fame += amount;

		public bool CanAccessPearls() => Config.PearlsEnabled && CurrentLevel >= Config.PearlsUnlockLevel;

		/// <summary>
		/// With <paramref name="requireTutorial"/> off, only the switch counts, so the charge tutorial itself can run.
		/// </summary>
		public bool CanAccessMonumentCharge(bool requireTutorial = true) =>
			Config.MonumentChargeEnabled && (!requireTutorial || TutorialType.BuildYourIslandMonumentCharge.IsShown());

		/// <summary>End of content: every area open now is completed.</summary>
		public bool IsEoCPlayer(MapModel map, DateTime now) => map.Areas.Where(a => a.IsAvailiableAtTime(now)).All(a => a.IsCompleted);
		#endregion

		#region Areas and spots
		public bool CanUnlockArea(AreaModel area) =>
			!area.IsUnlocked && (area.PreviousArea == null || area.PreviousArea.IsFinished) && area.IsAvailiableAtTime(TimeServer.GetTime());

		/// <summary>Unlocks the area and those of its spots that wait on no other spot.</summary>
		public void UnlockArea(AreaModel area)
		{
			area.Progress.IsUnlocked = true;
			foreach (var spot in area.Spots.Where(s => !s.IsUnlocked && s.DependantSpots.All(d => d.IsBuilt))) {
				spot.Progress.UnlockTime = TimeServer.GetTime();
			}
		}

		public bool CanBuildSpot(SpotModel spot, SpotSkinModel skin = null) =>
			spot.Area.IsUnlocked && spot.IsUnlocked && !spot.IsBuilt && Tickets >= spot.BuildCost && (skin == null || skin.IsUnlocked);

		/// <summary>
		/// Pays the tickets, builds the spot with the skin (or its first unlocked one), gives its fame and unlocks the
		/// spots that waited only on it.
		/// </summary>
		public void BuildSpot(SpotModel spot, SpotSkinModel skin = null)
		{
			DecreaseTickets(spot.BuildCost);
			var now = TimeServer.GetTime();
			spot.Progress.BuildTime = now;
			spot.Progress.SkinId = (skin ?? spot.Skins.First(s => s.IsUnlocked)).Id;
			IncreaseFame(spot.FameReward);
			foreach (var next in spot.GetNextSpots().Where(s => !s.IsUnlocked && s.DependantSpots.All(d => d.IsBuilt))) {
				next.Progress.UnlockTime = now;
			}
		}

		public void UseSpotSkin(SpotModel spot, SpotSkinModel skin) => spot.Progress.SkinId = skin.Id;

		public void UnlockSpotSkin(SpotSkinModel skin, bool unseen = false)
		{
			skin.Progress.UnlockTime = TimeServer.GetTime();
			skin.Progress.WasSeen = skin.Progress.WasNewSeen = !unseen;
			IncreaseFame(skin.FameReward);
		}

		public bool CanPurchaseSpotSkin(SpotSkinModel skin) =>
			!skin.IsUnlocked && skin.IsPremiumPackPurchasable && CanAccessPearls() && Pearls >= skin.PurchasePrice;

		public bool TryPurchaseSpotSkin(SpotSkinModel skin)
		{
			if (!CanPurchaseSpotSkin(skin)) {
				return false;
			}
			DecreasePearls(skin.PurchasePrice);
			UnlockSpotSkin(skin);
			return true;
		}

		public void MakeSpotSkinSeen(SpotSkinModel skin) => skin.Progress.WasSeen = skin.Progress.WasNewSeen = true;
		#endregion

		#region Upgrades and effects
		/// <summary>An upgrade opens once its area is finished; a premium one as soon as the area is unlocked.</summary>
		public bool CanBuildUpgrade(UpgradeModel upgrade) =>
			!upgrade.IsBuilt && upgrade.Area.IsUnlocked && (upgrade.IsPremium || upgrade.Area.IsFinished);

		/// <summary>Premium upgrades cost pearls, the others tickets; <paramref name="checkPrice"/> also asks for the money.</summary>
		public bool CanPurchaseUpgrade(UpgradeModel upgrade, bool checkPrice = false) =>
			CanBuildUpgrade(upgrade) && (!upgrade.IsPremium || upgrade.IsPremiumPackPurchasable && CanAccessPearls()) &&
			(!checkPrice || (upgrade.IsPremium ? Pearls : Tickets) >= upgrade.BuildCost);

		public void PurchaseUpgrade(UpgradeModel upgrade)
		{
			if (upgrade.IsPremium) {
				DecreasePearls(upgrade.BuildCost);
			} else {
				DecreaseTickets(upgrade.BuildCost);
			}
			BuildUpgrade(upgrade);
		}

		public void BuildUpgrade(UpgradeModel upgrade)
		{
			upgrade.Progress.IsBuilt = true;
			upgrade.Progress.IsActive = !upgrade.GetSharedUpgrades().Any(u => u.IsActive);
			IncreaseFame(upgrade.FameReward);
		}

		public void ActivateUpgrade(UpgradeModel upgrade) => upgrade.Progress.IsActive = true;

		public void DeactivateUpgrade(UpgradeModel upgrade) => upgrade.Progress.IsActive = false;

		public bool TryDeactivateUpgrade(UpgradeModel upgrade)
		{
			if (!upgrade.IsActive) {
				return false;
			}
			DeactivateUpgrade(upgrade);
			return true;
		}

		public void MakeUpgradeSeen(UpgradeModel upgrade) => upgrade.Progress.WasSeen = upgrade.Progress.WasNewSeen = true;

		public bool CanBuildEffect(EffectModel effect) => !effect.IsBuilt && effect.Area.IsUnlocked;

		/// <summary>Effects cost pearls.</summary>
		public bool CanPurchaseEffect(EffectModel effect, bool checkPrice = false) =>
			CanBuildEffect(effect) && effect.IsPremiumPackPurchasable && CanAccessPearls() && (!checkPrice || Pearls >= effect.BuildCost);

		public void PurchaseEffect(EffectModel effect)
		{
			DecreasePearls(effect.BuildCost);
			BuildEffect(effect);
		}

		/// <summary>A new effect becomes the active one of its area.</summary>
		public void BuildEffect(EffectModel effect)
		{
			foreach (var other in effect.Area.Effects.Where(e => e != effect && e.IsActive)) {
				DeactivateEffect(other);
			}
			effect.Progress.IsBuilt = effect.Progress.IsActive = true;
		}

		public void ActivateEffect(EffectModel effect) => effect.Progress.IsActive = true;

		public void DeactivateEffect(EffectModel effect) => effect.Progress.IsActive = false;

		public void MakeEffectSeen(EffectModel effect) => effect.Progress.WasSeen = effect.Progress.WasNewSeen = true;
		#endregion

		#region Monuments and statues
		/// <summary>
		/// A monument is bought in chain order: <paramref name="isPreviousBuilt"/> tells whether the one before it is bought.
		/// </summary>
		public bool CanPurchaseMonument(MonumentModel monument, out bool isPreviousBuilt)
		{
			isPreviousBuilt = monument.PreviousMonument?.IsPurchased ?? true;
			return isPreviousBuilt && !monument.IsPurchased && monument.Area.IsUnlocked && Config.EnableMonumentsPurchase &&
				(Config.AllowToPurchaseMonumentsWhenHasLessThanTwoStatues || monument.Area.Map.MonumentStatues.Count(s => s.IsUnlocked) >= 2);
		}

		public bool CanPurchaseMonument(MonumentModel monument) => CanPurchaseMonument(monument, out _);

		/// <summary>Counts one more monument paid for; the next model build or PurchaseMonument places it.</summary>
		public void MonumentIAPPurchased() => EconomyProgress.PurchasedMonumentsCount++;

		public string GetCurrentMonumentProductId() => $"island_monument_{EconomyProgress.PurchasedMonumentsCount + 1}";

		public void PurchaseMonument(MonumentModel monument)
		{
			monument.Progress.IsPurchased = true;
			IncreaseFame(Config.MonumentUnlockFameReward);
		}

		public bool TryPurchaseMonument(MonumentModel monument)
		{
			if (!CanPurchaseMonument(monument, out _)) {
				return false;
			}
			PurchaseMonument(monument);
			return true;
		}

		/// <summary>Places the statue (or none) on the monument, taking it off the monument it stood on.</summary>
		public void UseMonumentStatue(MonumentModel monument, MonumentStatueModel statue)
		{
			if (monument.CurrentStatue != null) {
				monument.CurrentStatue.Monument = null;
			}
			if (statue?.Monument != null) {
				statue.Monument.Progress.StatueId = null;
			}
			monument.Progress.StatueId = statue?.Id;
			if (statue != null) {
				statue.Monument = monument;
			}
		}

		public bool CanUnlockMonumentStatue(MonumentStatueModel statue) => !statue.IsUnlocked;

		public void UnlockMonumentStatue(MonumentStatueModel statue)
		{
			statue.Progress.IsUnlocked = true;
			statue.Progress.UnlockTime = TimeServer.GetTime();
		}

		public bool TryUnlockMonumentStatue(MonumentStatueModel statue)
		{
			if (!CanUnlockMonumentStatue(statue)) {
				return false;
			}
			UnlockMonumentStatue(statue);
			return true;
		}

		public bool IsMonumentStatueUnlockedOrPurchased(MonumentStatueModel statue) =>
			statue.IsUnlocked || EconomyProgress.MonumentStatuePurchasedIaps.Contains(statue.Id.ToLower());

		public void MakeMonumentStatueSeen(MonumentStatueModel statue) => statue.Progress.WasSeen = true;

		/// <summary>A passive statue works while it stands; a periodical one once its cooldown is over.</summary>
		public bool IsMonumentActive(MonumentModel monument, DateTime now, MonumentStatueModel statue = null)
		{
			statue ??= monument.CurrentStatue;
			return monument.IsPurchased && statue != null && (!statue.BonusType.IsPeriodicalReward() || now >= monument.GetCooldownEndTime(statue));
		}

		public IEnumerable<MonumentStatueModel> GetActivePassiveMonumentStatues(MapModel map) =>
			map.Areas.SelectMany(a => a.Monuments).Where(m => m.IsPurchased && m.CurrentStatue != null && !m.CurrentStatue.BonusType.IsPeriodicalReward())
				.Select(m => m.CurrentStatue);

		public bool CanClaimMonumentBonus(MonumentModel monument, DateTime now) =>
			IsMonumentActive(monument, now) && monument.CurrentStatue.BonusType.IsPeriodicalReward();

		public int GetUsesUntilReward(MonumentStatueModel statue) => Math.Max(0, statue.Config.UseCountForReward - statue.Progress.UseCount);

		/// <summary>
		/// Uses the statue: starts its cooldown, spends a charge, and each UseCountForReward uses gives its reward (one
		/// pick of the gift table for a random gift), applied here and returned for display.
		/// </summary>
		public void ClaimMonumentBonus(MonumentModel monument, DateTime now, out List<ChestBonus> rewards)
		{
			var statue = monument.CurrentStatue;
			var effect = GetMonumentStatueEffectConfig(statue, now);
			rewards = new List<ChestBonus>();
			statue.Progress.CooldownEndTime = now + statue.Config.Cooldown;
			if (statue.Progress.ChargedUses > 0) {
				statue.Progress.ChargedUses--;
			}
			statue.Progress.UseCount += effect.UseCountPerClaim;
			if (statue.Progress.UseCount < statue.Config.UseCountForReward) {
				return;
			}
			statue.Progress.UseCount = 0;
			var table = statue.BonusType == MonumentStatueBonusType.RandomGift ? statue.Config.RandomGiftTable : effect.PeriodicalReward;
			var configs = statue.BonusType == MonumentStatueBonusType.RandomGift && table.Count > 0
				? new[] { table[Mathf.RandomGenerator.Next(table.Count)] } : table.ToArray();
			foreach (var bonus in configs.Select(c => c.TryGenerateBonus(true)).Where(b => b != null)) {
				bonus.Apply(The.Progress);
				rewards.Add(bonus);
			}
		}

		public MonumentStatueEffectConfig GetMonumentStatueEffectConfig(MonumentStatueModel statue, DateTime now) =>
			IsMonumentStatueCharged(statue, now) ? statue.Config.ChargedEffect : statue.Config.InitialEffect;

		public bool IsMonumentStatueCharged(MonumentStatueModel statue, DateTime? now = null) =>
			statue.Progress.ChargedUses > 0 || statue.ChargedUntil > (now ?? TimeServer.GetTime());

		public bool CanChargeMonumentStatue(MonumentStatueModel statue) => CanAccessMonumentCharge(false) && statue.IsUnlocked;

		public void ChargeMonumentStatue(MonumentStatueModel statue, int uses) => statue.Progress.ChargedUses += uses;

		/// <summary>Adds the duration to the charge still running, or to now.</summary>
		public void ChargeMonumentStatue(MonumentStatueModel statue, TimeSpan duration)
		{
			var now = TimeServer.GetTime();
			statue.Progress.ChargedUntil = (statue.ChargedUntil > now ? statue.ChargedUntil : now) + duration;
			statue.Progress.ChargeSecondsDuration = (long)duration.TotalSeconds;
		}

		/// <summary>Pays the pack's gold and charges: with uses for a periodical statue, with time for a passive one.</summary>
		public void PurchaseMonumentStatueCharge(MonumentStatueModel statue, MonumentStatueChargePackConfig pack)
		{
			The.Progress.Gold -= pack.Cost;
			FireEventMonumentCharge(statue, pack, false);
			if (statue.BonusType.IsPeriodicalReward()) {
				ChargeMonumentStatue(statue, pack.ChargeUses);
			} else {
				ChargeMonumentStatue(statue, pack.ChargeDuration);
			}
		}

		public bool TryPurchaseMonumentStatueCharge(MonumentStatueModel statue, MonumentStatueChargePackConfig pack)
		{
			if (!CanChargeMonumentStatue(statue) || The.Progress.Gold < pack.Cost) {
				return false;
			}
			PurchaseMonumentStatueCharge(statue, pack);
			return true;
		}

		public void FireEventMonumentCharge(MonumentStatueModel statue, MonumentStatueChargePackConfig pack, bool isIap)
		{
			if (!IsTrackingEnabled) {
				return;
			}
			DataTracking.FireEvent("economy", @event.DataTrackingName, $"charge.{statue.UniqueId.ToLower()}", isIap ? "iap" : "gold", pack.Cost,
				new DataTracking.StatGroup[] { new DataTracking.StandardStats(), new DataTracking.LocationStats(City.BuildYourIsland) });
		}
		#endregion

		#region Thresholds
		/// <summary>Threshold goals and rewards are drawn once, when first reached, and kept in the progress.</summary>
		private ThresholdModel GetThreshold(int index)
		{
			var generated = EconomyProgress.GeneratedThresholds;
			while (generated.Count <= index) {
				var config = Config.GetThresholdConfig(generated.Count);
				generated.Add(new ThresholdProgress {
					FameGoal = config.FameGoal,
					Rewards = (config.Rewards ?? new List<ChestBonusConfig>()).Select(r => r.TryGenerateBonus(true)).Where(b => b != null).ToList()
				});
			}
			return new ThresholdModel { Index = index, FameGoal = generated[index].FameGoal, Rewards = generated[index].Rewards };
		}

		public IEnumerable<ThresholdModel> ThresholdIterator(MapModel map)
		{
			for (int i = 0; ; i++) {
				yield return GetThreshold(i);
			}
		}

		public ThresholdModel GetCurrentThreshold(MapModel map) => GetThreshold(EconomyProgress.ReachedThresholdIndex);

		/// <summary>The fame gathered towards the current threshold; false for any other threshold.</summary>
		public bool TryGetFameLeftForThreshold(MapModel map, ThresholdModel threshold, out int fame)
		{
			fame = 0;
			if (threshold.Index != EconomyProgress.ReachedThresholdIndex) {
				return false;
			}
			fame = Fame - Enumerable.Range(0, threshold.Index).Sum(i => GetThreshold(i).FameGoal);
			return true;
		}

		/// <summary>Completes the current threshold when its fame is gathered, applying its rewards.</summary>
		public bool TryCompleteNextThreshold(MapModel map, out ThresholdModel threshold)
		{
			threshold = GetCurrentThreshold(map);
			if (!TryGetFameLeftForThreshold(map, threshold, out var fame) || fame < threshold.FameGoal) {
				return false;
			}
			foreach (var reward in threshold.Rewards) {
				reward.Apply(The.Progress);
			}
			EconomyProgress.ReachedThresholdIndex++;
			return true;
		}
		#endregion

		#region Rewards
		public void ScheduleReward(SpotSkinRewardData reward) => EconomyProgress.ScheduledSkinRewards.Add(reward);

		public bool HasScheduledRewards() => EconomyProgress.ScheduledSkinRewards.Count > 0;

		/// <summary>
		/// Gives the first scheduled reward: the named upgrade, effect or skin, else a random locked skin of a built
		/// spot; what is already owned (or no skin left) turns into tickets.
		/// </summary>
		public bool TryConsumeScheduledReward(MapModel map, out IReward reward)
		{
			reward = null;
			if (!HasScheduledRewards()) {
				return false;
			}
			var data = EconomyProgress.ScheduledSkinRewards[0];
			EconomyProgress.ScheduledSkinRewards.RemoveAt(0);
			var hasArea = map.Areas.TryGetValue(data.AreaId ?? "", out var area);
			if (data.UpgradeId != null) {
				if (hasArea && area.Upgrades.TryGetValue(data.UpgradeId, out var upgrade) && !upgrade.IsBuilt) {
					BuildUpgrade(upgrade);
					reward = new UpgradeReward { Upgrade = upgrade, Fame = upgrade.FameReward };
				}
			} else if (data.EffectId != null) {
				if (hasArea && area.Effects.TryGetValue(data.EffectId, out var effect) && !effect.IsBuilt) {
					BuildEffect(effect);
					reward = new EffectReward { Effect = effect };
				}
			} else if (data.SkinId != null) {
				if (hasArea && area.Spots.TryGetValue(data.SpotId ?? "", out var spot) && spot.Skins.TryGetValue(data.SkinId, out var skin) &&
					!skin.IsUnlocked) {
					UnlockSpotSkin(skin, true);
					reward = new SpotSkinReward { Skin = skin, Fame = skin.FameReward };
				}
			} else {
				var skins = map.Areas.SelectMany(a => a.Spots).Where(s => s.IsBuilt).SelectMany(s => s.Skins)
					.Where(s => !s.IsUnlocked && !s.IsPremium).ToArray();
				if (skins.Length > 0) {
					var pick = skins[Mathf.RandomGenerator.Next(skins.Length)];
					UnlockSpotSkin(pick, true);
					reward = new RandomSpotSkinReward { Skin = pick, Fame = pick.FameReward };
				}
			}
			if (reward == null) {
				IncreaseTickets(Config.DuplicateSkinTicketsReward);
				reward = new DuplicateReward { Tickets = Config.DuplicateSkinTicketsReward };
			}
			return true;
		}

		/// <summary>Applies and clears the rewards given for a reverted progress.</summary>
		public bool TryConsumeApologizeRewards(out List<ChestBonus> rewards)
		{
			rewards = EconomyProgress.ApologizeRewards;
			if (rewards == null || rewards.Count == 0) {
				return false;
			}
			EconomyProgress.ApologizeRewards = null;
			foreach (var reward in rewards) {
				reward.Apply(The.Progress);
			}
			return true;
		}
		#endregion

		#region Unseen activity
		public int GetUnseenActivityCount(MapModel map) => GetUnseenActivityOnAreasCount(map) + GetMonumentSummaryUnseenActivityCount(map);

		public int GetUnseenActivityOnAreasCount(MapModel map) => map.Areas.Sum(a => GetUnseenActivityCount(a));

		/// <summary>Spots, upgrades and effects of the area, and optionally its monuments' statues and purchases.</summary>
		public int GetUnseenActivityCount(AreaModel area, bool includeMonumentStatues = false, bool includeMonumentPurchase = false) =>
			!area.IsUnlocked ? (CanUnlockArea(area) ? 1 : 0) :
			GetSpotsUnseenActivityCount(area) + GetUpgradesUnseenActivityCount(area) +
			area.Monuments.Sum(m => GetUnseenActivityCount(m, includeMonumentStatues, includeMonumentPurchase));

		/// <summary>One for a spot that can be built, plus its unlocked skins not seen yet.</summary>
		public int GetUnseenActivityCount(SpotModel spot) =>
			(CanBuildSpot(spot) ? 1 : 0) + (spot.IsBuilt ? spot.Skins.Count(s => s.IsUnlocked && !s.WasSeen) : 0);

		/// <summary>For a bought monument, the unlocked statues not seen yet; for the next to buy, one.</summary>
		public int GetUnseenActivityCount(MonumentModel monument, bool includeStatues = true, bool includePurchase = false)
		{
			if (monument.IsPurchased) {
				return includeStatues ? monument.Area.Map.MonumentStatues.Count(s => s.IsUnlocked && !s.WasSeen) : 0;
			}
			return includePurchase && CanPurchaseMonument(monument, out _) ? 1 : 0;
		}

		/// <summary>The unlocked statues not seen yet, and the monuments that can be bought.</summary>
		public int GetMonumentSummaryUnseenActivityCount(MapModel map) =>
			map.MonumentStatues.Count(s => s.IsUnlocked && !s.WasSeen) + map.Areas.SelectMany(a => a.Monuments).Count(m => CanPurchaseMonument(m));

		public int GetSpotsUnseenActivityCount(AreaModel area) => area.Spots.Sum(s => GetUnseenActivityCount(s));

		public int GetSpotsNewUnseenActivityCount(AreaModel area) => area.Spots.Count(s => s.IsBuilt && s.Skins.Any(k => k.IsUnlocked && !k.WasNewSeen));

		public int GetUpgradesUnseenActivityCount(AreaModel area) =>
			area.Upgrades.Count(u => !u.WasSeen && (u.IsBuilt || CanPurchaseUpgrade(u, true))) +
			area.Effects.Count(e => !e.WasSeen && (e.IsBuilt || CanPurchaseEffect(e, true)));

		public int GetUpgradesNewUnseenActivityCount(AreaModel area) =>
			area.Upgrades.Count(u => !u.WasNewSeen && (u.IsBuilt || CanPurchaseUpgrade(u))) +
			area.Effects.Count(e => !e.WasNewSeen && (e.IsBuilt || CanPurchaseEffect(e)));
		#endregion

		#region Offers
		public bool HasExtendedDailyOffers => EconomyProgress.HasExtendedDailyOffers;
		public UnlockRange DailyOffersUnlockRange => EconomyProgress.DailyOffersUnlockRange;

		/// <summary>
		/// Draws a new day of offers (a row of the table for the player's kind, plus one per exchange statue standing)
		/// and a new ad offer, once the current day is over or when forced.
		/// </summary>
		public bool TryGenerateNewDailyOffers(MapModel map, bool force = false)
		{
			var now = TimeServer.GetTime();
			if (!force && DailyOffersUnlockRange.IsEffective(now)) {
				return false;
			}
			var offers = Config.DailyOffersMap;
			var eoc = IsEoCPlayer(map, now);
			var table = HasExtendedDailyOffers ? (eoc ? offers.DailyOffersIncreasedEoC : offers.DailyOffersIncreased) :
				(eoc ? offers.DailyOffersEoC : offers.DailyOffers);
			var row = table[Mathf.RandomGenerator.Next(table.Length)];
			var extra = GetActivePassiveMonumentStatues(map).Where(s => s.BonusType == MonumentStatueBonusType.ExchangeOfferCountIncrease)
				.Sum(s => GetMonumentStatueEffectConfig(s, now).PassiveAmount);
			EconomyProgress.GeneratedDailyOffers = row.Concat(Enumerable.Range(0, extra).Select(i => row[i % row.Length]))
				.Select(c => new DailyOfferProgress { Vouchers = c.Vouchers, Tickets = c.Tickets, Gold = c.Gold }).ToList();
			EconomyProgress.DailyOffersUnlockRange = new UnlockRange { Begin = now, End = now.Date.AddDays(1) };
			EconomyProgress.AdMonOfferProgress = new AdMonOfferProgress { Tickets = row.Max(c => c.Tickets) };
			return true;
		}

		public IEnumerable<DailyOfferModel> GetDailyOffers(MapModel map) =>
			EconomyProgress.GeneratedDailyOffers.Select((p, i) => p.Gold > 0
				? (DailyOfferModel)new DailyOfferGoldModel(this, p, i) : new DailyOfferVouchersModel(this, p, i));

		public IEnumerable<DailyOfferModel> GetAvailiableDailyOffers(MapModel map) => GetDailyOffers(map).Where(o => o.CanBeUsed());

		public IEnumerable<SpecialOfferModel> GetAvailiableSpecialOffers() =>
			Config.SpecialOffers.Select(o => new SpecialOfferModel { Id = o.Key, Config = o.Value, Purchased = EconomyProgress.PurchasedSpecialOffers })
				.Where(o => o.CanBeUsed());

		public IEnumerable<AdMonOfferModel> GetAvailiableAdMonOffers() =>
			new[] { EconomyProgress.AdMonOfferProgress }.Where(p => p != null && !p.IsUsed && DailyOffersUnlockRange.IsEffective(TimeServer.GetTime()))
				.Select(p => new AdMonOfferModel { Progress = p });

		public int GetAvailiableOffersCount(MapModel map) =>
			GetAvailiableDailyOffers(map).Count() + GetAvailiableSpecialOffers().Count() + GetAvailiableAdMonOffers().Count();

		public bool HasAnyUnpurchasedOffers(MapModel map) => GetAvailiableOffersCount(map) > 0;

		/// <summary>Pays the resource (vouchers or gold; an ad offer is paid by its ad) and gives the tickets.</summary>
		public bool TryUseOffer(IResourceOfferModel offer)
		{
			if (!offer.CanBeUsed()) {
				return false;
			}
			switch (offer) {
				case DailyOfferGoldModel gold when The.Progress.Gold < gold.Resource:
				case DailyOfferVouchersModel vouchers when The.Progress.Vouchers < vouchers.Resource:
				case SpecialOfferModel special when The.Progress.Vouchers < special.Resource:
					return false;
				case DailyOfferGoldModel gold:
					The.Progress.Gold -= gold.Resource;
					gold.Progress.IsUsed = true;
					break;
				case DailyOfferModel daily:
					The.Progress.Vouchers -= daily.Resource;
					daily.Progress.IsUsed = true;
					break;
				case SpecialOfferModel special:
					The.Progress.Vouchers -= special.Resource;
					EconomyProgress.PurchasedSpecialOffers.Add(special.Id);
					break;
				case AdMonOfferModel adMon:
					adMon.Progress.IsUsed = true;
					break;
			}
			IncreaseTickets(offer.Tickets);
			return true;
		}

		/// <summary>Pays gold for the larger daily table, drawing a new day of offers from it.</summary>
		public bool TryPurchaseDailyOffersIncreasement(MapModel map)
		{
			if (HasExtendedDailyOffers || The.Progress.Gold < Config.DailyOffersIncreaseGoldCost) {
				return false;
			}
			The.Progress.Gold -= Config.DailyOffersIncreaseGoldCost;
			EconomyProgress.HasExtendedDailyOffers = true;
			TryGenerateNewDailyOffers(map, true);
			return true;
		}

		/// <summary>
		/// Runs while the offers are shown: draws new offers when the day is over and reports special offers that come
		/// and go.
		/// </summary>
		public IEnumerator<object> OffersTrackerTask(MapModel map, Action onDailyOffersRegenerated, Action onAdMonOffersRegenerated,
			Action<SpecialOfferModel> onSpecialOfferAvailable, Action<SpecialOfferModel> onSpecialOfferExpired)
		{
			var shown = GetAvailiableSpecialOffers().ToDictionary(o => o.Id);
			while (true) {
				if (TryGenerateNewDailyOffers(map)) {
					onDailyOffersRegenerated?.Invoke();
					onAdMonOffersRegenerated?.Invoke();
				}
				var current = GetAvailiableSpecialOffers().ToDictionary(o => o.Id);
				foreach (var offer in current.Values.Where(o => !shown.ContainsKey(o.Id))) {
					onSpecialOfferAvailable?.Invoke(offer);
				}
				foreach (var offer in shown.Values.Where(o => !current.ContainsKey(o.Id))) {
					onSpecialOfferExpired?.Invoke(offer);
				}
				shown = current;
				yield return null;
			}
		}
		#endregion
	}
}
