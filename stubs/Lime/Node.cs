// Stand-in for the engine's node tree (namespace Lime): nodes and their lookup, components, animations, tasks, and the
// update that a caller drives. Scenes are not read: a loaded scene is an empty node of the asked type.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace Lime
{
	public interface IAnimationHost { }

	public partial class Node : IDisposable, IRenderChainBuilder, IAnimationHost
	{
		NodeList nodes;
		NodeComponentCollection components;
		AnimationCollection animations;
		AnimatorCollection animators;
		TaskList tasks;
		CompoundPresenter compoundPresenter;
		CompoundPresenter compoundPostPresenter;
		internal NodeManager manager;
		bool awoken;

		public Node()
		{
			RenderChainBuilder = this;
		}

		public string Id { get; set; }
		public Node Parent { get; internal set; }
		public NodeList Nodes => nodes ??= new NodeList(this);
		public NodeComponentCollection Components => components ??= new NodeComponentCollection(this);
		public AnimationCollection Animations => animations ??= new AnimationCollection(this);
		public AnimatorCollection Animators => animators ??= new AnimatorList(this);
		public TaskList Tasks => tasks ??= new TaskList();
		public CompoundPresenter CompoundPresenter => compoundPresenter ??= new CompoundPresenter();
		public CompoundPresenter CompoundPostPresenter => compoundPostPresenter ??= new CompoundPresenter();
		public IPresenter Presenter { get; set; }
		public IPresenter PostPresenter { get; set; }
		public IRenderChainBuilder RenderChainBuilder { get; set; }
		public int Layer { get; set; }
		public bool Frozen { get; set; }
		public bool GloballyFrozen => Frozen || Parent != null && Parent.GloballyFrozen;
		public NodeManager Manager => Parent != null ? Parent.Manager : manager;
		public Widget AsWidget => this as Widget;
		public Node FirstChild => Nodes.Count > 0 ? Nodes[0] : null;

		public Node NextSibling
		{
			get
			{
				var i = Parent == null ? 0 : Parent.Nodes.IndexOf(this) + 1;
				return i > 0 && i < Parent.Nodes.Count ? Parent.Nodes[i] : null;
			}
		}

		// Each node before its children, in their order; walked with one stack, not an enumerator nested per level (a
		// lookup by id walks the tree each time, a thousand times a frame in the bot's frame-skip mode).
		public IEnumerable<Node> Descendants
		{
			get
			{
				var stack = new Stack<Node>(Nodes.Reverse());
				while (stack.Count > 0) {
					var node = stack.Pop();
					yield return node;
					for (var i = node.Nodes.Count - 1; i >= 0; i--) {
						stack.Push(node.Nodes[i]);
					}
				}
			}
		}
		public IEnumerable<Node> SelfAndDescendants => Descendants.Prepend(this);

		/// <summary>
		/// Raised once, on the node's first update.
		/// </summary>
		public event Action<Node> Awoke;
		public UpdateHandler Updating;

		public Animation DefaultAnimation => Animations.Find(null);
		// Setting runs the default animation from that marker.
		public string CurrentAnimation { get => DefaultAnimation.RunningMarkerId; set => RunAnimation(value); }

		public Node GetRoot() => Parent == null ? this : Parent.GetRoot();

		public bool DescendantOf(Node node)
		{
			for (var p = Parent; p != null; p = p.Parent) {
				if (p == node) {
					return true;
				}
			}
			return false;
		}

		// A made widget fills its parent, anchored to its sides, so that a tap can hit it.
		static void FillParent(Node node, Node parent)
		{
			if (node is Widget widget && parent is Widget parentWidget) {
				widget.Size = parentWidget.Size;
				widget.Anchors = Anchors.LeftRightTopBottom;
				widget.PlaceGuessed = true;
			}
		}

		// A widget made for an Id: a RichText (a SimpleText too) where the Id names a text ("Text", "Text1"), a Button where it
		// names a button or a check box, a Slider where it names one, else a Frame that takes a text too, so that the callers'
		// casts hold. A made text is empty, as a scene's text is (never null).
		static Widget MadeWidget(string id) => id.TrimEnd("0123456789".ToCharArray()).EndsWith("Text") ? new RichText() :
			IsButtonId(id) ? new Button() :
			id.EndsWith("Slider") ? new Slider() : new MadeFrame { Text = "" };

		/// <summary>
		/// Searches the descendants by Id; a name that isn't there makes a node of the asked type on first lookup (for
		/// Widget as MadeWidget does); a path of Ids is followed as FindNode does.
		/// </summary>
		public T Find<T>(string id) where T : Node, new()
		{
			if (id.Contains('/')) {
				return Get<T>(id);
			}
			if (!TryFind(id, out T node)) {
				node = typeof(T) == typeof(Widget) ? (T)(Node)MadeWidget(id) : new T();
				node.Id = id;
				FillParent(node, this);
				AddNode(node);
			}
			return node;
		}

		// An id that names a button or a check box ("BtnClose", "PlayButton", "CheckBox").
		static bool IsButtonId(string id) => id.StartsWith("Btn") || id.EndsWith("Btn") || id.EndsWith("Button") || id == "CheckBox";

		// The node, or null where it isn't there.
		public T TryFind<T>(string id) where T : Node => TryFind(id, out T node) ? node : null;

		public bool TryFind<T>(string id, out T node) where T : Node
		{
			node = Descendants.OfType<T>().FirstOrDefault(n => n.Id == id);
			return node != null;
		}

		public void AddNode(Node node) => Nodes.Add(node);
		public void AddToNode(Node parent) => parent.Nodes.Add(this);
		public void Unlink() => Parent?.Nodes.Remove(this);

		public void UnlinkAndDispose()
		{
			Unlink();
			Dispose();
		}

		/// <summary>
		/// Runs the animation (the default one for null) from the marker; a marker that isn't there is made at frame 0.
		/// </summary>
		public Animation RunAnimation(string markerId, string animationId = null)
		{
			var animation = Animations.Find(animationId);
			animation.Run(markerId);
			return animation;
		}

		/// <summary>
		/// Answers false, running nothing, where the animation isn't there (a missing marker is made: see the engine).
		/// </summary>
		public bool TryRunAnimation(string markerId, string animationId = null, double animationTimeCorrection = 0) =>
			Animations.TryFind(animationId, out var animation) && animation.TryRun(markerId, animationTimeCorrection);

		// Editor flags: no editor here, none is ever set.
		public bool GetTangerineFlag(TangerineFlags flag) => false;

		/// <summary>
		/// One frame: the first time raises Awoke; then, unless frozen, Updating, the animations, the tasks, Updated, the
		/// components, the children and the late tasks. A frozen node updates only its components marked UpdateFrozen. A root also runs the actions
		/// queued by Application.InvokeOnNextUpdate first.
		/// </summary>
		public virtual void Update(float delta)
		{
			if (Parent == null) {
				Application.RunQueued();
			}
			if (!awoken) {
				awoken = true;
				Awoke?.Invoke(this);
			}
			var frozen = Frozen;
			if (!frozen) {
				Updating?.Invoke(delta);
				foreach (var a in Animations.Count == 0 ? [] : Animations.ToList()) {
					var running = a.IsRunning;
					a.Advance(delta * AnimationSpeed);
					if (running && !a.IsRunning) {
						OnAnimationStopped(a);
					}
				}
				Tasks.Update(delta);
				Updated?.Invoke(delta);
			}
			foreach (var c in Components.Count == 0 ? [] : Components.ToList()) {
				if (!frozen || c.GetType().IsDefined(typeof(UpdateFrozenAttribute), true)) {
					c.Tick(delta);
				}
			}
			if (!frozen) {
				foreach (var n in Nodes.Count == 0 ? [] : Nodes.ToList()) {
					n.Update(delta);
				}
				LateTasks.Update(delta);
			}
		}

		/// <summary>
		/// Copies the node with its children, components, animations and animators; handlers and tasks stay behind.
		/// </summary>
		public virtual Node Clone()
		{
			var clone = (Node)MemberwiseClone();
			clone.Parent = null;
			clone.manager = null;
			clone.nodes = null;
			clone.components = null;
			clone.animations = null;
			clone.animators = null;
			clone.tasks = clone.lateTasks = null;
			clone.AnimationStopped = null;
			clone.Updated = null;
			clone.compoundPresenter = clone.compoundPostPresenter = null;
			clone.Awoke = null;
			clone.Updating = null;
			clone.awoken = false;
			if (RenderChainBuilder == this) {
				clone.RenderChainBuilder = clone;
			}
			foreach (var n in Nodes) {
				clone.Nodes.Add(n.Clone());
			}
			foreach (var a in Animations) {
				clone.Animations.Add(a.Clone());
			}
			foreach (var a in Animators) {
				clone.Animators.Add((IAnimator)((ICloneable)a).Clone());
			}
			foreach (var c in Components) {
				clone.Components.Add(c.Clone());
			}
			return clone;
		}

		public void Dispose()
		{
			foreach (var n in Nodes.ToList()) {
				n.Dispose();
			}
			foreach (var c in Components.ToList()) {
				c.Dispose();
			}
			Tasks.Stop(t => true);
		}

		public static Node CreateFromAssetBundle(string path, Node instance = null, object context = null, bool ignoreExternals = false) =>
			instance ?? new Node();

		// The instance given, or a new one (a Frame for Widget).
		public static T Load<T>(string path, T instance = null, bool async = false, bool silent = false) where T : Node
		{
			var node = instance ?? (T)Activator.CreateInstance(typeof(T) == typeof(Widget) ? typeof(Frame) : typeof(T));
			// A scene is made at the window's size.
			if (node is Widget scene && scene.Size == Vector2.Zero && Window.Current != null) {
				scene.Size = Window.Current.ClientSize;
			}
			if (SceneHolds.TryGetValue(path, out var holds)) {
				foreach (var (nodePath, typeName) in holds) {
					var type = Type.GetType(typeName, true);
					if (typeof(NodeComponent).IsAssignableFrom(type)) {
						// An empty path: the scene's root holds it.
						var owner = nodePath == "" ? node : node.FindNode(nodePath);
						var component = (NodeComponent)Activator.CreateInstance(type);
						// Each node that the component refers to is one that the scene holds under its owner, named as the reference.
						foreach (var p in type.GetProperties().Where(p => p.PropertyType.IsGenericType &&
							p.PropertyType.GetGenericTypeDefinition() == typeof(NodeReference<>))) {
							owner.Make(p.Name, p.PropertyType.GetGenericArguments()[0]);
							p.SetValue(component, Activator.CreateInstance(p.PropertyType, p.Name));
						}
						// A component that names its node by an id (AreaComponent's AreaId, SpotComponent's SpotId) takes the node's Id.
						var idProperty = type.GetProperty(type.Name.Replace("Component", "") + "Id");
						if (idProperty?.PropertyType == typeof(string)) {
							idProperty.SetValue(component, owner.Id);
						}
						owner.Components.Add(component);
						// A layout that the scene gives is its widget's layout.
						if (component is ILayout layout) {
							((Widget)owner).Layout = layout;
						}
					} else {
						node.Make(nodePath, type);
					}
				}
			}
			Animation.GiveSceneMarkers(path, node);
			return node;
		}

		static readonly (string, string)[] ShopSlot = { ("Slot", "TravelMatch.Types.Components.OrientationComponent, TravelMatch") };

		// The passport's bookmarks, each with its button (in the passport and in the city map's stamp cut scene).
		static readonly string[] PassportBookmarks = { "BtnFirstPageGroup", "BtnCityGroup", "BtnEventsGroup", "BtnDecoration",
			"BtnDecorationLite", "BtnPuzzleGroup" };

		// Sydney's two key buildings: each one's description button and its building's animation.
		static readonly (string, string)[] SydneyKeyBuildings = new[] { 1, 2 }.SelectMany(i => new[] {
			("Map/BuildBtn" + i, "Lime.Frame"), ("Map/Building_" + i + "Ani", "Lime.Frame") }).ToArray();

		// A city map: its grids of map cells (the first cell gives the cells' size) and a level's bullet placeholder for
		// each of its 120 levels.
		static readonly (string, string)[] CityMapScene = new[] { ("Map/MapGroup/11", "Lime.Image"), ("Map/MapGroupLocked/11", "Lime.Image") }
			.Concat(Enumerable.Range(1, 120).Select(i => ("Map/Bullet_" + i, "Lime.Frame"))).ToArray();

		/// <summary>
		/// What a named scene holds where no rule of lookup makes it (a node searched for by type or cast to another type
		/// than asked, a component, a parent above a node): paths of Ids with the type of node or component, parents first.
		/// </summary>
		static readonly Dictionary<string, (string, string)[]> SceneHolds = new Dictionary<string, (string, string)[]> {
			["Shell/GlobalMapNewCamera"] = new[] {
				("BtnFBGroup", "Lime.Frame"), ("Globe", "Lime.Viewport3D"),
				("Globe/Globe", "Lime.Mesh3D"), ("Globe/Globe/PinSydneyCity002", "Lime.Mesh3D"),
				("Globe/Globe/PathSydneyCity002", "Lime.Mesh3D"), ("ControlPanelGroup/ControlPanelWrapper/ControlPanel", "Lime.Frame"),
				("BuildYourIslandBadge", "TravelMatch.Types.Components.DoubleTapBadgeComponent, TravelMatch"),
				("BuildYourIslandBadge", "TravelMatch.Types.Components.CounterComponent, TravelMatch"),
				("Ui/CityPlayGroup/CityPlay/ArrowLeft", "Lime.Button"), ("Ui/CityPlayGroup/CityPlay/ArrowRight", "Lime.Button"),
				("Ui/PassportGroup/CounterGroup", "TravelMatch.Types.Components.CounterComponent, TravelMatch"),
				("Ui/CityPlayGroup/Timer", "Lime.SimpleText")
			},
			// The inbox: its pages' buttons with their counters, and the gifts page's connect button.
			["Shell/FBMessagesNEW"] = new[] { "BtnNewsPage", "BtnRequestsPage", "BtnGiftsPage" }
				.SelectMany(id => new[] { (id, "Lime.Button"), (id + "/CounterGroup", "TravelMatch.Types.Components.CounterComponent, TravelMatch") })
				.Append(("BtnFB", "Lime.Button")).ToArray(),
			// The island: its area (Schema.json's Area1) with its two spots and its monument, each named by its id; the
			// passport button's counter.
			["Shell/Events/BuildYourIsland/Island"] = new[] {
				("Areas/Area1", "Lime.Frame"), ("Areas/Area1", "TravelMatch.Types.Components.AreaComponent, TravelMatch"),
				("Areas/Area1", "TravelMatch.Types.Components.CameraBoundsComponent, TravelMatch"),
				("Areas/Area1/Spot1", "Lime.Frame"), ("Areas/Area1/Spot1", "TravelMatch.Types.Components.SpotComponent, TravelMatch"),
				("Areas/Area1/Spot2", "Lime.Frame"), ("Areas/Area1/Spot2", "TravelMatch.Types.Components.SpotComponent, TravelMatch"),
				("Areas/Area1/Monument1", "Lime.Frame"), ("Areas/Area1/Monument1", "TravelMatch.Types.Components.MonumentComponent, TravelMatch"),
				("UI/BottomHUD/PassportGroup/CounterGroup", "TravelMatch.Types.Components.CounterComponent, TravelMatch"),
				// The reskin menu's skin slot, a button that selects its skin.
				("UI/ReskinMenu/SlotsGroup/SkinSlotTemplate", "Lime.Button"),
				// The fame that a build gives flies from its spawner to the progress bar.
				("UI/ProgressBar/FlyResourcesGroup/SplineResource", "TravelMatch.Types.Components.ItemSpawnerComponent, TravelMatch"),
				("UI/SidePanel/OpenPanelButton", "Lime.Button"), ("UI/SidePanel/AreaChildsUI/Content/UpgradesButton", "Lime.Button")
			}.Concat(new[] { "AreaSlotTemplate", "OpenPanelButton", "BackButtonGroup", "AreaChildsUI/Content/SpotSlotTemplate",
				"AreaChildsUI/Content/UpgradesButton", "AreaChildsUI/Content/MonumentSlotTemplate",
				"AreaChildsUI/Content/MonumentSummarySlotTemplate" }
				// The side panel's counters: its slots' and buttons' unseen counts.
				.Select(n => ("UI/SidePanel/" + n, "TravelMatch.Types.Components.CounterComponent, TravelMatch")))
				// The tickets' and pearls' counters, alone and together, and the island's level.
				.Concat(new[] { "CountersGroup/TicketCounter/CounterContent", "CountersGroup/PearlCounter/CounterContent",
					"CountersGroup/UnionCounters/UnionTicketCounter/CounterContent", "CountersGroup/UnionCounters/UnionPearlCounter/CounterContent",
					"ProgressBar/LevelGroup" }.SelectMany(n => new[] { ("UI/" + n, "TravelMatch.Types.Components.CounterComponent, TravelMatch"),
					("UI/" + n, "TravelMatch.Types.Components.OrientationComponent, TravelMatch") })).ToArray(),
			// The island's exchange and monuments badges: their counters.
			["Shell/Events/BuildYourIsland/ExchangeBadge"] = new[] { ("", "TravelMatch.Types.Components.CounterComponent, TravelMatch") },
			["Shell/Events/BuildYourIsland/MonumentsSeparateBadge"] = new[] { ("", "TravelMatch.Types.Components.CounterComponent, TravelMatch") },
			["Shell/GameScreenNew"] = new[] { ("UILeftTopGroupRotation/BonusGroup/Back", "Lime.Frame"), ("UILeftTopGroupRotation/BonusGroup_New/Back", "Lime.Frame") },
			["Shell/NeedDownloadLanguagePackAtStartUp"] = new[] { ("Size", "Lime.SimpleText") },
			["Testing/flow_tests"] = new[] { ("Text", "Lime.RichText") },
			["Shell/Cheats/RainbowDash"] = new[] { ("Switch", "Lime.Button") },
			["Shell/OptionsNEW"] = new[] { ("BtnFBGroup", "Lime.Frame") },
			// The free wheel: its caption.
			["Shell/WheelOfFortuneFree"] = new[] { ("Caption", "Lime.SimpleText") },
			["Shell/Credits"] = new[] { ("CreditsSGF", "Lime.RichText"), ("CreditsBFG", "Lime.RichText") },
			// The cheats' text input: its editor's text.
			["Shell/Input"] = new[] { ("Editor", "Lime.SimpleText") },
			["Shell/Tutorial.Top.scene"] = new[] { ("BtnBack", "Lime.Button") },
			["Shell/Tutorial.Center.scene"] = new[] { ("BtnBack", "Lime.Button") },
			["Shell/Tutorial.Bottom.scene"] = new[] { ("BtnBack", "Lime.Button") },
			["Shell/Tutorial.Assets.scene"] = new[] { "Fade", "Arrow", "DoubleArrow", "RotationArrow", "PinchOutArrow", "PinchInArrow",
				"DownArrow", "FingerDown", "FingerUp", "FingerLeft", "FingerRight", "FingerLongTap", "FingerTap", "Circle", "SmallGlow"
			}.Select(id => (id, "Lime.Frame")).ToArray(),
			["Shell/UiScenes/Shop/CoinsFrame/SlotLifeLifter"] = ShopSlot,
			["Shell/UiScenes/Shop/CoinsFrame/SlotCoins"] = ShopSlot,
			["Shell/UiScenes/Shop/CoinsFrame/SlotWatchVideo"] = ShopSlot,
			["Shell/UiScenes/Shop/VouchersFrame/SlotVouchers"] = ShopSlot,
			["Shell/UiScenes/Shop/UpgradesFrame/Booster"] = ShopSlot
				.Append(("Slot/Ico/CounterGroup", "TravelMatch.Types.Components.CounterComponent, TravelMatch")).ToArray(),
			["Shell/UiScenes/Shop/CoinsFrame/SlotCoinsCompact"] = ShopSlot,
			["Shell/UiScenes/Shop/CoinsFrame/SlotExtra"] = ShopSlot,
			["Shell/UiScenes/Shop/ResourcesFrame/SlotTradeCenter"] = ShopSlot,
			["Shell/UiScenes/Shop/ResourcesFrame/SlotRes"] = ShopSlot,
			["Shell/UiScenes/Shop/ResourcesFrame/SlotOfferCoins"] = ShopSlot,
			["Shell/UiScenes/Shop/ResourcesFrame/ResGreenGem"] = ShopSlot,
			["Shell/UiScenes/Shop/ResourcesFrame/SlotOfferUpgrade"] = ShopSlot,
			["Shell/UiScenes/Shop/ResourcesFrame/SlotOfferCoinsInfo"] = ShopSlot
				.Append(("Slot/Counter", "TravelMatch.Types.Components.CounterComponent, TravelMatch")).ToArray(),
			// The ticket mania's promo: its orientation and its tickets' counter.
			["Shell/Events/BuildYourIsland/TicketMania/PromoDialog"] = new[] { ("", "TravelMatch.Types.Components.OrientationComponent, TravelMatch"),
				("TicketCounterContent", "TravelMatch.Types.Components.CounterComponent, TravelMatch") },
			// The VIP pass offer: its slot machine's reward template, with its counter.
			["Shell/Events/VIPAccount/IAP/Dialog"] = new[] { ("SlotMachine/ListView", "Lime.Frame"), ("SlotMachine/ListView/SlotTemplate/Item/CounterGroup", "TravelMatch.Types.Components.CounterComponent, TravelMatch") },
			["Shell/UiScenes/Shop/CoinsFrame/Separator"] = ShopSlot,
			// The shop: its reward's counter, and the trade center's offers counter on the resources page's bookmark (the third).
			["Shell/Shop"] = new[] { "RewardFlying/Reward/CounterGroup", "Win/Bookmarks/Bookmark03/CounterGroup" }
				.Select(p => (p, "TravelMatch.Types.Components.CounterComponent, TravelMatch")).ToArray(),
			// The city map's screen: the goal list's templates, each goal's slot by its name.
			["Shell/CityMapScreenNEW"] = new[] { "TextGoalTemplate", "Backpack", "BuildKB", "BuildPort", "BuildRes", "BuildingRush", "Collect",
				"DailyEvent", "FBConnect", "Marathon", "PassportMissions", "PetDog", "ReapRes", "SO", "ShopVideo", "WatchVideo"
			}.Select(id => ("GlobalGoalsGroup/GoalTemplates/" + id, "Lime.Frame")).Prepend(("GlobalGoalsGroup/GoalTemplates", "Lime.Frame"))
				.Append(("ControlPanelGroup/ControlPanelWrapper/ControlPanel", "Lime.Frame"))
				// The resource bar's bricks button (it opens the shop's resources page).
				.Append(("ResBar/BtnTech", "Lime.Button"))
				// The passport stamp's cut scene: a passport, each bookmark's button.
				.Concat(PassportBookmarks.Select(id => ("PassportStampAnimGroup/PassportStampAnim/Passport/" + id + "/BtnBookmark", "Lime.Button")))
				// Sydney's Lou (the lenses' character) on the map, with the button of its bubble's cross.
				.Append(("BG/Lou", "Lime.Frame")).Append(("BG/Lou/BubbleXRed", "Lime.Button"))
				// The passport button's count of unclaimed rewards.
				.Append(("UI/PassportGroup/CounterGroup", "TravelMatch.Types.Components.CounterComponent, TravelMatch"))
				// The quest wheel's video goal: its rewards' template, with its counter.
				.Append(("GlobalGoalsGroup/GoalTemplates/WatchVideo/Item1Group/RewardTemplate/CounterGroup", "TravelMatch.Types.Components.CounterComponent, TravelMatch"))
				.ToArray(),
			// The passport: each bookmark's button, the stamps page template's first stamp picture and the boosters' counter.
			["Shell/PassportDialog_NEW"] = PassportBookmarks.Select(id => ("Book/Passport/" + id + "/BtnBookmark", "Lime.Button"))
				.Append(("Book/Passport/PageTemplates/PostagesRightPage/Postage01/Postage", "Lime.Image"))
				.Append(("Boosters/CounterGroup", "TravelMatch.Types.Components.CounterComponent, TravelMatch"))
				// The first page's login slot: the player's avatar, which opens the avatar choice.
				.Append(("Book/Passport/PageTemplates/FirstPageL/LoginGroup/AvatarGroup", "Lime.Button")).ToArray(),
			// Sydney's map also holds its two key buildings
			["Game/Levels/SydneyNew/SydneyScene"] = CityMapScene.Concat(SydneyKeyBuildings)
				// and its resources port, found by TryFind.
				.Append(("Map/ResourcesPort", "Lime.Frame")).ToArray(),
			// The map's data, the map once its controls' setup (Map.SetupControlsAsync) is done: the same key buildings, which
			// the key-building tutorial (Map.HighlightKeyBuilding) flies to.
			["Maps/Sydney/SydneyScene@Data"] = SydneyKeyBuildings,
			["Game/Levels/TokyoNew/TokyoNewScene"] = CityMapScene,
			// A level's bullet: the avatar's frame, loaded on demand (the avatar decoration's scene replaces its content).
			["Game/Bullets/Bullet"] = new[] { ("FbAvatar", "TravelMatch.Types.CustomWidgets.LazyFrame, TravelMatch") },
			// The memory game: its cards' targets laid out as a table, a face for each of its 8 pairs' kinds, the cards' slots
			// over its play button.
			["Shell/MemoryGameDialog"] = Enumerable.Range(1, 8).Select(i => ("Cards/Card" + i, "Lime.Frame"))
				.Prepend(("Targets", "Lime.TableLayout")).Append(("Slots", "Lime.Frame")).Append(("ButtonPlay", "Lime.Button")).ToArray(),
			// The memory game's reward: its eight reward slots, its claim button.
			["Shell/MemoryGameCompletionReward.Sam"] = Enumerable.Range(1, 8).Select(i => ("Rewards/Reward" + i, "Lime.Frame"))
				.Append(("Dialog/Dialog/BtnOk", "Lime.Button")).ToArray(),
			["Shell/Events/Marathon/Badge"] = new[] { ("", "TravelMatch.Types.Components.DoubleTapBadgeComponent, TravelMatch") },
			// The rewards claimed on a level's win: the gold's texts; each resource slot's spline, whose start point the
			// rewarded video's multiplier moves.
			["Shell/ClaimRewards"] = new[] { ("CoinsGroup/Coins", "Lime.RichText"), ("CoinsGroup/CoinsBase", "Lime.RichText") }
				.Concat(Enumerable.Range(1, 3).SelectMany(i => new[] { ($"ResGroup{i}/AddValueSpline", "Lime.Spline"),
					($"ResGroup{i}/AddValueSpline/AddValueStart", "Lime.SplinePoint") })).ToArray(),
			// A key building's build dialog: its blueprint's picture.
			["Shell/BuildThisBuildingNEW"] = new[] { ("BluePrint/Pic", "Lime.Image") },
			// A level's start dialog: its friends' highscores panel.
			["Shell/StartLevelDialogNEW"] = new[] { ("FBRotation", "Lime.Frame") },
			// A lost level: its Sam, who starts again when lives come back.
			["Shell/LoseLevel.Sam"] = new[] { ("Sam", "TravelMatch.Types.Sam.SamWidget, TravelMatch") },
			// Out of moves: the buy button and its power-up counter.
			["Shell/EndOfLimits.Sam"] = new[] { ("BtnOk", "Lime.Button"), ("BtnOk/PowerUp/CounterGroup", "TravelMatch.Types.Components.CounterComponent, TravelMatch") },
			// The casino: the two pictures of each of its three reels.
			["Shell/SlotMachine"] = Enumerable.Range(1, 3).SelectMany(i => new[] { "Pic01", "Pic02" }.Select(id => ($"Roller0{i}/{id}", "Lime.Image")))
				.ToArray(),
			// The daily calendar: its chest's prize counter.
			["Shell/RewardCalendar.Sam"] = new[] { ("Dialog/Chest/PrizeGroup/Prize/RewardTemplate/CounterGroup", "TravelMatch.Types.Components.CounterComponent, TravelMatch") },
			// The avatar choice: its grid's tile template.
			["Shell/SelectAvatarDialog"] = new[] { ("ContentGroup/AvatarElementsGroup/AvatarTemplate", "Lime.Button") },
			// A new player's avatar choice: its fixed portraits, each named after its picture.
			["Shell/SelectAvatarDialogFTUE"] = new[] { "Def", "01" }.Select(id => ("ContentGroup/FTUEAvatarElementsGroup/Content/" + id, "Lime.Button")).ToArray(),
			// The QA config loader: its texts, its buttons and its list's item templates.
			["Testing/config_loader"] = new[] {
				("CurrentConfigGroup/CurrentConfig", "Lime.SimpleText"), ("FilterGroup/Filter", "Lime.SimpleText"), ("StatusGroup/Text", "Lime.SimpleText"),
				("ButtonsGroup/LocalButton", "Lime.Button"), ("ButtonsGroup/RemoteButton", "Lime.Button"), ("ButtonsGroup/DefaultButton", "Lime.Button"),
				("ButtonsGroup/LorvozaQAButton", "Lime.Button"), ("ButtonsGroup/LorvozaStageButton", "Lime.Button"),
				("ButtonsGroup/LorvozaProdButton", "Lime.Button"), ("HideButton", "Lime.Button"), ("ItemGroup/ItemTemplate", "Lime.Button"),
				("ItemGroup/ItemTemplateRemote", "Lime.Button"), ("OrderingGroup/SortingOrder", "Lime.Button"), ("OrderingGroup/OrderBy", "Lime.Button"),
			},
		};

		// A Frame, so that casts to Widget hold, with what the scene list gives.
		public static Node Load(string path, bool ignoreSerializedState = false) => Load<Frame>(path);

		public static Node Load(Stream stream, string path, object context = null) => new Node();

		// The children through their builders, then the node's own presenters.
		public virtual void AddToRenderChain(RenderChain chain)
		{
			foreach (var n in Nodes) {
				n.RenderChainBuilder?.AddToRenderChain(chain);
			}
			AddSelfToRenderChain(chain, Layer);
		}

		public void AddSelfAndChildrenToRenderChain(RenderChain chain, int layer)
		{
			foreach (var n in Nodes) {
				n.RenderChainBuilder?.AddToRenderChain(chain);
			}
			AddSelfToRenderChain(chain, layer);
		}

		protected void AddSelfToRenderChain(RenderChain chain, int layer)
		{
			var oldLayer = chain.CurrentLayer;
			if (layer != 0) {
				chain.CurrentLayer = layer;
			}
			if (PostPresenter != null) {
				chain.Add(this, PostPresenter);
			}
			if (Presenter != null) {
				chain.Add(this, Presenter);
			}
			chain.CurrentLayer = oldLayer;
		}

		protected internal virtual RenderObject GetRenderObject() => null;
	}

	/// <summary>
	/// A node's children; a node joins one parent at a time.
	/// </summary>
	public partial class NodeList : Collection<Node>
	{
		// The child of that Id, or null.
		public Node TryFind(string id) => this.FirstOrDefault(n => n.Id == id);
		// The child of that Id; under a widget, one that isn't there is made as the widget's path lookup makes it.
		public Node this[string id] => TryFind(id) ?? (owner as Widget)?[id];
		public void PushFront(Node node) => Insert(0, node);

		readonly Node owner;

		internal NodeList(Node owner)
		{
			this.owner = owner;
		}

		protected override void InsertItem(int index, Node item)
		{
			if (item.Parent != null) {
				throw new InvalidOperationException($"Node '{item.Id}' already has a parent");
			}
			base.InsertItem(index, item);
			item.Parent = owner;
			owner.Manager?.OnHierarchyChanged(HierarchyAction.Link, owner, item);
		}

		protected override void RemoveItem(int index)
		{
			var item = this[index];
			base.RemoveItem(index);
			item.Parent = null;
			owner.Manager?.OnHierarchyChanged(HierarchyAction.Unlink, owner, item);
		}

		protected override void ClearItems()
		{
			while (Count > 0) {
				RemoveAt(Count - 1);
			}
		}
	}

	/// <summary>
	/// Holds the root nodes; a node added to RootNodes, and everything under it, answers this manager.
	/// </summary>
	public class NodeManager
	{
		RootNodeList rootNodes;

		public Collection<Node> RootNodes => rootNodes ??= new RootNodeList(this);

		public event HierarchyChangedEventHandler HierarchyChanged;

		// The update passes: only the animation pass is named here.
		public IEnumerable<object> Processors { get; } = new object[] { new AnimationProcessor() };

		internal void OnHierarchyChanged(HierarchyAction action, Node parent, Node child) =>
			HierarchyChanged?.Invoke(new HierarchyChangedEventArgs { Action = action, Parent = parent, Child = child });

		class RootNodeList : Collection<Node>
		{
			readonly NodeManager manager;

			public RootNodeList(NodeManager manager)
			{
				this.manager = manager;
			}

			protected override void InsertItem(int index, Node item)
			{
				base.InsertItem(index, item);
				item.manager = manager;
			}

			protected override void RemoveItem(int index)
			{
				this[index].manager = null;
				base.RemoveItem(index);
			}
		}
	}

	// Attach and Removed are the same events under other names.
	public class AnimationProcessor { }

	public enum HierarchyAction
	{
		Link,
		Unlink,
		Attach = Link,
		Removed = Unlink
	}

	public delegate void HierarchyChangedEventHandler(HierarchyChangedEventArgs args);

	public class HierarchyChangedEventArgs
	{
		public HierarchyAction Action;
		public Node Parent;
		public Node Child;
	}

	/// <summary>
	/// Names a node by Id, found among the descendants of the node given to GetNode; null where it isn't there.
	/// </summary>
	public class NodeReference<T> where T : Node
	{
		public NodeReference(string id)
		{
			Id = id;
		}

		public string Id { get; set; }

		public T GetNode(Node context) => context != null && context.TryFind(Id, out T node) ? node : null;
	}
}
