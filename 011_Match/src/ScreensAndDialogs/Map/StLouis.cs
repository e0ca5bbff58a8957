/*
 * Defines the StLouis city map: it pins the arrival spline's start point, builds ten story
 * collectibles when asked, and publishes static tables of twelve SoConfig entries and twelve
 * key-building entries. The hockey stick collectible derives from ExtendedCollectible and queues
 * its own character introduction as a task that waits until the map is idle. The other nine derive
 * from AfterBuildingCollectible and differ only in the key-building id they pass to the base and
 * in the widget, marker, icon and text strings they return. The static flag in the hockey stick
 * class is shared by every map instance in the process.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class StLouis : Map
	{
		/// <summary>
		/// These are the same tangent settings PetMonth uses, but the start position here is (-3,
		/// 4). The end point's position is left as it was.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-3, 4);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 0f;
		}

		/// <summary>
		/// Each constructor receives this map as its owner, and the created objects are not kept by
		/// this method. The call order matches the marker numbers StLouisCollectible1 to
		/// StLouisCollectible10.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new StLouisHockeyStick(this);
			new StLouisRackWithMultiColoredTestTubes(this);
			new StLouisPlatesWithPizza(this);
			new StLouisStoneEffigyOfMississippianCulture(this);
			new StLouisFlowers(this);
			new StLouisGoalieGlove(this);
			new StLouisLabGlasses(this);
			new StLouisSpatula(this);
			new StLouisBinocular(this);
			new StLouisGuitar(this);
		}

		/// <summary>
		/// This collectible is not tied to a key building. Its second base argument is true when
		/// cityData already holds at least one level or when the character was introduced earlier
		/// in this process.
		/// </summary>
		private class StLouisHockeyStick : ExtendedCollectible
		{
			/// <summary>
			/// Because the flag is static, it outlives any one map. Once IntroduceTask sets it,
			/// every later StLouisHockeyStick passes true to the base even when cityData has no
			/// levels.
			/// </summary>
			private static bool characterIntroduced;

			public StLouisHockeyStick(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				// Only an instance that the base left in the Hidden status queues the
				// introduction. The task goes on m.Root's task list rather than running inline in
				// the constructor.
				if (status == CollectibleStatus.Hidden) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			protected override string GetCharacterRootWidgetName()
			{
				// The widget name and the initial string share a level number: Level1 here matches
				// "at level 1". The same pairing holds in every class below: 11, 21, 31, 51, 61,
				// 71, 91, 101 and 111.
				return "Level1-Collectible";
			}

			/// <summary>
			/// Marker names run from StLouisCollectible1 to StLouisCollectible10 in the same order
			/// as CreateCollectibles.
			/// </summary>
			public override string GetDialogMarkerName()
			{
				return "StLouisCollectible1";
			}

			/// <summary>
			/// Icon paths use the same numbering, SO1 to SO10, under
			/// Game/Levels/StLouis/Data/StoryAni.
			/// </summary>
			public override string GetIconTexturePath()
			{
				return "Game/Levels/StLouis/Data/StoryAni/SO1";
			}

			/// <summary>
			/// Each collectible returns two bracketed text keys: the initial string names who asks
			/// and at which level, and the goal string names what to collect.
			/// </summary>
			protected override string GetInitialString()
			{
				return @"[19586]StLouis: Hockey goalkeeper asks for Hockey stick at level 1";
			}

			protected override string GetGoalString()
			{
				return @"[19587]StLouis: Collect all Hockey stick";
			}

			/// <summary>
			/// The do-while yields 1f at least once before checking anything. It keeps yielding
			/// while the map is not the top dialog or while the camera still has a target widget,
			/// so the introduction waits until both conditions clear.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// The closing check comes after the wait because the map can start closing during
				// it. In that case nothing happens and the flag stays false, so a later hidden
				// instance queues the task again.
				if (!m.closing) {
					// The flag is already true when IntroduceCharacter runs, so later instances
					// count the character as introduced from this point on.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Subclasses of AfterBuildingCollectible pass only a key-building id to the base, here 0.
		/// Across the nine subclasses the ids are 0, 1, 2, 4, 5, 6, 8, 9 and 10.
		/// </summary>
		private class StLouisRackWithMultiColoredTestTubes : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 0;

			public StLouisRackWithMultiColoredTestTubes(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "StLouisCollectible2";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/StLouis/Data/StoryAni/SO2";
			}

			protected override string GetInitialString()
			{
				return @"[19588]StLouis: Biotechnologist asks for Rack with multi-colored test tubes at level 11";
			}

			protected override string GetGoalString()
			{
				return @"[19589]StLouis: Collect all Rack with multi-colored test tubes";
			}
		}

		private class StLouisPlatesWithPizza : AfterBuildingCollectible
		{
			/// <summary>
			/// The id is 1, and it is passed to the base unchanged, like every id in this file.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 1;

			public StLouisPlatesWithPizza(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "StLouisCollectible3";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/StLouis/Data/StoryAni/SO3";
			}

			protected override string GetInitialString()
			{
				return @"[19590]StLouis: Cook asks for Plates with pizza at level 21";
			}

			protected override string GetGoalString()
			{
				return @"[19591]StLouis: Collect all Plates with pizza";
			}
		}

		private class StLouisStoneEffigyOfMississippianCulture : AfterBuildingCollectible
		{
			/// <summary>
			/// The id is 2, the last of the three consecutive ids that start the sequence.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 2;

			public StLouisStoneEffigyOfMississippianCulture(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "StLouisCollectible4";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/StLouis/Data/StoryAni/SO4";
			}

			protected override string GetInitialString()
			{
				return @"[19592]StLouis: Guide asks for Stone effigy of Mississippian culture at level 31";
			}

			protected override string GetGoalString()
			{
				return @"[19593]StLouis: Collect all Stone effigy of Mississippian culture";
			}
		}

		private class StLouisFlowers : AfterBuildingCollectible
		{
			/// <summary>
			/// The id is 4 and follows 2 from the previous class, because no collectible in this
			/// map passes 3.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 4;

			public StLouisFlowers(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "StLouisCollectible5";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/StLouis/Data/StoryAni/SO5";
			}

			protected override string GetInitialString()
			{
				return @"[19594]StLouis: Blues woman asks for Flowers at level 51";
			}

			protected override string GetGoalString()
			{
				return @"[19595]StLouis: Collect all Flowers";
			}
		}

		private class StLouisGoalieGlove : AfterBuildingCollectible
		{
			/// <summary>
			/// The id is 5, and this goalkeeper item pairs with widget Level61.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 5;

			public StLouisGoalieGlove(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "StLouisCollectible6";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/StLouis/Data/StoryAni/SO6";
			}

			protected override string GetInitialString()
			{
				return @"[19596]StLouis: Hockey goalkeeper asks for Goalie glove at level 61";
			}

			protected override string GetGoalString()
			{
				return @"[19597]StLouis: Collect all Goalie glove";
			}
		}

		private class StLouisLabGlasses : AfterBuildingCollectible
		{
			/// <summary>
			/// The id is 6, and its widget and text both use level 71.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 6;

			public StLouisLabGlasses(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "StLouisCollectible7";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/StLouis/Data/StoryAni/SO7";
			}

			protected override string GetInitialString()
			{
				return @"[19598]StLouis: Biotechnologist asks for Lab glasses at level 71";
			}

			protected override string GetGoalString()
			{
				return @"[19599]StLouis: Collect all Lab glasses";
			}
		}

		private class StLouisSpatula : AfterBuildingCollectible
		{
			/// <summary>
			/// The id is 8, because no collectible in this map passes 7.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 8;

			public StLouisSpatula(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "StLouisCollectible8";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/StLouis/Data/StoryAni/SO8";
			}

			protected override string GetInitialString()
			{
				return @"[19600]StLouis: Cook asks for Spatula at level 91";
			}

			protected override string GetGoalString()
			{
				return @"[19601]StLouis: Collect all Spatula";
			}
		}

		private class StLouisBinocular : AfterBuildingCollectible
		{
			/// <summary>
			/// The id is 9, and its widget and text both use level 101.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 9;

			public StLouisBinocular(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "StLouisCollectible9";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/StLouis/Data/StoryAni/SO9";
			}

			protected override string GetInitialString()
			{
				return @"[19602]StLouis: Guide asks for Binocular at level 101";
			}

			protected override string GetGoalString()
			{
				return @"[19603]StLouis: Collect all Binocular";
			}
		}

		private class StLouisGuitar : AfterBuildingCollectible
		{
			/// <summary>
			/// The id is 10, the highest passed by any collectible here. It still lies within the
			/// twelve KbConfigs indices, 0 to 11.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 10;

			public StLouisGuitar(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "StLouisCollectible10";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/StLouis/Data/StoryAni/SO10";
			}

			protected override string GetInitialString()
			{
				return @"[19604]StLouis: lues woman asks for Guitar at level 111";
			}

			protected override string GetGoalString()
			{
				return @"[19605]StLouis: Collect all Guitar";
			}
		}

		/// <summary>
		/// Twelve entries whose Character values reuse five names: Guide, HockeyGoalkeeper,
		/// Biotechnologist, BluesWoman and Cook. The CardImage digit strings rise from entry to
		/// entry, from "7" to "117". Each GoalText holds a {0} composite-format slot that the
		/// caller fills.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = {
			new SoConfig {
				Title = @"[19642]StLouis SO1 Title",
				Description = @"[19643]StLouis SO1 Desc",
				Character = "StLouisGuide",
				CardName = @"[19644]StLouis SO1 Card",
				CardImage = "7",
				GoalText = @"[19645]StLouis: Drop {0} SO1",
			},
			new SoConfig {
				Title = @"[19646]StLouis SO2 Title",
				Description = @"[19647]StLouis SO2 Desc",
				Character = "StLouisHockeyGoalkeeper",
				CardName = @"[19648]StLouis SO2 Card",
				CardImage = "17",
				GoalText = @"[19649]StLouis: Drop {0} SO2",
			},
			new SoConfig {
				Title = @"[19650]StLouis SO3 Title",
				Description = @"[19651]StLouis SO3 Desc",
				Character = "StLouisBiotechnologist",
				CardName = @"[19652]StLouis SO3 Card",
				CardImage = "26",
				GoalText = @"[19653]StLouis: Drop {0} SO3",
			},
			new SoConfig {
				Title = @"[19654]StLouis SO4 Title",
				Description = @"[19655]StLouis SO4 Desc",
				Character = "StLouisBluesWoman",
				CardName = @"[19656]StLouis SO4 Card",
				CardImage = "37",
				GoalText = @"[19657]StLouis: Drop {0} SO4",
			},
			new SoConfig {
				Title = @"[19658]StLouis SO5 Title",
				Description = @"[19659]StLouis SO5 Desc",
				Character = "StLouisCook",
				CardName = @"[19660]StLouis SO5 Card",
				CardImage = "45",
				GoalText = @"[19661]StLouis: Drop {0} SO5",
			},
			new SoConfig {
				Title = @"[19662]StLouis SO6 Title",
				Description = @"[19663]StLouis SO6 Desc",
				Character = "StLouisGuide",
				CardName = @"[19664]StLouis SO6 Card",
				CardImage = "56",
				GoalText = @"[19665]StLouis: Drop {0} SO6",
			},
			new SoConfig {
				Title = @"[19666]StLouis SO7 Title",
				Description = @"[19667]StLouis SO7 Desc",
				Character = "StLouisBluesWoman",
				CardName = @"[19668]StLouis SO7 Card",
				CardImage = "64",
				GoalText = @"[19669]StLouis: Drop {0} SO7",
			},
			new SoConfig {
				Title = @"[19670]StLouis SO8 Title",
				Description = @"[19671]StLouis SO8 Desc",
				Character = "StLouisCook",
				CardName = @"[19672]StLouis SO8 Card",
				CardImage = "75",
				GoalText = @"[19673]StLouis: Drop {0} SO8",
			},
			new SoConfig {
				Title = @"[19674]StLouis SO9 Title",
				Description = @"[19675]StLouis SO9 Desc",
				Character = "StLouisHockeyGoalkeeper",
				CardName = @"[19676]StLouis SO9 Card",
				CardImage = "85",
				GoalText = @"[19677]StLouis: Drop {0} SO9",
			},
			new SoConfig {
				Title = @"[19678]StLouis SO10 Title",
				Description = @"[19679]StLouis SO10 Desc",
				Character = "StLouisBluesWoman",
				CardName = @"[19680]StLouis SO10 Card",
				CardImage = "97",
				GoalText = @"[19681]StLouis: Drop {0} SO10",
			},
			new SoConfig {
				Title = @"[19682]StLouis SO11 Title",
				Description = @"[19683]StLouis SO11 Desc",
				Character = "StLouisBiotechnologist",
				CardName = @"[19684]StLouis SO11 Card",
				CardImage = "102",
				GoalText = @"[19685]StLouis: Drop {0} SO11",
			},
			new SoConfig {
				Title = @"[19686]StLouis SO12 Title",
				Description = @"[19687]StLouis SO12 Desc",
				Character = "StLouisGuide",
				CardName = @"[19688]StLouis SO12 Card",
				CardImage = "117",
				GoalText = @"[19689]StLouis: Drop {0} SO12",
			},
		};

		/// <summary>
		/// Twelve key buildings with images KB_01 to KB_12. Each HelperMessage names the same
		/// building as its Name. An entry has no id field, so its array position is the only index
		/// callers can use.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = {
			new KeyBuildingConfig {
				Name = @"[19606]StLouis: Saint Louis Science Center",
				Description = @"[19607]StLouis: Saint Louis Science Center Description",
				HelperMessage = @"[19608]StLouis: You can't unlock new levels until you've built the Saint Louis Science Center",
				Image = "Game/Levels/StLouis/Data/KeyBuildings/KB_01",
			},
			new KeyBuildingConfig {
				Name = @"[19609]StLouis: Jewel Box",
				Description = @"[19610]StLouis: Jewel Box Description",
				HelperMessage = @"[19611]StLouis: You can't unlock new levels until you've built the Jewel Box",
				Image = "Game/Levels/StLouis/Data/KeyBuildings/KB_02",
			},
			new KeyBuildingConfig {
				Name = @"[19612]StLouis: Saint Louis Art Museum",
				Description = @"[19613]StLouis: Saint Louis Art Museum Description",
				HelperMessage = @"[19614]StLouis: You can't unlock new levels until you've built the Saint Louis Art Museum",
				Image = "Game/Levels/StLouis/Data/KeyBuildings/KB_03",
			},
			new KeyBuildingConfig {
				Name = @"[19615]StLouis: Missouri History Museum",
				Description = @"[19616]StLouis: Missouri History Museum Description",
				HelperMessage = @"[19617]StLouis: You can't unlock new levels until you've built the Missouri History Museum",
				Image = "Game/Levels/StLouis/Data/KeyBuildings/KB_04",
			},
			new KeyBuildingConfig {
				Name = @"[19618]StLouis: Cabanne House",
				Description = @"[19619]StLouis: Cabanne House Description",
				HelperMessage = @"[19620]StLouis: You can't unlock new levels until you've built the Cabanne House",
				Image = "Game/Levels/StLouis/Data/KeyBuildings/KB_05",
			},
			new KeyBuildingConfig {
				Name = @"[19621]StLouis: Cathedral Basilica of Saint Louis",
				Description = @"[19622]StLouis: Cathedral Basilica of Saint Louis Description",
				HelperMessage = @"[19623]StLouis: You can't unlock new levels until you've built the Cathedral Basilica of Saint Louis",
				Image = "Game/Levels/StLouis/Data/KeyBuildings/KB_06",
			},
			new KeyBuildingConfig {
				Name = @"[19624]StLouis: Samuel Cupples House",
				Description = @"[19625]StLouis: Samuel Cupples House Description",
				HelperMessage = @"[19626]StLouis: You can't unlock new levels until you've built the Samuel Cupples House",
				Image = "Game/Levels/StLouis/Data/KeyBuildings/KB_07",
			},
			new KeyBuildingConfig {
				Name = @"[19627]StLouis: Union Station",
				Description = @"[19628]StLouis: Union Station Description",
				HelperMessage = @"[19629]StLouis: You can't unlock new levels until you've built the Union Station",
				Image = "Game/Levels/StLouis/Data/KeyBuildings/KB_08",
			},
			new KeyBuildingConfig {
				Name = @"[19630]StLouis: Compton Hill Reservoir Park",
				Description = @"[19631]StLouis: Compton Hill Reservoir Park Description",
				HelperMessage = @"[19632]StLouis: You can't unlock new levels until you've built the Compton Hill Reservoir Park",
				Image = "Game/Levels/StLouis/Data/KeyBuildings/KB_09",
			},
			new KeyBuildingConfig {
				Name = @"[19633]StLouis: City Hall",
				Description = @"[19634]StLouis: City Hall Description",
				HelperMessage = @"[19635]StLouis: You can't unlock new levels until you've built the City Hall",
				Image = "Game/Levels/StLouis/Data/KeyBuildings/KB_10",
			},
			new KeyBuildingConfig {
				Name = @"[19636]StLouis: Busch Stadium",
				Description = @"[19637]StLouis: Busch Stadium Description",
				HelperMessage = @"[19638]StLouis: You can't unlock new levels until you've built the Busch Stadium",
				Image = "Game/Levels/StLouis/Data/KeyBuildings/KB_11",
			},
			new KeyBuildingConfig {
				Name = @"[19639]StLouis: Old Courthouse and Gateway Arch",
				Description = @"[19640]StLouis: Old Courthouse and Gateway Arch Description",
				HelperMessage = @"[19641]StLouis: You can't unlock new levels until you've built the Old Courthouse and Gateway Arch",
				Image = "Game/Levels/StLouis/Data/KeyBuildings/KB_12",
			},
		};
	}
}
