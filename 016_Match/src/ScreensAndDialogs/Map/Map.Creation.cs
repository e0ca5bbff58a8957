/*
 * Builds and initialises the map dialog for a city. Create and CreateAsync pick a city-specific
 * Map subclass through CreateHelper, then run Init or its coroutine twin InitAsync. These set the
 * city state, may reset a timed challenge, subscribe to progress and config reloads, load the
 * screen, preload textures and start the tournament task. CreateDummy reuses the same factory with
 * the lighter InitDummy, and CreateCityEvents maps a city to its events object the same way. The
 * file also builds the friend avatar widgets for a level and reacts to social progress loads
 * through ProgressUpdated.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map : Dialog, Match.Tournament.IMapInternalsForTournament
	{
		// Create friends avatars
		protected Lime.Widget CreateFriendAvatars(Lime.Widget friendAvatarButtonTemplate, Lime.Widget placeholder, int level)
		{
			// Stays null when no friend is at this level, so the caller gets null and nothing is
			// inserted next to the placeholder.
			Lime.Widget result = null;
			// At most five friends get a slot.
			var friends = GetFriendsAtLevel(level, 5);
			if (friends.Count > 0) {
				// Index 0 shows a hint and index 1 hides it, so a hintState of 1 means the hint is
				// hidden.
				var hintStateMarkers = new string[]{"Show", "Hide"};
				// The clone takes the placeholder's position and is inserted before it in the same
				// parent.
				result = (Lime.Widget)friendAvatarButtonTemplate.DeepCloneFast ();
				result.Position = placeholder.Position;
				result ["Group"].RunAnimation ("Show");
				result.InsertBefore (placeholder);
				// The slot template is the prototype for every friend slot and is hidden after the
				// loop.
				var slotTemplate = result ["FBFriendSlotTemplate"];
				int i = 0;
				foreach (var friend in friends) {
					var slot = (Lime.Widget)slotTemplate.DeepCloneSafe ();
					var avatar = new Match.ScreensAndDialogs.SceneElements.AvatarElement (slot ["Avatar"], friend.GameProgress);
					avatar.Texture = friend.AvatarTexture;
					// Gets the index before it is incremented, so the first slot uses index 0 and
					// sits at the template position.
					CreateSlotAnimation (slotTemplate, slot, i);
					slot.AddToNode (slotTemplate.Parent);
					// Declared inside the loop, so each slot's handler captures its own hint
					// state.
					int hintState = 1;
					var hint = slot ["Hint"];
					var text = (Lime.SimpleText)hint ["Text"];
					text.Text = friend.LocalizedName;
					// The hint box is the measured text size padded by 30 horizontally and 10
					// vertically.
					hint.Size = text.MeasureText ().Size + new Lime.Vector2 (30, 10);
					hint.Layer = 7;
					// On a mouse press over this slot the state toggles, with (1 + 1) % 2 = 0
					// running Show and (0 + 1) % 2 = 1 running Hide. A press elsewhere hides a
					// hint that is showing.
					slot.Updated += delegate(float delta) {
						if (Input.WasMousePressed ()) {
							if (slot.IsMouseOver ()) {
								hintState = (hintState + 1) % hintStateMarkers.Length;
								hint.RunAnimation (hintStateMarkers [hintState]);
							} else {
								if (hintState == 0) {
									hintState = 1;
									hint.RunAnimation (hintStateMarkers [1]);
								}
							}
						}
					};

					i++;
				}
				slotTemplate.Visible = false;
				result.Updated += delegate(float delta) {
					;
				};
				// Runs Collapse only when the FbAvatarFriends animation is before the Collapse
				// marker but not before the Expand marker. In every other case it runs Expand.
				result.Clicked = delegate {
					var avatarFriends = result ["FbAvatarFriends"];
					if (avatarFriends.IsAnimationBeforeMarker("Collapse") && !avatarFriends.IsAnimationBeforeMarker("Expand")) {
						avatarFriends.RunAnimation ("Collapse");
					} else {
						avatarFriends.RunAnimation ("Expand");
					}
				};
			}
			return result;
		}

		void CreateSlotAnimation(Lime.Widget slotTemplate, Lime.Widget slot, int index)
		{
			// Start positions stack the slots 5 right and 5 up per index, and end positions line
			// them up one template width apart. For index 2 and width 40, start is the template
			// position plus (10, -10) and end is plus (80, 0).
			Lime.Vector2 startPosition = slotTemplate.Position + new Lime.Vector2 (5, -5) * index;
			Lime.Vector2 endPosition = slotTemplate.Position + new Lime.Vector2 (slotTemplate.Width, 0) * index;
			slot.Position = startPosition;
			// Needs a Position animator with at least five keys. Keys 0 and 1 hold the start, 2
			// and 3 the end, and 4 returns to the start, so the slot moves out to its spot and
			// back on the asset's key timings.
			var animator = (Lime.Animator<Lime.Vector2>)slot.Animators ["Position"];
			animator.Keys [0].Value = startPosition;
			animator.Keys [1].Value = startPosition;
			animator.Keys [2].Value = endPosition;
			animator.Keys [3].Value = endPosition;
			animator.Keys [4].Value = startPosition;
		}

		/// <summary>
		/// Shows the HardHatGroup under the bullet's FbAvatar child, and HideBuildingRushIcon hides
		/// the same group.
		/// </summary>
		void ShowBuildingRushIcon(Lime.Widget bullet, bool animate=false)
		{
			var avatar = bullet ["FbAvatar"];
			avatar ["HardHatGroup"].Visible = true;
		}

		void HideBuildingRushIcon(Lime.Widget bullet)
		{
			var avatar = bullet ["FbAvatar"];
			avatar ["HardHatGroup"].Visible = false;
		}

		/// <summary>
		/// Walks the social database in order and keeps the first matches, up to maxFriends. A user
		/// matches when their progress exists and their level list for this map's city has exactly
		/// `level` entries. A level of 0 or less gives an empty list.
		/// </summary>
		System.Collections.Generic.List<Match.Social.SocialUser> GetFriendsAtLevel(int level, int maxFriends)
		{
			var friends = new System.Collections.Generic.List<Match.Social.SocialUser>(); 
			if (level > 0) {
				foreach (var user in The.SocialDatabase.Users) {
					if (friends.Count < maxFriends && user.GameProgress != null && user.GameProgress.GetCityData (city).Levels.Count == level) {
						friends.Add (user);
					}
				}
			}
			return friends;
		}

		/// <summary>
		/// Null in the base class; subclasses can override it.
		/// </summary>
		protected virtual Tuple<string, int>[] KBUpgrades {
			get { return null; }
		}

		/// <summary>
		/// Read from The.Progress on every access, so it follows whichever progress object is
		/// current.
		/// </summary>
		protected internal CityData cityData {
			get { return The.Progress.GetCityData(city); }
		}

		protected virtual bool AnOldCity {
			get { return false; }
		}

		/// <summary>
		/// Forces carnival content on for Rio de Janeiro whatever the caller passed. It then builds
		/// the subclass, runs Init synchronously and applies the Las Vegas decoration to the root
		/// once Init has run.
		/// </summary>
		public static Map Create(City city, int progressAdvancedBranch = -2, int unlockedNewCard = -1, int cheatShowCutscene = -1, bool backgroundLoading = false, bool suppressCarnival = true)
		{
			Lime.Logger.Info ("Creating map for city " + city.ToString() + " (id: " + city.Id ().ToString() + ")");
			if (city == Match.City.RioDeJaneiro) {
				suppressCarnival = false;
			}
			var map = CreateHelper (city);
			map.Init (city, progressAdvancedBranch, unlockedNewCard, cheatShowCutscene, backgroundLoading, suppressCarnival);
			if (city == Match.City.LasVegas) {
				Toolbox.ApplyLasVegasDecoration (map.Root);
			}
			return map;
		}

		/// <summary>
		/// Runs the same steps as Create as a coroutine. The map reaches taskResult.Value only
		/// after InitAsync has finished, so callers must drive the enumerator to its end before
		/// reading the result.
		/// </summary>
		public static System.Collections.Generic.IEnumerator<object> CreateAsync(
			TaskResult<Map> taskResult, 
			City city, 
			int progressAdvancedBranch = -2, 
			int unlockedNewCard = -1, 
			int cheatShowCutscene = -1, 
			bool backgroundLoading = false,
			bool suppressCarnival = true)
		{
			Lime.Logger.Info ("Creating map (async) for city " + city.ToString() + " (id: " + city.Id().ToString() + ")");
			if (city == Match.City.RioDeJaneiro) {
				suppressCarnival = false;
			}
			var map = CreateHelper (city);
			yield return map.InitAsync (city, progressAdvancedBranch, unlockedNewCard, cheatShowCutscene, backgroundLoading, suppressCarnival);
			if (city == Match.City.LasVegas) {
				Toolbox.ApplyLasVegasDecoration (map.Root);
			}
			taskResult.Value = map;
		}

		/// <summary>
		/// Maps each city to its Map subclass, and any city not listed gets a plain Map.
		/// </summary>
		private static Map CreateHelper(City city)
		{
			switch (city) {
			case Match.City.Sydney: 
				// Sydney has two implementations chosen by a toolbox switch, and CreateCityEvents
				// follows the same switch.
				if (Toolbox.UsingSydneyNew) {
					return new SydneyNew ();
				} else {
					return new Sydney ();
				}
			case Match.City.Tokyo:
				return new Tokyo ();
			case Match.City.SanFrancisco:
				return new SanFrancisco ();
			case Match.City.NewYork:
				return new NewYork ();
			case Match.City.Paris:
				return new Paris ();
			case Match.City.London:
				return new London ();
			case Match.City.Rome:
				return new Rome ();
			case Match.City.Berlin:
				return new Berlin ();
			case Match.City.NewOrleans:
				return new NewOrleans ();
			case Match.City.Barcelona:
				return new Barcelona ();
			case Match.City.Shanghai:
				return new Shanghai ();
			case Match.City.LosAngeles:
				return new LosAngeles ();
			case Match.City.Seoul:
				return new Seoul ();
			case Match.City.Havana:
				return new Havana ();
			case Match.City.RioDeJaneiro:
				return new RioDeJaneiro ();
			case Match.City.SaintPetersburg:
				return new SaintPetersburg ();
			case Match.City.MexicoCity:
				return new MexicoCity ();
			case Match.City.CapeTown:
				return new CapeTown ();
			case Match.City.Budapest:
				return new Budapest ();
			case Match.City.LasVegas:
				return new LasVegas ();
			case Match.City.Tahiti:
				return new Tahiti ();
			case Match.City.Cairo:
				return new Cairo ();
			case Match.City.Dubai:
				return new Dubai ();
			case Match.City.Marrakech:
				return new Marrakech ();
			case Match.City.Bangkok:
				return new Bangkok ();
			case Match.City.Istanbul:
				return new Istanbul ();
			case Match.City.Athens:
				return new Athens ();
			case Match.City.Amsterdam:
				return new Amsterdam ();
			case Match.City.Hawaii:
				return new Hawaii ();
			case Match.City.HongKong:
				return new HongKong ();
			case Match.City.Singapore:
				return new Singapore ();
			case Match.City.NewDelhi:
				return new NewDelhi ();
			case Match.City.Prague:
				return new Prague ();
			case Match.City.Venice:
				return new Venice ();
			case Match.City.Moscow:
				return new Moscow ();
			case Match.City.Monaco:
				return new Monaco ();
			case Match.City.Queenstown:
				return new Queenstown ();
			case Match.City.Edinburgh:
				return new Edinburgh ();
			case Match.City.Montreal:
				return new Montreal ();
			case Match.City.Manila:
				return new Manila ();
			case Match.City.Maldives:
				return new Maldives ();
			case Match.City.Vienna:
				return new Vienna ();
			case Match.City.Transilvania:
				return new Transilvania ();
			case Match.City.NorthPole:
				return new NorthPole ();
			case Match.City.Kathmandu:
				return new Kathmandu ();
			case Match.City.Munich:
				return new Munich ();
			case Match.City.KualaLumpur:
				return new KualaLumpur ();
			case Match.City.SiemReap:
				return new SiemReap ();
			case Match.City.Hanoi:
				return new Hanoi ();
			case Match.City.Lisbon:
				return new Lisbon ();
			case Match.City.Cancun:
				return new Cancun ();
			case Match.City.Stockholm:
				return new Stockholm ();
			case Match.City.Everest:
			// Both Everest variants share one class.
			case Match.City.HardEverest:
				return new Everest ();
			case Match.City.Dublin:
				return new Dublin ();
			case Match.City.EmeraldGrove:
				return new EmeraldGrove ();
			case Match.City.Casablanca:
				return new Casablanca ();
			case Match.City.Amman:
				return new Amman ();
			case Match.City.EasterBunnyIsland:
				return new EasterBunnyIsland ();
			case Match.City.Bogota:
				return new Bogota ();
			case Match.City.Cannes:
				return new Cannes ();
			case Match.City.EnchantedBlossomValley:
				return new EnchantedBlossomValley ();
			case Match.City.MidsummerMeadow:
				return new MidsummerMeadow ();
			case Match.City.Vancouver:
				return new Vancouver ();
			case Match.City.RoadTrip:
				return new RoadTrip ();
			case Match.City.Boston:
				return new Boston ();
			case Match.City.SummerCamp:
				return new SummerCamp ();
			case Match.City.Lima:
				return new Lima ();
			case Match.City.Vladivostok:
				return new Vladivostok ();
			case Match.City.Transilvania2:
				return new Transilvania2 ();
			case Match.City.SantaFe:
				return new SantaFe ();
			case Match.City.AbuDhabi:
				return new AbuDhabi ();
			case Match.City.Copenhagen:
				return new Copenhagen ();
			case Match.City.NorthPole2:
				return new NorthPole2 ();
			case Match.City.Melbourne:
				return new Melbourne ();
			case Match.City.Toronto:
				return new Toronto ();
			case Match.City.Miami:
				return new Miami ();
			case Match.City.SweetheartIsland:
				return new SweetheartIsland ();
			case Match.City.Beijing:
				return new Beijing ();
			case Match.City.SkiValley:
				return new SkiValley ();
			case Match.City.Milan:
				return new Milan ();
			case Match.City.SerengetiSafari:
				return new SerengetiSafari ();
			case Match.City.BuenosAires:
				return new BuenosAires ();
			case Match.City.BigBarrierReef:
				// Both reef cities share one class, which is told which city it serves.
				return new BigBarrierReef (Match.City.BigBarrierReef);
			case Match.City.BigBarrierReef2:
				return new BigBarrierReef (Match.City.BigBarrierReef2);
			case Match.City.Kyoto:
				return new Kyoto ();
			case Match.City.GardenParty:
				return new GardenParty ();
			case Match.City.Johannesburg:
				return new Johannesburg ();
			case Match.City.BBQParty:
				return new BBQParty ();
			case Match.City.Macau:
				return new Macau ();
			case Match.City.Dubrovnik:
				return new Dubrovnik ();
			case Match.City.SpaceCamp:
				return new SpaceCamp ();
			case Match.City.Nashville:
				return new Nashville ();
			case Match.City.MutableCity:
				return new MutableCity ();
			case Match.City.Florence:
				return new Florence ();
			case Match.City.Seattle:
				return new Seattle ();
			case Match.City.ComicCon:
				return new ComicCon ();
			case Match.City.SaoPaulo:
				return new SaoPaulo ();
			case Match.City.Reykjavik:
				return new Reykjavik ();
			case Match.City.Halloween2018:
				return new Halloween2018 ();
			case Match.City.Ulaanbaatar:
				return new Ulaanbaatar ();
			case Match.City.Chicago:
				return new Chicago ();
			case Match.City.Minsk:
				return new Minsk ();
			case Match.City.TheSweetShop:
				return new TheSweetShop ();
			case Match.City.Mumbai:
				return new Mumbai ();
			case Match.City.BalloonRace:
				return new BalloonRace ();
			case Match.City.Luxembourg:
				return new Luxembourg ();
			case Match.City.SweetheartIsland2:
				return new SweetheartIsland2 ();
			case Match.City.PhnomPenh:
				return new PhnomPenh ();
			case Match.City.Chengdu:
				return new Chengdu ();
			case Match.City.Austin:
				return new Austin ();
			case Match.City.Novosibirsk:
				return new Novosibirsk ();
			case Match.City.GardenParty2:
				return new GardenParty2 ();
			case Match.City.Merida:
				return new Merida ();
			default:
				return new Map();
			}
		}

		/// <summary>
		/// Builds the city's subclass but runs InitDummy, using the given widget as the map instead
		/// of doing a full load.
		/// </summary>
		public static Map CreateDummy(City city, Lime.Widget map)
		{
			Lime.Logger.Debug ("Creating dummy city " + city.ToString());
			var helper = CreateHelper (city);
			helper.InitDummy (city, map);
			return helper;
		}

		/// <summary>
		/// Only the cities listed here have their own events class. Sydney under the new switch
		/// gets a plain CityEvents, and every other city gets GenericCityEvents.
		/// </summary>
		public static CityEvents CreateCityEvents(City city)
		{
			CityEvents result;
			switch (city) {
			case Match.City.Sydney: 
				if (Toolbox.UsingSydneyNew) {
					result = new CityEvents ();
				} else {
					result = new Sydney.Events ();
				}
				break;
			case Match.City.Tokyo: 
				result = new Tokyo.Events ();
				break;
			case Match.City.NewYork: 
				result = new NewYork.Events ();
				break;
			case Match.City.Paris: 
				result = new Paris.Events ();
				break;
			case Match.City.London: 
				result = new London.Events ();
				break;
			case Match.City.Rome: 
				result = new Rome.Events ();
				break;
			case Match.City.Berlin: 
				result = new Berlin.Events ();
				break;
			case Match.City.NewOrleans: 
				result = new NewOrleans.Events ();
				break;
			case Match.City.Barcelona: 
				result = new Barcelona.Events ();
				break;
			case Match.City.Shanghai: 
				result = new Shanghai.Events ();
				break;
			case Match.City.LosAngeles: 
				result = new LosAngeles.Events ();
				break;
			case Match.City.Seoul: 
				result = new Seoul.Events ();
				break;
			case Match.City.Havana: 
				result = new Havana.Events ();
				break;
			case Match.City.RioDeJaneiro: 
				result = new RioDeJaneiro.Events ();
				break;
			case Match.City.SaintPetersburg: 
				result = new SaintPetersburg.Events ();
				break;
			case Match.City.MexicoCity: 
				result = new MexicoCity.Events ();
				break;
			case Match.City.CapeTown: 
				result = new CapeTown.Events ();
				break;
			case Match.City.Budapest: 
				result = new Budapest.Events ();
				break;
			case Match.City.LasVegas: 
				result = new LasVegas.Events ();
				break;
			case Match.City.Tahiti: 
				result = new Tahiti.Events ();
				break;
			case Match.City.Cairo: 
				result = new Cairo.Events ();
				break;
			case Match.City.Dubai: 
				result = new Dubai.Events ();
				break;
			case Match.City.Marrakech: 
				result = new Marrakech.Events ();
				break;
			case Match.City.Bangkok: 
				result = new Bangkok.Events ();
				break;
			case Match.City.Istanbul: 
				result = new Istanbul.Events ();
				break;
			case Match.City.Athens: 
				result = new Athens.Events ();
				break;
			case Match.City.Amsterdam: 
				result = new Amsterdam.Events ();
				break;
			case Match.City.Hawaii: 
				result = new Hawaii.Events ();
				break;
			case Match.City.HongKong: 
				result = new HongKong.Events ();
				break;
			case Match.City.Singapore: 
				result = new Singapore.Events ();
				break;
			case Match.City.NewDelhi: 
				result = new NewDelhi.Events ();
				break;
			case Match.City.Prague: 
				result = new Prague.Events ();
				break;
			case Match.City.Venice: 
				result = new Venice.Events ();
				break;
			case Match.City.Moscow: 
				result = new Moscow.Events ();
				break;
			case Match.City.Monaco: 
				result = new Monaco.Events ();
				break;
			case Match.City.Queenstown: 
				result = new Queenstown.Events ();
				break;
			case Match.City.Manila: 
				result = new Manila.Events ();
				break;
			default:
				result = new GenericCityEvents ();
				break;
			}
			// The city is set on whichever object the switch produced.
			result.city = city;
			return result;
		}

		List<ResourceLocationGetter> extraResourceLocations = new List<ResourceLocationGetter>();
		protected Lime.Frame cityStuff = new Lime.Frame ("Game/CityStuff");
		private bool bounceCameraOnEdges = true;

		System.Collections.Generic.Queue<Lime.Task> TasksQueue = new System.Collections.Generic.Queue<Lime.Task>();
		protected Dictionary<BulletLockKey, int> bulletLockBits = new Dictionary<BulletLockKey, int>();
		internal float flyingToViewTargetSpeed = 100;
		List<Lime.Button> hideGroup = new List<Lime.Button> ();
		List<Lime.Button> currentFadingPartBullets = new List<Lime.Button> ();
		List<Tuple<Lime.Button, float>> nextFadingPartBullets = new List<Tuple<Lime.Button, float>> ();
		System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<Lime.Button>> branchBullets = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<Lime.Button>>();
		System.Collections.Generic.List<Lime.Button> allBullets = new System.Collections.Generic.List<Lime.Button>();
		System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<Lime.Button>> allBranchBullets = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<Lime.Button>>();
		protected internal System.Collections.Generic.List<Lime.Button> bullets = new System.Collections.Generic.List<Lime.Button>();

		protected CoolWorkflow workflow = new CoolWorkflow ();

		int firstNotBuiltKeyBuildingId = -1;

		protected System.Collections.Generic.Dictionary<int, int> branches = new System.Collections.Generic.Dictionary<int, int>();

		protected System.Collections.Generic.List<BasicCollectible> basicCollectibles = new System.Collections.Generic.List<BasicCollectible>();
		/// <summary>
		/// A queue holding the lock ids 1 through 31.
		/// </summary>
		protected System.Collections.Generic.Queue<int> buttonsLockKeyQueue = new System.Collections.Generic.Queue<int>(System.Linq.Enumerable.Range(1, 31));
		private int storeSalePage = -1;
		List<Lime.ITexture> preloadedTexturesHandlers = new List<Lime.ITexture> ();


		int displayedRequestsOnExchangeButton = -1;
		int currentMsgCount = Match.BFGServices.Request.GetCount();
		private string CcsUpdateTaskTag = "BFGCCS";

		public Vector2 ViewPos { get { return viewPos; } }
		public Vector2 ViewSpeed { get { return viewSpeed; } }

		public Vector2 DebugMinPos { get; private set; }
		public Vector2 DebugMaxPos { get; private set; }
		public bool DebugDragging { get; private set; }
		/// <summary>
		/// A forced scale overrides the getter while it has a value. The setter always writes the
		/// actual scale, so a value set while forced only appears once the forced scale is cleared.
		/// </summary>
		public float viewScale {
			get { return (!forcedScale.HasValue) ? actualViewScale : forcedScale.Value; }
			set { actualViewScale = value; }
		}
		/// <summary>
		/// Defaults in the base class; city subclasses can override these virtual properties.
		/// </summary>
		protected virtual Map.ScrollMode ScrollingMode {
			get { return ScrollMode.Free; }
		}
		protected virtual float MaxScrollOffset {
			get { return 500; }
		}
		protected virtual bool ForceKeepCameraInsideBounds {
			get { return false; }
		}
		protected virtual bool ForceKeepCutsceneInsideBounds {
			get { return true; }
		}
		public bool IsLoaded {
			get { return loaded; }
		}

		public bool IsInvalid {
			get { return invalid; }
		}

		public City City {
			get {
				return city;
			}
		}

		int otherCitiesUnclaimedRewardCount = -1;

		/// <summary>
		/// Instances come from Create, CreateAsync or CreateDummy, which choose the subclass and
		/// call the matching Init.
		/// </summary>
		protected Map()
		{ // should not instantiate map directly (we're using Map.Create for this)
		}

		/// <summary>
		/// Runs the same steps as Init, but yields on loading and runs Preload through
		/// BackgroundOperation. It also fires a tracking event on first arrival. Its store-hiding
		/// branch does not exclude Everest.
		/// </summary>
		System.Collections.Generic.IEnumerator<object> InitAsync(
			City city, 
			int progressAdvancedBranch, 
			int unlockedNewCard, 
			int cheatShowCutscene, 
			bool backgroundLoading,
			bool suppressCarnival)
		{
			this.city = city;
			LastCity = city;
			this.progressAdvancedBranch = progressAdvancedBranch;
			this.cheatShowCutscene = cheatShowCutscene;
			this.unlockedNewCard = unlockedNewCard;
			this.fromMapOrMainMenu = backgroundLoading;

			// Applies to Everest or reef cities that still have unlock time left and whose promo
			// began after the stored challenge start. That is, the saved progress predates the
			// current promo.
			if ((city.IsEverest() || city.IsReef()) && (CityTools.GetUnlockRemainingTime(city).TotalSeconds > 0 && city.PromoUnlock().Begin > cityData.ChallengeStartTime)) {
				var firstTime = !cityData.ArrivalShown;
				// The win count and first-time flag are captured before ResetCurrentProgress and
				// written back afterwards, so they survive the reset.
				var ch_wins = cityData.ChallengeWinCount;
				city.ResetCurrentProgress (The.Progress);
				cityData.UnlockTimeoutHandled = false;
				cityData.ChallengeFirstTime = firstTime;
				// Stamping the start time with the server time means the same promo no longer
				// passes this check on a later entry.
				cityData.ChallengeStartTime = TimeServer.GetTime();
				cityData.ChallengeWinCount = ch_wins;
				The.ApplicationData.Save();
			}

			branches = city.GetBranches();

			// Three-entry buffers for recent drag positions and their times.
			dragHistory = new Lime.Vector2[3];
			dragTimeHistory = new float[3];

			cityConfig = CityTools.GetConfig(city);
			
			RemoteStorage.CanShowPopups = false;
			if (The.SocialManager.TryStopSync()) {
				Lime.Logger.Write("Stopped previous sync operation when entering Map screen");
			}
			// The snapshot lets ProgressUpdated tell when the progress object has been replaced.
			currentProgress = The.Progress;
			The.SocialManager.ProgressLoaded += ProgressUpdated;
			// Loading must finish before Loaded runs, and both come before the bullet animations
			// and AfterLoad listeners.
			yield return LoadingAsync(suppressCarnival);
			Loaded(suppressCarnival);

            AnimateBulletsForResourceBuildings();

			AfterLoad.SafeInvoke();

			// From here on, config reloads can trigger the Las Vegas maintenance close.
			The.Config.OnReload += OnConfigReloaded;
			yield return BackgroundOperation.Run(() => { Preload (); });
			Root["BtnOptions"].Clicked = () => new Options (false, null, city);

			// Cities that are neither showing the goals list nor Everest hide the global goals
			// group.
			if (city.IsShowingGoalsList())
				Root.Tasks.Add(GoalsListVisibilityWatcher());
			else if (!city.IsEverest())
				Root["GlobalGoalsGroup"].Visible = false;

			// Without the trade center, the store's marble and counter groups are hidden.
			if (city.IsTradeCenterAllowed()) {
				Root["ExchangeGroup"].Visible = true;
			}
			else {
				var store = Root["StoreGroup"];
				store["Marble01Group"].Visible = false;
				store["CounterGroup"].Visible = false;
			}

			// Fires only while arrival for this city has not been shown yet.
			if (!cityData.ArrivalShown) {
				DataTracking.FireEvent("saga", "world", "", "start", 0, new DataTracking.StatGroup[] { new DataTracking.StandardStats(), new DataTracking.LocationStats(city), new DataTracking.BalanceStats(city), new DataTracking.FlagStats(), new DataTracking.ABTestStats(), new DataTracking.EventStats(false)});
			}
			Root.Tasks.Add(Tournament.Tournament.MainTournamentTask(this));
		}

		void Init(
			City city,
			int progressAdvancedBranch,
			int unlockedNewCard, 
			int cheatShowCutscene, 
			bool backgroundLoading,
			bool suppressCarnival)
		{
			this.city = city;
			LastCity = city;
			this.progressAdvancedBranch = progressAdvancedBranch;
			this.cheatShowCutscene = cheatShowCutscene;
			this.unlockedNewCard = unlockedNewCard;
			this.fromMapOrMainMenu = backgroundLoading;

			if ((city.IsEverest() || city.IsReef()) && (CityTools.GetUnlockRemainingTime(city).TotalSeconds > 0 && city.PromoUnlock().Begin > cityData.ChallengeStartTime)) {
				var firstTime = !cityData.ArrivalShown;
				var ch_wins = cityData.ChallengeWinCount;
				city.ResetCurrentProgress (The.Progress);
				cityData.UnlockTimeoutHandled = false;
				cityData.ChallengeFirstTime = firstTime;
				cityData.ChallengeStartTime = TimeServer.GetTime();
				cityData.ChallengeWinCount = ch_wins;
				The.ApplicationData.Save();
			}

			branches = city.GetBranches();

			dragHistory = new Lime.Vector2[3];
			dragTimeHistory = new float[3];

			cityConfig = CityTools.GetConfig(city);
			
			RemoteStorage.CanShowPopups = false;
			if (The.SocialManager.TryStopSync()) {
				Lime.Logger.Write("Stopped previous sync operation when entering Map screen");
			}
			currentProgress = The.Progress;
			The.SocialManager.ProgressLoaded += ProgressUpdated;
			// Synchronous path: loading, preloading and the tournament task all run before Create
			// returns.
			Loading(suppressCarnival);
			Loaded(suppressCarnival);

            AnimateBulletsForResourceBuildings();

			AfterLoad.SafeInvoke();

			The.Config.OnReload += OnConfigReloaded;
			Preload ();
			Root["BtnOptions"].Clicked = () => new Options (false, null, city);

			if (city.IsShowingGoalsList())
				Root.Tasks.Add(GoalsListVisibilityWatcher());
			else if (!city.IsEverest())
				Root["GlobalGoalsGroup"].Visible = false;

			if (city.IsTradeCenterAllowed()) {
				Root["ExchangeGroup"].Visible = true;
			} else if (!city.IsEverest()) {
				var store = Root["StoreGroup"];
				store["Marble01Group"].Visible = false;
				store["CounterGroup"].Visible = false;
			}
			Root.Tasks.Add(Tournament.Tournament.MainTournamentTask(this));
		}

		/// <summary>
		/// Takes the texture from the pool, calls GetHandle on it and keeps a reference in this
		/// map's list.
		/// </summary>
		protected void PreloadTexture(string path)
		{
			var th = Lime.TexturePool.Instance.GetTexture (path);
			th.GetHandle ();
			preloadedTexturesHandlers.Add (th);
		}

		/// <summary>
		/// Subclasses can override this to preload their own textures.
		/// </summary>
		protected virtual void Preload()
		{
			PreloadTexture ("Shell/Ui/Tile");
		}

		/// <summary>
		/// Queues the maintenance close only when the reloaded config disables Las Vegas while this
		/// map is Las Vegas.
		/// </summary>
		void OnConfigReloaded()
		{
			if (!The.Config.IsLasVegasEnabled() && city == Match.City.LasVegas) {
				Root.Tasks.Add(CloseLVForMaintenanceTask);
			}
		}

		/// <summary>
		/// Yields 1f and then runs the same closing task.
		/// </summary>
		System.Collections.Generic.IEnumerator<object> EmulateClosingForMaintance()
		{
			yield return 1f;
			yield return CloseLVForMaintenanceTask();
		}

		/// <summary>
		/// Waits until this map is the top dialog and then shows the alert. The alert is stored as
		/// childDialog so ProgressUpdated can close it, and once it closes the map exits to the
		/// menu.
		/// </summary>
		System.Collections.Generic.IEnumerator<object> CloseLVForMaintenanceTask()
		{
			while (!this.IsTopDialog ()) {
				yield return null;
			}
			var d = new AlertDialog ("[8234]Sorry! LasVegas is being closed for maintenance. Check back again soon!", true);
			childDialog = d;
			while (!d.IsClosed) {
				yield return null;
			}
			childDialog = null;
			OnBtnExitToMenuClick ();
		}

		/// <summary>
		/// A lighter setup than Init: it loads the screen, goals, config, levels, branches and
		/// collectibles, but makes no progress subscription, challenge reset or tournament task.
		/// </summary>
		void InitDummy(City city, Lime.Widget map)
		{
			isDummy = true;
			this.city = city;
			this.progressAdvancedBranch = -2;
			this.unlockedNewCard = -1;

			this.cheatShowCutscene = -1;
			this.fromMapOrMainMenu = false;

			LoadFromFile("Shell/CityMapScreen", Layer.Screen, true, city, true);
			goals = new MapGoals(city, Root["GlobalGoalsGroup"]);
			this.map = map;
			cityConfig = CityTools.GetConfig(city);
			levels = new LevelsGroup(city, false);
			levels.Load(false, false, null, true);

			branches = city.GetBranches();

			// Branches are expanded only when the city has any.
			if (branches.Count > 0)
				levels.ExpandBranches(branches);

			#region PauseCollectible
			{
				CreateCollectiblesHelper();
			}
			#endregion
		}

		public virtual bool UseLayersForCharacterBubbles()
		{
			return true;
		}

		/// <summary>
		/// Reacts to a social progress load. Before loading has finished it only marks the map
		/// invalid, which IsInvalid exposes.
		/// </summary>
		void ProgressUpdated(bool manual)
		{
			if (!loaded) {
				invalid = true;
				return;
			}
			// A finished Everest challenge queues the completion message once and skips the other
			// checks on every later call.
			if (CityExtensions.IsEverest (city) && CityTools.IsChallengeFinished (city, null)) {
				if (!everestCompletedMsgShown) {
					everestCompletedMsgShown = true;
					tasks.Add (ShowEverestCompletedMsgTask ());
				}
				return;
			} else {
				// A city that is now locked closes any open child dialog and queues the exit task.
				if (!CityTools.IsUnlocked (city)) {
					if (childDialog != null) {
						childDialog.Close ();
					}
					tasks.Add (ExitToMapTask ());
					return;
				} else if (currentProgress != The.Progress) {
					currentProgress = The.Progress;
					Lime.Logger.Write ("Refreshing map");
					Reopen ();
				}
			}
		}
	}

}
