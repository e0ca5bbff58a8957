/*
 * Defines the Halloween 2018 event map. It holds static tables of six key-building configs and six
 * story configs, and it sets camera zoom and horizontal scroll limits. It also drives a parallax
 * animation from the camera, swaps widgets after a building is constructed, adjusts costumes for
 * characters shown in dialogs, and creates six collectibles. CalcScrollMinMax narrows the right
 * scroll bound to a fixed point chosen by the lowest-index unbuilt key building.
 * SetupControlsAsync waits for the base setup, then starts the parallax task, which updates once
 * per yield until the map closes. Five collectibles unlock after key buildings 0 to 4, and each of
 * the six attaches a view culler to its character when one exists.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class Halloween2018 : EventCityMap
	{
		/// <summary>
		/// Six entries, one per key building; the array reference is readonly, but its elements and
		/// their fields can still be changed at run time.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig[] {
			new KeyBuildingConfig {
				Name = "[15200]Halloween2018: Alchemist Table",
				Description = "[15201]Halloween2018: Alchemist Table Description",
				HelperMessage = "[15202]Halloween2018: You can't unlock new levels until you've built the Alchemist Table",
				Image = "Game/Levels/Halloween2018/Data/KeyBuildings/KB_01",
			},

			new KeyBuildingConfig {
				Name = "[15203]Halloween2018: Werevolf Manor",
				Description = "[15204]Halloween2018: Werevolf Manor Description",
				HelperMessage = "[15205]Halloween2018: You can't unlock new levels until you've built the Werevolf Manor",
				Image = "Game/Levels/Halloween2018/Data/KeyBuildings/KB_02",
			},

			new KeyBuildingConfig {
				Name = "[15206]Halloween2018: Frankenstein Table",
				Description = "[15207]Halloween2018: Frankenstein Table Description",
				HelperMessage = "[15208]Halloween2018: You can't unlock new levels until you've built the Frankenstein Table",
				Image = "Game/Levels/Halloween2018/Data/KeyBuildings/KB_03",
			},

			new KeyBuildingConfig {
				Name = "[15209]Halloween2018: A little bit opened mummy tomb.",
				Description = "[15210]Halloween2018: A little bit opened mummy tomb. Description",
				HelperMessage = "[15211]Halloween2018: You can't unlock new levels until you've built the A little bit opened mummy tomb.",
				Image = "Game/Levels/Halloween2018/Data/KeyBuildings/KB_04",
			},

			new KeyBuildingConfig {
				Name = "[15212]Halloween2018: Shattered Mirror",
				Description = "[15213]Halloween2018: Shattered Mirror Description",
				HelperMessage = "[15214]Halloween2018: You can't unlock new levels until you've built the Shattered Mirror",
				Image = "Game/Levels/Halloween2018/Data/KeyBuildings/KB_05",
			},

			new KeyBuildingConfig {
				Name = "[15215]Halloween2018: Cave",
				Description = "[15216]Halloween2018: Cave Description",
				HelperMessage = "[15217]Halloween2018: You can't unlock new levels until you've built the Cave",
				Image = "Game/Levels/Halloween2018/Data/KeyBuildings/KB_06",
			},
		};

		/// <summary>
		/// Six story entries in order SO1 to SO6; CardImage values are kept as strings.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new SoConfig[] {
			new SoConfig {
				Title = "[15218]Halloween2018 SO1 Title",
				Description = "[15219]Halloween2018 SO1 Desc",
				Character = "Halloween2018_BoomOperator",
				CardName = "[15220]Halloween2018 SO1 Card",
				CardImage = "9",
			},

			new SoConfig {
				Title = "[15221]Halloween2018 SO2 Title",
				Description = "[15222]Halloween2018 SO2 Desc",
				Character = "Helloween2018_MovieDirector",
				CardName = "[15223]Halloween2018 SO2 Card",
				CardImage = "15",
			},

			new SoConfig {
				Title = "[15224]Halloween2018 SO3 Title",
				Description = "[15225]Halloween2018 SO3 Desc",
				Character = "Helloween2018_Make-UpArtist",
				CardName = "[15226]Halloween2018 SO3 Card",
				CardImage = "28",
			},

			new SoConfig {
				Title = "[15227]Halloween2018 SO4 Title",
				Description = "[15228]Halloween2018 SO4 Desc",
				Character = "Helloween2018_Gaffer",
				CardName = "[15229]Halloween2018 SO4 Card",
				CardImage = "38",
			},

			new SoConfig {
				Title = "[15230]Halloween2018 SO5 Title",
				Description = "[15231]Halloween2018 SO5 Desc",
				Character = "Helloween2018_CostumeDesigner",
				CardName = "[15232]Halloween2018 SO5 Card",
				CardImage = "45",
			},

			new SoConfig {
				Title = "[15233]Halloween2018 SO6 Title",
				Description = "[15234]Halloween2018 SO6 Desc",
				Character = "Helloween2018_NegativeCutter",
				CardName = "[15235]Halloween2018 SO6 Card",
				CardImage = "53",
			}
		};

		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// Only the start point is moved; the end point keeps its position and just gets a zero
			// tangent angle.
			startPoint.Position = new Vector2(-7f, -1.5f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 0f;
		}

		protected override void CreateCollectibles()
		{
			// Megaphones has no key-building gate; the other five follow key buildings 0 to 4 in
			// order.
			new Halloween2018Megaphones(this);
			new Halloween2018Brushes(this);
			new Halloween2018ScrewDrivers(this);
			new Halloween2018Dresses(this);
			new Halloween2018Scissors(this);
			new Halloween2018Headphones(this);
		}

		public override float MapScaleMax {
			get
			{
				// Halved only in landscape with an aspect ratio above 1.7; e.g. a base of 2.0
				// gives 1.0 on a 16:9 screen, whose ratio is about 1.78.
				if (!The.Application.IsPortraitOrientation && The.Application.LandscapeAspectRatio > 1.7f)
					return base.MapScaleMax * 0.5f;
				return base.MapScaleMax;
			}
		}

		public override float MapScaleMin
		{
			get
			{
				// Depends on aspect ratio alone, not orientation: below 1.7 the minimum is 2.5,
				// otherwise 1.7.
				if (The.Application.LandscapeAspectRatio < 1.7f) {
					return 2.5f;
				}
				return 1.7f;
			}
		}

		protected override Camera.ScrollMode DefaultScrollingMode => Camera.ScrollMode.HorizontalMixed;

		/// <summary>
		/// Pulls both horizontal bounds 200 units inward in CalcScrollMinMax and is subtracted once
		/// more from the final right bound.
		/// </summary>
		public override float MaxScrollOffset => 200f;

		public override void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, bool addScrollArea = true)
		{
			base.CalcScrollMinMax(viewSize, out min, out max, addScrollArea);
			min.X += MaxScrollOffset;
			max.X -= MaxScrollOffset;

			// The checks run from the highest index down, so the last one that fires, for the
			// lowest unbuilt building, sets the limit; e.g. with building 0 built and 1 and 3
			// unbuilt, 16000 is replaced by 9306. The Count checks keep indexing inside the list
			// when fewer buildings exist.
			float maxXForPhotoWall = max.X;
			var keyBuildings = cityData.KeyBuildings;
			if (keyBuildings.Count > 5 && !keyBuildings[5]) {
				maxXForPhotoWall = 25000;
			}
			if (keyBuildings.Count > 4 && !keyBuildings[4]) {
				maxXForPhotoWall = 19500;
			}
			if (keyBuildings.Count > 3 && !keyBuildings[3]) {
				maxXForPhotoWall = 16000;
			}

			if (keyBuildings.Count > 2 && !keyBuildings[2]) {
				maxXForPhotoWall = 13000;
			}

			if (keyBuildings.Count > 1 && !keyBuildings[1]) {
				maxXForPhotoWall = 9306;
			}

			if (keyBuildings.Count > 0 && !keyBuildings[0]) {
				maxXForPhotoWall = 5462;
			}

			// Only a hard-coded limit is shifted left by half the view width; e.g. a view width of
			// 2000 turns 9306 into 8306.
			if (maxXForPhotoWall != max.X) {
				maxXForPhotoWall -= viewSize.X / 2;
			}
			// Keeps the bound at least 5 above min.X and at most 10 above the inset max.X;
			// continuing the example, 8306 - 200 = 8106 stands unless min.X + 5 is larger. With
			// every building built, max.X simply drops a further 200.
			max.X = Mathf.Clamp(
				maxXForPhotoWall - MaxScrollOffset,
				min.X + 5,
				max.X + 10);
		}

		protected override IEnumerator<object> SetupControlsAsync()
		{
			// Yielding the base setup lets it finish first, so the parallax task and lightning
			// animations start only afterwards.
			yield return base.SetupControlsAsync();
			Root.Tasks.Add(ParallaxUpdateTask("MapParallax"));
			Root["MidGroup/LightningWinAni"].RunAnimation("Start");
			Root["BackGroup/LightningWinAni"].RunAnimation("Start");
		}

		/// <summary>
		/// Maps the camera's horizontal position, as a fraction of map width, onto animation time
		/// between the Start and End markers; e.g. markers at 0 and 10, ViewPos.X 2500 and width
		/// 10000 give 0.25 and time 2.5. The fraction is not clamped, so positions outside 0 to
		/// width land before Start or after End.
		/// </summary>
		IEnumerator<object> ParallaxUpdateTask(string name)
		{
			var widget = Root[name];
			var minTime = widget.DefaultAnimation.Markers["Start"].Time;
			var maxTime = widget.DefaultAnimation.Markers["End"].Time;
			while (!IsClosed) {
				var progress = Camera.ViewPos.X / map.Width;
				widget.DefaultAnimation.Time = minTime + (maxTime - minTime) * progress;
				// One update per yield, until the map is closed.
				yield return null;
			}
		}

		protected override void OnBuildingInfoOpenedAfterConstruction(int buildingId)
		{
			base.OnBuildingInfoOpenedAfterConstruction(buildingId);
			// buildingId counts from zero while the widget names count from one: id 0 looks up
			// Build1 and Building_1Ani.
			var enableCity = map.TryFind<Widget>("Build" + (buildingId + 1));
			var disableCity = map.TryFind<Widget>(string.Format("Building_{0}Ani", buildingId + 1));
			// If either widget is missing nothing changes, so one is never shown without the other
			// being hidden.
			if (enableCity != null && disableCity != null) {
				enableCity.Visible = true;
				disableCity.Visible = false;
				enableCity.TryRunAnimation("Start");
			}
		}

		public static void TransformCharacterForDialogs(Widget @char)
		{
			// The costume is the first visible child widget; a character with no visible child
			// widget is left untouched.
			var costume = @char.Nodes.FirstOrDefault(n => n is Widget && n.AsWidget.Visible)?.AsWidget;
			if (costume != null) {
				// The scale multiplies, so two calls on one Boom_Operator character give 0.64; it
				// then also takes the else branch below.
				if (costume.Id == "Boom_Operator")
					@char.Scale *= 0.8f;
				// Costume_Designer only hides its MummyShadow, and only when that child is found.
				if (costume.Id == "Costume_Designer") {
					Widget shadow = costume.TryFind<Widget>("MummyShadow");
					if (shadow != null) {
						shadow.Visible = false;
					}
				} else {
					// Every other costume hides the last child of its first child node; costumes
					// with no children, or whose first child has none, are skipped.
					Node firstLayer = costume.Nodes.Count > 0 ? costume.Nodes[0] : null;
					if (firstLayer != null && firstLayer.Nodes.Count > 0) {
						var firstBone = firstLayer.Nodes.Last().AsWidget;
						if (firstBone != null) {
							firstBone.Visible = false;
						}
					}
				}
			}
		}

		#region Halloween2018 Collectibles

		class Halloween2018Megaphones : ExtendedCollectible
		{
			/// <summary>
			/// Static, so once the introduction has run it is not queued again in this process,
			/// even after the map is reopened.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";

			public override string GetDialogMarkerName() => "Halloween2018Collectible1";

			public override string GetIconTexturePath() => "Game/Levels/Halloween2018/Data/StoryAni/SO1";

			protected override string GetInitialString() => "[15188]Halloween2018: Film Director asks for Megaphones at level 1";

			protected override string GetGoalString() => "[15189]Halloween2018: Collect all Megaphones";

			/// <summary>
			/// The base gets true when levels exist or the character was already introduced; only a
			/// fresh city with the flag unset passes false.
			/// </summary>
			public Halloween2018Megaphones(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == Status.CanIntroduce)
					m.Root.Tasks.Add(IntroduceTask());
				// Each Halloween collectible attaches a culler with 1600f to its character root,
				// and skips it when the root is null.
				if (characterRoot != null) {
					MapViewCullerHelper.AttachViewCuller(characterRoot, 1600f);
				}
			}

			IEnumerator<object> IntroduceTask()
			{
				// Waits, checking after each 1.0f yield, until the map is the top dialog and the
				// camera has no target widget.
				do
					yield return 1.0f;
				while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// A map that began closing during the wait leaves the flag false, so the
				// introduction can run on a later visit.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		class Halloween2018Brushes : AfterBuildingCollectible
		{
			/// <summary>
			/// Brushes through Headphones use key buildings 0 to 4 and level widgets 11 to 51, ten
			/// levels apart.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";

			public override string GetDialogMarkerName() => "Halloween2018Collectible2";

			public override string GetIconTexturePath() => "Game/Levels/Halloween2018/Data/StoryAni/SO2";

			protected override string GetInitialString() => "[15190]Halloween2018: Make-up Artist asks for Brushes at level 11";

			protected override string GetGoalString() => "[15191]Halloween2018: Collect all Brushes";

			public Halloween2018Brushes(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
				if (characterRoot != null) {
					MapViewCullerHelper.AttachViewCuller(characterRoot, 1600f);
				}
			}
		}

		class Halloween2018ScrewDrivers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";

			public override string GetDialogMarkerName() => "Halloween2018Collectible3";

			public override string GetIconTexturePath() => "Game/Levels/Halloween2018/Data/StoryAni/SO3";

			protected override string GetInitialString() => "[15192]Halloween2018: Gaffer asks for ScrewDrivers at level 21";

			protected override string GetGoalString() => "[15193]Halloween2018: Collect all ScrewDrivers";

			public Halloween2018ScrewDrivers(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
				if (characterRoot != null) {
					MapViewCullerHelper.AttachViewCuller(characterRoot, 1600f);
				}
			}
		}

		class Halloween2018Dresses : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";

			public override string GetDialogMarkerName() => "Halloween2018Collectible4";

			public override string GetIconTexturePath() => "Game/Levels/Halloween2018/Data/StoryAni/SO4";

			protected override string GetInitialString() => "[15194]Halloween2018: Costume Designer asks for Dresses at level 31";

			protected override string GetGoalString() => "[15195]Halloween2018: Collect all Dresses";

			public Halloween2018Dresses(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
				if (characterRoot != null) {
					MapViewCullerHelper.AttachViewCuller(characterRoot, 1600f);
				}
			}
		}

		class Halloween2018Scissors : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 3;

			protected override string GetCharacterRootWidgetName() => "Level41-Collectible";

			public override string GetDialogMarkerName() => "Halloween2018Collectible5";

			public override string GetIconTexturePath() => "Game/Levels/Halloween2018/Data/StoryAni/SO5";

			protected override string GetInitialString() => "[15198]Halloween2018: Negative Cutter asks for Scissors at level 41";

			protected override string GetGoalString() => "[15199]Halloween2018: Collect all Scissors";

			public Halloween2018Scissors(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
				if (characterRoot != null) {
					MapViewCullerHelper.AttachViewCuller(characterRoot, 1600f);
				}
			}
		}

		class Halloween2018Headphones : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName() => "Level51-Collectible";

			public override string GetDialogMarkerName() => "Halloween2018Collectible6";

			public override string GetIconTexturePath() => "Game/Levels/Halloween2018/Data/StoryAni/SO6";

			protected override string GetInitialString() => "[15196]Halloween2018: Boom operator asks for Headphones at level 51";

			protected override string GetGoalString() => "[15197]Halloween2018: Collect all Headphones";

			public Halloween2018Headphones(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
				if (characterRoot != null) {
					MapViewCullerHelper.AttachViewCuller(characterRoot, 1600f);
				}
			}
		}

		#endregion
	}
}
