/*
 * Drives the map's cross-promotion button, seasonal skins, child-dialog hooks and the
 * resource-hint search. The button is driven by one tagged task on Root that polls each frame
 * whether the map is the top dialog. Skins are cloned into every "SkinContainer" widget, and the
 * markers of each container are linked to the skin's "Trigger" animator. Resource locations come
 * from the city's secondary levels and from source objects registered through the
 * Add*ResourceLocation methods. The sources are evaluated lazily, so each hint search sees current
 * progress.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Lime;
using Match.BuildYourIsland.TicketMania;
using Match.Components;
using static Match.DataTracking;
using Match.ExtraLives;
using Match.ScreensAndDialogs.Map.Offers;
using TravelMatch.Types;
using TravelMatch.Types.Sam;
using City = Match.City;
using Console = System.Console;
using Task = Lime.Task;

namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// Represents map.
	/// </summary>
	public partial class Map : AsyncDialog, IMapInternals, ICameraSettings, IIslandBadgeHandler
	{
		/// <summary>
		/// Waits for timeout first, then polls once per frame. It shows the button when the map
		/// becomes top, or when ccsRefresh is set while the map is top. It hides the button when
		/// the map stops being top, and it ends once the promotion is disabled.
		/// </summary>
		private IEnumerator<object> CcsUpdateTask(float timeout)
		{
			var prevIsTop = false;
			yield return timeout;
			while (true)
			{
				if (!BFGCCS.IsBFGCrossPromotionEnabled())
				{
					yield break;
				}
				
				var isTopNow = IsTopDialog() && !ccsForceHide && cityData.ArrivalShown;
				
				// && binds tighter than ||, so this reads (isTopNow && !prevIsTop) || (ccsRefresh
				// && isTopNow). A refresh requested while the map is not top stays pending until
				// the map is top again.
				if (isTopNow && !prevIsTop || ccsRefresh && isTopNow)
				{
					ShowCcsButton();
					ccsRefresh = false;
				}
				else if (!isTopNow && prevIsTop)
				{
					HideCcsButton();
				}

				prevIsTop = isTopNow;
				yield return 0;
			}
		}

		/// <summary>
		/// Worked offsets: the base is (25, 120). Portrait adds 140, giving y 260, and the two
		/// device checks add 40 more for y 300. In landscape on those devices, NotchOffset is added
		/// to x instead.
		/// </summary>
		private void ShowCcsButton()
		{
			if (!BFGCCS.IsBFGCrossPromotionEnabled()) return;
			var xOffset = 25f;
			var yOffset = 120;
			if (The.Application.IsPortraitOrientation)
			{
				yOffset += 140;
				if (Toolbox.IsIPhoneX() || Toolbox.IsIPhone14())
				{
					yOffset += 40;
				}
			}
			else if (Toolbox.IsIPhoneX() || Toolbox.IsIPhone14())
			{
				xOffset += Toolbox.NotchOffset;
			}
			BFGCCS.ShowButton(BFGCCS.Location.BottomLeft, 14, "map", new Vector2(xOffset, yOffset));
		}

		private void HideCcsButton()
		{
			BFGCCS.HideButton();
		}

		/// <summary>
		/// Removes any running task with the same tag first, so only one polling task exists. If
		/// one was replaced, the new task starts with no delay, otherwise its first yield waits 1.
		/// </summary>
		private void AddCcsButton()
		{
			var removed = RemoveCcsButton();
			Root.Tasks.Add(CcsUpdateTask(removed ? 0 : 1), CcsUpdateTaskTag);
		}

		/// <summary>
		/// Returns whether a tagged task was running. It hides the button in both cases.
		/// </summary>
		private bool RemoveCcsButton()
		{
			var hadTask = Root.Tasks.Any(t => t.Tag != null && t.Tag.Equals(CcsUpdateTaskTag));
			if (hadTask)
			{
				Root.Tasks.StopByTag(CcsUpdateTaskTag);
			}
			HideCcsButton();
			return hadTask;
		}

		/// <summary>
		/// Loads the scene once and clones it into each container. Taking absolute scale values
		/// undoes any mirroring of the container, so the skin is not drawn flipped. Each container
		/// marker whose Id also exists in the skin's default animation gets a key at the container
		/// marker's frame, so playing the container drives the skin to that marker.
		/// </summary>
		protected void SetupMapSkin(string scenePath)
		{
			Node skin = Node.Load(scenePath);
			foreach (var skinContainer in map.Descendants.OfType<Widget>().Where(i => i.Id == "SkinContainer"))
			{
				skinContainer.Scale = new Vector2(Mathf.Abs(skinContainer.Scale.X), Mathf.Abs(skinContainer.Scale.Y));
				skinContainer.Visible = true;
				var widget = skin.DeepCloneFast<Widget>();
				widget.PushToNode(skinContainer);

				var animator = widget.Animators["Trigger"] as Animator<string>;
				foreach (var marker in skinContainer.DefaultAnimation.Markers)
				{
					if (widget.DefaultAnimation.Markers.FindIndex(m => m.Id == marker.Id) != -1)
					{
						animator.Keys.Add(marker.Frame, marker.Id);
					}
				}
			}
		}

		protected void SetupRandomMapSkin(string[] scenePaths)
		{
			SetupMapSkin(scenePaths.Random());
		}

		/// <summary>
		/// The first enabled skin in this order wins. An enabled Halloween skin stops the chain
		/// even in Halloween2018, so that city gets no skin.
		/// </summary>
		protected virtual void ApplyMapSkin()
		{
			if (Toolbox.IsSkinEnabled(Skins.Christmas))
			{
				SetupMapSkin("Shell/Skins/ChristmasSkin");
			}
			else if (Toolbox.IsSkinEnabled(Skins.Halloween))
			{
				if (city != City.Halloween2018)
				{
					SetupMapSkin("Shell/Skins/HalloweenSkin");
				}
			}
			else if (Toolbox.IsSkinEnabled(Skins.HalloweenMuertos))
			{
				// One of the two scenes is picked at random, and the same scene is applied to
				// every container.
				SetupRandomMapSkin(new[] {"Shell/Skins/HalloweenMuertosSkin01","Shell/Skins/HalloweenMuertosSkin02"});
			}
			else if (Toolbox.IsSkinEnabled(Skins.Easter))
			{
				SetupMapSkin("Shell/Skins/EasterSkin");
			}
			else if (Toolbox.IsSkinEnabled(Skins.Birthday))
			{
				SetupRandomMapSkin(new[] { "Shell/Skins/BirthdaySkin01" });
			}
		}

		protected override bool NeedToConsiderHomeBar(bool portrait) => true;

		/// <summary>
		/// Treats the panel as visible while its global X is left of the world's right edge. It
		/// runs Open or Close only on a change. Because isVisible starts false, a panel already on
		/// screen gets Open on the first frame.
		/// </summary>
		private IEnumerator<object> GoalsListVisibilityWatcher()
		{
			var panel = Root["GlobalGoals"];
			var isVisible = false;
			while (true)
			{
				var visibleNow = panel.GlobalPosition.X < The.World.Size.X;
				if (isVisible != visibleNow)
				{
					isVisible = visibleNow;
					if (isVisible)
					{
						panel.RunAnimation("Open");
					}
					else
					{
						panel.RunAnimation("Close");
					}
				}

				yield return null;
			}
		}

		public override GoldBar GetGoldBar()
		{
			var collectFX = GetCollectFXGroup(FlyResourceType.Gold);
			return new GoldBar
			{
				Icon = collectFX,
				AmountUpdater = amount => scoreGold.Set(amount, false),
				ItemDeliveryHandler = () =>
				{
					// Skips the animation while it is running, so rapid deliveries do not restart
					// "Collected" from the start.
					if (!collectFX.DefaultAnimation.IsRunning) collectFX.RunAnimation("Collected");
				}
			};
		}

		/// <inheritdoc />
		void IMapInternals.OnDialogShown(Dialog dialog)
		{
			// Promotion for Tournament is shown as a modal dialog during the livesComponent.window animation, so restricted regions
			// are still enabled at the time ShowMap is called, this way we need to wait a bit to remove the restrictions
			if (!(dialog is PromoEoCTournament))
			{
				livesComponent.RemoveDisplayRestrictions();

				if (The.EventManager.LiveOpsLite.IsActive())
				{
					The.Progress.LiveOpsLiteProgress.AttractionAnimationShown = true;
				}
			}

			// Remembers the child dialog, stops positional sounds and halves the music volume.
			// OnDialogClosed restores sounds and full volume.
			ChildDialog = dialog;
			TogglePositionalSounds(false);
			cityMusic.Volume = .5f;
		}

		/// <summary>
		/// Prevent map from re-showing child dialogs, useful mostly for custom dialogs that manage their own countdown.
		/// </summary>
		public void SuspendCityFlow()
		{
			cityFlowManager.SuspendFlow();
		}

		/// <inheritdoc />
		void IMapInternals.OnDialogClosed()
		{
			// Re-reads lives first, then resumes the city flow that SuspendCityFlow may have
			// paused.
			livesComponent.LivesChanged();
			cityFlowManager.ResumeFlow();
			TogglePositionalSounds(true);
			cityMusic.Volume = 1.0f;
		}

		/// <inheritdoc />
		void IMapInternals.AddTask(IEnumerator<object> taskEnumerator, object tag)
		{
			Root.Tasks.Add(taskEnumerator, tag);
		}

		/// <inheritdoc />
		void IMapInternals.RefreshMoneyAndResources()
		{
			RefreshMoneyAndResourcesAnimated();
		}

		/// <inheritdoc />
		void IMapInternals.OnPromoOkButtonPressed()
		{
		}

		/// <summary>
		/// None maps to Gold. Any type not listed, such as Casino, throws.
		/// </summary>
		public FlyResourceType ResBuildingTypeToFlyResType(ResourceBuildingType resBuildingType)
		{
			switch (resBuildingType)
			{
				case ResourceBuildingType.Art:
					return FlyResourceType.Art;
				case ResourceBuildingType.Science:
					return FlyResourceType.Science;
				case ResourceBuildingType.Industrial:
					return FlyResourceType.Tech;
				case ResourceBuildingType.GreenGemFactory:
					return FlyResourceType.GreenGem;
				case ResourceBuildingType.None:
					return FlyResourceType.Gold;
				default:
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Reconciles a Tokyo resource building's config entry and saved type with the config
		/// flags. The saved type changes only when it equals the type being replaced. Example: with
		/// casino disabled and MemoryGameEnabled false, one call moves Casino to MemoryGame and
		/// then to UnderMaintenance.
		/// </summary>
		private void SetupMemoryGame(int id)
		{
			var desc = cityConfig.ResourceBuildings[id];
			if (city == City.Tokyo && desc.SpecificType == ResourceBuildingType.Casino && !The.Config.CasinoEnabledInTokyo)
			{
				desc.SpecificType = ResourceBuildingType.MemoryGame;
				if (cityData.ResourceBuildings[id].Type == ResourceBuildingType.Casino)
				{
					cityData.ResourceBuildings[id].Type = ResourceBuildingType.MemoryGame;
				}
			}

			if (city == City.Tokyo && desc.SpecificType == ResourceBuildingType.MemoryGame && The.Config.MemoryGameEnabled == false)
			{
				desc.SpecificType = ResourceBuildingType.UnderMaintenance;
				if (cityData.ResourceBuildings[id].Type == ResourceBuildingType.MemoryGame)
				{
					cityData.ResourceBuildings[id].Type = ResourceBuildingType.UnderMaintenance;
				}
			}

			if (city == City.Tokyo && desc.SpecificType == ResourceBuildingType.UnderMaintenance && The.Config.MemoryGameEnabled)
			{
				desc.SpecificType = ResourceBuildingType.MemoryGame;
				if (cityData.ResourceBuildings[id].Type == ResourceBuildingType.UnderMaintenance)
				{
					cityData.ResourceBuildings[id].Type = ResourceBuildingType.MemoryGame;
				}
			}

			// Covers a config entry that is already MemoryGame while the saved data still says
			// UnderMaintenance, which the block above does not reach.
			if (city == City.Tokyo && desc.SpecificType == ResourceBuildingType.MemoryGame && The.Config.MemoryGameEnabled && cityData.ResourceBuildings[id].Type == ResourceBuildingType.UnderMaintenance)
			{
				cityData.ResourceBuildings[id].Type = ResourceBuildingType.MemoryGame;
			}
		}

		private void TogglePositionalSounds(bool start)
		{
			// The set of positional sounds may be null; then there is nothing to start or stop.
			if (positionalSounds != null)
			{
				foreach (var sound in positionalSounds)
				{
					if (start)
						sound.Start();
					else
						sound.Stop();
				}
			}
		}

		/// <summary>
		/// Spots with no required resources are treated as gift boxes. The branch is looked up by
		/// the zero-based level, defaulting to 0, while the tuple holds the one-based level.
		/// Example: Level 5 looks up key 4.
		/// </summary>
		public List<(int level, int branch)> GetGiftBoxLevelBranches()
		{
			var boxesList = new List<(int level, int branch)>();
			// Try to find gift box offers, special case, no need to check for any other features of Offer
			foreach (var offer in cityConfig.Spots)
			{
				if (!offer.RequiredResources.Any())
				{
					if (branches.ContainsKey(offer.Level - 1))
					{
						var spot = (offer.Level, branches[offer.Level - 1]);
						boxesList.Add(spot);
					}
					else
					{
						boxesList.Add((offer.Level, 0));
					}
				}
			}
			return boxesList;
		}

		protected virtual bool ShouldOpenWithCutsceneAnimation => Camera.CameraTargetWidget != null;
		public bool IsHidden => isHidden;


		/// <summary>
		/// First throws if no ExtraLives badge belongs to this active event, so such a badge must
		/// already be registered.
		/// </summary>
		public void ShowExtraLivesBadgeForcefullyIfPossible(ExtraLives.ExtraLives @event)
		{
			if (@event.IsActive())
			{
				badgeManager.Badges.OfType<ExtraLives.Badge>().First(b => b.@event == @event).RequestShowImmediately();
			}
		}

		/// <summary>
		/// Toggles only open bubbles, so every bubble ends up closed.
		/// </summary>
		protected void CloseAllCollectibleBubbles()
		{
			foreach (var basicCollectible in basicCollectibles)
			{
				if (basicCollectible.IsBubbleVisible)
				{
					basicCollectible.ToggleBubble();
				}
			}
		}

		/// <summary>
		/// Hides only the root and sets the flag; ShowHiddenMap undoes it.
		/// </summary>
		public void HideMap()
		{
			Root.Visible = false;
			isHidden = true;
		}

		public void ShowHiddenMap()
		{
			// Does nothing unless HideMap was called earlier.
			if (!isHidden) return;
			isHidden = false;
			
			// A map that closed, or is closing, while hidden is reopened rather than just made
			// visible.
			if (closing || IsClosed)
			{
				ReopenClosedMap();
			}
			else
			{
				Root.Visible = true;
			}
		}

		public bool IsClosingOrClosed => closing || IsClosed;

		/// <summary>
		/// Groups tags into statistics types: the citizen, offer and collectible tags give HTL,
		/// Card gives HH, and Box and CitizenGift give Spot. Any other tag throws.
		/// </summary>
		public DataTracking.ResourceLocationType ConvertResourceLocationTagToType(ResourceLocationTag tag)
		{
			switch (tag)
			{
				case ResourceLocationTag.LockedCitizen:
				case ResourceLocationTag.Citizen:
				case ResourceLocationTag.UniqueCitizen:
				case ResourceLocationTag.Offer:
				case ResourceLocationTag.Collectible:
					return DataTracking.ResourceLocationType.HTL;
				case ResourceLocationTag.Card:
					return DataTracking.ResourceLocationType.HH;
				case ResourceLocationTag.Box:
				case ResourceLocationTag.CitizenGift:
					return DataTracking.ResourceLocationType.Spot;
				default:
					throw new ArgumentException($"Unknown resource location tag {tag}", "tag");
			}
		}
		/// <summary>
		/// A location whose availability is checked each time TryGetLocation runs, through the
		/// delegate kept in extraResourceLocations.
		/// </summary>
		class ExtraResourceLocationSource
		{
			public int level;
			public string id;
			public Map owner;
			public ResourceLocationTag tag;
			public string uniqueMessage;
			public Resources gives;
			public Widget scene;
			public int levelId;

			public bool TryGetLocation(out ResourceLocation result)
			{
				var branches = owner.branches;
				// The branch is looked up with levelId (level - 1), defaulting to 0, while
				// completion below is checked with level itself.
				if (!(branches.TryGetValue(levelId, out var branch))) { branch = 0; }
				// Not available until that level is completed, nor once the secondary level with
				// this id is activated.
				if (!(owner.cityData.IsLevelCompleted(level, branch)))
				{
					result = default(ResourceLocation);
					return false;
				}
				else if (owner.cityData.IsSecondaryLevelActivated(id))
				{
					result = default(ResourceLocation);
					return false;
				}
				else
				{
					result = new ResourceLocation {
						Tag = tag,
						Id = $"{level}:{id}",
						CameraTarget = owner.TryFindCameraTarget(scene),
						LocationRoot = scene,
						Resources = gives,
						FinalTag = tag,
						UniqueLocationMessage = uniqueMessage,
						DataForStatistics = new DataTracking.ResourceEntityLocation {
							Level = level,
							Type = owner.ConvertResourceLocationTagToType(tag)
						}
					};
					return true;
				}
			}
		}

		/// <summary>
		/// A collectible location that needs its base level completed and the available callback to
		/// return true.
		/// </summary>
		class CollectibleResourceLocationSource
		{
			public int baseLevel;
			public Func<bool> available;
			public ResourceLocationTag tag;
			public Resources gives;
			public Map owner;
			public Widget scene;

			public bool TryGetLocation(out ResourceLocation result)
			{
				int key;
				var branches = owner.branches;
				if (!(branches.TryGetValue(baseLevel - 1, out key))) { key = 0; }
				// The bound check runs first. Example: baseLevel 3 needs at least 3 levels and
				// index 2 completed. The available callback is called only when this holds.
				var levelCompleted = baseLevel <= owner.cityData.Levels.Count && owner.cityData.IsLevelCompleted(baseLevel - 1, key);
				if (!(levelCompleted && available()))
				{
					result = default(ResourceLocation);
					return false;
				}
				else
				{
					result = new ResourceLocation {
						LocationRoot = scene,
						CameraTarget = owner.TryFindCameraTarget(scene),
						Tag = tag,
						Id = "Basic_" + Toolbox.RandomString(5),
						Resources = gives,
						FinalTag = tag,
						UniqueLocationMessage = "[72]Citizens might need your help! Take care of them, maybe they can help you with resources!",
						DataForStatistics = new DataTracking.ResourceEntityLocation {
							Level = baseLevel,
							Type = owner.ConvertResourceLocationTagToType(tag)
						}
					};
					return true;
				}
			}
		}

		/// <summary>
		/// Lazy iterator. Secondary levels are matched by index with cityConfig.ExtraLevels, and
		/// activated ones are skipped. The loop stops at the first one whose level lies beyond the
		/// loaded levels. Registered extra sources follow in the order they were added.
		/// </summary>
		public IEnumerable<ResourceLocation> GetResourceLocations()
		{
			// This local shadows the branches field that the source objects read through owner.
			var branches = city.GetBranches();

			for (var i = 0; i < cityData.SecondaryLevels.Count; i++)
			{
				var secondaryLevel = cityData.SecondaryLevels[i];
				if (secondaryLevel.Status == SecondaryLevelStatus.Activated)
				{
					continue;
				}
				var so = cityConfig.ExtraLevels[i];
				var level = so.Level - 1;
				if (level >= cityData.Levels.Count)
				{
					break;
				}
				if (!branches.TryGetValue(level, out int branch))
				{
					branch = 0;
				}
				// The tag starts as Citizen. It becomes LockedCitizen if the level check fails, or
				// Card if the secondary level is Unlocked. FinalTag is Card in every case.
				var result = new ResourceLocation {
					Tag = ResourceLocationTag.Citizen,
					Id = $"{level + 1}",
					Resources = so.GivesResources,
					SoIndex = i,
					FinalTag = ResourceLocationTag.Card,
				};
				if (!cityData.IsLevelCompleted(level, branch - 1))
				{
					result.Tag = ResourceLocationTag.LockedCitizen;
				}
				else if (secondaryLevel.Status == SecondaryLevelStatus.Unlocked)
				{
					result.Tag = ResourceLocationTag.Card;
				}
				var location = map[$"SecondGoal_{level + 1}"];
				result.CameraTarget = TryFindCameraTarget(location);
				result.LocationRoot = location;
				// The statistics level is the one-based index of the secondary level, not the map
				// level.
				result.DataForStatistics.Level = i + 1;
				result.DataForStatistics.Type = DataTracking.ResourceLocationType.HH;
				// A location is yielded only when its widget holds a camera target.
				if (result.CameraTarget != null)
				{
					yield return result;
				}
			}

			foreach (var placeGetter in extraResourceLocations)
			{
				if (placeGetter(out ResourceLocation result))
				{
					yield return result;
				}
			}
		}

		private void AddExtraResourceLocation(int level, string id, Widget scene, Resources gives, ResourceLocationTag tag, string uniqueMessage = null)
		{
			var source = new ExtraResourceLocationSource();
			source.level = level; source.id = id; source.owner = this; source.tag = tag; source.uniqueMessage = uniqueMessage; source.gives = gives; source.scene = scene;
			// Key into branches for this level; ExtraResourceLocationSource.TryGetLocation reads
			// it.
			source.levelId = level - 1;
			extraResourceLocations.Add(source.TryGetLocation);
		}

		private void AddOfferOrBoxResourceLocation(int level, string id, Widget scene, Resources gives, ResourceLocationTag tag)
		{
			AddExtraResourceLocation(level, id, scene, gives, tag);
		}

		protected void AddUniqueCitizenResourceLocation(int level, string id, Widget scene, Resources gives, string message)
		{
			// Unique citizens need a message, because the hint copies it as is.
			if (message == null) { throw new ArgumentNullException(nameof(message)); }
			AddExtraResourceLocation(level, id, scene, gives, ResourceLocationTag.UniqueCitizen, message);
		}

		protected void AddOfferResourceLocation(int level, string id, Widget scene, Resources gives)
		{
			AddOfferOrBoxResourceLocation(level, id, scene, gives, ResourceLocationTag.Offer);
		}

		protected void AddBoxResourceLocation(int level, string id, Widget scene, Resources gives)
		{
			AddOfferOrBoxResourceLocation(level, id, scene, gives, ResourceLocationTag.Box);
		}

		protected void AddCollectibleResourceLocation(Widget scene, Resources gives, Func<bool> available, int baseLevel, ResourceLocationTag tag = ResourceLocationTag.Collectible)
		{
			var source = new CollectibleResourceLocationSource();
			source.baseLevel = baseLevel; source.available = available; source.tag = tag; source.gives = gives; source.owner = this; source.scene = scene;
			extraResourceLocations.Add(source.TryGetLocation);
		}

		/// <summary>
		/// Computes the starting shortfall of the target from current progress, scaled by
		/// ImportantResourcesUnit. It then picks the location whose resources give the smallest
		/// Total shortfall. The strict comparison keeps the earlier location on ties, and a
		/// location that does not lower the shortfall is never chosen.
		/// </summary>
		bool TryGetResourceLocationHint(Resources resources, out ResourceLocation result)
		{
			ResourceLocation? resourceLocationHint = null;
			var resourcesShortFromTarget = Resources.CalcLackUsingProgress(cityData, resources) * Resources.ImportantResourcesUnit;

			foreach (var i in GetResourceLocations())
			{
				var resourcesShort = Resources.CalcLackUsingProgress(cityData, i.Resources, resources) * Resources.ImportantResourcesUnit;
				if (resourcesShort.Total < resourcesShortFromTarget.Total)
				{
					resourcesShortFromTarget = resourcesShort;
					resourceLocationHint = i;
				}
			}

			result = default(ResourceLocation);
			// The Tag starts as a value cast from -1 and stays so unless a location or a fallback
			// sets it.
			result.Tag = (ResourceLocationTag)(-1);

			if (resourceLocationHint != null)
			{
				var resourceLocation = resourceLocationHint.Value;
				result.CameraTarget = resourceLocation.CameraTarget;
				result.LocationRoot = resourceLocation.LocationRoot;
				result.Tag = resourceLocation.Tag;
				result.Id = resourceLocation.Id;
				result.DataForStatistics = resourceLocation.DataForStatistics;
				// Each tag gets its own message; unique citizens keep their registered one.
				switch (resourceLocation.Tag)
				{
					case ResourceLocationTag.UniqueCitizen:
						result.UniqueLocationMessage = resourceLocation.UniqueLocationMessage;
						break;
					case ResourceLocationTag.Box:
						result.UniqueLocationMessage = "[1274]Open box to get reward!";
						break;
					case ResourceLocationTag.LockedCitizen:
						result.UniqueLocationMessage = "[5757]Collect some resources";
						break;
					case ResourceLocationTag.Offer:
						result.UniqueLocationMessage = "[761]Accept the offer";
						break;
					case ResourceLocationTag.Citizen:
					case ResourceLocationTag.Collectible:
						result.UniqueLocationMessage = "[72]Citizens might need your help! Take care of them, maybe they can help you with resources!";
						break;
					case ResourceLocationTag.Card:
						result.UniqueLocationMessage = "[71]Look through resource cards from citizens, they offer great resource packs for reasonable coins.";
						break;
					case ResourceLocationTag.CitizenGift:
						result.UniqueLocationMessage = "[6866]The citizen has a gift for you!";
						break;
				}
				return true;
			}
			else
			{
				// No location helped. Only a Green Gem shortfall leads to a fallback target.
				if (resourcesShortFromTarget.GreenGem == 0)
				{
					return false;
				}
				result.UniqueLocationMessage = "[896]It looks like you could use a Green Gem, use the Green Gem Drill to get more!";

				bool ggfConstructed = The.Progress.IsGreenGemFactoryConstructed();
				bool resourceExchangeUnlocked = The.Progress.IsResourceExchangeBuildingConstructed() ||
					The.Progress.IsPurchased("AbilityResourceExchange"); 
				// The store is chosen first, when the factory is built and exchange is unlocked.
				// Next is the Tokyo factory if at least 30 levels are loaded. Otherwise false is
				// returned with only the message set.
				if (ggfConstructed && resourceExchangeUnlocked)
				{
					result.CameraTarget = Root["BtnStore"];
					result.LocationRoot = result.CameraTarget;
					result.Id = "Store";
					result.DataForStatistics.Type = DataTracking.ResourceLocationType.TradeCenter;
					result.DataForStatistics.Level = 1;
					return true;
				}
				else if (city == Match.City.Tokyo && levels.Count >= 30)
				{
					result.CameraTarget = map["GGFactoryCameraTarget"];
					result.LocationRoot = result.CameraTarget;
					result.Id = "GreenGemFactory";
					result.DataForStatistics.Type = DataTracking.ResourceLocationType.TokyoGGF;
					result.DataForStatistics.Level = 30;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Sets the pending flag, waits until the camera stops flying, and gives up if the camera
		/// did not reach its target. Otherwise it points at the widget and clears the flag.
		/// </summary>
		IEnumerator<object> FindResourcesTutorialTaskNew(Widget w, string text)
		{
			exchangeResourceHintPending = true;
			while (IsCameraFlyingToViewTarget)
				yield return 0;
            if (!Camera.IsReachedTarget) 
                yield break;
            yield return PointOnCharacter(w, text);
			exchangeResourceHintPending = false;
		}

		private void CloseAllResourceTutorials()
		{
			foreach (var i in resourceTutorials)
			{
				i.Close(true);
			}
		}

		/// <summary>
		/// Tracks the tutorial in resourceTutorials while it is shown, so CloseAllResourceTutorials
		/// can close it. It clears the pending flag after the tutorial disappears.
		/// </summary>
		IEnumerator<object> FindResourcesTutorialTask(TutorialInfo tutorialInfo, City city)
		{
			exchangeResourceHintPending = true;
			while (IsCameraFlyingToViewTarget)
				yield return 0;
			var tutorial = ShowTutorialScene(tutorialInfo, city: city);
			resourceTutorials.Add(tutorial);
			yield return tutorial.WaitForDisappear();
			resourceTutorials.Remove(tutorial);
			exchangeResourceHintPending = false;
		}

		/// <summary>
		/// The using block keeps input locked until the camera stops flying, and disposing the
		/// frame releases the lock.
		/// </summary>
		IEnumerator<object> LockInputWhileCameraIsFlying()
		{
			using (new LockingFrame(Root, @"LockInputWhileCameraIsFlying"))
			{
				yield return Task.WaitWhile(() => IsCameraFlyingToViewTarget);
			}
		}
	}
}
