/*
 * Defines the Minneapolis map: two public static config tables plus a set of collectible types
 * nested inside the map class. SoConfigs and KbConfigs hold text keys, character names and image
 * paths. CreateCollectibles builds one instance of each of ten nested collectible classes and
 * passes the map as owner to each. The phone derives from ExtendedCollectible and runs its own
 * introduction task. The other nine derive from AfterBuildingCollectible and differ only in a key
 * building id, widget and marker names, an icon path and two text keys. SetupArrival adds to the
 * base arrival setup by reordering the arrival widget at an animation marker.
 */
using System.Collections.Generic;
using TravelMatch.Types.Configs;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class Minneapolis : Map
	{
		/// <summary>
		/// Twelve entries, ordered SO1 to SO12 by their title keys. Character values repeat across
		/// entries, so one character name can back several entries.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = 
		{
			new SoConfig()
			{
				// Title, Description, CardName and GoalText all hold bracketed keys. GoalText
				// contains a {0} composite format item, so whatever formats it must supply one
				// argument. CardImage is a string, not a number.
				Title = "[21310]Minneapolis SO1 Title", 
				Description = "[21311]Minneapolis SO1 Desc", 
				Character = "MinneapolisCyclist", 
				CardName = "[21312]Minneapolis SO1 Card",
				CardImage = "9", 
				GoalText = "[21313]Minneapolis: Drop {0} SO1", 
			},
			new SoConfig()
			{
				Title = "[21314]Minneapolis SO2 Title", 
				Description = "[21315]Minneapolis SO2 Desc", 
				Character = "MinneapolisAirportDispatcher", 
				CardName = "[21316]Minneapolis SO2 Card",
				CardImage = "18", 
				GoalText = "[21317]Minneapolis: Drop {0} SO2", 
			},
			new SoConfig()
			{
				Title = "[21318]Minneapolis SO3 Title", 
				Description = "[21319]Minneapolis SO3 Desc", 
				Character = "MinneapolisArtist", 
				CardName = "[21320]Minneapolis SO3 Card",
				CardImage = "27", 
				GoalText = "[21321]Minneapolis: Drop {0} SO3", 
			},
			new SoConfig()
			{
				Title = "[21322]Minneapolis SO4 Title", 
				Description = "[21323]Minneapolis SO4 Desc", 
				Character = "MinneapolisProfessorOfHistory", 
				CardName = "[21324]Minneapolis SO4 Card",
				CardImage = "36", 
				GoalText = "[21325]Minneapolis: Drop {0} SO4", 
			},
			new SoConfig()
			{
				Title = "[21326]Minneapolis SO5 Title", 
				Description = "[21327]Minneapolis SO5 Desc", 
				Character = "MinneapolisBaseballPlayer", 
				CardName = "[21328]Minneapolis SO5 Card",
				CardImage = "42", 
				GoalText = "[21329]Minneapolis: Drop {0} SO5", 
			},
			new SoConfig()
			{
				Title = "[21330]Minneapolis SO6 Title", 
				Description = "[21331]Minneapolis SO6 Desc", 
				Character = "MinneapolisArtist", 
				CardName = "[21332]Minneapolis SO6 Card",
				CardImage = "55", 
				GoalText = "[21333]Minneapolis: Drop {0} SO6", 
			},
			new SoConfig()
			{
				Title = "[21334]Minneapolis SO7 Title", 
				Description = "[21335]Minneapolis SO7 Desc", 
				Character = "MinneapolisAirportDispatcher", 
				CardName = "[21336]Minneapolis SO7 Card",
				CardImage = "66", 
				GoalText = "[21337]Minneapolis: Drop {0} SO7", 
			},
			new SoConfig()
			{
				Title = "[21338]Minneapolis SO8 Title", 
				Description = "[21339]Minneapolis SO8 Desc", 
				Character = "MinneapolisProfessorOfHistory", 
				CardName = "[21340]Minneapolis SO8 Card",
				CardImage = "76", 
				GoalText = "[21341]Minneapolis: Drop {0} SO8", 
			},
			new SoConfig()
			{
				Title = "[21342]Minneapolis SO9 Title", 
				Description = "[21343]Minneapolis SO9 Desc", 
				Character = "MinneapolisCyclist", 
				CardName = "[21344]Minneapolis SO9 Card",
				CardImage = "83", 
				GoalText = "[21345]Minneapolis: Drop {0} SO9", 
			},
			new SoConfig()
			{
				Title = "[21346]Minneapolis SO10 Title", 
				Description = "[21347]Minneapolis SO10 Desc", 
				Character = "MinneapolisBaseballPlayer", 
				CardName = "[21348]Minneapolis SO10 Card",
				CardImage = "95", 
				GoalText = "[21349]Minneapolis: Drop {0} SO10", 
			},
			new SoConfig()
			{
				Title = "[21350]Minneapolis SO11 Title", 
				Description = "[21351]Minneapolis SO11 Desc", 
				Character = "MinneapolisProfessorOfHistory", 
				CardName = "[21352]Minneapolis SO11 Card",
				CardImage = "108", 
				GoalText = "[21353]Minneapolis: Drop {0} SO11", 
			},
			new SoConfig()
			{
				Title = "[21354]Minneapolis SO12 Title", 
				Description = "[21355]Minneapolis SO12 Desc", 
				Character = "MinneapolisBaseballPlayer", 
				CardName = "[21356]Minneapolis SO12 Card",
				CardImage = "112", 
				GoalText = "[21357]Minneapolis: Drop {0} SO12", 
			}
		};

		/// <summary>
		/// Twelve key building entries whose Image paths run from KB_01 to KB_12. The
		/// AppearsAfterKeyBuildingId values used below (0 to 10) all fall inside this array's 0 to
		/// 11 index range.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = 
		{
			new KeyBuildingConfig { 
				// HelperMessage repeats the building from Name, so editing one entry means editing
				// both strings and the matching Image path.
				Name = "[21274]Minneapolis: American Swedish Institute",
				Description = "[21275]Minneapolis: American Swedish Institute Description",
				HelperMessage = "[21276]Minneapolis: You can't unlock new levels until you've built the American Swedish Institute",
				Image = "Game/Levels/Minneapolis/Data/KeyBuildings/KB_01"
			},
			new KeyBuildingConfig { 
				Name = "[21277]Minneapolis: U.S. Bank Stadium",
				Description = "[21278]Minneapolis: U.S. Bank Stadium Description",
				HelperMessage = "[21279]Minneapolis: You can't unlock new levels until you've built the U.S. Bank Stadium",
				Image = "Game/Levels/Minneapolis/Data/KeyBuildings/KB_02"
			},
			new KeyBuildingConfig { 
				Name = "[21280]Minneapolis: Guthrie Theater",
				Description = "[21281]Minneapolis: Guthrie Theater Description",
				HelperMessage = "[21282]Minneapolis: You can't unlock new levels until you've built the Guthrie Theater",
				Image = "Game/Levels/Minneapolis/Data/KeyBuildings/KB_03"
			},
			new KeyBuildingConfig { 
				Name = "[21283]Minneapolis: Mill City Museum",
				Description = "[21284]Minneapolis: Mill City Museum Description",
				HelperMessage = "[21285]Minneapolis: You can't unlock new levels until you've built the Mill City Museum",
				Image = "Game/Levels/Minneapolis/Data/KeyBuildings/KB_04"
			},
			new KeyBuildingConfig { 
				Name = "[21286]Minneapolis: Minneapolis City Hall",
				Description = "[21287]Minneapolis: Minneapolis City Hall Description",
				HelperMessage = "[21288]Minneapolis: You can't unlock new levels until you've built the Minneapolis City Hall",
				Image = "Game/Levels/Minneapolis/Data/KeyBuildings/KB_05"
			},
			new KeyBuildingConfig { 
				Name = "[21289]Minneapolis: Minneapolis Central Library",
				Description = "[21290]Minneapolis: Minneapolis Central Library Description",
				HelperMessage = "[21291]Minneapolis: You can't unlock new levels until you've built the Minneapolis Central Library",
				Image = "Game/Levels/Minneapolis/Data/KeyBuildings/KB_06"
			},
			new KeyBuildingConfig { 
				Name = "[21292]Minneapolis: Target Center",
				Description = "[21293]Minneapolis: Target Center Description",
				HelperMessage = "[21294]Minneapolis: You can't unlock new levels until you've built the Target Center",
				Image = "Game/Levels/Minneapolis/Data/KeyBuildings/KB_07"
			},
			new KeyBuildingConfig { 
				Name = "[21295]Minneapolis: Basilica of Saint Mary",
				Description = "[21296]Minneapolis: Basilica of Saint Mary Description",
				HelperMessage = "[21297]Minneapolis: You can't unlock new levels until you've built the Basilica of Saint Mary",
				Image = "Game/Levels/Minneapolis/Data/KeyBuildings/KB_08"
			},
			new KeyBuildingConfig { 
				Name = "[21298]Minneapolis: Hennepin History Museum",
				Description = "[21299]Minneapolis: Hennepin History Museum Description",
				HelperMessage = "[21300]Minneapolis: You can't unlock new levels until you've built the Hennepin History Museum",
				Image = "Game/Levels/Minneapolis/Data/KeyBuildings/KB_09"
			},
			new KeyBuildingConfig { 
				Name = "[21301]Minneapolis: Minneapolis Institute of Art",
				Description = "[21302]Minneapolis: Minneapolis Institute of Art Description",
				HelperMessage = "[21303]Minneapolis: You can't unlock new levels until you've built the Minneapolis Institute of Art",
				Image = "Game/Levels/Minneapolis/Data/KeyBuildings/KB_10"
			},
			new KeyBuildingConfig { 
				Name = "[21304]Minneapolis: Cowles Conservatory",
				Description = "[21305]Minneapolis: Cowles Conservatory Description",
				HelperMessage = "[21306]Minneapolis: You can't unlock new levels until you've built the Cowles Conservatory",
				Image = "Game/Levels/Minneapolis/Data/KeyBuildings/KB_11"
			},
			new KeyBuildingConfig { 
				Name = "[21307]Minneapolis: African American Heritage Museum & Gallery",
				Description = "[21308]Minneapolis: African American Heritage Museum & Gallery Description",
				HelperMessage = "[21309]Minneapolis: You can't unlock new levels until you've built the African American Heritage Museum & Gallery",
				Image = "Game/Levels/Minneapolis/Data/KeyBuildings/KB_12"
			}
		};

		/// <summary>
		/// Each collectible is constructed with this map as owner, and the new objects are not
		/// stored in this method. The phone is created first; the rest follow in rising key
		/// building id order.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new MinneapolisPhone( this );
			new MinneapolisOjibweEarrings( this );
			new MinneapolisBaseballBat( this );
			new MinneapolisCoffeeBeans( this );
			new MinneapolisHelmet( this );
			new MinneapolisWirelessPresenter( this );
			new MinneapolisBaseballCap( this );
			new MinneapolisFlightWings( this );
			new MinneapolisGeometricShape( this );
			new MinneapolisWaterBottle( this );
		}

		/// <summary>
		/// Runs the base setup first and touches the arrival widget only when that setup reports
		/// success. Either way it returns the base result unchanged.
		/// </summary>
		protected override bool SetupArrival()
		{
			bool result = base.SetupArrival();
			if ( result ) {
				// arrivalWidget is captured by the lambda below, so the handler acts on this same
				// widget when it fires later during playback.
				Widget arrivalWidget = map[ArrivalAnimationName];
				// When the default animation reaches its JumpAvatarHere marker, the widget is
				// moved to sit directly after map["Common"] among its siblings, which changes
				// sibling order. The += adds to any handler already on the marker rather than
				// replacing it.
				arrivalWidget.DefaultAnimation.Markers["JumpAvatarHere"].CustomAction += () => arrivalWidget.InsertAfter( map["Common"] );
			}
			return result;
		}
		
		/// <summary>
		/// The only collectible here built on ExtendedCollectible. It is not tied to a key building
		/// id; instead it passes the base a flag computed from level data and a static field.
		/// </summary>
		private class MinneapolisPhone : ExtendedCollectible
		{
			/// <summary>
			/// Static, so it is shared by every MinneapolisPhone instance and lasts for the life of
			/// the process. Once IntroduceTask sets it, later instances pass true to the base
			/// constructor even when cityData has no levels.
			/// </summary>
			private static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "MinneapolisCollectible1";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Minneapolis/Data/StoryAni/SO1";
			}
			
			protected override string GetInitialString()
			{
				return "[21254]Minneapolis: Artist asks for phone at level 1";
			}
			
			protected override string GetGoalString()
			{
				return "[21255]Minneapolis: Collect all phone";
			}

			/// <summary>
			/// The second base argument is true when cityData already holds at least one level or
			/// the character was introduced earlier. For example, a first visit with an empty
			/// Levels list and the flag still false passes false.
			/// </summary>
			public MinneapolisPhone(Map owner) :
				base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null, 10, false, null)
			{
				// The introduction is scheduled only when the base constructor leaves status at
				// WillTalk. The task then runs on m.Root's task list, not inside this constructor.
				if ( status == CollectibleStatus.WillTalk ) {
					m.Root.Tasks.Add( IntroduceTask() );
				}
			}
			
			/// <summary>
			/// Polls until m is the top dialog and the camera has no target widget, then introduces
			/// the character unless m is closing.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				// The do-while makes the task yield at least once even when both conditions
				// already hold. The 1.0f yield pauses the task between checks.
				do {
					yield return 1.0f;
				} while ( !m.IsTopDialog() || m.Camera.CameraTargetWidget != null );
				// If m started closing during the wait, the flag stays false and no introduction
				// happens, so a later MinneapolisPhone can still schedule it.
				if ( !m.closing ) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}
		
		/// <summary>
		/// Appears after key building 0 and otherwise only supplies names: widget
		/// Level11-Collectible, marker MinneapolisCollectible2 and icon SO2.
		/// </summary>
		private class MinneapolisOjibweEarrings : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "MinneapolisCollectible2";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Minneapolis/Data/StoryAni/SO2";
			}
			
			protected override string GetInitialString()
			{
				return "[21256]Minneapolis: ProfessorOfHistory asks for Ojibwe earrings at level 11";
			}
			
			protected override string GetGoalString()
			{
				return "[21257]Minneapolis: Collect all Ojibwe earrings";
			}

			/// <summary>
			/// Every AfterBuildingCollectible subclass in this file passes the same three nulls and
			/// 10; only the key building id differs.
			/// </summary>
			public MinneapolisOjibweEarrings(Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null, null, null, 10)
			{
			}
		}
		
		/// <summary>
		/// Same pattern with key building 1, the Level21 widget and the SO3 icon.
		/// </summary>
		private class MinneapolisBaseballBat : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "MinneapolisCollectible3";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Minneapolis/Data/StoryAni/SO3";
			}
			
			protected override string GetInitialString()
			{
				return "[21258]Minneapolis: BaseballPlayer asks for baseball bat at level 21";
			}
			
			protected override string GetGoalString()
			{
				return "[21259]Minneapolis: Collect all baseball bat";
			}

			public MinneapolisBaseballBat(Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null, null, null, 10)
			{
			}
		}
		
		/// <summary>
		/// Key building 2, the Level31 widget and the SO4 icon.
		/// </summary>
		private class MinneapolisCoffeeBeans : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "MinneapolisCollectible4";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Minneapolis/Data/StoryAni/SO4";
			}
			
			protected override string GetInitialString()
			{
				return "[21260]Minneapolis: AirportDispatcher asks for coffee beans at level 31";
			}
			
			protected override string GetGoalString()
			{
				return "[21261]Minneapolis: Collect all coffee beans";
			}

			public MinneapolisCoffeeBeans(Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null, null, null, 10)
			{
			}
		}
		
		/// <summary>
		/// Key building 4, the Level51 widget and the SO5 icon. No collectible in this file uses id
		/// 3.
		/// </summary>
		private class MinneapolisHelmet : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "MinneapolisCollectible5";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Minneapolis/Data/StoryAni/SO5";
			}
			
			protected override string GetInitialString()
			{
				return "[21262]Minneapolis: Cyclist asks for helmet at level 51";
			}
			
			protected override string GetGoalString()
			{
				return "[21263]Minneapolis: Collect all helmet";
			}

			public MinneapolisHelmet(Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null, null, null, 10)
			{
			}
		}
		
		/// <summary>
		/// Key building 5, the Level61 widget and the SO6 icon.
		/// </summary>
		private class MinneapolisWirelessPresenter : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "MinneapolisCollectible6";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Minneapolis/Data/StoryAni/SO6";
			}
			
			protected override string GetInitialString()
			{
				return "[21264]Minneapolis: ProfessorOfHistory asks for wireless presenter at level 61";
			}
			
			protected override string GetGoalString()
			{
				return "[21265]Minneapolis: Collect all wireless presenter";
			}

			public MinneapolisWirelessPresenter(Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null, null, null, 10)
			{
			}
		}
		
		/// <summary>
		/// Key building 6, the Level71 widget and the SO7 icon.
		/// </summary>
		private class MinneapolisBaseballCap : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "MinneapolisCollectible7";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Minneapolis/Data/StoryAni/SO7";
			}
			
			protected override string GetInitialString()
			{
				return "[21266]Minneapolis: BaseballPlayer asks for baseball cap at level 71";
			}
			
			protected override string GetGoalString()
			{
				return "[21267]Minneapolis: Collect all baseball cap";
			}

			public MinneapolisBaseballCap(Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null, null, null, 10)
			{
			}
		}
		
		/// <summary>
		/// Key building 8, the Level91 widget and the SO8 icon. No collectible in this file uses id
		/// 7.
		/// </summary>
		private class MinneapolisFlightWings : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "MinneapolisCollectible8";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Minneapolis/Data/StoryAni/SO8";
			}
			
			protected override string GetInitialString()
			{
				return "[21268]Minneapolis: AirportDispatcher asks for flight wings at level 91";
			}
			
			protected override string GetGoalString()
			{
				return "[21269]Minneapolis: Collect all flight wings";
			}

			public MinneapolisFlightWings(Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null, null, null, 10)
			{
			}
		}
		
		/// <summary>
		/// Key building 9, the Level101 widget and the SO9 icon.
		/// </summary>
		private class MinneapolisGeometricShape : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "MinneapolisCollectible9";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Minneapolis/Data/StoryAni/SO9";
			}
			
			protected override string GetInitialString()
			{
				return "[21270]Minneapolis: Artist asks for geometric shape at level 101";
			}
			
			protected override string GetGoalString()
			{
				return "[21271]Minneapolis: Collect all geometric shape";
			}

			public MinneapolisGeometricShape(Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null, null, null, 10)
			{
			}
		}
		
		/// <summary>
		/// Key building 10 is the highest id used here, with the Level111 widget and the SO10 icon.
		/// No collectible in this file follows key building 11.
		/// </summary>
		private class MinneapolisWaterBottle : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "MinneapolisCollectible10";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Minneapolis/Data/StoryAni/SO10";
			}
			
			protected override string GetInitialString()
			{
				return "[21272]Minneapolis: Cyclist asks for water bottle at level 111";
			}
			
			protected override string GetGoalString()
			{
				return "[21273]Minneapolis: Collect all water bottle";
			}

			public MinneapolisWaterBottle(Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null, null, null, 10)
			{
			}
		}
	}
}
