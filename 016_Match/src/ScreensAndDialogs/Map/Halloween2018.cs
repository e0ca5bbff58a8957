/*
 * Sets up the Halloween2018 event city map: static tables of story-objective and key-building
 * text, six nested collectible types, and overrides for arrival, scrolling, zoom, parallax and
 * building reveals. CreateCollectibles builds one instance of each collectible against this map.
 * The first collectible is enabled from the start. The other five each wait on a key building
 * index from 0 to 4. CalcScrollMinMax reads the same key-building flags to keep the camera short
 * of areas behind unbuilt buildings. SetupControls or SetupControlsAsync starts a parallax task
 * that follows the camera's horizontal position every frame until the map closes.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Yuzu;
using Scene = Lime.Scene;
using Node = Lime.Node;
using Widget = Lime.Widget;
using Frame = Lime.Frame;
using ResourceCache = Lime.ResourceCache;
using AssetCache = Lime.AssetCache;
using Color4 = Lime.Color4;


namespace Match.ScreensAndDialogs.Map
{
	public class Halloween2018: EventCityMap
	{
		public const string BuildingInfoTitle = "[15187]Halloween2018 Building Info Title";

		/// <summary>
		/// Six story-objective entries, each pairing localized title, description and card text
		/// with a character asset name and a card image key.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new SoConfig[]
		{
			new SoConfig
			{
				Title = "[15218]Halloween2018 SO1 Title",
				Description = "[15219]Halloween2018 SO1 Desc",
				Character = "Halloween2018_BoomOperator",
				CardName = "[15220]Halloween2018 SO1 Card",
				CardImage = "9"
			},
			new SoConfig
			{
				Title = "[15221]Halloween2018 SO2 Title",
				Description = "[15222]Halloween2018 SO2 Desc",
				Character = "Helloween2018_MovieDirector",
				CardName = "[15223]Halloween2018 SO2 Card",
				CardImage = "15"
			},
			new SoConfig
			{
				Title = "[15224]Halloween2018 SO3 Title",
				Description = "[15225]Halloween2018 SO3 Desc",
				Character = "Helloween2018_Make-UpArtist",
				CardName = "[15226]Halloween2018 SO3 Card",
				CardImage = "28"
			},
			new SoConfig
			{
				Title = "[15227]Halloween2018 SO4 Title",
				Description = "[15228]Halloween2018 SO4 Desc",
				Character = "Helloween2018_Gaffer",
				CardName = "[15229]Halloween2018 SO4 Card",
				CardImage = "38"
			},
			new SoConfig
			{
				Title = "[15230]Halloween2018 SO5 Title",
				Description = "[15231]Halloween2018 SO5 Desc",
				Character = "Helloween2018_CostumeDesigner",
				CardName = "[15232]Halloween2018 SO5 Card",
				CardImage = "45"
			},
			new SoConfig
			{
				Title = "[15233]Halloween2018 SO6 Title",
				Description = "[15234]Halloween2018 SO6 Desc",
				Character = "Helloween2018_NegativeCutter",
				CardName = "[15235]Halloween2018 SO6 Card",
				CardImage = "53"
			}
		};

		/// <summary>
		/// Six key-building entries holding name, description, the helper message shown while a
		/// building blocks progress, and its image path.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig[]
		{
			new KeyBuildingConfig
			{
				Name = "[15200]Halloween2018: Alchemist Table",
				Description = "[15201]Halloween2018: Alchemist Table Description",
				HelperMessage = "[15202]Halloween2018: You can't unlock new levels until you've built the Alchemist Table",
				Image = "Game/Levels/Halloween2018/Data/KeyBuildings/KB_01"
			},
			new KeyBuildingConfig
			{
				Name = "[15203]Halloween2018: Werevolf Manor",
				Description = "[15204]Halloween2018: Werevolf Manor Description",
				HelperMessage = "[15205]Halloween2018: You can't unlock new levels until you've built the Werevolf Manor",
				Image = "Game/Levels/Halloween2018/Data/KeyBuildings/KB_02"
			},
			new KeyBuildingConfig
			{
				Name = "[15206]Halloween2018: Frankenstein Table",
				Description = "[15207]Halloween2018: Frankenstein Table Description",
				HelperMessage = "[15208]Halloween2018: You can't unlock new levels until you've built the Frankenstein Table",
				Image = "Game/Levels/Halloween2018/Data/KeyBuildings/KB_03"
			},
			new KeyBuildingConfig
			{
				Name = "[15209]Halloween2018: A little bit opened mummy tomb.",
				Description = "[15210]Halloween2018: A little bit opened mummy tomb. Description",
				HelperMessage = "[15211]Halloween2018: You can't unlock new levels until you've built the A little bit opened mummy tomb.",
				Image = "Game/Levels/Halloween2018/Data/KeyBuildings/KB_04"
			},
			new KeyBuildingConfig
			{
				Name = "[15212]Halloween2018: Shattered Mirror",
				Description = "[15213]Halloween2018: Shattered Mirror Description",
				HelperMessage = "[15214]Halloween2018: You can't unlock new levels until you've built the Shattered Mirror",
				Image = "Game/Levels/Halloween2018/Data/KeyBuildings/KB_05"
			},
			new KeyBuildingConfig
			{
				Name = "[15215]Halloween2018: Cave",
				Description = "[15216]Halloween2018: Cave Description",
				HelperMessage = "[15217]Halloween2018: You can't unlock new levels until you've built the Cave",
				Image = "Game/Levels/Halloween2018/Data/KeyBuildings/KB_06"
			}
		};

		/// <summary>
		/// The first collectible, and the only one here derived from ExtendedCollectible rather
		/// than gated by a key building.
		/// </summary>
		class Halloween2018Megaphones : ExtendedCollectible
		{
			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "Halloween2018Collectible1";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Halloween2018/Data/StoryAni/SO1";
			}

			protected override string GetInitialString() => "[15188]Halloween2018: Film Director asks for Megaphones at level 1";

			protected override string GetGoalString() => "[15189]Halloween2018: Collect all Megaphones";

			/// <summary>
			/// Static, so the flag is shared by every instance for the life of the process; once
			/// set, later constructions pass true to the base even for a city with no levels.
			/// </summary>
			static bool characterIntroduced;

			/// <summary>
			/// The second base argument is true when the city already has levels or the character
			/// was introduced earlier; the third argument is 0.
			/// </summary>
			public Halloween2018Megaphones(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0)
			{
				// The introduction is queued only for an enabled collectible, so other statuses
				// never show it.
				if (status == CollectibleStatus.ENABLED) {
					m.tasks.Add(IntroduceTask());
				}
				// Every collectible in this map registers its character root with the view culler
				// using the same 1600 value, and skips this when the widget is not found.
				if (characterRoot != null) {
					owner.AttachViewCuller(characterRoot, 1600f);
				}
			}

			/// <summary>
			/// Polls by yielding 1f per pass until the map is the top dialog and no camera movement
			/// is active, then introduces the character unless the map is closing.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.camera != null);
				// The flag is set only when the introduction actually runs, so a map closed while
				// waiting will try again next time.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		class Halloween2018Brushes : AfterBuildingCollectible
		{
			/// <summary>
			/// Index into the city's key-building list; this collectible follows building 0, and
			/// the four below follow buildings 1 through 4.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "Halloween2018Collectible2";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Halloween2018/Data/StoryAni/SO2";
			}

			protected override string GetInitialString() => "[15190]Halloween2018: Make-up Artist asks for Brushes at level 11";

			protected override string GetGoalString() => "[15191]Halloween2018: Collect all Brushes";

			public Halloween2018Brushes(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
				if (characterRoot != null) {
					owner.AttachViewCuller(characterRoot, 1600f);
				}
			}
		}

		class Halloween2018ScrewDrivers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "Halloween2018Collectible3";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Halloween2018/Data/StoryAni/SO3";
			}

			protected override string GetInitialString() => "[15192]Halloween2018: Gaffer asks for ScrewDrivers at level 21";

			protected override string GetGoalString() => "[15193]Halloween2018: Collect all ScrewDrivers";

			public Halloween2018ScrewDrivers(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
				if (characterRoot != null) {
					owner.AttachViewCuller(characterRoot, 1600f);
				}
			}
		}

		class Halloween2018Dresses : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "Halloween2018Collectible4";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Halloween2018/Data/StoryAni/SO4";
			}

			protected override string GetInitialString() => "[15194]Halloween2018: Costume Designer asks for Dresses at level 31";

			protected override string GetGoalString() => "[15195]Halloween2018: Collect all Dresses";

			public Halloween2018Dresses(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
				if (characterRoot != null) {
					owner.AttachViewCuller(characterRoot, 1600f);
				}
			}
		}

		class Halloween2018Scissors : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 3;


			protected override string GetCharacterRootWidgetName()
			{
				return "Level41-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "Halloween2018Collectible5";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Halloween2018/Data/StoryAni/SO5";
			}

			protected override string GetInitialString() => "[15198]Halloween2018: Negative Cutter asks for Scissors at level 41";

			protected override string GetGoalString() => "[15199]Halloween2018: Collect all Scissors";

			public Halloween2018Scissors(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
				if (characterRoot != null) {
					owner.AttachViewCuller(characterRoot, 1600f);
				}
			}
		}

		class Halloween2018Headphones : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "Halloween2018Collectible6";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Halloween2018/Data/StoryAni/SO6";
			}

			protected override string GetInitialString() => "[15196]Halloween2018: Boom operator asks for Headphones at level 51";

			protected override string GetGoalString() => "[15197]Halloween2018: Collect all Headphones";

			public Halloween2018Headphones(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
				if (characterRoot != null) {
					owner.AttachViewCuller(characterRoot, 1600f);
				}
			}
		}

		/// <summary>
		/// Places the arrival start point at a fixed position and zeroes its tangent angle and
		/// weight; the end point keeps its position and only has its angle zeroed.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-7f, -1.5f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// The instances are not stored here; each constructor works through the owner map it
		/// receives.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new Halloween2018Megaphones(this);
			new Halloween2018Brushes(this);
			new Halloween2018ScrewDrivers(this);
			new Halloween2018Dresses(this);
			new Halloween2018Scissors(this);
			new Halloween2018Headphones(this);
		}

		public override float MapScaleMax {
			get {
				// Only landscape screens wider than 1.7:1 get half the base maximum zoom; portrait
				// or narrower screens keep the base value.
				if (!The.Application.IsPortraitOrientation && The.Application.GetLandscapeAspectRatio() > 1.7f)
					return base.MapScaleMax * 0.5f;
				return base.MapScaleMax;
			}
		}

		public override float MapScaleMin {
			get {
				// Screens narrower than 1.7:1 get a minimum of 2.5, all others 1.7.
				if (The.Application.GetLandscapeAspectRatio() < 1.7f)
					return 2.5f;
				return 1.7f;
			}
		}

		protected override ScrollMode ScrollingMode { get { return ScrollMode.HorizontalMixed; } }
		/// <summary>
		/// Used by CalcScrollMinMax as an inset on both horizontal scroll limits.
		/// </summary>
		protected override float MaxScrollOffset { get { return 200f; } }

		protected override bool EnableMasks()
		{
			return false;
		}

		protected override void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, bool addScrollArea = true)
		{
			// Both horizontal bounds are first pulled in by MaxScrollOffset, so later clamps work
			// against the narrowed range.
			base.CalcScrollMinMax(viewSize, out min, out max, addScrollArea);
			min.X += MaxScrollOffset;
			max.X -= MaxScrollOffset;

			float maxX = max.X;

			// The checks run from index 5 down to 0, so the lowest unbuilt key building sets the
			// cap. With [true, false, false] only indices 1 and 2 match, and index 1 runs last, so
			// maxX is 9306.
			var keyBuildings = cityData.KeyBuildings;
			if (keyBuildings.Count > 5 && !keyBuildings[5])
				maxX = 25000f;
			if (keyBuildings.Count > 4 && !keyBuildings[4])
				maxX = 19500f;
			if (keyBuildings.Count > 3 && !keyBuildings[3])
				maxX = 16000f;
			if (keyBuildings.Count > 2 && !keyBuildings[2])
				maxX = 13000f;
			if (keyBuildings.Count > 1 && !keyBuildings[1])
				maxX = 9306f;
			if (keyBuildings.Count > 0 && !keyBuildings[0])
				maxX = 5462f;

			// A cap is a map X coordinate, so half the view width is removed to keep the view's
			// right edge at that point. With a cap of 9306 and a view 2000 wide, maxX becomes
			// 8306.
			if (maxX != max.X)
				maxX -= viewSize.X/2;

			// Continuing the example, 8306 - 200 = 8106, clamped between min.X + 5 and max.X + 10.
			// When every building is built, maxX equals max.X and the result is max.X - 200, held
			// at min.X + 5 or above.
			max.X = Mathf.Clamp(maxX - MaxScrollOffset, min.X + 5f, max.X + 10f);
		}

		protected override void SetupControls()
		{
			// The synchronous and asynchronous setup paths do the same work after their base call.
			base.SetupControls();
			Root.Tasks.Add(ParallaxUpdateTask("MapParallax"));

			// Start lightning win ani loop
			Root["MidGroup/LightningWinAni"].RunAnimation("Start");
			// Both lightning widgets start their Start animation here; these paths must exist
			// under Root.
			Root["BackGroup/LightningWinAni"].RunAnimation("Start");
		}

		protected override IEnumerator<object> SetupControlsAsync()
		{
			yield return base.SetupControlsAsync();
			Root.Tasks.Add(ParallaxUpdateTask("MapParallax"));

			// Start lightning win ani loop
			Root["MidGroup/LightningWinAni"].RunAnimation("Start");
			Root["BackGroup/LightningWinAni"].RunAnimation("Start");
		}

		IEnumerator<object> ParallaxUpdateTask(string name)
		{
			// The widget must have Start and End markers, or the marker lookups fail before the
			// loop.
			var widget = Root[name];
			var minTime = widget.Markers["Start"].Time;
			var maxTime = widget.Markers["End"].Time;
			while (!IsClosed) {
				// The camera's X position as a fraction of map width is mapped onto the marker
				// range and truncated to an int. With markers at 0 and 100 and pos 0.25, the time
				// is 25.
				var pos = viewPos.X / map.Width;
				widget.AnimationTime = (int)(minTime + (maxTime - minTime) * pos);
				yield return null;
			}
		}

		protected override void OnBuildingInfoOpenedAfterConstruction(int buildingId)
		{
			base.OnBuildingInfoOpenedAfterConstruction(buildingId);

			// buildingId is zero-based and the node names are one-based, so id 0 looks up Build1
			// and Building_1Ani.
			var buildingHolder = map.TryFind<Widget>("Build" + (buildingId + 1));
			var buildingAni = map.TryFind<Widget>($"Building_{buildingId + 1}Ani");
			// The swap runs only when both nodes exist: the built holder is shown, the
			// construction animation hidden, and the holder's Start animation run if it has one.
			if (buildingHolder != null && buildingAni != null) {
				buildingHolder.Visible = true;
				buildingAni.Visible = false;
				buildingHolder.TryRunAnimation("Start");
			}
		}

		public static void TransformCharacterForDialogs(Lime.Widget @char)
		{
			// Takes the first visible child widget as the character shown; when none is visible,
			// nothing changes.
			Widget character = @char.Nodes.FirstOrDefault(n => n is Widget && n.AsWidget.Visible)?.AsWidget;
			if (character != null) {
				if (character.Id == "Boom_Operator") {
					// Only the outer widget is scaled; the Boom_Operator character still takes the
					// else branch below.
					@char.Scale *= 0.8f;
				}

				if (character.Id == "Costume_Designer") {
					Widget mummyShadow = character.TryFind<Widget>("MummyShadow");
					if (mummyShadow != null) {
						mummyShadow.Visible = false;
					}
				} else {
					// For every character except Costume_Designer, hides the last child of the
					// character's first child node. The node must be a widget; the null check
					// covers one that is not.
					Node animation = character.Nodes.Count > 0 ? character.Nodes[0] : null;
					if (animation != null && animation.Nodes.Count > 0) {
						Widget hat = animation.Nodes.Last().AsWidget;
						if (hat != null) {
							hat.Visible = false;
						}
					}
				}
			}
		}
	}
}
