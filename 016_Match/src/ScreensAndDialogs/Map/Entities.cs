/*
 * Holds the map screen's building blocks: a reward record, key-building texts, goal slots and the
 * sliding goal list, a looping ambient sound, a view-culling frame and the Bangkok map with its
 * collectibles and events. MapGoals pulls its slot templates out of the scene once, and CreateGoal
 * clones one of them. AddGoal then places the clone by priority, and Resize recomputes the panel
 * height and reorders the slot nodes. The list's root runs an Updating handler every frame that
 * syncs frame visibility and the highlight animation. Each PositionalSound and ViewCuller is
 * driven from outside through UpdatePosition and the widget's own Update.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class Rewards
	{
		public bool IsHard;
		public bool BuildingRushMultiplierApplied;
		public float BuildingRushMultiplier;
		public int TravelJarCoins;
		public int RewardedVideoPercentageBonus;
		public int lasVegasCinemaCoins;
		public int goldBunch;
		public int gotArt;
		public int gotTech;
		public int gotSci;
		public DailyEvent dailyEvent;
		public int level;
		public int subLevel;
		public PowerUpType? powerUp;
		public int powerUpAmount;
		public BoosterType? presentedBooster;
		public int TournamentScore;
		/// <summary>
		/// Only gold, art, tech, science and the daily event count here, so a reward with just
		/// TravelJarCoins, powerUp or TournamentScore set still reports empty.
		/// </summary>
		public bool AreEmpty()
		{
			return goldBunch == 0 && gotArt == 0 && gotTech == 0 && gotSci == 0 && dailyEvent == null;
		}

		public Rewards Clone()
		{
			// MemberwiseClone is shallow: value fields are copied, but the clone shares the same
			// dailyEvent object as the original.
			return (Rewards)MemberwiseClone();
		}
	}

	public class KeyBuildingConfig
	{
		public string Name;
		public string Description;
		public string HelperMessage;
		public string Image;
	}

	public class Goal
	{
		public const float DefaultPriority = 0f;

		public const float HighPriority = 8f;

		public const float UltraHighPriority = 9f;

		public const float TopmostPriority = 20f;

		public Widget Slot;

		/// <summary>
		/// Set by MapGoals.AddGoal and used both for the insertion index and, as text, for the slot
		/// sort in Resize.
		/// </summary>
		internal float priority;

		public string Text
		{
			get
			{
				return Slot["GoalText"].Text;
			}
			set
			{
				Slot["GoalText"].Text = value;
			}
		}


		public Action Clicked
		{
			get
			{
				return Slot["BtnGoToGoal"].Clicked;
			}
			set
			{
				Slot["BtnGoToGoal"].Clicked = value;
			}
		}

		public float Progress
		{
			set
			{
				Toolbox.SetProgressBarSafe(Slot, "Progress", "Full", value);
			}
		}

		public void SetIcon(string icon)
		{
			Slot["GoalTextGroup"].RunAnimation("AchievementsAndroid", null);
		}

		public void SetProgressWithAchievement(float progress, string achievementId, string icon)
		{
			SetIcon(icon);
			Progress = progress;
			// Progress is taken on a 0..1 scale and reported as a percentage, so 0.4 reports 40.
			Achievements.ReportAchievement(achievementId, progress * 100f);
		}
	}

	public class MapGoals : ListView
	{
		private Widget root;

		private List<Goal> goals = new List<Goal>();

		private Node defaultGoalTemplate;

		private Dictionary<string, Node> otherTemplates = new Dictionary<string, Node>();

		private SlideController slideCtl;

		private bool flashing;

		private City city;

		private const float SlotSize = 120f;

		private const float Padding = 12f;

		public override float MinScrollPosition
		{
			get
			{
				// On iPhone X the list may scroll 60 units above the top, matching the extra 60
				// added to MaxScrollPosition.
				return (Toolbox.IsIPhoneX() ? (-60) : 0);
			}
		}

		public override float MaxScrollPosition
		{
			get
			{
				float maxScrollPosition = base.MaxScrollPosition;
				// A zero maximum means the content fits, so the 60-unit extension is added only
				// when scrolling is already possible.
				if (Toolbox.IsIPhoneX() && maxScrollPosition != 0f)
				{
					return maxScrollPosition + 60f;
				}
				return maxScrollPosition;
			}
		}

		public bool EnoughResourcesToBuildKb {
			get;
			set;
		}
		public bool PermanentFlashing {
			get;
			set;
		}

		public float ContentHeight
		{
			get
			{
				return Content.Height;
			}
			set
			{
				Content.Height = value;
			}
		}

		public Action OnOpening
		{
			get
			{
				return slideCtl.Opening;
			}
			set
			{
				slideCtl.Opening = value;
			}
		}

		public Action OnOpened
		{
			get
			{
				return slideCtl.Opened;
			}
			set
			{
				slideCtl.Opened = value;
			}
		}

		public Action OnHidden
		{
			get
			{
				return slideCtl.Hidden;
			}
			set
			{
				slideCtl.Hidden = value;
			}
		}

		public MapGoals(City city, Widget root)
			: base(root["GoalList"] as Frame)
		{
			this.city = city;
			this.root = root;
			Frame.ClipChildren = ClipMethod.None;
			ContentHeight = 24f;
			defaultGoalTemplate = root.FindNode("TextGoalTemplate");
			// The parent is read before Unlink because the unlinked template no longer has one to
			// find its siblings through.
			Node parent = defaultGoalTemplate.Parent;
			defaultGoalTemplate.Unlink();
			// Every sibling with a non-empty Id becomes a named template for CreateGoal.
			// Dictionary.Add throws if two siblings share an Id.
			foreach (Node node in parent.Nodes)
			{
				if (string.IsNullOrEmpty(node.Id))
				{
					continue;
				}
				otherTemplates.Add(node.Id, node);
				// "Collect" and "BuildKB" get the tighter spacing only in French in the two listed cities.
				if (AssetsBundle.CurrentLanguage == "FR" && (city == City.GardenParty || city == City.Kyoto) && (node.Id == "Collect" || node.Id == "BuildKB"))
				{
					SimpleText simpleText = node.TryFind<SimpleText>("GoalText");
					if (simpleText != null)
					{
						simpleText.Spacing = -11f;
					}
				}
			}
			// Siblings are unlinked in a second pass because unlinking inside the first loop would
			// change parent.Nodes while it is being enumerated.
			using (Dictionary<string, Node>.Enumerator enumerator = otherTemplates.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<string, Node> current = enumerator.Current;
					current.Value.Unlink();
				}
			}
			root["GlobalGoals"].Height = ContentHeight;
			// The whole goal UI stays hidden until AddGoal inserts the first goal.
			root.Visible = false;
			Widget globalGoals = root["GlobalGoals"];
			// The panel slides left by its own width, and the same widget also acts as the drag
			// area.
			slideCtl = new SlideController(globalGoals, globalGoals.Width, Vector2.Left, globalGoals);
			slideCtl.ToggleButton = root["BtnGlobalGoals"];
			(slideCtl.ToggleButton as Button).Draggable = true;
			slideCtl.ToggleButtonClick = delegate
			{
				// IsClosed is read at click time, so the placement is logged only for clicks that
				// open the panel.
				if (slideCtl.IsClosed)
				{
					Toolbox.LogCustomPlacement("Quest_tab");
				}
			};
			root.Updating += delegate
			{
				// The frame is shown only while the panel is open, and flashing is rechecked every
				// frame.
				Frame.Visible = Opened;
				UpdateFlashing();
			};
			SetScrollPosition(MinScrollPosition);
		}

		public Goal CreateGoal(float priority = 0f, string template = null)
		{
			Goal goal = new Goal();
			// A null or empty template name picks the default template. Any other name must be a
			// registered Id, or the dictionary lookup throws KeyNotFoundException.
			if (string.IsNullOrEmpty(template))
			{
				// Templates are deep-cloned so the unlinked originals stay intact and can be
				// cloned again for later goals.
				goal.Slot = defaultGoalTemplate.DeepCloneFast() as Widget;
			}
			else
			{
				goal.Slot = otherTemplates[template].DeepCloneFast() as Widget;
			}
			(goal.Slot["BtnGoToGoal"] as Button).Draggable = true;
			Node node = goal.Slot.TryFindNode("GoalText");
			if (node != null && node is IText)
			{
				(node as IText).OverflowMode = TextOverflowMode.Minify;
			}
			node = goal.Slot.TryFindNode("TierLabel");
			if (node != null && node is IText)
			{
				(node as IText).OverflowMode = TextOverflowMode.Minify;
			}
			AddGoal(goal, priority);
			return goal;
		}

		public Goal CreateGoalCollectible(string icon, Resources reward, string iconTexturePath = null)
		{
			// Collectible goals always go in at default priority 0.
			Goal goal = CreateGoal(0f, "Collect");
			// An explicit texture path takes precedence over the named icon animation. The
			// animation lookup only logs a warning when it fails.
			if (iconTexturePath != null)
			{
				goal.Slot["StoryIcon/Icon"].Texture = new SerializableTexture(iconTexturePath);
			}
			else if (!goal.Slot["StoryIcon"].TryRunAnimation(icon))
			{
				Logger.Write(LogLevel.Warning, "(MapGoals) Couldn't find story icon " + icon);
			}
			// Reward slots are filled in the fixed order Tech, Science, Art, Gems, Coins. For
			// example, a reward with Science and Gold puts Science in GetResource1 and Coins in
			// GetResource2, then runs Reward animation "2".
			int resourceCount = 0;
			if (reward.Tech > 0)
			{
				resourceCount++;
				goal.Slot["GetResource" + resourceCount].RunAnimation("Tech");
			}
			if (reward.Science > 0)
			{
				resourceCount++;
				goal.Slot["GetResource" + resourceCount].RunAnimation("Science");
			}
			if (reward.Art > 0)
			{
				resourceCount++;
				goal.Slot["GetResource" + resourceCount].RunAnimation("Art");
			}
			if (reward.GreenGem > 0)
			{
				resourceCount++;
				goal.Slot["GetResource" + resourceCount].RunAnimation("Gems");
			}
			if (reward.Gold > 0)
			{
				resourceCount++;
				goal.Slot["GetResource" + resourceCount].RunAnimation("Coins");
			}
			if (resourceCount > 0)
			{
				goal.Slot["Reward"].RunAnimation(resourceCount.ToString());
			}
			else
			{
				// With no positive resource the reward badge and its bar are hidden instead.
				goal.Slot["Reward"].Visible = false;
				goal.Slot["HUDBarSmallReward"].Visible = false;
			}
			return goal;
		}

		public IEnumerable<Goal> GetGoals(string slotName)
		{
			// This is a lazy iterator over the live list. Removing goals while enumerating it
			// makes the List enumerator throw InvalidOperationException.
			foreach (Goal g in goals)
			{
				if (g.Slot.Id != null && g.Slot.Id == slotName)
				{
					yield return g;
				}
			}
		}

		public void AddGoal(Goal goal, float priority = 0f)
		{
			// Null and already-added goals are ignored, so adding a goal twice neither duplicates
			// its slot nor changes its priority.
			if (!goals.Contains(goal) && goal != null)
			{
				Content.PushNode(goal.Slot);
				goal.priority = priority;
				// The goals list is kept in descending priority order. The Content node order is
				// fixed afterwards by Resize.
				goals.Insert(FindIndexForPriority(priority), goal);
				root.Visible = true;
				Resize();
			}
		}

		public void RemoveGoal(Goal goal)
		{
			// Only a goal that was actually in the list is unlinked, so removing an unknown goal
			// does nothing.
			if (goals.Remove(goal))
			{
				goal.Slot.Unlink();
				if (goals.Count > 0)
				{
					Resize();
					return;
				}
				// When the last goal leaves while the panel is slid out, the slide is reset to
				// zero and OnHidden fires before the root is hidden.
				if (slideCtl.Shift > 0f)
				{
					slideCtl.Shift = 0f;
					OnHidden.SafeInvoke();
				}
				root.Visible = false;
			}
		}

		private int FindIndexForPriority(float priority)
		{
			// The scan runs from the end and returns the slot after the last goal whose priority
			// is at least the new one. For priorities [9, 8, 0], inserting 8 gives index 2, so
			// equal priorities keep arrival order. Inserting 20 gives 0, and an empty list also
			// gives 0.
			for (int index = goals.Count - 1; index >= 0; index--)
			{
				if (goals[index].priority >= priority)
				{
					return index + 1;
				}
			}
			return 0;
		}

		public bool Opened
		{
			get
			{
				return !slideCtl.IsClosed;
			}
			set
			{
				if (value)
				{
					// Open and Close go through the slide controller, so Opened reads as true as
					// soon as the panel is not fully closed.
					slideCtl.Open();
				}
				else
				{
					slideCtl.Close();
				}
			}
		}

		public void OrientationChanged()
		{
			Resize();
		}

		public void Resize()
		{
			float height = The.World.Height;
			// Each goal takes 120 units plus 24 overall. For example, 3 goals give 384; on a
			// 300-unit-high world the list scrolls and the panel is capped at 300.
			ContentHeight = (float)goals.Count * 120f + 24f;
			CanScroll = ContentHeight > height;
			root["GlobalGoals"].Height = Mathf.Min(ContentHeight, height);
			foreach (Goal goal in goals)
			{
				if (goal.Slot != null)
				{
					// Priorities are stored as tag text so the node sort below can read them back.
					goal.Slot.Tag = goal.priority.ToString();
				}
			}
			// Nodes are sorted by descending integer tag. A pair where either tag does not parse
			// as an int, such as "8.5" or a null tag, compares as equal.
			Content.Nodes.Sort((Node n1, Node n2) => (!int.TryParse(n1.Tag, out var result) || !int.TryParse(n2.Tag, out var result2)) ? 0 : result2.CompareTo(result));
		}

		private void UpdateFlashing()
		{
			CityData cityData = The.Progress.GetCityData(city);
			// The new-goals flag is cleared and saved once the panel is open. Because the flag is
			// then false, the save does not repeat every frame.
			if (cityData.HasNewGoals && Opened)
			{
				cityData.HasNewGoals = false;
				The.ApplicationData.Save();
			}
			bool shouldFlash = this.PermanentFlashing || this.EnoughResourcesToBuildKb;
			// The highlight animation runs only when the wanted state changes, not on every frame.
			if (flashing != shouldFlash)
			{
				flashing = shouldFlash;
				root["GlobalGoalsHighlightGroup"].RunAnimation(flashing ? "Start" : "Stop");
			}
		}

		public bool IsFlashing()
		{
			return flashing;
		}
	}

	public class PositionalSound
	{
		private class Source
		{
			public Vector2 position;

			public float radius;
		}

		private Sound sound;

		private float volume;

		private List<Source> sources = new List<Source>();

		public PositionalSound(Node root, string id, string ambientName, float volume = 0.5f)
		{
			this.volume = volume;
			// Only direct children with the given Id become sources. The foreach casts each child
			// to Widget, so a non-Widget child throws InvalidCastException.
			foreach (Widget node in root.Nodes)
			{
				if (node.Id == id)
				{
					Source item = new Source
					{
						position = node.Position,
						radius = (node.Size.X + node.Size.Y) * 0.25f
					};
					sources.Add(item);
				}
			}
			// The looping effect starts only if at least one source was found. Otherwise sound
			// stays null, and UpdatePosition and Stop do nothing.
			if (sources.Count > 0)
			{
				sound = AudioSystem.PlayEffect("Audio/Ambient/" + ambientName, true, 100f, volume);
			}
		}

		public void UpdatePosition(Vector2 listener)
		{
			if (sound != null)
			{
				float loudest = 0f;
				foreach (Source source in sources)
				{
					float distance = (listener - source.position).Length;
					// Volume falls off as radius over distance and is capped at the configured
					// volume. With radius 75 and volume 0.5, distance 300 gives 0.25 and distance
					// 100 is capped at 0.5. At distance 0 the float division gives infinity, which
					// also clamps to the cap.
					float sourceVolume = (source.radius / distance).Clamp(0f, volume);
					// The nearest-sounding source wins; source volumes are not summed.
					loudest = Mathf.Max(loudest, sourceVolume);
				}
				sound.Volume = loudest;
			}
		}

		public void Stop()
		{
			if (sound != null)
			{
				sound.Stop(0.5f);
				// Clearing the field makes later UpdatePosition and Stop calls no-ops.
				sound = null;
			}
		}
	}

	public class ViewCuller : Frame
	{
		private Map map;

		private Vector2 mins;

		private Vector2 maxs;

		private bool inView;

		private bool updateWidget;

		public ViewCuller(Map map, Vector2 mins, Vector2 maxs, bool updateWidget = false)
		{
			this.map = map;
			this.mins = mins;
			this.maxs = maxs;
			this.updateWidget = updateWidget;
		}

		public override void Update(float delta)
		{
			// Visibility is recomputed on each Update, and AddToRenderChain uses that stored
			// result. Until the first Update runs, inView is false and nothing renders.
			inView = map.IsBoxInView(mins, maxs);
			if (inView || updateWidget)
			{
				// With updateWidget set, children keep updating while out of view but are still
				// not rendered.
				base.Update(delta);
			}
		}

		public override void AddToRenderChain(RenderChain chain)
		{
			if (inView)
			{
				base.AddToRenderChain(chain);
			}
		}

		public void ScaleTo(float factor)
		{
			// Scaling is cumulative: ScaleTo(2) called twice leaves the box four times its
			// original size.
			mins *= factor;
			maxs *= factor;
		}
	}

	public class Bangkok : Map
	{
		private class BangkokHeadband : ExtendedCollectible
		{
			/// <summary>
			/// The flag is static, so once the character is introduced it stays introduced for
			/// later Bangkok maps in the same process.
			/// </summary>
			private static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level01-FighterHeadbands";
			}

			protected override string GetInitialString()
			{
				return "[4905]Bangkok: collectible at level 1 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[4887]Bangkok: collect all fighter headbands";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("50GG");
			}

			public BangkokHeadband(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == CollectibleStatus.NotActive)
				{
					m.tasks.Add(IntroduceTask());
				}
			}

			private IEnumerator<object> IntroduceTask()
			{
				// The task yields 1f on each pass and keeps waiting until the map is the top
				// dialog and has no active camera.
				do
				{
					yield return 1f;
				}
				while (!m.IsTopDialog() || m.camera != null);
				// If the map started closing while the task waited, the introduction is skipped
				// and the static flag stays false.
				if (!m.closing)
				{
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		private class BangkokHeadwear : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-DancerHeadwear";
			}

			protected override string GetInitialString()
			{
				return "[4904]Bangkok: collectible at level 11 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[4888]Bangkok: collect all dancer headwears";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("2000000D");
			}

			public BangkokHeadwear(Map owner)
				: base(owner, 0)
			{
			}
		}

		private class BangkokWing : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-BirdWings";
			}

			protected override string GetInitialString()
			{
				return "[4903]Bangkok: collectible at level 21 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[4889]Bangkok: collect all bird wings";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("40GG");
			}

			public BangkokWing(Map owner)
				: base(owner, 1)
			{
			}
		}

		private class BangkokHandband : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-FighterHandbands";
			}

			protected override string GetInitialString()
			{
				return "[4902]Bangkok: collectible at level 31 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[5031]Bangkok: collect all fighter handbands";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("45GG");
			}

			public BangkokHandband(Map owner)
				: base(owner, 2)
			{
			}
		}

		private class BangkokKnife : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-CookKnives";
			}

			protected override string GetInitialString()
			{
				return "[4901]Bangkok: collectible at level 51 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[4890]Bangkok: collect all cook knives";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("55GG");
			}

			public BangkokKnife(Map owner)
				: base(owner, 4)
			{
			}
		}

		private class BangkokBoxergloves : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-FighterBoxerGloves";
			}

			protected override string GetInitialString()
			{
				return "[4900]Bangkok: collectible at level 61 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[4891]Bangkok: collect all fighter boxer gloves";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3000000H");
			}

			public BangkokBoxergloves(Map owner)
				: base(owner, 5)
			{
			}
		}

		private class BangkokCookboards : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-CookBoards";
			}

			protected override string GetInitialString()
			{
				return "[4899]Bangkok: collectible at level 71 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[4892]Bangkok: collect all cook boards";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("50GG");
			}

			public BangkokCookboards(Map owner)
				: base(owner, 6)
			{
			}
		}

		private class BangkokLute : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-BirdLute";
			}

			protected override string GetInitialString()
			{
				return "[4898]Bangkok: collectible at level 91 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[4893]Bangkok: collect all bird lutes";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3000000B");
			}

			public BangkokLute(Map owner)
				: base(owner, 8)
			{
			}
		}

		private class BangkokHanddecorations : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-DancerHandDecorations";
			}

			protected override string GetInitialString()
			{
				return "[4897]Bangkok: collectible at level 101 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[4894]Bangkok: collect all dancer hand decorations";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("25GG");
			}

			public BangkokHanddecorations(Map owner)
				: base(owner, 9)
			{
			}
		}

		private class BangkokEggplant : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-CookEggplants";
			}

			protected override string GetInitialString()
			{
				return "[4896]Bangkok: collectible at level 111 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[4895]Bangkok: collect all cook eggplants";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3000000D");
			}

			public BangkokEggplant(Map owner)
				: base(owner, 10)
			{
			}
		}

		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				// The first argument matches the number in each offer or spot node name given next
				// to it.
				AddOffer(8, "Level08Offer", "1000000H,1000000D", "200C");
				AddOffer(103, "Level103Offer", "1850000H,2000000D", "200C");
				AddSpot(49, "Level49Spot", "Level47_ChopperAni", "2000000B,35GG");
				AddSpot(83, "Level83-Spot", "Level86_PlaneAni", "2500000B,2500000H");
			}
		}

		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// The arrival path starts at (-1, 3) with a zero-weight tangent, and only the end
			// point's tangent angle is changed.
			startPoint.Position = new Vector2(-1f, 3f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 100f;
		}

		protected override void CreateCollectibles()
		{
			// The constructed objects are not kept by this method.
			new BangkokHeadband(this);
			new BangkokHeadwear(this);
			new BangkokWing(this);
			new BangkokHandband(this);
			new BangkokKnife(this);
			new BangkokBoxergloves(this);
			new BangkokCookboards(this);
			new BangkokLute(this);
			new BangkokHanddecorations(this);
			new BangkokEggplant(this);
		}
	}
}
