/*
 * Fills the start-level dialog for city-map levels from the shared StartLevelDialogData.
 * Initialize first swaps event target items into the level's marbles. It then picks the window,
 * level-number, story-icon, tier and resource-reward animations from the city, the level indices
 * and the tiers, and adds event badges to the icon panel. Last, it wires booster-purchase tracking
 * and the wheel-of-fortune gift handler and hands off to the base initializer. The data field
 * stored at the start is read by the private helpers and by OnPlay, which re-runs the marble swap
 * when a stale event replacement remains.
 */
using System.Collections.Generic;
using Lime;
using Match.ReskinnableCity;
using Match.ScreensAndDialogs.Map;
using System.Linq;


namespace Match.ScreensAndDialogs.StartLevelDialog
{
	public class CityMapStartLevelDialogInitializer : StartLevelDialogInitializer
	{
		public override void Initialize(StartLevelDialogData data)
		{
			// Stored before any helper runs, because ReplaceMarblesByEvents,
			// AddResourceBoosterIfNecessary and OnPlay read the level through this field rather
			// than through a parameter.
			this.data = data;
			data.EventIconList = new EventIconsPanel(data.Root["MultiBadgePreLevel"]);

			// Runs before anything below reads data.Info, so later reads of the level, such as the
			// current tier's resource flags, see it after event items replaced its marbles.
			ReplaceMarblesByEvents();

			// Everest, reef and secret levels each get their own window animation plus a map
			// animation numbered from one, e.g. LevelIndex 4 runs map animation 5. A reef level's
			// animation name joins the city name and the selected branch.
			if (data.City.IsEverest())
			{
				data.Root["Window"].RunAnimation("Everest");
				data.Root["EverestMap/Map"].RunAnimation((data.LevelIndex + 1).ToString());
			}
			else if (data.City.IsReef())
			{
				var branch = data.City.GetSelectedBranch();
				var animation = data.City.ToString() + branch.ToString();
				data.Root["Window"].RunAnimation(animation);
				data.Root[$"{animation}/Map"].RunAnimation((data.LevelIndex + 1).ToString());
			}
			else if (data.IsSecretLevel)
			{
				data.Root["Window"].RunAnimation("SecretArea");
				// Secret levels number the map by the sub-level instead of the level, so
				// SubLevelIndex 0 runs animation 1.
				data.Root["Window/SecretArea/Map"].RunAnimation((data.SubLevelIndex + 1).ToString());
			}
			else
			{
				data.Root["Window"].RunAnimation("Def");
			}

			// Each candidate event decides for itself whether it shows on this dialog, and only
			// the active ones add an icon, in this order.
			var badges = new List<IStartLevelEvent>();
			badges.Add(Backpack.GetSuitableBackpack(data.City));
			badges.Add(The.EventManager.BuildingRush);
			badges.Add(The.EventManager.ActualBingo);
			badges.Add(The.EventManager.TeamTournament);

			foreach (var badge in badges)
			{
				if (badge.IsActiveOnStartLevelDialog(data))
				{
					data.EventIconList.AddIcon(badge.GetStartLevelInfoIcon(data));
				}
			}

			if (data.Info.IsHard)
			{
				data.Root["HardLevel"].Visible = true;
				Toolbox.ApplyHardLevelDecoration(data.Root);
				data.EventIconList.SetColorScheme("HardLevel");

				data.Root["Tier"]["HardLevel"].Visible = true;
				data.Root["Tier"]["HardLevelNum"].Visible = true;
			}

			data.Root["LVLRotation"].RunAnimation("Tier");

			data.HighscoresPanel = new HighscoresPanel(data.City, data.LevelIndex, data.SubLevelIndex, data.Dialog);

			// Streak-event cities and levels with a negative normal tier show a bare number, or
			// the Gummy Olympics title. Other levels get the localized Level or Hard Level word
			// plus the index, e.g. LevelIndex 4 with SubLevelIndex 1 gives 5-2, and SubLevelIndex
			// -1 gives just 5.
			const string tierNumberMarkerId = "LevelNum";
			if (data.City.IsStreakEventCity() || data.NormalLevelTier < 0)
			{
				if (data.Info.IsHard)
				{
					// In the bare-number layout, a hard level's label holds only the localized
					// word, and the separator is made transparent.
					data.Root["HardLevelNum"].Text = "[16347]Hard Level".Localize();
					data.Root["LevelLabelSeparate"].Color = Color4.Transparent;
				}

				if (data.City == City.GummyOlympics)
				{
					data.Root[tierNumberMarkerId].Text = The.EventManager.GummyOlympics.GetLevelTitle(data.LevelIndex);
				}
				else if (data.IsSecretLevel)
				{
					data.Root[tierNumberMarkerId].Text = (data.SubLevelIndex + 1).ToString();
				}
				else
				{
					data.Root[tierNumberMarkerId].Text = (data.LevelIndex + 1).ToString();
				}
			}
			else if (data.Info.IsHard)
			{
				// The hard label carries the number itself here, so the tier's own LevelNum is
				// hidden to avoid showing it twice.
				data.Root["Tier"]["LevelNum"].Visible = false;
				data.Root["HardLevelNum"].Text = "[16347]Hard Level".Localize() + " " +
				                                (data.SubLevelIndex < 0 ? (data.LevelIndex + 1).ToString()
					                                : $"{data.LevelIndex + 1}-{data.SubLevelIndex + 1}");
			}
			else
			{
				data.Root[tierNumberMarkerId].Text = "[333]Level".Localize() + " " +
				                                     (data.SubLevelIndex < 0 ? (data.LevelIndex + 1).ToString()
					                                     : $"{data.LevelIndex + 1}-{data.SubLevelIndex + 1}");
			}

			((IText)data.Root["HardLevelNum"]).OverflowMode = TextOverflowMode.Ellipsis;
			((IText)data.Root[tierNumberMarkerId]).OverflowMode = TextOverflowMode.Ellipsis;

			// A null DailyEventSymbol runs None, and any other value runs Symbol.
			data.Root["DailyEventIcon"].RunAnimation(data.DailyEventSymbol == null ? "None" : "Symbol");

			string collectibleIconAnimation = null;
			// Starts from the path already in data, so a collectible can still show when the
			// key-tier block below is skipped.
			string collectibleIconTexturePath = data.CollectibleIconTexturePath;

			// Story icons are picked only for a key tier of 0 to 2 that is not below the normal
			// tier. For example, KeyTier 1 with NormalLevelTier 2 skips the whole block.
			if (data.KeyTier >= 0 && data.KeyTier < 3 && data.KeyTier >= data.NormalLevelTier)
			{
				ResourceBuildingDesc configResourceBuidling = null;
				var isResourceBuildingConstructed = false;

				int resourceBuildingId = GetResourceBuildingIdForLevel(data.LevelIndex);
				if (resourceBuildingId >= 0)
				{
					var cityData = The.Progress.GetCityData(data.City);
					// A resource building counts as built only if its index is inside the progress
					// list and that entry is AlreadyBuilt. An index past the end counts as not
					// built, yet the config entry is still read.
					isResourceBuildingConstructed = resourceBuildingId < cityData.ResourceBuildings.Count &&
					                                cityData.ResourceBuildings[resourceBuildingId]
						                                .AlreadyBuilt;
					configResourceBuidling = CityTools.GetConfig(data.City).ResourceBuildings[resourceBuildingId];
				}

				var collectibleIconInfo = data.CollectibleIconInfo;
				var collectibleIcon = collectibleIconInfo?.Item1;
				var collectibleTexturePath = collectibleIconInfo?.Item2;

				// The branches are checked in order and the first match wins: unbuilt resource
				// buildings of known types, then story-icon metadata, then fixed ten-level ranges
				// per city (e.g. Tokyo LevelIndex 25 gives GemShard), and last the icon name from
				// data. The exchange and green-gem branches can leave the animation null, which
				// still stops later branches.
				if (!isResourceBuildingConstructed && (IsResourceExchangeLevel(data.LevelIndex)
				                                       || configResourceBuidling != null &&
				                                       configResourceBuidling.SpecificType ==
				                                       ResourceBuildingType.ResourceExchange))
				{
					if (!The.Progress.IsResourceExchangeBuildingConstructed() && !The.Progress.IsPurchased("AbilityResourceExchange")
					) collectibleIconAnimation = "ExchangeMarket";
				}
				else if (!isResourceBuildingConstructed
				         && configResourceBuidling != null
				         && configResourceBuidling.SpecificType == ResourceBuildingType.Casino
				) {
					collectibleIconAnimation = "SlotMachine";
				}
				else if (!isResourceBuildingConstructed
				         && configResourceBuidling != null
				         && configResourceBuidling.SpecificType == ResourceBuildingType.GreenGemFactory
				) {
					if (!The.Progress.IsGreenGemFactoryConstructed()) collectibleIconAnimation = "GreenGem";
				}
				else if (!isResourceBuildingConstructed
				         && configResourceBuidling != null
				         && data.City == City.Tokyo
				         && (configResourceBuidling.SpecificType == ResourceBuildingType.UnderMaintenance || configResourceBuidling.SpecificType == ResourceBuildingType.MemoryGame)
				) {
					collectibleIconAnimation = "SlotMachine";
				}
				else if (!isResourceBuildingConstructed && configResourceBuidling != null)
				{
					collectibleIconAnimation = "ResourceBuilding";
				}
				else if (data.City.HasStoryIconTexturePathInMetadata())
				{
					// Only the texture path is taken here and the animation stays null. A null
					// Item2 clears the path read from data.CollectibleIconTexturePath.
					collectibleIconTexturePath = collectibleTexturePath;
				}
				else if (data.City == City.Tokyo && data.LevelIndex >= 10 && data.LevelIndex < 20)
				{
					collectibleIconAnimation = "Dozer";
				}
				else if (data.City == City.Tokyo && data.LevelIndex >= 20 && data.LevelIndex < 30)
				{
					collectibleIconAnimation = "GemShard";
				}
				else if (data.City == City.Tokyo && data.LevelIndex >= 110 && data.LevelIndex < 120 && The.Progress.TokyoRobotDogRewardPending)
				{
					collectibleIconAnimation = "RobotDetailNew";
				}
				else if (data.City == City.Tokyo && data.LevelIndex >= 60 && data.LevelIndex < 70)
				{
					collectibleIconAnimation = "TrainWagonNew";
				}
				else if (data.City == City.SanFrancisco && data.LevelIndex < 10)
				{
					// Each San Francisco range picks between two asset names by
					// UseNewSanFrancisco.
					collectibleIconAnimation = CityExtensions.UseNewSanFrancisco ? "PaintBankNew" : "PaintBank";
				}
				else if (data.City == City.SanFrancisco && data.LevelIndex >= 20 && data.LevelIndex < 30)
				{
					collectibleIconAnimation = CityExtensions.UseNewSanFrancisco ? "GasTankNew" : "GasTank";
				}
				else if (data.City == City.SanFrancisco && data.LevelIndex >= 50 && data.LevelIndex < 60)
				{
					collectibleIconAnimation = CityExtensions.UseNewSanFrancisco ? "AirTankNew" : "AirTank";
				}
				else if (data.City == City.SanFrancisco && data.LevelIndex >= 70 && data.LevelIndex < 80)
				{
					collectibleIconAnimation = CityExtensions.UseNewSanFrancisco ? "GoldKeyNew" : "GoldKey";
				}
				else if (data.City == City.SanFrancisco && data.LevelIndex >= 100 && data.LevelIndex < 110)
				{
					collectibleIconAnimation = CityExtensions.UseNewSanFrancisco ? "PipeNew" : "Pipe";
				}
				else if (collectibleIcon != null)
				{
					collectibleIconAnimation = collectibleIcon;
				}
			}
			
			// A collectible is shown when either an animation name or a texture path was found.
			// When both are set, the texture path wins below.
			data.IsCollectiblePresent = collectibleIconAnimation != null || collectibleIconTexturePath != null;

			if (data.IsCollectiblePresent)
			{
				// The StoryIcon tier animation is one-based, e.g. KeyTier 0 runs Tier1.
				data.Root["StoryIcon"].RunAnimation("Tier" + (data.KeyTier + 1));
				if (collectibleIconTexturePath != null)
				{
					data.Root["StoryIconType/Icon"].Sprite = new SerializableSprite(collectibleIconTexturePath);
				}
				else if (!data.Root["StoryIconType"].TryRunAnimation(collectibleIconAnimation))
				{
					Logger.Write(LogLevel.Error,
						"(StartLevelDialog) Couldn't find story icon " + collectibleIconAnimation + " in scene");
				}
			}
			else
			{
				if (data.KeyTier != -1)
				{
					// The logged level uses zero-based indices, e.g. 4-1, unlike the one-based
					// label shown to the player.
					string level = data.SubLevelIndex < 0 ? data.LevelIndex.ToString() : $"{data.LevelIndex.ToString()}-{data.SubLevelIndex.ToString()}";
					Logger.Warn("(StartLevelDialog) Story icon not set for level {0}", level);
				}

				data.Root["StoryIcon"].RunAnimation("None");
			}

			if (!data.City.IsStreakEventCity() && !data.City.IsSingleTierCity() && !data.IsSecretLevel)
			{
				var coinsConfig = The.Config.CityCoinsConfig.GetCoinsConfig(data.City);

				for (int tier = 0; tier < 3; tier++)
				{
					// Each tier's gold stack animation is that tier's coin count divided by ten
					// and clamped to 1..6, e.g. 30 coins gives 3 and 120 coins gives 6.
					data.Root["Tier/Gold" + (tier + 1)].TryRunAnimation(Mathf.Clamp(coinsConfig[tier] / 10, 1, 6).ToString());
				}

				// Tiers 0 to 2 map to Tier01 through Tier03, and any value other than those and -1
				// runs TierReplay. For -1, the SO variant also lights the first story-icon tier
				// when the key tier is 0 and the level is not completed.
				switch (data.NormalLevelTier)
				{
					case -1:
						if (data.KeyTier == 0 && !data.City.Data(The.Progress).IsLevelCompleted(data.LevelIndex))
						{
							data.Root["StoryIcon"].RunAnimation("Tier1");
							data.Root["Tier"].RunAnimation(data.Info.IsHard ? "Tier00HardLevelSO" : "Tier00SO");
						}
						else
						{
							data.Root["Tier"].RunAnimation(data.Info.IsHard ? "Tier00HardLevel" : "Tier00");
						}

						break;
					case 0:
						data.Root["Tier"].RunAnimation("Tier01");
						break;
					case 1:
						data.Root["Tier"].RunAnimation("Tier02");
						break;
					case 2:
						data.Root["Tier"].RunAnimation("Tier03");
						break;
					default:
						data.Root["Tier"].RunAnimation("TierReplay");
						break;
				}

				var hasRewardPanel = false;
				for (int tier = 0; tier < 3; tier++)
				{
					var rewardsCount = 0;
					LevelInfo levelInfo =
						(data.NormalLevelTier == tier) ? data.Info : GetLevelInfo(data.Levels, data.LevelIndex, data.SubLevelIndex, tier);

					var widget = data.Root[$"ResRewardTier{tier + 1:00}"];
					if (levelInfo.HasTechResource)
					{
						++rewardsCount;
						// Slots fill left to right in Tech, Science, Art order. A level with only
						// Science and Art puts them in Res01 and Res02 and runs Res2 on the tier
						// widget.
						widget["Res0" + rewardsCount].RunAnimation("Tech");
					}

					if (levelInfo.HasScienceResource)
					{
						++rewardsCount;
						widget["Res0" + rewardsCount].RunAnimation("Science");
					}

					if (levelInfo.HasArtResource)
					{
						++rewardsCount;
						widget["Res0" + rewardsCount].RunAnimation("Art");
					}

					if (rewardsCount > 0)
					{
						widget.RunAnimation("Res" + rewardsCount);
					}
					else
					{
						widget.RunAnimation("None");
					}

					if (rewardsCount > 0)
					{
						hasRewardPanel = true;
					}
				}

				// The resource booster badge is considered only if at least one tier offers a
				// resource reward.
				if (hasRewardPanel)
				{
					AddResourceBoosterIfNecessary();
				}
			}
			else if (data.City.IsReef())
			{
				var branch = data.City.GetSelectedBranch();
				data.Root["Tier"].RunAnimation(data.City.ToString() + branch.ToString());
			}
			else if (data.City.IsWeekendGetawayCity())
			{
				SetupWeekendGetawayUI();
			}
			else if (data.IsSecretLevel)
			{
				data.Root["Tier"].RunAnimation("SecretArea");
			}
			else if (data.City.IsMutableCity())
			{
				var config = ReskinnableCityConfig.GetConfig(data.City);
				if (!config.IsUnknown && !config.StartLevelAnimation.IsNullOrWhiteSpace())
				{
					data.Root["Tier"].RunAnimation(config.StartLevelAnimation);
				}
				else
				{
					data.Root["Tier"].RunAnimation(data.Info.IsHard ? "ChallengeHard": "Challenge");
				}
			}
			else
			{
				data.Root["Tier"].RunAnimation(data.Info.IsHard ? "ChallengeHard": "Challenge");
			}

			// On EverestMain with ShowGoldWithLockedTiers, completed levels below a threshold run
			// NoTier. With fewer keys than NumKBForTiersUnlock, the threshold is
			// (NumKBForTiersUnlock - 1) * 10, e.g. 3 required and 1 owned gives 20, covering
			// completed levels 0 to 19. With enough keys the threshold stays 0.
			if (data.City == City.EverestMain && The.Config.ShowGoldWithLockedTiers)
			{
				var minLevelIndexWithCoins = 0;
				var minKeysCountForCoins = The.Config.NumKBForTiersUnlock;
				// Counts only the key buildings whose entry is true.
				var keys = data.City.Data(The.Progress).KeyBuildings.Count(b => b);
				if (keys < minKeysCountForCoins)
				{
					minLevelIndexWithCoins = (minKeysCountForCoins - 1) * 10;
				}

				if (data.LevelIndex < minLevelIndexWithCoins
				    && data.City.Data(The.Progress).IsLevelCompleted(data.LevelIndex))
				{
					data.Root["Tier"].RunAnimation("NoTier");
				}
			}

			// The tracked level label is one-based with an optional sub-level, e.g. 5-2, matching
			// the visible label. The gold purchase event is sent after it.
			data.SendDataTrackingBoosterPurchaseEvent = (dataTrackingName, numItems, price) =>
			{
				DataTracking.FireEventBuyPowerup(
					price,
					dataTrackingName,
					numItems,
					"prelevel",
					data.City,
					(data.LevelIndex + 1) + (data.SubLevelIndex >= 0 ? "-" + (data.SubLevelIndex + 1) : ""),
					data.NormalLevelTier,
					data.SurpriseReward,
					data.Info.Hash
				);

				SendPurchasedForGoldEvent(dataTrackingName);
			};

			// The static event holds this initializer until the handler is removed, as
			// EocTournamentStartLevelDialog.Close does for its own initializer.
			WheelOfFortuneFree.OnBoosterGifted += OnWheelOfFortuneUsed;
			
			// Called last, so the base sees every field set above.
			base.Initialize(data);
		}

		/// <summary>
		/// Sums ResourceBoosterAmount as a fraction over all resource-booster events and shows it
		/// as a floored percentage badge, e.g. 0.25 plus 0.5 gives +75%. A total of zero or below
		/// adds nothing.
		/// </summary>
		void AddResourceBoosterIfNecessary()
		{
			float resourceBoosterAmount = 0;
			foreach (var resourceBoosterEvent in The.EventManager.Events.OfType<IResourceBoosterEvent>())
			{
				resourceBoosterAmount += resourceBoosterEvent.ResourceBoosterAmount;
			}

			if (resourceBoosterAmount <= 0) return;
			var resourceBooster = Node.Load<Widget>("Shell/ResourceBooster/StartLevelBadge");
			resourceBooster.Find<RichText>("Counter").Text = string.Format("[]+{0}%", (resourceBoosterAmount * 100).Floor().Localize("N0")).Localize();
			data.EventIconList.AddIcon(resourceBooster);
			resourceBooster.RunAnimation("Start");
		}
		
		/// <summary>
		/// Collects target items of events that do not replace items here but are still marked as
		/// marble replacements in the level, then drops any item a replacing event still claims. If
		/// any remain, the level is restored and the swap re-run, so only current replacements
		/// stay.
		/// </summary>
		protected override void OnPlay()
		{
			var itemsToFix = new HashSet<ItemKind>();
			foreach (var eventManager in The.EventManager.GetBoardOverriderEvents())
			{
				if (!eventManager.ShouldReplaceItems(data.Info, data.NormalLevelTier) &&
				eventManager.TryGetTargetItem(out var targetItem) &&
				data.Info.IsMarbleReplacement(targetItem)) {
					itemsToFix.Add(targetItem);
				}
			}

			foreach (var eventManager in The.EventManager.GetBoardOverriderEvents())
			{
				if (eventManager.ShouldReplaceItems(data.Info, data.NormalLevelTier) &&
				eventManager.TryGetTargetItem(out var targetItem)) {
					itemsToFix.Remove(targetItem);
				}
			}

			if (itemsToFix.Count > 0) {
				// ReplaceMarblesByEvents runs right after, so the events that still want
				// replacement apply again on the restored info.
				data.Info?.RestoreOriginalInfo();
				ReplaceMarblesByEvents();
			}
			
			base.OnPlay();
		}

		/// <summary>
		/// Gathers target items from board-overrider events that want replacement for this level
		/// and tier, and passes them to ReplaceMarbles in one call. Events without a target are
		/// skipped, and with no items the level is left untouched.
		/// </summary>
		void ReplaceMarblesByEvents()
		{
			var itemsToReplace = new List<ItemKind>();
			foreach (var eventManager in The.EventManager.GetBoardOverriderEvents())
			{
				if (eventManager.ShouldReplaceItems(data.Info, data.NormalLevelTier) &&
				    eventManager.TryGetTargetItem(out var targetItem))
					itemsToReplace.Add(targetItem);
			}

			if (!itemsToReplace.IsNullOrEmpty())
				data.Info.ReplaceMarbles(itemsToReplace);
		}
	}
}
