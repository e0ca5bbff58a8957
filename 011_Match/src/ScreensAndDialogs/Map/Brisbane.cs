/*
 * Sets up the Brisbane city map: it sets the start of the arrival spline and exposes static tables
 * for twelve key buildings and twelve story-object entries. It also creates ten collectible
 * quests. The first quest introduces its character through a polling task guarded by a static
 * flag. The other nine derive from AfterBuildingCollectible and differ in key-building id, widget
 * name, dialog marker, icon path and strings. Unlike Boston, this map does not react to card
 * activation.
 */
using System.Collections.Generic;
using TravelMatch.Types.Configs;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// Holds no per-instance fields; its tables are static and its quests are created by
	/// CreateCollectibles.
	/// </summary>
	public class Brisbane : Map
	{
		/// <summary>
		/// Only the start point gets a position, (5.3, -1), with its tangent angle and weight
		/// zeroed. The end point keeps the Position it arrives with, and only its tangent angle is
		/// zeroed.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(5.3f, -1);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;

			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Twelve key buildings in order, KB_01 to KB_12. readonly fixes only the array reference,
		/// so its slots can still be reassigned at run time. The quests below pass key building ids
		/// 0 to 10 to their base, all below this array's length of 12.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs =
		{
			new KeyBuildingConfig
			{
				// Each entry uses one building name in its Name, Description and HelperMessage
				// texts. Image is a path without a file extension whose number is the entry's
				// index plus one, so index 0 is KB_01.
				Name = "[16916]Brisbane: The Ferris wheel of Brisbane",
				Description = "[16917]Brisbane: The Ferris wheel of Brisbane Description",
				HelperMessage = "[16918]Brisbane: You can't unlock new levels until you've built the The Ferris wheel of Brisbane",
				Image = "Game/Levels/Brisbane/Data/KeyBuildings/KB_01",
			},
			new KeyBuildingConfig
			{
				Name = "[16919]Brisbane: Parliament House",
				Description = "[16920]Brisbane: Parliament House Description",
				HelperMessage = "[16921]Brisbane: You can't unlock new levels until you've built the Parliament House",
				Image = "Game/Levels/Brisbane/Data/KeyBuildings/KB_02",
			},
			new KeyBuildingConfig
			{
				Name = "[16922]Brisbane: 1 William Street",
				Description = "[16923]Brisbane: 1 William Street Description",
				HelperMessage = "[16924]Brisbane: You can't unlock new levels until you've built the 1 William Street",
				Image = "Game/Levels/Brisbane/Data/KeyBuildings/KB_03",
			},
			new KeyBuildingConfig
			{
				Name = "[16925]Brisbane: The Treasury Building",
				Description = "[16926]Brisbane: The Treasury Building Description",
				HelperMessage = "[16927]Brisbane: You can't unlock new levels until you've built the The Treasury Building",
				Image = "Game/Levels/Brisbane/Data/KeyBuildings/KB_04",
			},
			new KeyBuildingConfig
			{
				Name = "[16928]Brisbane: Story Bridge",
				Description = "[16929]Brisbane: Story Bridge Description",
				HelperMessage = "[16930]Brisbane: You can't unlock new levels until you've built the Story Bridge",
				Image = "Game/Levels/Brisbane/Data/KeyBuildings/KB_05",
			},
			new KeyBuildingConfig
			{
				Name = "[16931]Brisbane: Brisbane City Hall",
				Description = "[16932]Brisbane: Brisbane City Hall Description",
				HelperMessage = "[16933]Brisbane: You can't unlock new levels until you've built the Brisbane City Hall",
				Image = "Game/Levels/Brisbane/Data/KeyBuildings/KB_06",
			},
			new KeyBuildingConfig
			{
				Name = "[16934]Brisbane: The Old Windmill",
				Description = "[16935]Brisbane: The Old Windmill Description",
				HelperMessage = "[16936]Brisbane: You can't unlock new levels until you've built the The Old Windmill",
				Image = "Game/Levels/Brisbane/Data/KeyBuildings/KB_07",
			},
			new KeyBuildingConfig
			{
				Name = "[16937]Brisbane: The Queensland Cultural Centre",
				Description = "[16938]Brisbane: The Queensland Cultural Centre Description",
				HelperMessage = "[16939]Brisbane: You can't unlock new levels until you've built the The Queensland Cultural Centre",
				Image = "Game/Levels/Brisbane/Data/KeyBuildings/KB_08",
			},
			new KeyBuildingConfig
			{
				Name = "[16940]Brisbane: The Brisbane Cricket Ground",
				Description = "[16941]Brisbane: The Brisbane Cricket Ground Description",
				HelperMessage = "[16942]Brisbane: You can't unlock new levels until you've built the The Brisbane Cricket Ground",
				Image = "Game/Levels/Brisbane/Data/KeyBuildings/KB_09",
			},
			new KeyBuildingConfig
			{
				Name = "[16943]Brisbane: The State Library of Queensland",
				Description = "[16944]Brisbane: The State Library of Queensland Description",
				HelperMessage = "[16945]Brisbane: You can't unlock new levels until you've built the The State Library of Queensland",
				Image = "Game/Levels/Brisbane/Data/KeyBuildings/KB_10",
			},
			new KeyBuildingConfig
			{
				Name = "[16946]Brisbane: The Gallery of Modern Art (GOMA)",
				Description = "[16947]Brisbane: The Gallery of Modern Art (GOMA) Description",
				HelperMessage = "[16948]Brisbane: You can't unlock new levels until you've built the The Gallery of Modern Art (GOMA)",
				Image = "Game/Levels/Brisbane/Data/KeyBuildings/KB_11",
			},
			new KeyBuildingConfig
			{
				Name = "[16949]Brisbane: The Sir Thomas Brisbane Planetarium",
				Description = "[16950]Brisbane: The Sir Thomas Brisbane Planetarium Description",
				HelperMessage = "[16951]Brisbane: You can't unlock new levels until you've built the The Sir Thomas Brisbane Planetarium",
				Image = "Game/Levels/Brisbane/Data/KeyBuildings/KB_12",
			},
		};

		/// <summary>
		/// Twelve entries, SO1 to SO12, whose Character values repeat.
		/// BrisbaneHistoricalMuseumWorker appears five times, BrisbaneElectronicMusician three
		/// times, and BrisbaneTheStaffOfTheZoo and BrisbanePaddleboarder twice each.
		/// </summary>
		public static readonly SoConfig[] SoConfigs =
		{
			new SoConfig
			{
				// GoalText contains a {0} composite-format placeholder for one argument. CardImage
				// holds strings, not numbers, rising from "3" in the first entry to "117" in the
				// last.
				Title = "[16952]Brisbane SO1 Title",
				Description = "[16953]Brisbane SO1 Desc",
				Character = "BrisbaneElectronicMusician",
				CardName = "[16954]Brisbane SO1 Card",
				CardImage = "3",
				GoalText = "[17000]Brisbane: Grow {0} SO",
			},
			new SoConfig
			{
				Title = "[16955]Brisbane SO2 Title",
				Description = "[16956]Brisbane SO2 Desc",
				Character = "BrisbaneHistoricalMuseumWorker",
				CardName = "[16957]Brisbane SO2 Card",
				CardImage = "14",
				GoalText = "[17001]Brisbane: Grow {0} SO",
			},
			new SoConfig
			{
				Title = "[16958]Brisbane SO3 Title",
				Description = "[16959]Brisbane SO3 Desc",
				Character = "BrisbaneTheStaffOfTheZoo",
				CardName = "[16960]Brisbane SO3 Card",
				CardImage = "28",
				GoalText = "[17002]Brisbane: Grow {0} SO",
			},
			new SoConfig
			{
				Title = "[16961]Brisbane SO4 Title",
				Description = "[16962]Brisbane SO4 Desc",
				Character = "BrisbanePaddleboarder",
				CardName = "[16963]Brisbane SO4 Card",
				CardImage = "35",
				GoalText = "[17003]Brisbane: Grow {0} SO",
			},
			new SoConfig
			{
				Title = "[16964]Brisbane SO5 Title",
				Description = "[16965]Brisbane SO5 Desc",
				Character = "BrisbaneHistoricalMuseumWorker",
				CardName = "[16966]Brisbane SO5 Card",
				CardImage = "47",
				GoalText = "[17004]Brisbane: Grow {0} SO",
			},
			new SoConfig
			{
				Title = "[16967]Brisbane SO6 Title",
				Description = "[16968]Brisbane SO6 Desc",
				Character = "BrisbaneElectronicMusician",
				CardName = "[16969]Brisbane SO6 Card",
				CardImage = "58",
				GoalText = "[17005]Brisbane: Grow {0} SO",
			},
			new SoConfig
			{
				Title = "[16970]Brisbane SO7 Title",
				Description = "[16971]Brisbane SO7 Desc",
				Character = "BrisbaneElectronicMusician",
				CardName = "[16972]Brisbane SO7 Card",
				CardImage = "62",
				GoalText = "[17006]Brisbane: Grow {0} SO",
			},
			new SoConfig
			{
				Title = "[16973]Brisbane SO8 Title",
				Description = "[16974]Brisbane SO8 Desc",
				Character = "BrisbanePaddleboarder",
				CardName = "[16975]Brisbane SO8 Card",
				CardImage = "76",
				GoalText = "[17007]Brisbane: Grow {0} SO",
			},
			new SoConfig
			{
				Title = "[16976]Brisbane SO9 Title",
				Description = "[16977]Brisbane SO9 Desc",
				Character = "BrisbaneHistoricalMuseumWorker",
				CardName = "[16978]Brisbane SO9 Card",
				CardImage = "82",
				GoalText = "[17008]Brisbane: Grow {0} SO",
			},
			new SoConfig
			{
				Title = "[16979]Brisbane SO10 Title",
				Description = "[16980]Brisbane SO10 Desc",
				Character = "BrisbaneTheStaffOfTheZoo",
				CardName = "[16981]Brisbane SO10 Card",
				CardImage = "96",
				GoalText = "[17009]Brisbane: Grow {0} SO",
			},
			new SoConfig
			{
				Title = "[16982]Brisbane SO11 Title",
				Description = "[16983]Brisbane SO11 Desc",
				Character = "BrisbaneHistoricalMuseumWorker",
				CardName = "[16984]Brisbane SO11 Card",
				CardImage = "107",
				GoalText = "[17010]Brisbane: Grow {0} SO",
			},
			new SoConfig
			{
				Title = "[16985]Brisbane SO12 Title",
				Description = "[16986]Brisbane SO12 Desc",
				Character = "BrisbaneHistoricalMuseumWorker",
				CardName = "[16987]Brisbane SO12 Card",
				CardImage = "117",
				GoalText = "[17011]Brisbane: Grow {0} SO",
			},
		};

		/// <summary>
		/// Creates ten quest objects without storing them; each receives the map through its
		/// constructor. The ordinal in each dialog marker name, Collectible1 to Collectible10,
		/// follows this order.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new BrisbaneTickets(this);
			new BrisbaneCaps(this);
			new BrisbaneBats(this);
			new BrisbaneScarfs(this);
			new BrisbanePossums(this);
			new BrisbaneBags(this);
			new BrisbaneParrots(this);
			new BrisbaneGlasses(this);
			new BrisbaneGloves(this);
			new BrisbanePlasmaBalls(this);
		}

		/// <summary>
		/// The first quest: it is not gated by a key building and introduces its own character.
		/// </summary>
		class BrisbaneTickets : ExtendedCollectible
		{
			/// <summary>
			/// Static, so it is shared by every Brisbane instance for the life of the process and
			/// stays true once set.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BrisbaneCollectible1";
			}

			/// <summary>
			/// Icon paths SO1 to SO10 follow the dialog marker ordinal, not the key building id.
			/// </summary>
			public override string GetIconTexturePath()
			{
				return "Game/Levels/Brisbane/Data/StoryAni/SO1";
			}

			protected override string GetInitialString()
			{
				return "[16896]Brisbane: Historical museum worker asks for Tickets at level 1";
			}

			protected override string GetGoalString()
			{
				return "[16897]Brisbane: Collect all Tickets";
			}

			/// <summary>
			/// The second base argument is true if cityData already holds any level or this
			/// character was introduced earlier; the other arguments are fixed.
			/// </summary>
			public BrisbaneTickets(Map owner)
				: base(
					owner,
					owner.cityData.Levels.Count > 0 || characterIntroduced,
					0,
					null,
					null,
					null,
					10,
					false,
					null
				)
			{
				// The introduction task is queued only for a quest that has not started.
				if (status == Status.NotStarted)
					m.Root.Tasks.Add(IntroduceTask);
			}

			IEnumerator<object> IntroduceTask()
			{
				// The do-while waits one second before the first check, then rechecks every second
				// until the map is the top dialog and no camera target widget is set.
				do yield return 1f; while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// A closing map ends the task before the flag is set, so the next Brisbane map
				// still queues the introduction.
				if (m.closing)
					yield break;
				// Set before IntroduceCharacter, so maps constructed later pass true to base.
				characterIntroduced = true;
				IntroduceCharacter();
			}
		}

		/// <summary>
		/// Key building id k pairs with widget Level(10k+11); here 10*0+11 gives Level11 and icon
		/// SO2.
		/// </summary>
		class BrisbaneCaps : AfterBuildingCollectible
		{
			/// <summary>
			/// Hides the inherited member and repeats the value passed to base in the constructor.
			/// </summary>
			private new const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BrisbaneCollectible2";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Brisbane/Data/StoryAni/SO2";
			}

			protected override string GetInitialString()
			{
				return "[16898]Brisbane: Paddleboarder asks for Caps at level 11";
			}

			protected override string GetGoalString()
			{
				return "[16899]Brisbane: Collect all Caps";
			}

			public BrisbaneCaps(Map owner) : base(owner, 0)
			{
			}
		}

		/// <summary>
		/// Key building 1: 10*1+11 gives Level21.
		/// </summary>
		class BrisbaneBats : AfterBuildingCollectible
		{
			private new const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BrisbaneCollectible3";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Brisbane/Data/StoryAni/SO3";
			}

			protected override string GetInitialString()
			{
				return "[16900]Brisbane: Cricket player asks for Bats at level 21";
			}

			protected override string GetGoalString()
			{
				return "[16901]Brisbane: Collect all Bats";
			}

			public BrisbaneBats(Map owner) : base(owner, 1)
			{
			}
		}

		/// <summary>
		/// Key building 2: 10*2+11 gives Level31.
		/// </summary>
		class BrisbaneScarfs : AfterBuildingCollectible
		{
			private new const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BrisbaneCollectible4";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Brisbane/Data/StoryAni/SO4";
			}

			protected override string GetInitialString()
			{
				return "[16902]Brisbane: Historical museum worker asks for Scarfs at level 31";
			}

			protected override string GetGoalString()
			{
				return "[16903]Brisbane: Collect all Scarfs";
			}

			public BrisbaneScarfs(Map owner) : base(owner, 2)
			{
			}
		}

		/// <summary>
		/// Id 4 follows 2 because 3 is skipped, yet the widget still follows 10*4+11 = 51, and the
		/// marker and icon ordinals continue at 5.
		/// </summary>
		class BrisbanePossums : AfterBuildingCollectible
		{
			private new const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BrisbaneCollectible5";
			}

			public override string GetIconTexturePath()
			{
				// For example, this quest has key building id 4 but icon SO5, because icons follow
				// the marker ordinal.
				return "Game/Levels/Brisbane/Data/StoryAni/SO5";
			}

			protected override string GetInitialString()
			{
				return "[16904]Brisbane: The staff of the zoo asks for Possums at level 51";
			}

			protected override string GetGoalString()
			{
				return "[16905]Brisbane: Collect all Possums";
			}

			public BrisbanePossums(Map owner) : base(owner, 4)
			{
			}
		}

		/// <summary>
		/// Key building 5: 10*5+11 gives Level61.
		/// </summary>
		class BrisbaneBags : AfterBuildingCollectible
		{
			private new const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BrisbaneCollectible6";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Brisbane/Data/StoryAni/SO6";
			}

			protected override string GetInitialString()
			{
				return "[16906]Brisbane: Paddleboarder asks for Bags at level 61";
			}

			protected override string GetGoalString()
			{
				return "[16907]Brisbane: Collect all Bags";
			}

			public BrisbaneBags(Map owner) : base(owner, 5)
			{
			}
		}

		/// <summary>
		/// Key building 6: 10*6+11 gives Level71.
		/// </summary>
		class BrisbaneParrots : AfterBuildingCollectible
		{
			private new const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BrisbaneCollectible7";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Brisbane/Data/StoryAni/SO7";
			}

			protected override string GetInitialString()
			{
				return "[16908]Brisbane: The staff of the zoo asks for Parrots at level 71";
			}

			protected override string GetGoalString()
			{
				return "[16909]Brisbane: Collect all Parrots";
			}

			public BrisbaneParrots(Map owner) : base(owner, 6)
			{
			}
		}

		/// <summary>
		/// Id 8 follows 6 because 7 is skipped; 10*8+11 gives Level91, while marker and icon stay
		/// at ordinal 8.
		/// </summary>
		class BrisbaneGlasses : AfterBuildingCollectible
		{
			private new const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BrisbaneCollectible8";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Brisbane/Data/StoryAni/SO8";
			}

			protected override string GetInitialString()
			{
				return "[16910]Brisbane: Electronic musician asks for Glasses at level 91";
			}

			protected override string GetGoalString()
			{
				return "[16911]Brisbane: Collect all Glasses";
			}

			public BrisbaneGlasses(Map owner) : base(owner, 8)
			{
			}
		}

		/// <summary>
		/// Key building 9: 10*9+11 gives Level101.
		/// </summary>
		class BrisbaneGloves : AfterBuildingCollectible
		{
			private new const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BrisbaneCollectible9";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Brisbane/Data/StoryAni/SO9";
			}

			protected override string GetInitialString()
			{
				return "[16912]Brisbane: Cricket player asks for Gloves at level 101";
			}

			protected override string GetGoalString()
			{
				return "[16913]Brisbane: Collect all Gloves";
			}

			public BrisbaneGloves(Map owner) : base(owner, 9)
			{
			}
		}

		/// <summary>
		/// The last quest uses the highest id passed to base, 10, giving Level111, marker ordinal
		/// 10 and icon SO10.
		/// </summary>
		class BrisbanePlasmaBalls : AfterBuildingCollectible
		{
			private new const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BrisbaneCollectible10";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Brisbane/Data/StoryAni/SO10";
			}

			protected override string GetInitialString()
			{
				return "[16914]Brisbane: Electronic musician asks for Plasma balls at level 111";
			}

			protected override string GetGoalString()
			{
				return "[16915]Brisbane: Collect all Plasma balls";
			}

			public BrisbanePlasmaBalls(Map owner) : base(owner, 10)
			{
			}
		}
	}
}
