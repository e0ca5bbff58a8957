/*
 * Runs the city map screen: it keeps the map's state, shows the controller's bullets as buttons,
 * decides when the camera may drag or zoom, and flies collected resources from a point to their
 * counter or badge. It also fills in the bubbles above collectible characters. Static helpers read
 * each city's config files from the current asset bundle and cache the result per city. To set up
 * a map, Create stores the arguments, PreloadAssets fills a shared static MapAssets, and
 * StartLoading takes that object's loaders before the base loading runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lime;
using Match.Bullets;
using Match.DecorativeEvents;
using Match.DecorativeEventsLite;
using static Match.MarbleEvent;
using Match.Tournament;
using Match.BuildYourIsland;
using Match.ConfigParser;
using TravelMatch.Types.Configs;
using Match.Components;
using Match.LORVOZAServices;
using TravelMatch.Types;
using Match.ScreensAndDialogs.Map.Offers;
using Match.BuildYourIsland.TicketMania;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map : AsyncDialog, IMapInternals, ICameraSettings, IIslandBadgeHandler
	{
		/// <summary>
		/// All the bullet-button properties below read this controller on every access, so
		/// replacing it in a subclass changes what they return.
		/// </summary>
		public virtual Bullets.BulletsController BulletsController { get; } = new Bullets.MapBulletsController();

		int firstNotBuiltKeyBuildingId = -1;
		protected Dictionary<int, int> branches = new Dictionary<int, int>();
		protected List<BasicCollectible> basicCollectibles = new List<BasicCollectible>();
		public List<OfferConfig> offers = new List<OfferConfig> ();
		public virtual string ArrivalAnimationName { get; } = "ArrivalAni";
		/// <summary>
		/// Enumerable.Range(1, 31) fills the queue with the 31 integers 1 through 31, in order.
		/// </summary>
		protected Queue<int> buttonsLockKeyQueue = new Queue<int>(Enumerable.Range(1, 31));
		private object SecretBranchFeatureIntroductionTag = new object();
		bool isBuildingDialogClosed = true;

		public bool HasBadgeManager { get; private set; } = true;

		/// <summary>
		/// Read from BFGServices.Request once, when the field initializer runs during construction,
		/// not on later accesses.
		/// </summary>
		int currentMsgCount = BFGServices.Request.GetCount();

		List<ITexture> preloadedTexturesHandlers = new List<ITexture>();

		bool canShowEoCTournamentBadge = true;

		Dictionary<string, Action> ResAddButtons = new Dictionary<string, Action>();
		string CcsUpdateTaskTag = "BFGCCS";

		List<ResourceLocationGetter> extraResourceLocations = new List<ResourceLocationGetter>();

		private Dictionary<RichText, Vector2> signSizes = new Dictionary<RichText, Vector2>();

		private bool refreshKbOnResourceUpdate = true;

		private Queue<Task> TasksQueue = new Queue<Task>();

		protected Dictionary<BulletLockKey, int> bulletLockBits = new Dictionary<BulletLockKey, int>();

		private Dictionary<string, ResourceBinding> ResourceBindings = new Dictionary<string, ResourceBinding>();

		protected virtual Tuple<string, int>[] KBUpgrades { get; set; }

		/// <summary>
		/// Fetched from The.Progress on every access using the current city field, so it follows
		/// the city that Create assigned.
		/// </summary>
		protected internal CityData cityData => The.Progress.GetCityData(city);

		protected virtual bool AnOldCity => false;

		private object ticketManiaBadgeTaskTag = new object();
		private readonly List<TutorialScene> resourceTutorials = new List<TutorialScene>();

		private event Action hideOfferBubbles;

		/// <summary>
		/// Protected: in this file, instances come from CreateHelper, called by Create and
		/// CreateDummy.
		/// </summary>
		protected Map() : base("Shell/CityMapScreenNEW", "Show", Layer.Screen, true, DataTracking.PurchaseLocation.Map) { }

		public virtual bool HTLSmallBubble => true;

		/// <summary>
		/// Each of these properties builds a new list on every read by projecting the controller's
		/// bullet objects to their Button, so changing a returned list does not change the
		/// controller.
		/// </summary>
		protected internal List<Button> hideGroup => BulletsController.HiddenGroup.Select(b => b.Button).ToList();

		protected internal List<Button> bullets => BulletsController.Bullets.Select(b => b.Button).ToList();

		/// <summary>
		/// Keeps the BranchBullets keys and turns each value list into a fresh list of its buttons.
		/// </summary>
		protected internal Dictionary<int, List<Button>> allBranchBullets => BulletsController.BranchBullets.ToDictionary(x => x.Key, x => x.Value.Select(v => v.Button).ToList());

		protected internal List<Button> currentFadingPartBullets => BulletsController.CurrentFadingPartBullets.Select(b => b.Button).ToList();

		protected internal List<Button> secretBranchBullets => BulletsController.SecretBranchBullets.Select(b => b.Button).ToList();

		public Camera Camera { get; private set; }

		protected virtual Camera.ScrollMode DefaultScrollingMode => Camera.ScrollMode.Free;

		public virtual float MaxScrollOffset => 500.0f;

		/// <summary>
		/// Dragging may begin only when there is no manual drag lock and the pointer is not over
		/// the bottom HUD bar or the global goals button (both use HitTest), or the control panel
		/// wrapper or resource bar (both use LocalHitTest).
		/// </summary>
		public bool CanStartDragging => !IsManualDragLocking && !((Root["HUDBarBott"]).HitTest(Root.Input.MousePosition)
			|| (Root["BtnGlobalGoals"]).HitTest(Root.Input.MousePosition)
			|| (Root["ControlPanelWrapper"]).LocalHitTest(Root.Input.MousePosition)
			|| (Root["ResBar"]).LocalHitTest(Root.Input.MousePosition)
			);

		public bool CanStartZooming => !IsManualZoomLocking;

		/// <summary>
		/// The "is object" test is a null check, so this is true only when goals exists and is
		/// being dragged.
		/// </summary>
		public bool NeedStopDragging => (goals is object) && goals.IsDragging;

    	public bool NeedDropFlyingToViewTarget => introdusingSecretArea;

		public Button CurrentBulletButton => BulletsController.CurrentBullet?.Button;

		/// <summary>
		/// Falls back to the first entry of Bullets when FirstBullet is null; in that case the
		/// Bullets list must hold at least one item for the indexer to succeed.
		/// </summary>
		public Button FirstBulletButton => BulletsController.FirstBullet?.Button ?? BulletsController.Bullets[0].Button;

		public bool DisableBackButtonHandling { get; set; }

		public float HudSize => 64;

		public bool IsCameraFlyingToViewTarget => Camera.IsFlyingToViewTarget;

		public bool IsInvalid => invalid;

		public City City
		{
			get
			{
				return city;
			}
		}

		public BadgeManager BadgeManager => badgeManager;

		/// <summary>
		/// Returns the first badge of type T; callers in this file check the result for null before
		/// using it.
		/// </summary>
		public T GetBadge<T>() where T : Badge
		{
			return BadgeManager.GetFirstBadgeOfType<T>();
		}

		public PassportBehaviourComponent PassportComponent => passportComponent;

		/// <summary>
		/// Finds the widget that a flying resource of the given type travels to. Basic resources
		/// and the secret area use fixed widgets on the screen, while each event type looks up its
		/// badge and returns the badge's "CollectFx" child. The method returns null when that badge
		/// is missing, and it throws for any type not listed.
		/// </summary>
		protected Widget GetCollectFXGroup(FlyResourceType resType)
		{
			switch(resType)
			{
				default: throw new Exception("No collect fx group for " + resType);
				case FlyResourceType.Tech: return Root["ResBar/TechIcon"];
				case FlyResourceType.Art: return Root["ResBar/ArtIcon"];
				case FlyResourceType.Science: return Root["ResBar/ScienceIcon"];
				case FlyResourceType.GreenGem: return Root["ResBar/GemsIcon"];
				case FlyResourceType.Gold: return Root["ResBar/CoinsIcon"];
				case FlyResourceType.Tournament:
					var @event = The.EventManager.ActualTournament;
					// Matches the badge by its event, not only by its type, so only the badge of
					// the current actual tournament can receive the score.
					var badge = badgeManager.Badges.OfType<TournamentBadge>().FirstOrDefault(b => b.@event == @event);
					if (badge == null)
						return null;
					return badge.Root?.TryFind<Widget>("CollectFx");
				case FlyResourceType.TeamTournament:
					var teamTournamentBadge = GetBadge<Match.Tournament.TeamTournamentBadge>();
					if (teamTournamentBadge == null)
						return null;
					return teamTournamentBadge.Root?.TryFind<Widget>("CollectFx");
				case FlyResourceType.CommunityGoal:
					var communityGoalBadge = GetBadge<CommunityGoal.Badge>();
					if (communityGoalBadge == null)
						return null;
					return communityGoalBadge.Root?.TryFind<Widget>("CollectFx");
				case FlyResourceType.MarbleEventItem:
					var marbleBadge = GetBadge<MarbleEvent.Badge>();
					if (marbleBadge == null)
						return null;
					return marbleBadge.Root?.TryFind<Widget>("CollectFx");
				case FlyResourceType.SecretAreaItem: return Root["SecretAreaSearchProgress/CollectFx"];
				case FlyResourceType.DecorativeEventItem:
					var decorativeEventBadge = GetBadge<DecorativeEvent.Badge>();
					if (decorativeEventBadge == null)
						return null;
					return decorativeEventBadge.Root?.TryFind<Widget>("CollectFx");
				case FlyResourceType.DecorativeEventLiteItem:
					var decorativeEventLiteBadge = GetBadge<DecorativeEventLite.Badge>();
					if (decorativeEventLiteBadge == null)
						return null;
					return decorativeEventLiteBadge.Root?.TryFind<Widget>("CollectFx");
				case FlyResourceType.TicketManiaItem:
					var ticketManiaBadge = GetBadge<Match.BuildYourIsland.TicketMania.MapBadge>();
					if (ticketManiaBadge == null)
						return null;
					return ticketManiaBadge.Root?.TryFind<Widget>("CollectFx");
			}
		}

		/// <summary>
		/// Clones a prototype animation for the type, points its spline from pos to the centre of
		/// the target, and plays "Start". When the animation stops, it unlinks the clone, refreshes
		/// the counters and calls onFinish. When there is no target widget, no animation is made,
		/// but the decorative counters are still refreshed and onFinish still runs, so callers
		/// always get their callback.
		/// </summary>
		protected internal void FlyResource(Vector2 pos, Vector2 scale, FlyResourceType type, Action onFinish = null)
		{
			Widget anim;
			var stopFx = GetCollectFXGroup(type);
			if (stopFx == null)
			{
				RefreshDecorativeEventItemsCount(false);
				RefreshDecorativeEventLiteItemsCount(false);
				onFinish.SafeInvoke();
				return;
			}

			// Every type listed in GetCollectFXGroup has a case here except Gold, so the default
			// branch is reached only for Gold; unlisted types have already thrown above.
			switch (type)
			{
				case FlyResourceType.Tech:
					anim = flyingTechProto.DeepCloneFast().AsWidget;
					break;
				case FlyResourceType.Art:
					anim = flyingArtProto.DeepCloneFast().AsWidget;
					break;
				case FlyResourceType.Science:
					anim = flyingSciProto.DeepCloneFast().AsWidget;
					break;
				case FlyResourceType.GreenGem:
					anim = flyingGemProto.DeepCloneFast().AsWidget;
					break;
				case FlyResourceType.Tournament:
					anim = flyingTournamentScoreProto.DeepCloneFast().AsWidget;
					var goalType = The.EventManager.ActualTournament.Progress.TournamentData.GoalType;
					anim["MarbleGroup"].RunAnimation(goalType.ToString());
					break;
				case FlyResourceType.TeamTournament:
					anim = flyingTeamTournamentScoreProto.Clone().AsWidget;
					anim["MarbleGroup"].RunAnimation(The.Progress.TeamTournamentProgress.TournamentData.GoalType.ToString());
					break;
				case FlyResourceType.CommunityGoal:
					anim = flyingCommunityGoalScoreProto.DeepCloneFast().AsWidget;
					break;
				case FlyResourceType.MarbleEventItem:
					anim = flyingMarbleScoreProto.DeepCloneFast().AsWidget;
					anim["Marble"].Sprite = The.EventManager.MarbleEvent.GetMarbleSprite();
					break;
				case FlyResourceType.SecretAreaItem:
					anim = flyingSecretAreaScoreProto.DeepCloneFast().AsWidget;
					anim["Marble"].Sprite = new SerializableSprite($"Game/Levels/{City.Id()}/Data/SecretArea/Item");
					// Marks the progress bar as animated from launch onward; after arrival the bar
					// is updated at once.
					secretAreaProgressBarAnimated = true;
					break;
				case FlyResourceType.DecorativeEventItem:
					anim = flyingDecorativeItemProto.DeepCloneFast().AsWidget;
					anim["Item"].Sprite = The.EventManager.DecorativeEvent.GetMarbleDecorativeIconSprite();
					break;
				case FlyResourceType.DecorativeEventLiteItem:
					anim = flyingDecorativeLiteItemProto.DeepCloneFast().AsWidget;
					anim["Item"].Sprite = The.EventManager.DecorativeEventLite.GetMarbleDecorativeIconSprite();
					break;
				case FlyResourceType.TicketManiaItem:
					anim = flyingTicketManiaItemProto.DeepCloneFast().AsWidget;
					anim["Item"].Sprite = The.EventManager.TicketMania.GetMarbleIconSprite();
					StartTicketManiaClaimAni();
					break;
				default:
					anim = flyingGoldProto.DeepCloneFast().AsWidget;
					break;
			}
			flyingResourcesContainer.AddNode(anim);

			var spline = anim["Spline"];
			// Spline points are in units of the spline's size: for example, pos (200, 100) on a
			// spline of size (400, 400) gives (0.5, 0.25).
			spline.Find<SplinePoint>("Start").Position = pos / spline.Size;
			// The target's centre, half its size, is mapped into flyingResourcesContainer space
			// and then scaled by the spline size in the same way as the start point.
			spline.Find<SplinePoint>("End").Position = (stopFx.CalcTransitionToSpaceOf(flyingResourcesContainer) * (stopFx.Size * 0.5f)) / spline.Size;
			anim["MarbleGroup"].Scale *= scale;
			// Applies the new spline points and scale with zero elapsed time before "Start" runs.
			anim.Update(0);

			anim.RunAnimation("Start");
			// ShouldAnimateBadgeOnStart picks whether the target plays "Collected" at launch or on
			// arrival. Either way it is skipped while the target's default animation is already
			// running, so it is not restarted.
			if (type.ShouldAnimateBadgeOnStart() && !stopFx.DefaultAnimation.IsRunning)
			{
				stopFx.TryRunAnimation("Collected");
			}
			// On arrival, the clone is removed and the counters are refreshed, then onFinish runs,
			// and only after that come the secret-area and ticket-mania follow-ups.
			anim.AnimationStopped += () =>
			{
				anim.Unlink();
				RefreshMoneyAndResources(type, false);
				RefreshDecorativeEventItemsCount(false);
				RefreshDecorativeEventLiteItemsCount(false);
				if (!type.ShouldAnimateBadgeOnStart() && !stopFx.DefaultAnimation.IsRunning)
				{
					stopFx.TryRunAnimation("Collected");
				}

				onFinish.SafeInvoke();

				if (type == FlyResourceType.SecretAreaItem)
				{
					UpdateSecretAreaProgressBar(immediate: true);
				}
				else if (type == FlyResourceType.TicketManiaItem)
				{
					ticketManiaItemCollected = true;
				}
			};

			// Each flight gets a random speed between 0.8 and 1.2, so items launched together
			// arrive at slightly different times.
			anim.AnimationSpeed = Mathf.RandomFloat(0.8f, 1.2f);
		}

		/// <summary>The layer of a character's bubble group, above the character.</summary>
		protected enum LayersOrder
		{
			CharacterBubbles = 10,
		}

		public virtual bool UseLayersForCharacterBubbles()
		{
			return true;
		}

		/// <summary>The character's bubble: its "Info" group where it has one, else the whole BubbleGroup.</summary>
		protected static Widget GetCollectibleBubbleGroup(Widget characterRoot)
		{
			var group = characterRoot["BubbleGroup"];
			return group.TryFind<Widget>("Info") ?? group;
		}

		/// <summary>Shows the collectible's icon and text on an "Info" bubble; any other bubble is left as it is.</summary>
		protected void SetupCollectibleBubbleGroup(Widget bubbleGroup, int index, string initialString)
		{
			// A null group, or one with any id other than "Info", is left untouched.
			if (bubbleGroup != null && bubbleGroup.Id == "Info")
			{
				var icon = new SerializableSprite(city.CollectibleItemIconPath(index));
				bubbleGroup["Icon"].Sprite = icon;
				bubbleGroup["IconAdd"].Sprite = icon;
				bubbleGroup["Text"].Text = initialString;
			}
		}

		/// <summary>
		/// Shows only the first positive amount, checked in the order Gold, Tech, Science, Art,
		/// GreenGem. For example, Tech 5 and Art 3 shows "+5" with the tech icon. If no amount is
		/// positive, neither the reward nor the tip is changed.
		/// </summary>
		protected static void SetupCollectibleBubbleRewardGroup(Widget characterRoot, Resources r, int level, string tipText = null)
		{
			if (r.Gold > 0)
			{
				SetupCollectibleBubbleRewardGroup(characterRoot, r.Gold, ResourceBuildingType.None, level, tipText);
			}
			else if (r.Tech > 0)
			{
				SetupCollectibleBubbleRewardGroup(characterRoot, r.Tech, ResourceBuildingType.Industrial, level, tipText);
			}
			else if (r.Science > 0)
			{
				SetupCollectibleBubbleRewardGroup(characterRoot, r.Science, ResourceBuildingType.Science, level, tipText);
			}
			else if (r.Art > 0)
			{
				SetupCollectibleBubbleRewardGroup(characterRoot, r.Art, ResourceBuildingType.Art, level, tipText);
			}
			else if (r.GreenGem > 0)
			{
				SetupCollectibleBubbleRewardGroup(characterRoot, r.GreenGem, ResourceBuildingType.GreenGemFactory, level, tipText);
			}
		}

		/// <summary>
		/// Gold arrives here as ResourceBuildingType.None. The reward text is "+", then the amount
		/// localized with "N0", then the icon markup, so 1500 shows with group separators and no
		/// decimals. An unlisted type throws only when a "BubbleStoryReward" group exists.
		/// </summary>
		protected static void SetupCollectibleBubbleRewardGroup(Widget characterRoot, int amount, ResourceBuildingType resType, int level, string tipText = null)
		{
			var rewardGroup = characterRoot.TryFind<Widget>("BubbleStoryReward");
			if (rewardGroup != null)
			{
				string icon;
				switch (resType)
				{
					case ResourceBuildingType.Industrial:
						icon = " <IconTech> </IconTech>";
						break;
					case ResourceBuildingType.Science:
						icon = " <IconSci> </IconSci>";
						break;
					case ResourceBuildingType.Art:
						icon = " <IconArt> </IconArt>";
						break;
					case ResourceBuildingType.GreenGemFactory:
						icon = " <IconGreenGem> </IconGreenGem>";
						break;
					case ResourceBuildingType.None:
						icon = " <IconCoins> </IconCoins>";
						break;
					default:
						throw new Exception("Invalid resource type");
				}
				rewardGroup["Reward"].Text = "+" + amount.Localize("N0") + icon;
			}

			var tip = characterRoot.TryFind<SimpleText>("Tip");
			// The tip is rewritten only while it still holds this exact placeholder text, so it is
			// filled once per widget. The range runs from level + 1 to level + 10, so level 30
			// gives "31-40". tipText replaces the default localized template.
			if (tip != null && tip.Text == "Collect rewards in levels 31-40 to earn this reward!")
			{
				var text = tipText ?? "[6868]Collect rewards in levels {0}-{1} to earn this reward!";
				tip.SetLocalizeArguments(new[] { (level + 1).ToString(), (level + 10).ToString() });
				tip.Text = text;
			}
		}

		/// <summary>
		/// For example, configName "Kb.config" gives the city's directory path followed by
		/// "/Config/Kb.config".
		/// </summary>
		public static string GetCityConfigPath(City city, string configName)
		{
			return $"{GetConfigDirectory(city)}/{configName}";
		}

		public static string GetConfigDirectory(City city)
		{
			return $"{city.GetDirectoryPath()}/Config";
		}

		/// <summary>
		/// Each Get*Configs method loads its file the first time a city is asked for and stores the
		/// result under that city, including a null result for a missing file. Later calls return
		/// the stored value without reading the file again.
		/// </summary>
		public static List<SoConfig> GetSOConfigs(City city)
		{
			if (!CachedSoConfigs.TryGetValue(city, out var config))
			{
				config = LoadListFromConfig<SoConfig>(city, "So.config");
				CachedSoConfigs[city] = config;
			}

			return config;
		}

		public static List<KeyBuildingConfig> GetKBConfigs(City city)
		{
			if (!CachedKbConfigs.TryGetValue(city, out var config))
			{
				config = LoadListFromConfig<KeyBuildingConfig>(city, "Kb.config");
				CachedKbConfigs[city] = config;
			}

			return config;
		}

		public static TravelMatch.Types.Configs.MapConfig GetMapConfig(City city)
		{
			if (!CachedMapConfigConfigs.TryGetValue(city, out var config))
			{
				config = LoadInstanceFromConfig<TravelMatch.Types.Configs.MapConfig>(city, "Map.config");
				CachedMapConfigConfigs[city] = config;
			}
			return config;
		}

		public static OrderedDictionary<string, CollectibleMetadata> GetCollectibleMetadataConfigs(City city)
		{
			if (!CachedCollectibleConfigs.TryGetValue(city, out var config))
			{
				config = LoadDictionaryFromConfig<string, CollectibleMetadata>(city, "Collectibles.config");
				CachedCollectibleConfigs[city] = config;
			}
			return config;
		}

		/// <summary>
		/// Returns null when the asset bundle has no such file; otherwise the stream is disposed by
		/// the using block once parsing finishes.
		/// </summary>
		static List<T> LoadListFromConfig<T>(City city, string configName)
		{
			var cityConfigPath = GetCityConfigPath(city, configName);
			if (AssetBundle.Current.FileExists(cityConfigPath))
			{
				using (var stream = (Stream)AssetBundle.Current.OpenFile(cityConfigPath, FileMode.Open))
				{
					return GenericConfigLoader<List<T>>.LoadFromStream(stream, cityConfigPath);
				}
			}

			return null;
		}

		static T LoadInstanceFromConfig<T>(City city, string configName) where T : class, new()
		{
			var cityConfigPath = GetCityConfigPath(city, configName);
			if (AssetBundle.Current.FileExists(cityConfigPath))
			{
				using (var stream = (Stream)AssetBundle.Current.OpenFile(cityConfigPath, FileMode.Open))
				{
					return GenericConfigLoader<T>.LoadFromStream(stream, cityConfigPath);
				}
			}

			// T is constrained to a class, so default here is null.
			return default;
		}

		static OrderedDictionary<TKey, TValue> LoadDictionaryFromConfig<TKey, TValue>(City city, string configName)
		{
			var cityConfigPath = GetCityConfigPath(city, configName);
			if (AssetBundle.Current.FileExists(cityConfigPath))
			{
				using (var stream = (Stream)AssetBundle.Current.OpenFile(cityConfigPath, FileMode.Open))
				{
					return GenericConfigLoader<OrderedDictionary<TKey, TValue>>.LoadFromStream(stream, cityConfigPath);
				}
			}

			return null;
		}

		/// <summary>
		/// Skips the field setup that Create does and initializes through InitDummy with the given
		/// map widget instead.
		/// </summary>
		public static Map CreateDummy(City city, Widget map)
		{
			Logger.Debug("Creating dummy city " + city.ToString());
			var dummy = CreateHelper(city);
			dummy.InitDummy(city, map);
			return dummy;
		}

		/// <summary>
		/// Only stores the arguments on a new map; nothing loads until StartLoading is called. Note
		/// that backgroundLoading is stored as fromMapOrMainMenu.
		/// </summary>
		public static Map Create(City city,
			LevelTrackerPayload payload = null,
			int progressAdvancedBranch = -2,
			int unlockedNewCard = -1,
			int cheatShowCutscene = -1,
			bool backgroundLoading = false,
			bool showManually = false)
		{
			Logger.Info("Creating map (async) for city " + city.ToString() + " (id: " + city.Id() + ")");
			var map = CreateHelper(city);
			map.city = city;
			map.progressAdvancedBranch = progressAdvancedBranch;
			map.unlockedNewCard = unlockedNewCard;
			map.cheatShowCutscene = cheatShowCutscene;
			map.fromMapOrMainMenu = backgroundLoading;
			map.levelTrackerPayload = payload;
			map.showManually = showManually;
			return map;
		}

		// 016's older Map made its map this way; today a made map loads by StartLoading.
		public static IEnumerator<object> CreateAsync(TaskResult<Map> taskResult, City city, int progressAdvancedBranch = -2)
		{
			// taskResult.Value is set only after the loading wait completes, so readers must wait
			// for this enumerator to finish.
			var map = Create(city, null, progressAdvancedBranch);
			map.StartLoading();
			yield return map.WaitTillLoaded();
			taskResult.Value = map;
		}

		/// <summary>
		/// The static constructor subscribes once for the type: attaching any DLC bundle throws
		/// away the preloaded assets, so a preload made earlier is never reused after that.
		/// </summary>
		static Map()
		{
			DLCBundle.BundleAttached += delegate
			{
				DisposePreloadedAssets();
			};
		}

		/// <summary>
		/// Cities that are neither in the flow nor in an event get an already completed predicate
		/// and no preload. An existing preload is reused only when it is for the same city and has
		/// a loading predicate; otherwise it is disposed and a new one starts.
		/// </summary>
		public static WaitPredicate PreloadAssets(City city)
		{
			if (!city.IsInFlowOrEvent())
			{
				return TaskExtensions.CompletedPredicate;
			}

			if (preloadingMapAssets?.LoadingPredicate == null || preloadingMapAssets.City != city)
			{
				preloadingMapAssets?.DisposeAssets();
				preloadingMapAssets = new MapAssets(city);

				return preloadingMapAssets.Preload();
			}

			return preloadingMapAssets.LoadingPredicate;
		}

		public static void DisposePreloadedAssets()
		{
			if (preloadingMapAssets == null)
			{
				return;
			}

			preloadingMapAssets.DisposeAssets();
			preloadingMapAssets = null;
		}

		public override AsyncDialog StartLoading()
		{
			// isLoadStarted makes the loaders get taken only once. PreloadAssets either reuses a
			// matching preload or creates a new one, and its loaders are then copied into this
			// map.
			if (!isLoadStarted)
			{
				PreloadAssets(city);
				charactersLoader = preloadingMapAssets.AllCharactersLoader;
				cityStuffLoader = preloadingMapAssets.CityStuffLoader;
				innerMapLoader = preloadingMapAssets.InnerMapLoader;
				separateCharactersLoaders = preloadingMapAssets.SeparateCharactersLoaders;

				isLoadStarted = true;
			}

			// Cleared on every call, so the map now holds the loaders. A later
			// DisposePreloadedAssets finds null and returns, and a later PreloadAssets starts
			// fresh instead of disposing them.
			preloadingMapAssets = null;

			return base.StartLoading();
		}

		public bool IsBulletHaveStoryItem(Widget button)
		{
			// Returns false for any widget that is not the button of one of the bullets from
			// EnumerateAllBullets. Otherwise it requires child nodes under "StoryItemInside" and a
			// globally visible "FX".
			if (BulletsController.EnumerateAllBullets().FirstOrDefault(b => b.Button == button) == null)
				return false;

			if (button["StoryItemInside"].Nodes.Count == 0)
				return false;

			return button["StoryItemInside/FX"].GloballyVisible;
		}

		public void OnPromoDialogClosed(bool ctaClicked)
		{
			// Closing the promo without clicking its call to action leaves the map as it is; only
			// a click opens Build Your Island.
			if (!ctaClicked)
				return;

			OpenBuildYourIsland();
		}

		public Match.BuildYourIsland.TicketManiaPromoDialog.State PromoState => Match.BuildYourIsland.TicketManiaPromoDialog.State.Map;
	}
}
