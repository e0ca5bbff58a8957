/*
 * Runs a seasonal purchasable pack inside the island event, storing its state in the island
 * event's progress. TickEvent compares the stored pack with the configured one: it deactivates an
 * expired or replaced pack and activates a new one when the configured range is live and the
 * island level is high enough. Activation replaces all progress, generates the rewards and clears
 * the cached asset check, because the asset folder depends on PackId. Purchased applies the
 * rewards and marks the pack complete. OpenPreviewDialog builds a cloned island with the rewards
 * applied so they can be shown without touching real progress.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Lime;
using static Match.Analytics.StatisticsSchema.Data.EventData;
using Match.BuildYourIsland.IslandMap;
using static Match.Source.Game.CompoundEvent;
using RainbowDash;
using Yuzu;


namespace Match.BuildYourIsland.SeasonalSpecialOffer
{
    public sealed class SeasonalSpecialOffer : CompoundChildEvent
    {
        public readonly BuildYourIsland IslandEvent;
        /// <summary>
        /// Live configuration; Progress keeps its own copies of UnlockRange and PackId taken at
        /// activation, so the two can differ.
        /// </summary>
        public SeasonalSpecialOfferConfig Config => IslandEvent.Config.SeasonalSpecialOffer;

        public SeasonalSpecialOfferProgress Progress
        {
            get => IslandEvent.Progress.SeasonalSpecialOffer;
            private set => IslandEvent.Progress.SeasonalSpecialOffer = value;
        }

        public string PackId => Progress.PackId;
        public string ProductId => Purchases.GetFullSKU(Config.IAPId);
        public Product Product => Product.Products.GetValueOrDefault(ProductId);
        public bool IsApplyPending { get; private set; }
        public List<ChestBonus> Rewards => Progress.Rewards;
        /// <summary>
        /// Taken from progress, not config, so timing stays fixed to the range copied when the pack
        /// was activated.
        /// </summary>
        public override UnlockRange UnlockRange => Progress.UnlockRange;

        public SeasonalSpecialOffer(BuildYourIsland rootEvent) : base(rootEvent)
        {
            IslandEvent = rootEvent;
        }

        public override IEnumerator<object> Init()
        {
            TickEvent();
            yield break;
        }

        /// <summary>
        /// Deactivation is checked before activation so a replaced pack is closed in the same tick
        /// the new one opens. For example, a stored PackId of "A" with a configured "B" first
        /// deactivates "A" and then, if the range and level allow it, activates "B". A matching
        /// PackId never reactivates, so a purchased pack stays purchased.
        /// </summary>
        public void TickEvent()
        {
            if (!IsEnabled())
                return;

            var now = TimeServer.GetTime(false);
            if (IsActiveByProgress())
            {
                if (!UnlockRange.IsEffective(now) || PackId != Config.PackId)
                {
                    Deactivate();
                }
            }

            if (Config.UnlockRange.IsEffective(now) && IslandEvent.EconomyManager.CurrentLevel >= Config.IslandLevelRequirement && PackId != Config.PackId)
            {
                Activate();
            }
        }

        private void Activate()
        {
            // A fresh progress object drops the previous pack's purchase flag and popup progress.
            Progress = new SeasonalSpecialOfferProgress();
            Progress.UnlockRange = Config.UnlockRange;
            Progress.PackId = Config.PackId;
            Progress.Rewards = Config.Rewards.GenerateBonuses(false, false);
            Progress.IsActive = true;
            DataTracking.FireEvent("meta", "island_seasonal_special_offer", PackId, "show", 0, new DataTracking.StatGroup[]
            {
                new DataTracking.StandardStats(),
                new DataTracking.UserStats(),
                new DataTracking.ABTestStats(),
                new DataTracking.BalanceStats(null),
                new DataTracking.FlagStats(),
                new DataTracking.EventStats(Array.Empty<Event>())
            });
            // The cached asset result belongs to the old PackId's folder, so it is cleared to be
            // recomputed.
            isAssetsAvailable = null;
        }

        private void Deactivate()
        {
            Progress.IsActive = false;
        }

        /// <summary>
        /// A purchased pack counts as inactive even while IsActive is still set.
        /// </summary>
        public bool IsActiveByProgress()
        {
            return Progress.IsActive && !Progress.IsPurchased;
        }

        public override bool IsEnabled()
        {
            return IslandEvent.IsEnabled() && Config.Enabled;
        }

        public override bool IsActive()
        {
            // Checks run in order and stop at the first false, so the asset lookup and model
            // lookup happen only when the cheaper progress checks pass.
            return IsEnabled() && IslandEvent.IsActiveByProgress() && IsActiveByProgress() && IsAssetsAvailable() && IslandEvent.TryGetModel(out var _) && UnlockRange.IsEffective(TimeServer.GetTime(false));
        }

        /// <summary>
        /// Cached result of the PromoDialog scene lookup; null means not yet checked for the
        /// current pack.
        /// </summary>
        private bool? isAssetsAvailable;

        public override bool IsAssetsAvailable()
        {
            // The base check is not cached and is repeated on every call.
            if (!base.IsAssetsAvailable())
                return false;

            if (isAssetsAvailable.HasValue)
                return isAssetsAvailable.Value;

            isAssetsAvailable = Node.ResolveScenePath($"{GetFolderPath()}/PromoDialog") != null;
            return isAssetsAvailable.Value;
        }

        public override bool IsCompleted()
        {
            return Progress.IsPurchased;
        }

        public override bool NeedToShowExitConfirmation(City city, int level = -1, int subLevel = -1, int tier = -1, bool turnMade = true)
        {
            return false;
        }

        public override void PopulateEventData(Match.Analytics.StatisticsSchema.Data.EventData.Event data)
        {
        }

        protected override void Disable()
        {
        }

        protected override void UndoDisabling()
        {
        }

        public override TimeSpan GetTimeLeft()
        {
            return UnlockRange.TimeRemaining(TimeServer.GetTime(false));
        }

        protected override void FillDebugOverlay(Action<string> writeLine)
        {
        }

        /// <summary>
        /// Debug menu: one subsection per config file under Testing/IslandSeasonalOfferConfigs,
        /// named by file name without extension.
        /// </summary>
        public override void AddCheats(Section menu)
        {
            Section section = menu.SubSection("SeasonalSpecialOffer");
            section.CheckBox("Enabled", () => Config.Enabled, () => Config.Enabled = !Config.Enabled);
            using (var enumerator = AssetBundle.Current.EnumerateFiles("Testing/IslandSeasonalOfferConfigs").GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    string packConfig = enumerator.Current;
                    string pack = Path.GetFileName(Path.ChangeExtension(packConfig, null));
                    Section pack2 = section.SubSection(pack);
                    pack2.Item("Activate", delegate
                    {
                        using (var stream = AssetBundle.Current.OpenFile(packConfig))
                        {
                            // Result blocks until the lines are read, so the file is loaded before
                            // the config is applied.
                            var lines = GameConfig.ConfigLoader.ReadLinesAsync(stream).Result;
                            GameConfig.ConfigLoader.LoadLines(The.Config, new[] { (pack, lines) }, string.Empty, The.Progress);
                            Config.PackId = pack;
                            // Activates directly, skipping TickEvent's range and island level
                            // checks.
                            Activate();
                        }
                    });
                    pack2.CheckBox("Enable purchases", () => IslandEvent.Config.IsPremiumPackEnalbedForPurchase(pack), () =>
                    {
                        // Toggles the pack's purchase flag, rebuilds the island model and reopens
                        // any visible island map dialog so it shows the change.
                        IslandEvent.Config.PremiumPacksEnabledForPurchase[pack] = !IslandEvent.Config.IsPremiumPackEnalbedForPurchase(pack);
                        IslandEvent.RefreshModel();
                        Dialog.VisibleDialogs.OfType<IslandMapDialog>().FirstOrDefault()?.CheatReopen();
                    });
                }
            }

            section.Item("Reset progress", () =>
            {
                // Replacing progress with an empty one clears the PackId, so the next TickEvent
                // can activate the configured pack again.
                Progress = new SeasonalSpecialOfferProgress();
            });
            // The dialog result holder is created and discarded here.
            section.Item("Open preview map", () => { The.World.Tasks.Add(OpenPreviewDialog(new TaskResult<PreviewIslandMapDialog>(), showManualy: false, runMusicOnShow: false)); });
        }

        /// <summary>
        /// Builds a preview map from a clone of island progress and a preview economy manager, so
        /// cheat unlocks never reach real progress. The map is cut after the furthest area any
        /// reward names, the rewards are applied, and the dialog is stored in dialogResult rather
        /// than returned.
        /// </summary>
        public IEnumerator<object> OpenPreviewDialog(TaskResult<PreviewIslandMapDialog> dialogResult, bool showManualy, bool runMusicOnShow)
        {
            var modelStorage = new ModelStorage();
            var previewProgress = The.Persistence.Clone(IslandEvent.Progress);
            var previewConfig = IslandEvent.Config;
            var economyManager = new PreviewEconomyManager(IslandEvent, previewProgress.EconomyProgress, previewConfig);

            modelStorage.Refresh(previewProgress, previewConfig, economyManager);
            yield return modelStorage.WaitBuildingTask();

            // Starts at the first area and moves forward to the reward area with the highest
            // index; rewards without an AreaId are ignored.
            var latestArea = modelStorage.Model.Areas.First();
            foreach (var reward in Rewards)
            {
                if (reward.AreaId == null)
                    continue;

                var area = modelStorage.Model.Areas[reward.AreaId];
                if (modelStorage.Model.Areas.IndexOf(area) > modelStorage.Model.Areas.IndexOf(latestArea))
                    latestArea = area;
            }

            // Removes every area after the latest one from the first island's progress. For
            // example, with areas A0 to A3 and rewards in A1 and A2, only A3 is removed.
            var lockedArea = latestArea;
            while (lockedArea.NextArea != null)
            {
                previewProgress.Islands.First().Value.Areas.Remove(lockedArea.NextArea.Id);
                lockedArea = lockedArea.NextArea;
            }

            // The model is rebuilt so the removed areas disappear before rewards are resolved
            // against it.
            modelStorage.Refresh(previewProgress, previewConfig, economyManager);
            yield return modelStorage.WaitBuildingTask();

            foreach (var reward in Rewards.Where(r => r.AreaId != null))
            {
                switch (reward.Type)
                {
                    case ChestBonusType.BuildYourIslandSpotSkin:
                        var skinModel = modelStorage.Model.Areas[reward.AreaId].Spots[reward.SpotId].Skins[reward.SkinId];
                        // The skin is unlocked and then equipped unless it is already the spot's
                        // current skin.
                        IslandEvent.CheatUnlockSkin(skinModel, economyManager);
                        if (skinModel.Spot.CurrentSkin != skinModel)
                        {
                            economyManager.UseSpotSkin(skinModel.Spot, skinModel);
                        }

                        break;

                    case ChestBonusType.BuildYourIslandUpgrade:
                        var upgradeModel = modelStorage.Model.Areas[reward.AreaId].Upgrades[reward.UpgradeId];
                        if (!upgradeModel.IsBuilt)
                        {
                            IslandEvent.CheatBuildUpgrade(upgradeModel, economyManager);
                        }

                        if (!upgradeModel.IsActive)
                        {
                            // Upgrades that share with this one are deactivated first so the newly
                            // activated upgrade replaces them.
                            foreach (var sharedUpgrade in upgradeModel.GetSharedUpgrades())
                            {
                                economyManager.TryDeactivateUpgrade(sharedUpgrade);
                            }

                            economyManager.ActivateUpgrade(upgradeModel);
                        }

                        break;

                    case ChestBonusType.BuildYourIslandEffect:
                        var effectModel = modelStorage.Model.Areas[reward.AreaId].Effects[reward.EffectId];
                        if (!effectModel.IsBuilt)
                        {
                            IslandEvent.CheatBuildEffect(effectModel, economyManager);
                        }

                        if (!effectModel.IsActive)
                        {
                            // Any effect already active in the same area is deactivated, leaving
                            // the rewarded effect as the only active one there.
                            foreach (var activeEffect in effectModel.Area.Effects.Where(e => e.IsActive))
                            {
                                economyManager.DeactivateEffect(activeEffect);
                            }

                            economyManager.ActivateEffect(effectModel);
                        }

                        break;
                }
            }

            dialogResult.Value = new PreviewIslandMapDialog(IslandEvent, modelStorage, economyManager, showManualy, runMusicOnShow);
        }

        /// <summary>
        /// Each pack gets its own asset folder, which is why changing PackId invalidates the cached
        /// asset check.
        /// </summary>
        protected override string InternalPath => "SeasonalSpecialOffer/" + PackId;

        /// <summary>The asset folder that all packs share.</summary>
        public string GetCommonFolderPath() => GetFolderPath().Substring(0, GetFolderPath().LastIndexOf('/'));

        public override Match.Badge GetBadge(IMapInternals map)
        {
            return null;
        }

        /// <summary>
        /// Applies the stored rewards, returns that same list, and marks the pack purchased, which
        /// makes IsActiveByProgress false and IsCompleted true. IsApplyPending stays set until
        /// ApplySatisfied is called.
        /// </summary>
        public void Purchased(out List<ChestBonus> rewards)
        {
            Toolbox.Apply(Progress.Rewards);
            rewards = Progress.Rewards;
            Progress.IsPurchased = true;
            IsApplyPending = true;
        }

        public void ApplySatisfied()
        {
            IsApplyPending = false;
        }

        /// <summary>
        /// The two callbacks share globeMusic: entering the island preview stops the current music
        /// with a 0.5 fade and keeps its return value, and leaving replays it on the global map
        /// only if something was stored.
        /// </summary>
        public SeasonalSpecialOfferDialog CreateDialogForGlobalMap(GlobalMap globalMap)
        {
            string globeMusic = null;
            return new SeasonalSpecialOfferDialog(this, false)
            {
                IslandPreviewTransit = () => globeMusic = The.SoundManager.StopMusic(0.5f),
                IslandPreviewExit = () =>
                {
                    if (globeMusic != null)
                    {
                        globalMap.music = The.SoundManager.PlayMusic(globeMusic, true, 1f, 0.5f);
                    }
                },
            };
        }

        public AssetLoader<EventPersistentConfig> GetEventDataLoader()
        {
            // Loaded from the current pack's folder, so each pack supplies its own messages.
            return new AssetLoader<EventPersistentConfig>(GetFolderPath() + "/EventData.json");
        }


        public struct EventPersistentConfig
        {
            [YuzuMember]
            public string BadgeTutorialMessage;

            [YuzuMember]
            public string PreviewMessage;

            [YuzuMember]
            public string ApplyMessage;
        }
    }
}
