/*
 * Describes one city map, Antananarivo, as data plus a few overrides. Two static tables hold
 * per-entry text and images: SoConfigs with twelve entries and KbConfigs with twelve key
 * buildings. SetupArrivalSplinePoints adjusts the arrival curve's start point. CreateCollectibles
 * builds ten nested collectible objects, each handed this map as owner. The first collectible, the
 * lemur, is an ExtendedCollectible that can schedule its own character introduction as a root
 * task. The other nine are AfterBuildingCollectible subclasses, each keyed to a key-building id.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// The subclass adds only static data, two overrides and private collectible types. The static
	/// readonly arrays are shared by every Antananarivo instance; readonly fixes the array
	/// references, but the elements and their properties can still be changed.
	/// </summary>
	public class Antananarivo : Map
	{
		/// <summary>
		/// Twelve entries, in SO1 to SO12 order. Each GoalText carries a {0} format slot for
		/// whoever formats it. Character values repeat, so one character serves several entries;
		/// for example, AntananarivoHiragasyPerformer appears at indexes 0, 1 and 7. CardImage
		/// strings rise from "9" to "116" down the array.
		/// </summary>
		public static readonly SoConfig[] SoConfigs =
		{
			new SoConfig
			{
				Title = "[19493]Antananarivo SO1 Title",
				Description = "[19494]Antananarivo SO1 Desc",
				Character = "AntananarivoHiragasyPerformer",
				CardName = "[19495]Antananarivo SO1 Card",
				CardImage = "9",
				GoalText = "[19496]Antananarivo: Drop {0} SO1"
			},
			new SoConfig
			{
				Title = "[19497]Antananarivo SO2 Title",
				Description = "[19498]Antananarivo SO2 Desc",
				Character = "AntananarivoHiragasyPerformer",
				CardName = "[19499]Antananarivo SO2 Card",
				CardImage = "18",
				GoalText = "[19500]Antananarivo: Drop {0} SO2"
			},
			new SoConfig
			{
				Title = "[19501]Antananarivo SO3 Title",
				Description = "[19502]Antananarivo SO3 Desc",
				Character = "AntananarivoEthnographer",
				CardName = "[19503]Antananarivo SO3 Card",
				CardImage = "26",
				GoalText = "[19504]Antananarivo: Drop {0} SO3"
			},
			new SoConfig
			{
				Title = "[19505]Antananarivo SO4 Title",
				Description = "[19506]Antananarivo SO4 Desc",
				Character = "AntananarivoEthnographer",
				CardName = "[19507]Antananarivo SO4 Card",
				CardImage = "36",
				GoalText = "[19508]Antananarivo: Drop {0} SO4"
			},
			new SoConfig
			{
				Title = "[19509]Antananarivo SO5 Title",
				Description = "[19510]Antananarivo SO5 Desc",
				Character = "AntananarivoZoologist",
				CardName = "[19511]Antananarivo SO5 Card",
				CardImage = "47",
				GoalText = "[19512]Antananarivo: Drop {0} SO5"
			},
			new SoConfig
			{
				Title = "[19513]Antananarivo SO6 Title",
				Description = "[19514]Antananarivo SO6 Desc",
				Character = "AntananarivoRugbyPlayer",
				CardName = "[19515]Antananarivo SO6 Card",
				CardImage = "52",
				GoalText = "[19516]Antananarivo: Drop {0} SO6"
			},
			new SoConfig
			{
				Title = "[19517]Antananarivo SO7 Title",
				Description = "[19518]Antananarivo SO7 Desc",
				Character = "AntananarivoBusinessman",
				CardName = "[19519]Antananarivo SO7 Card",
				CardImage = "65",
				GoalText = "[19520]Antananarivo: Drop {0} SO7"
			},
			new SoConfig
			{
				Title = "[19521]Antananarivo SO8 Title",
				Description = "[19522]Antananarivo SO8 Desc",
				Character = "AntananarivoHiragasyPerformer",
				CardName = "[19523]Antananarivo SO8 Card",
				CardImage = "73",
				GoalText = "[19524]Antananarivo: Drop {0} SO8"
			},
			new SoConfig
			{
				Title = "[19525]Antananarivo SO9 Title",
				Description = "[19526]Antananarivo SO9 Desc",
				Character = "AntananarivoBusinessman",
				CardName = "[19527]Antananarivo SO9 Card",
				CardImage = "83",
				GoalText = "[19528]Antananarivo: Drop {0} SO9"
			},
			new SoConfig
			{
				Title = "[19529]Antananarivo SO10 Title",
				Description = "[19530]Antananarivo SO10 Desc",
				Character = "AntananarivoZoologist",
				CardName = "[19531]Antananarivo SO10 Card",
				CardImage = "95",
				GoalText = "[19532]Antananarivo: Drop {0} SO10"
			},
			new SoConfig
			{
				Title = "[19533]Antananarivo SO11 Title",
				Description = "[19534]Antananarivo SO11 Desc",
				Character = "AntananarivoRugbyPlayer",
				CardName = "[19535]Antananarivo SO11 Card",
				CardImage = "102",
				GoalText = "[19536]Antananarivo: Drop {0} SO11"
			},
			new SoConfig
			{
				Title = "[19537]Antananarivo SO12 Title",
				Description = "[19538]Antananarivo SO12 Desc",
				Character = "AntananarivoZoologist",
				CardName = "[19539]Antananarivo SO12 Card",
				CardImage = "116",
				GoalText = "[19540]Antananarivo: Drop {0} SO12"
			}
		};

		/// <summary>
		/// Twelve key buildings. Each entry's Image path number matches its position, KB_01 at
		/// index 0 through KB_12 at index 11. The collectibles below pass AppearsAfterKeyBuildingId
		/// values from 0 to 10, all within this index range. Inserting or removing an entry would
		/// shift which building any given integer lands on.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs =
		{
			new KeyBuildingConfig
			{
				Name = "[19457]Antananarivo: Presidential Palace Iavoloha",
				Description = "[19458]Antananarivo: Presidential Palace Iavoloha Description",
				HelperMessage = "[19459]Antananarivo: You can't unlock new levels until you've built the Presidential Palace Iavoloha",
				Image = "Game/Levels/Antananarivo/Data/KeyBuildings/KB_01"
			},
			new KeyBuildingConfig
			{
				Name = "[19460]Antananarivo: University of Antananarivo",
				Description = "[19461]Antananarivo: University of Antananarivo Description",
				HelperMessage = "[19462]Antananarivo: You can't unlock new levels until you've built the University of Antananarivo",
				Image = "Game/Levels/Antananarivo/Data/KeyBuildings/KB_02"
			},
			new KeyBuildingConfig
			{
				Name = "[19463]Antananarivo: Musee De La Photographie De Madagascar",
				Description = "[19464]Antananarivo: Musee De La Photographie De Madagascar Description",
				HelperMessage = "[19465]Antananarivo: You can't unlock new levels until you've built the Musee De La Photographie De Madagascar",
				Image = "Game/Levels/Antananarivo/Data/KeyBuildings/KB_03"
			},
			new KeyBuildingConfig
			{
				Name = "[19466]Antananarivo: Andafiavaratra Palace",
				Description = "[19467]Antananarivo: Andafiavaratra Palace Description",
				HelperMessage = "[19468]Antananarivo: You can't unlock new levels until you've built the Andafiavaratra Palace",
				Image = "Game/Levels/Antananarivo/Data/KeyBuildings/KB_04"
			},
			new KeyBuildingConfig
			{
				Name = "[19469]Antananarivo: Rova",
				Description = "[19470]Antananarivo: Rova Description",
				HelperMessage = "[19471]Antananarivo: You can't unlock new levels until you've built the Rova",
				Image = "Game/Levels/Antananarivo/Data/KeyBuildings/KB_05"
			},
			new KeyBuildingConfig
			{
				Name = "[19472]Antananarivo: Lokanga Boutique Hotel",
				Description = "[19473]Antananarivo: Lokanga Boutique Hotel Description",
				HelperMessage = "[19474]Antananarivo: You can't unlock new levels until you've built the Lokanga Boutique Hotel",
				Image = "Game/Levels/Antananarivo/Data/KeyBuildings/KB_06"
			},
			new KeyBuildingConfig
			{
				Name = "[19475]Antananarivo: Maison de Jean Laborde",
				Description = "[19476]Antananarivo: Maison de Jean Laborde Description",
				HelperMessage = "[19477]Antananarivo: You can't unlock new levels until you've built the Maison de Jean Laborde",
				Image = "Game/Levels/Antananarivo/Data/KeyBuildings/KB_07"
			},
			new KeyBuildingConfig
			{
				Name = "[19478]Antananarivo: Cathedrale catholique d Andohalo",
				Description = "[19479]Antananarivo: Cathedrale catholique d Andohalo Description",
				HelperMessage = "[19480]Antananarivo: You can't unlock new levels until you've built the Cathedrale catholique d Andohalo",
				Image = "Game/Levels/Antananarivo/Data/KeyBuildings/KB_08"
			},
			new KeyBuildingConfig
			{
				Name = "[19481]Antananarivo: Temple FJKM d'Ambatonakanga",
				Description = "[19482]Antananarivo: Temple FJKM d'Ambatonakanga Description",
				HelperMessage = "[19483]Antananarivo: You can't unlock new levels until you've built the Temple FJKM d'Ambatonakanga",
				Image = "Game/Levels/Antananarivo/Data/KeyBuildings/KB_09"
			},
			new KeyBuildingConfig
			{
				Name = "[19484]Antananarivo: Senate's Palace",
				Description = "[19485]Antananarivo: Senate's Palace Description",
				HelperMessage = "[19486]Antananarivo: You can't unlock new levels until you've built the Senate's Palace",
				Image = "Game/Levels/Antananarivo/Data/KeyBuildings/KB_10"
			},
			new KeyBuildingConfig
			{
				Name = "[19487]Antananarivo: Soarano train station",
				Description = "[19488]Antananarivo: Soarano train station Description",
				HelperMessage = "[19489]Antananarivo: You can't unlock new levels until you've built the Soarano train station",
				Image = "Game/Levels/Antananarivo/Data/KeyBuildings/KB_11"
			},
			new KeyBuildingConfig
			{
				Name = "[19490]Antananarivo: Presidential Palace",
				Description = "[19491]Antananarivo: Presidential Palace Description",
				HelperMessage = "[19492]Antananarivo: You can't unlock new levels until you've built the Presidential Palace",
				Image = "Game/Levels/Antananarivo/Data/KeyBuildings/KB_12"
			}
		};

		/// <summary>
		/// Only the start point gets a position. The end point keeps whatever position it already
		/// had and receives just a zero tangent angle, so the caller must have set the end position
		/// beforehand.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// The start is a fixed map coordinate, (5, -1), independent of the end point. Moving
			// the art or the map layout means changing this pair by hand.
			startPoint.Position = new Vector2(5, -1);
			startPoint.TangentAngle = 0;
			// A zero tangent weight on the start flattens that end's influence on the curve shape,
			// while the end point's weight is left untouched.
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Ten collectibles are constructed in order: lemur, then the nine building-gated ones. The
		/// created objects are not assigned to anything here; each constructor receives this map as
		/// its owner. Adding an eleventh collectible means adding a nested class and a line here.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new AntananarivoLemur(this);
			new AntananarivoAmba(this);
			new AntananarivoRugbyBall(this);
			new AntananarivoVanillaBranch(this);
			new AntananarivoStrawHat(this);
			new AntananarivoChameleon(this);
			new AntananarivoPen(this);
			new AntananarivoHelmet(this);
			new AntananarivoGoldenGlasses(this);
			new AntananarivoKabosy(this);
		}

		/// <summary>
		/// The only collectible not tied to a key building. It appears by level number, and its
		/// constructor may queue a task that introduces its character once the screen is free.
		/// </summary>
		private class AntananarivoLemur : ExtendedCollectible
		{
			/// <summary>
			/// Passed to the base constructor as the level argument. The other collectibles use a
			/// building id instead.
			/// </summary>
			private const int AppearsOnLevelNumber = 0;

			/// <summary>
			/// Static, so it is shared by every AntananarivoLemur and survives after the map that
			/// set it is gone. It starts false, turns true only inside IntroduceTask, and nothing
			/// here resets it.
			/// </summary>
			private static bool characterIntroduced;

			/// <summary>
			/// Each class pairs a numbered "LevelN-Collectible" widget name, an
			/// "AntananarivoCollectibleN" marker and an "SO" icon path numbered 1 to 10 in creation
			/// order. Editing one class means keeping these three in step.
			/// </summary>
			protected override string GetInitialString()
			{
				return "[19437]Antananarivo: Zoologist asks for Lemur at level 1";
			}

			protected override string GetGoalString()
			{
				return "[19438]Antananarivo: Collect all Lemur";
			}

			/// <summary>
			/// The level number in this name matches the level mentioned in GetInitialString, here
			/// level 1.
			/// </summary>
			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "AntananarivoCollectible1";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Antananarivo/Data/StoryAni/SO1";
			}

			/// <summary>
			/// The second base argument is true when the city data already lists at least one
			/// level, or when an earlier lemur already ran its introduction. For example, with zero
			/// levels and the flag still false it is false; with three levels it is true whatever
			/// the flag holds. The trailing 10 and the three nulls go to the base unchanged.
			/// </summary>
			public AntananarivoLemur(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, AppearsOnLevelNumber, null, null, null, 10)
			{
				// Whether the lemur ends up Invisible is decided by the base constructor. The
				// introduction is queued on the map root's task list only in that case, so a
				// visible lemur never schedules it.
				if (status == Status.Invisible) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// Polls until the map is the top dialog and the camera has no target widget. Only then
			/// does it introduce the character, so the introduction does not run over another
			/// dialog or a camera move.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				// The do-while yields 1f before the first check. This means at least one wait
				// always happens, even if the screen is already idle when the task starts.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// If the map is closing, the introduction is skipped and the static flag stays
				// false. A later lemur built with zero levels will then queue the task again.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// The first building-gated collectible. Its text mentions level 11.
		/// </summary>
		private class AntananarivoAmba : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 0 is the lowest id used. It falls on KbConfigs index 0 if the base indexes that
			/// table.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetInitialString()
			{
				return "[19439]Antananarivo: Ethnographer asks for Amba at level 11";
			}

			protected override string GetGoalString()
			{
				return "[19440]Antananarivo: Collect all Amba";
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "AntananarivoCollectible2";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Antananarivo/Data/StoryAni/SO2";
			}

			public AntananarivoAmba(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Rugby ball collectible. Its text mentions level 21.
		/// </summary>
		private class AntananarivoRugbyBall : AfterBuildingCollectible
		{
			/// <summary>
			/// Ids here run 0, 1, 2, 4, 5, 6, 8, 9, 10. So 3 and 7 are used by no collectible, and
			/// reusing one would put two collectibles behind the same building.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetInitialString()
			{
				return "[19441]Antananarivo: Rugby player asks for Rugby ball at level 21";
			}

			protected override string GetGoalString()
			{
				return "[19442]Antananarivo: Collect all Rugby ball";
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "AntananarivoCollectible3";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Antananarivo/Data/StoryAni/SO3";
			}

			public AntananarivoRugbyBall(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Vanilla branch collectible. Its text mentions level 31.
		/// </summary>
		private class AntananarivoVanillaBranch : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetInitialString()
			{
				return "[19443]Antananarivo: Businessman asks for Vanilla branch at level 31";
			}

			protected override string GetGoalString()
			{
				return "[19444]Antananarivo: Collect all Vanilla branch";
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "AntananarivoCollectible4";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Antananarivo/Data/StoryAni/SO4";
			}

			public AntananarivoVanillaBranch(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Straw hat collectible. Its id jumps from 2 to 4, and its text jumps from level 31 to
		/// level 51, skipping 41.
		/// </summary>
		private class AntananarivoStrawHat : AfterBuildingCollectible
		{
			/// <summary>
			/// Follows the id 3 gap noted on the rugby ball's constant.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 4;

			protected override string GetInitialString()
			{
				return "[19445]Antananarivo: Hiragasy performer asks for Straw hat at level 51";
			}

			protected override string GetGoalString()
			{
				return "[19446]Antananarivo: Collect all Straw hat";
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "AntananarivoCollectible5";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Antananarivo/Data/StoryAni/SO5";
			}

			public AntananarivoStrawHat(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Chameleon collectible. Its text mentions level 61.
		/// </summary>
		private class AntananarivoChameleon : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			protected override string GetInitialString()
			{
				return "[19447]Antananarivo: Zoologist asks for Chameleon at level 61";
			}

			protected override string GetGoalString()
			{
				return "[19448]Antananarivo: Collect all Chameleon";
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "AntananarivoCollectible6";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Antananarivo/Data/StoryAni/SO6";
			}

			public AntananarivoChameleon(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Pen collectible. Its text mentions level 71.
		/// </summary>
		private class AntananarivoPen : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			protected override string GetInitialString()
			{
				return "[19449]Antananarivo: Ethnographer asks for Pen at level 71";
			}

			protected override string GetGoalString()
			{
				return "[19450]Antananarivo: Collect all Pen";
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "AntananarivoCollectible7";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Antananarivo/Data/StoryAni/SO7";
			}

			public AntananarivoPen(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Helmet collectible. Its id jumps from 6 to 8, and its text jumps from level 71 to level
		/// 91, skipping 81.
		/// </summary>
		private class AntananarivoHelmet : AfterBuildingCollectible
		{
			/// <summary>
			/// Follows the id 7 gap noted on the rugby ball's constant.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 8;

			protected override string GetInitialString()
			{
				return "[19451]Antananarivo: Rugby player asks for Helmet at level 91";
			}

			protected override string GetGoalString()
			{
				return "[19452]Antananarivo: Collect all Helmet";
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "AntananarivoCollectible8";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Antananarivo/Data/StoryAni/SO8";
			}

			public AntananarivoHelmet(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Golden glasses collectible. Its text mentions level 101.
		/// </summary>
		private class AntananarivoGoldenGlasses : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			protected override string GetInitialString()
			{
				return "[19453]Antananarivo: Businessman asks for Golden glasses at level 101";
			}

			protected override string GetGoalString()
			{
				return "[19454]Antananarivo: Collect all Golden glasses";
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "AntananarivoCollectible9";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Antananarivo/Data/StoryAni/SO9";
			}

			public AntananarivoGoldenGlasses(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Kabosy collectible, the last one created. Its text mentions level 111, and id 10 is the
		/// highest used, leaving KbConfigs index 11 with no collectible.
		/// </summary>
		private class AntananarivoKabosy : AfterBuildingCollectible
		{
			/// <summary>
			/// With id 10, the steps seen above hold throughout: each id k pairs with level 10k +
			/// 11 in these texts, so 10 gives 111.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 10;

			protected override string GetInitialString()
			{
				return "[19455]Antananarivo: Hiragasy performer asks for Kabosy at level 111";
			}

			protected override string GetGoalString()
			{
				return "[19456]Antananarivo: Collect all Kabosy";
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "AntananarivoCollectible10";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Antananarivo/Data/StoryAni/SO10";
			}

			public AntananarivoKabosy(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
	}
}
