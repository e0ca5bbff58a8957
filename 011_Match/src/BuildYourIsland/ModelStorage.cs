/*
 * Builds an in-memory economy map model from the island schema, the player's progress and the
 * config, and exposes it once the build completes. Refresh queues a build for the next update. The
 * build indexes on the asset thread pool by filling the models and then linking them into ordered
 * chains, and it finishes back on the main thread. The state field lets a Refresh that arrives
 * mid-build restart the build after the current one ends. A finished build either runs a one-time
 * revert of progress past the third area, which triggers another Refresh if it changed anything,
 * or re-syncs purchases against the new model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using Lime;
using TravelMatch.Types;

namespace Match.BuildYourIsland
{
	public class ModelStorage
	{
		/// <summary>
		/// Replaced on every build by FillModels, and reachable from outside only through Model
		/// once state is Built.
		/// </summary>
		private EconomyManager.MapModel mapModel;
		/// <summary>
		/// Moves NotBuilt or Built to PendingBuild in Refresh, then to Building when Build starts,
		/// then to Built, or back to NotBuilt on failure; PendingBuild seen during Building means
		/// one more rebuild is queued.
		/// </summary>
		private State state;

		public bool IsBuilt => state == State.Built;

		/// <summary>
		/// Throws during a rebuild even after an earlier success, since state is then PendingBuild
		/// or Building rather than Built.
		/// </summary>
		public EconomyManager.MapModel Model
		{
			get
			{
				if (!IsBuilt) {
					throw new InvalidOperationException();
				}

				return mapModel;
			}
		}

		public bool IsBuilding()
		{
			return state == State.Building || state == State.PendingBuild;
		}

		/// <summary>
		/// Yields once per frame until no build is queued or running; it ends the same way on Built
		/// and NotBuilt, so callers must still check IsBuilt.
		/// </summary>
		public IEnumerator<object> WaitBuildingTask()
		{
			while (IsBuilding()) {
				yield return null;
			}
		}

		public void Refresh(Progress progress, Config config, EconomyManager economyManager)
		{
			// A build is already queued, and the arguments of this call are dropped.
			if (state == State.PendingBuild) {
				return;
			}

			// A build reads Schema.json from the bundle folder, so without the bundle there is
			// nothing to build.
			if (!The.EventManager.BuildYourIsland.Bundle.Attached) {
				Logger.Warn("Attempt to refresh model while bundle doesn't exists");
				return;
			}

			// While a build runs, only the flag is set; the running build sees PendingBuild when
			// it completes and restarts with the arguments it captured, not with these.
			if (state != State.Building) {
				Application.InvokeOnNextUpdate(Build);
			}

			state = State.PendingBuild;

			void Build()
			{
				state = State.Building;
				// Only the indexing runs off the main thread; every state change and follow-up
				// step is marshaled back through InvokeOnNextUpdate.
				AssetLoader.ThreadPool.EnqueueAssetsSafeWork(() => {
					try {
						MakeIndex(progress, config);
						Application.InvokeOnNextUpdate(() => {
							// A Refresh arrived while indexing, so this result is not marked Built
							// and the build runs again.
							if (state == State.PendingBuild) {
								Application.InvokeOnNextUpdate(Build);
							} else {
								state = State.Built;
								// The flag is cleared before reverting, so the revert happens at
								// most once; Save persists the cleared flag whether or not the
								// revert changed anything.
								if (config.RevertProgressAfterArea3 && progress.ShouldRevert4AreaProgress) {
									progress.ShouldRevert4AreaProgress = false;
									if (TryRevertProgress(progress, config, economyManager)) {
										Refresh(progress, config, economyManager);
									}

									The.ApplicationData.Save();
								} else {
									SyncPurchases(progress, config, economyManager);
								}
							}
						});
					} catch (Exception ex) {
						// The state is restored or the restart queued first, then the worker's
						// exception is rethrown on the main thread with its original stack trace.
						Application.InvokeOnMainThread(() => {
							if (state == State.PendingBuild) {
								Application.InvokeOnNextUpdate(Build);
							} else {
								state = State.NotBuilt;
							}

							ExceptionDispatchInfo.Throw(ex);
						});
					}
				});
			}
		}

		private void MakeIndex(Progress progress, Config config)
		{
			Logger.Info("Start building index...");

			MapSchema schema = new AssetLoader<MapSchema>($"{The.EventManager.BuildYourIsland.GetFolderPath()}/Schema.json").LoadSync();

			// Zero means no seed yet; the seed is drawn once and kept in progress, so the skin
			// order stays the same across builds.
			if (progress.SpotBuildSkinsRandomSeed == 0) {
				progress.SpotBuildSkinsRandomSeed = Mathf.RandomGenerator.Next();
			}

			FillModels(schema, progress, config);
			ConnectModels(schema);

			Logger.Info("Done building index");
		}

		/// <summary>
		/// Creates every model in schema order, each holding its own slice of progress and config
		/// and a reference back to its parent.
		/// </summary>
		private void FillModels(MapSchema schema, Progress progress, Config config)
		{
			mapModel = new EconomyManager.MapModel {
				Progress = progress
			};

			foreach (string statueId in schema.MonumentStatues.Keys) {
				var monumentStatueModel = new EconomyManager.MonumentStatueModel {
					Id = statueId,
					Progress = mapModel.Progress.GetMonumentStatueProgress(statueId),
					Config = config.GetMonumentStatueConfig(statueId),
					Map = mapModel
				};

				mapModel.MonumentStatues.Add(monumentStatueModel);
			}

			foreach (KeyValuePair<string, AreaSchema> area in schema.Areas) {
				string areaId = area.Key;
				var areaModel = mapModel.Areas.Add(new EconomyManager.AreaModel {
					Id = areaId,
					Progress = mapModel.Progress.GetAreaProgress(areaId),
					Config = config.GetAreaConfig(areaId),
					Map = mapModel,
					Name = area.Value.Name
				});

				foreach (KeyValuePair<string, SpotSchema> spot in area.Value.Spots) {
					string spotId = spot.Key;
					var spotModel = areaModel.Spots.Add(new EconomyManager.SpotModel {
						Id = spotId,
						Progress = areaModel.Progress.GetSpotProgress(spotId),
						Config = areaModel.Config.GetSpotConfig(spotId),
						Area = areaModel
					});

					// Hashing the spot id with the seed gives each spot its own shuffle that can
					// be repeated.
					var hasher = new Hasher(); {
						hasher.Begin();
						hasher.Write(spotId);
						hasher.Write(progress.SpotBuildSkinsRandomSeed);
					}

					// The unchecked cast keeps all 32 bits of the hash, so large hash values
					// become negative seeds instead of overflowing.
					var random = new Random(unchecked((int)hasher.End32()));

					var nonPremiumSkins = spot.Value.Skins.Where(s => !s.Value.IsPremium).ToArray();
					var premiumSkins = spot.Value.Skins.Where(s => s.Value.IsPremium).ToArray();
					// Only non-premium skins are shuffled; premium skins always follow them, in
					// schema order.
					foreach (var skin in nonPremiumSkins.Shuffle(random).Concat(premiumSkins)) {
						string skinId = skin.Key;

						spotModel.Skins.Add(new EconomyManager.SpotSkinModel {
							Id = skinId,
							Progress = spotModel.Progress.GetSkinProgress(skinId),
							Spot = spotModel,
							PurchasePrice = skin.Value.IsPremium ? config.PremiumSkinPurchasePearlCost : config.SkinPurchasePearlCost,
							FameReward = config.SkinUnlockFameReward,
							IsPremium = skin.Value.IsPremium,
							PremiumPackName = skin.Value.PremiumPackName,
							IsPremiumPackPurchasable = !skin.Value.IsPremium || config.IsPremiumPackEnalbedForPurchase(skin.Value.PremiumPackName)
						});
					}

					// unlock first 3 non-premium skins in spots that are not built yet
					if (spotModel.IsBuilt) {
						continue;
					}

					// For example, in an unbuilt spot with five non-premium skins, the first three
					// in shuffled order get a MinValue unlock time and are marked seen; skins
					// already unlocked are left alone.
					foreach (EconomyManager.SpotSkinModel skin in spotModel.Skins.Where(s => !s.IsPremium).Take(3)) {
						if (!skin.IsUnlocked) {
							skin.Progress.UnlockTime = DateTime.MinValue;
							skin.Progress.WasSeen = true;
						}
					}
				}

				foreach (KeyValuePair<string, UpgradeSchema> upgrade in area.Value.Upgrades) {
					string upgradeId = upgrade.Key;

					var upgradeModel = new EconomyManager.UpgradeModel {
						Id = upgradeId,
						Progress = areaModel.Progress.GetUpgradeProgress(upgradeId),
						Config = areaModel.Config.GetUpgradeConfig(upgradeId),
						Area = areaModel,
						IsPremium = upgrade.Value.IsPremium,
						PremiumPackName = upgrade.Value.PremiumPackName,
						SharedPlaceId = string.IsNullOrWhiteSpace(upgrade.Value.SharedPlaceId) ? null : upgrade.Value.SharedPlaceId,
						IsPremiumPackPurchasable = !upgrade.Value.IsPremium || config.IsPremiumPackEnalbedForPurchase(upgrade.Value.PremiumPackName)
					};

					areaModel.Upgrades.Add(upgradeModel);

					// Non-premium upgrades are marked seen again on every build.
					if (!upgradeModel.IsPremium) {
						upgradeModel.Progress.WasSeen = true;
						upgradeModel.Progress.WasNewSeen = true;
					}
				}

				foreach (KeyValuePair<string, EffectSchema> effect in area.Value.Effects) {
					string effectId = effect.Key;
					areaModel.Effects.Add(new EconomyManager.EffectModel {
						Id = effectId,
						Progress = areaModel.Progress.GetEffectProgress(effectId),
						Config = areaModel.Config.GetEffectConfig(effectId),
						Area = areaModel,
						PremiumPackName = effect.Value.PremiumPackName,
						IsPremiumPackPurchasable = config.IsPremiumPackEnalbedForPurchase(effect.Value.PremiumPackName)
					});
				}

				foreach (KeyValuePair<string, MonumentSchema> monument in area.Value.Monuments) {
					string monumentId = monument.Key;
					areaModel.Monuments.Add(new EconomyManager.MonumentModel {
						Id = monumentId,
						Progress = areaModel.Progress.GetMonumentProgress(monumentId),
						Area = areaModel,
					});
				}
			}
		}

		/// <summary>
		/// Links areas and monuments through their PreviousId fields in both directions, then
		/// rebuilds each collection in chain order, starting from the element with no predecessor.
		/// </summary>
		private void ConnectModels(MapSchema schema)
		{
			foreach (KeyValuePair<string, AreaSchema> area in schema.Areas) {
				EconomyManager.AreaModel areaModel = mapModel.Areas[area.Key];

				if (!string.IsNullOrEmpty(area.Value.PreviousAreaId)) {
					areaModel.PreviousArea = mapModel.Areas[area.Value.PreviousAreaId];
					areaModel.PreviousArea.NextArea = areaModel;
				}

				foreach (KeyValuePair<string, SpotSchema> spot in area.Value.Spots) {
					EconomyManager.SpotModel spotModel = areaModel.Spots[spot.Key];
					// Join keeps only dependant ids that match a spot in the same area, in that
					// area's spot order; ids with no match drop out.
					spotModel.DependantSpots = areaModel.Spots.Join(spot.Value.DependantSpotIds, s => s.Id, id => id, (s, id) => s).ToArray();
					spotModel.IsReskinable = spot.Value.IsReskinable;
				}

				foreach (KeyValuePair<string, MonumentSchema> monument in area.Value.Monuments) {
					EconomyManager.MonumentModel monumentModel = areaModel.Monuments[monument.Key];
					if (!string.IsNullOrEmpty(monument.Value.PreviousMonumentId)) {
						monumentModel.PreviousMonument = areaModel.Monuments[monument.Value.PreviousMonumentId];
						monumentModel.PreviousMonument.NextMonument = monumentModel;
					}

					if (monumentModel.CurrentStatue != null) {
						monumentModel.CurrentStatue.Monument = monumentModel;
					}
				}

				var newMonuments = new IdHashSet<EconomyManager.MonumentModel>();
				// First throws if the area has no monuments; only monuments reachable from the
				// head through NextMonument end up in the new set.
				for (EconomyManager.MonumentModel m = areaModel.Monuments.First(m => m.PreviousMonument == null); m != null; m = m.NextMonument) {
					newMonuments.Add(m);
				}

				areaModel.Monuments = newMonuments;
			}

			// The same rebuild is applied to the areas, which must form one chain from the head.
			var newAreas = new IdHashSet<EconomyManager.AreaModel>();
			for (EconomyManager.AreaModel a = mapModel.Areas.First(a => a.PreviousArea == null); a != null; a = a.NextArea) {
				newAreas.Add(a);
			}

			mapModel.Areas = newAreas;

			// Joins the per-area chains into a single chain across the map; with three areas, the
			// last monument of area 0 links to the first of area 1, and area 1 links to area 2.
			for (int i = 0; i < mapModel.Areas.Count - 1; i++) {
				EconomyManager.MonumentModel lastMonument = mapModel.Areas[i].Monuments.Last();
				lastMonument.NextMonument = mapModel.Areas[i + 1].Monuments.First();
				lastMonument.NextMonument.PreviousMonument = lastMonument;
			}
		}

		/// <summary>
		/// The first PurchasedMonumentsCount monuments across unlocked areas must be purchased;
		/// missing ones are bought again in order, stopping at the first failure. Every stored
		/// statue purchase is then checked against the model.
		/// </summary>
		private void SyncPurchases(Progress progress, Config config, EconomyManager economyManager)
		{
			IEnumerable<EconomyManager.MonumentModel> monuments = mapModel.Areas
				.Where(a => a.IsUnlocked)
				.SelectMany(a => a.Monuments)
				.Take(progress.EconomyProgress.PurchasedMonumentsCount);

			if (!monuments.All(m => m.IsPurchased)) {
				foreach (EconomyManager.MonumentModel monument in monuments.Where(m => !m.IsPurchased)) {
					Logger.Warn($"Monument '{monument}' expected to be already built, restoring...");
					if (!economyManager.TryPurchaseMonument(monument)) {
						Logger.Error($"Failed to sync monument '{monument}' purchase");
						break;
					}

					Logger.Info($"Monument '{monument}' repurchased");
				}
			}

			foreach (string statueId in mapModel.Progress.EconomyProgress.MonumentStatuePurchasedIaps) {
				// Model ids are lowercased before comparison, while stored ids are compared as
				// they are.
				EconomyManager.MonumentStatueModel statueModel = mapModel.MonumentStatues.FirstOrDefault(s => s.Id.ToLower() == statueId);
				if (statueModel == null) {
					Logger.Error("Non existed monument statue id '" + statueId + "' detected in purchases");
				} else if (!statueModel.IsUnlocked) {
					Logger.Warn($"Monument statue '{statueModel}' expected to be already unlocked, restoring...");
					if (!economyManager.TryUnlockMonumentStatue(statueModel)) {
						Logger.Error($"Failed to sync monument statue '{statueModel}' purchase");
					} else {
						Logger.Info($"Monument statue '{statueModel}' repurchased");
					}
				}
			}
		}

		/// <summary>
		/// Runs only if an unlocked area past the third has a built spot. It removes those areas
		/// from progress, recomputes fame and the threshold index from the first three areas, and
		/// sets apology rewards; otherwise it returns false and changes nothing.
		/// </summary>
		private bool TryRevertProgress(Progress progress, Config config, EconomyManager economyManager)
		{
			IEnumerable<EconomyManager.AreaModel> areasToRemove = mapModel.Areas.Skip(3);
			bool sufficient = areasToRemove.Any(a => a.IsUnlocked && a.Spots.Any(s => s.IsBuilt));
			if (!sufficient) {
				return false;
			}

			// For example, a built spot with a map cost of 40 plus a built upgrade with no map
			// entry and a BuildCost of 25 give 65 tickets.
			int ticketCount = areasToRemove.Where(a => a.IsUnlocked).Sum(a => a.Upgrades.Where(u => u.IsBuilt).Sum(u => {
				if (TryGetProgressRevertTicketsCost(config, a.Id, u.Id, out int cost)) {
					return cost;
				}

				return u.BuildCost;
			}) + a.Spots.Where(s => s.IsBuilt).Sum(s => {
				if (TryGetProgressRevertTicketsCost(config, a.Id, s.Id, out int cost)) {
					return cost;
				}

				return s.BuildCost;
			}));

			// Counts unlocked skins beyond the three given free per built spot; a spot with fewer
			// than three unlocked makes the sum smaller.
			int skinCount = areasToRemove.Where(a => a.IsUnlocked).Sum(a => a.Spots.Where(s => s.IsBuilt).Sum(s => s.Skins.Count(sk => sk.IsUnlocked) - 3));
			// Fame is the spot rewards plus SkinUnlockFameReward for each unlocked skin past the
			// third, plus the rewards of built upgrades, over unlocked areas among the first
			// three.
			int fame = mapModel.Areas.Take(3).Where(a => a.IsUnlocked).Sum(a => a.Spots.Where(s => s.IsBuilt).Sum(s =>
				s.FameReward + s.Skins.Where(sk => sk.IsUnlocked).Skip(3).Count() * config.SkinUnlockFameReward
			) + a.Upgrades.Where(u => u.IsBuilt).Sum(u => u.FameReward));

			int reachedIndex = 0;
			int fameLeft = fame;
			// Goals are used up in order; with goals of 100 and 200 and a fame of 250, 150 remains
			// after the first goal and falls short of the second, so the second goal's index is
			// taken. If fame covers every goal, the index stays 0.
			foreach (EconomyManager.ThresholdModel threshold in economyManager.ThresholdIterator(Model)) {
				if (fameLeft < threshold.FameGoal) {
					reachedIndex = threshold.Index;
					break;
				}

				fameLeft -= threshold.FameGoal;
			}

			progress.EconomyProgress.ReachedThresholdIndex = reachedIndex;
			progress.EconomyProgress.Fame = fame;

			// Areas are removed only from the first island entry in progress.
			foreach (string areaId in areasToRemove.Select(a => a.Id).ToArray()) {
				progress.Islands.First().Value.Areas.Remove(areaId);
				progress.IntroducedNewAreas.Remove(areaId);
			}

			// Replaces any earlier apology rewards: seven days of ExtraLives2, given in seconds
			// (604800), plus the ticket total.
			progress.EconomyProgress.ApologizeRewards = new List<ChestBonus>
			{
				new ChestBonus(ChestBonusType.ExtraLives2, (int)TimeSpan.FromDays(7).TotalSeconds),
				new ChestBonus(ChestBonusType.BuildYourIslandTickets, ticketCount)
			};

			if (skinCount != 0) {
				progress.EconomyProgress.ApologizeRewards.Add(new ChestBonus(ChestBonusType.BuildYourIslandSpotSkin, skinCount));
			}

			return true;
		}

		/// <summary>
		/// Returns false with a cost of 0 when either the area or the entity has no entry in the
		/// map.
		/// </summary>
		private static bool TryGetProgressRevertTicketsCost(Config config, string areaId, string entityId, out int cost)
		{
			if (config.ProgressRevertTicketsMap.TryGetValue(areaId, out Dictionary<string, int> areaCosts)) {
				return areaCosts.TryGetValue(entityId, out cost);
			}

			cost = 0;
			return false;
		}

		private enum State
		{
			NotBuilt,
			PendingBuild,
			Building,
			Built
		}
	}
}
