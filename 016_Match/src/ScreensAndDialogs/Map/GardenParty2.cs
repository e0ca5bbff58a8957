/*
 * Sets up the garden party event map. It fixes where the arrival path starts, creates four
 * character collectibles, starts the carousel animation when key building 3 is built, and holds
 * the story card and key building tables. The first collectible gets a flag saying whether its
 * character is already known. If the base leaves it anticipating, it queues a coroutine on the map
 * that waits for a quiet moment and then introduces the character. The other three hand key
 * building ids 0, 1 and 2 to their base class.
 */
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class GardenParty2 : EventCityMap
	{
		public const string BuildingInfoTitle = "[13860]GardenParty2 Building Info Title";

		/// <summary>
		/// Only the start point gets a position, (0, 6.5). The end point keeps whatever position it
		/// arrives with and only has its tangent angle reset.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(0, 6.5f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// The base receives true when cityData.Levels already has entries or the intro ran
		/// earlier. Example: a fresh city with Levels.Count 0 and the flag unset passes false;
		/// after the intro sets the flag, a reopened map passes true even with no levels.
		/// </summary>
		private class GardenParty2TeaCakes : ExtendedCollectible // Level 1 - Young woman asks for tea cakes
		{
			/// <summary>
			/// Static, so every instance of this nested type shares it and it keeps its value for
			/// the life of the process, even after the map is closed and rebuilt.
			/// </summary>
			private static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "GardenParty2Collectible1";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/GardenParty2/Data/StoryAni/SO1";
			}

			protected override string GetInitialString()
			{
				return "[13852]GardenParty2: Young woman asks for tea cakes at level 1";
			}

			protected override string GetGoalString()
			{
				return "[13853]GardenParty2: Collect all tea cakes";
			}

			public GardenParty2TeaCakes(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				// status holds what the base constructor left; the intro coroutine goes on the
				// map's task list only in the Anticipates state.
				if (status == Status.Anticipates) {
					m.tasks.Add(IntroduceTask());
				}
			}

			private System.Collections.Generic.IEnumerator<object> IntroduceTask()
			{
				// The do-while yields once before its first check, then keeps yielding 1f until
				// the map is the top dialog and m.camera is null on the same pass.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.camera != null);
				// If the map began closing during the wait, the flag stays unset, so the next
				// instance passes false and queues the intro again.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		private class GardenParty2Bows : AfterBuildingCollectible // Level 11 - Kid asks for bows
		{
			/// <summary>
			/// The id handed to the base; this and the next two collectibles use 0, 1 and 2 in
			/// order.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "GardenParty2Collectible2";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/GardenParty2/Data/StoryAni/SO2";
			}

			protected override string GetInitialString()
			{
				return "[13850]GardenParty2: Kid asks for bows at level 11";
			}

			protected override string GetGoalString()
			{
				return "[13851]GardenParty2: Collect all bows";
			}

			public GardenParty2Bows(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class GardenParty2PartyGoer : AfterBuildingCollectible // Level 21 - OlderWoman asks for party goer
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "GardenParty2Collectible3";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/GardenParty2/Data/StoryAni/SO3";
			}

			protected override string GetInitialString()
			{
				return "[13848]GardenParty2: Older woman asks for party goer at level 21";
			}

			protected override string GetGoalString()
			{
				return "[13849]GardenParty2: Collect all party goer";
			}

			public GardenParty2PartyGoer(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class GardenParty2StringsOfLights : AfterBuildingCollectible // Level 31 - Young man asks for strings of lights
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "GardenParty2Collectible4";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/GardenParty2/Data/StoryAni/SO4";
			}

			protected override string GetInitialString()
			{
				return "[13854]GardenParty2: Young man asks for strings of lights at level 31";
			}

			protected override string GetGoalString()
			{
				return "[13855]GardenParty2: Collect all strings of lights";
			}

			public GardenParty2StringsOfLights(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// The new objects are not stored here. Each takes effect only through what its constructor
		/// does with the map passed in, such as the first one adding its intro coroutine to
		/// m.tasks.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new GardenParty2TeaCakes(this);
			new GardenParty2Bows(this);
			new GardenParty2PartyGoer(this);
			new GardenParty2StringsOfLights(this);
		}

		protected override void HandleBuiltKBInitialization(int id, Widget widget)
		{
			// Base handling runs first for every id. Only id 3 adds anything, starting the Start
			// animation on its CarouselAni child; other ids pass through the switch untouched.
			base.HandleBuiltKBInitialization(id, widget);
			switch (id) {
			case 3:
				widget["CarouselAni"].RunAnimation("Start");
				break;
			}
		}

		/// <summary>
		/// Four entries. Unlike the Novosibirsk table, none of these sets GoalText.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new SoConfig[] {
			new SoConfig {
				Title = "[13869]GardenParty2 SO1 Title",
				Description = "[13873]GardenParty2 SO1 Desc",
				Character = "GardenParty2YoungManCroquetPlayer",
				CardName = "[13865]GardenParty2 SO1 Card",
				CardImage = "8",
			},
			new SoConfig {
				Title = "[13870]GardenParty2 SO2 Title",
				Description = "[13874]GardenParty2 SO2 Desc",
				Character = "GardenParty2YoungWomanCaterer",
				CardName = "[13866]GardenParty2 SO2 Card",
				CardImage = "12",
			},
			new SoConfig {
				Title = "[13871]GardenParty2 SO3 Title",
				Description = "[13875]GardenParty2 SO3 Desc",
				Character = "GardenParty2KidWithFlower",
				CardName = "[13867]GardenParty2 SO3 Card",
				CardImage = "22",
			},
			new SoConfig {
				Title = "[13872]GardenParty2 SO4 Title",
				Description = "[13876]GardenParty2 SO4 Desc",
				Character = "GardenParty2OlderWomanPartyGoer",
				CardName = "[13868]GardenParty2 SO4 Card",
				CardImage = "35",
			},
		};

		/// <summary>
		/// Images run KB_01 to KB_04 in array order. Index 3 is the Carousel entry, the same id
		/// whose widget gets the CarouselAni animation above.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig[] {
			new KeyBuildingConfig {
				Name = "[13835]GardenParty2: Tents",
				Description = "[13861]GardenParty2: Tents Description",
				HelperMessage = "[13839]GardenParty2: You can't unlock new levels until you've built the Tents",
				Image = "Game/Levels/GardenParty2/Data/KeyBuildings/KB_01"
			},
			new KeyBuildingConfig {
				Name = "[13836]GardenParty2: Tables",
				Description = "[13862]GardenParty2: Tables Description",
				HelperMessage = "[13840]GardenParty2: You can't unlock new levels until you've built the Tables",
				Image = "Game/Levels/GardenParty2/Data/KeyBuildings/KB_02"
			},
			new KeyBuildingConfig {
				Name = "[13837]GardenParty2: Playground",
				Description = "[13863]GardenParty2: Playground Description",
				HelperMessage = "[13841]GardenParty2: You can't unlock new levels until you've built the Playground",
				Image = "Game/Levels/GardenParty2/Data/KeyBuildings/KB_03"
			},
			new KeyBuildingConfig {
				Name = "[13838]GardenParty2: Carousel",
				Description = "[13864]GardenParty2: Carousel Description",
				HelperMessage = "[13842]GardenParty2: You can't unlock new levels until you've built the Carousel",
				Image = "Game/Levels/GardenParty2/Data/KeyBuildings/KB_04"
			},
		};
	}
}
