/*
 * Describes a city map with twelve story characters, twelve key buildings and ten collectibles.
 * The story and key-building arrays are public static tables in matching order, and their entries
 * pair card and goal text with image paths. Apart from the arrival path, all scrolling and zoom
 * behaviour comes from the Map base class. CreateCollectibles builds the ten collectibles in story
 * order. The first, NairobiGlasses, is introduced by polling until the map is idle, and its
 * introduction is remembered in a static flag. Each of the other nine is constructed with the
 * index of the key building it waits for.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class Nairobi : Map
	{
		/// <summary>
		/// Twelve entries, SO1 to SO12. Several characters appear more than once, and each GoalText
		/// holds a {0} slot for a count to be formatted in.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new[]
			{
				new SoConfig
				{
					// Unlike the event map's entries, these also set GoalText. It uses the verb
					// "Drop" except SO3, which uses "Grow".
					Title = "[17414]Nairobi SO1 Title",
					Description = "[17415]Nairobi SO1 Desc",
					Character = "NairobiRacer",
					CardName = "[17416]Nairobi SO1 Card",
					CardImage = "6",
					GoalText = "[17450]Nairobi: Drop {0} SO1"
				},
				new SoConfig
				{
					Title = "[17417]Nairobi SO2 Title",
					Description = "[17418]Nairobi SO2 Desc",
					Character = "NairobiMaasaiWoman",
					CardName = "[17419]Nairobi SO2 Card",
					CardImage = "13",
					GoalText = "[17451]Nairobi: Drop {0} SO2"
				},
				new SoConfig
				{
					Title = "[17420]Nairobi SO3 Title",
					Description = "[17421]Nairobi SO3 Desc",
					Character = "NairobiMaasaiWoman",
					CardName = "[17422]Nairobi SO3 Card",
					CardImage = "28",
					GoalText = "[17452]Nairobi: Grow {0} SO3"
				},
				new SoConfig
				{
					Title = "[17423]Nairobi SO4 Title",
					Description = "[17424]Nairobi SO4 Desc",
					Character = "NairobiMaasaiWoman",
					CardName = "[17425]Nairobi SO4 Card",
					CardImage = "37",
					GoalText = "[17453]Nairobi: Drop {0} SO4"
				},
				new SoConfig
				{
					Title = "[17426]Nairobi SO5 Title",
					Description = "[17427]Nairobi SO5 Desc",
					Character = "NairobiOfficerKWS",
					CardName = "[17428]Nairobi SO5 Card",
					CardImage = "45",
					GoalText = "[17454]Nairobi: Drop {0} SO5"
				},
				new SoConfig
				{
					Title = "[17429]Nairobi SO6 Title",
					Description = "[17430]Nairobi SO6 Desc",
					Character = "NairobiFarmer",
					CardName = "[17431]Nairobi SO6 Card",
					CardImage = "57",
					GoalText = "[17455]Nairobi: Drop {0} SO6"
				},
				new SoConfig
				{
					Title = "[17432]Nairobi SO7 Title",
					Description = "[17433]Nairobi SO7 Desc",
					Character = "NairobiTeacher",
					CardName = "[17434]Nairobi SO7 Card",
					CardImage = "64",
					GoalText = "[17456]Nairobi: Drop {0} SO7"
				},
				new SoConfig
				{
					Title = "[17435]Nairobi SO8 Title",
					Description = "[17436]Nairobi SO8 Desc",
					Character = "NairobiOfficerKWS",
					CardName = "[17437]Nairobi SO8 Card",
					CardImage = "74",
					GoalText = "[17457]Nairobi: Drop {0} SO8"
				},
				new SoConfig
				{
					Title = "[17438]Nairobi SO9 Title",
					Description = "[17439]Nairobi SO9 Desc",
					Character = "NairobiTeacher",
					CardName = "[17440]Nairobi SO9 Card",
					CardImage = "82",
					GoalText = "[17458]Nairobi: Drop {0} SO9"
				},
				new SoConfig
				{
					Title = "[17441]Nairobi SO10 Title",
					Description = "[17442]Nairobi SO10 Desc",
					Character = "NairobiRacer",
					CardName = "[17443]Nairobi SO10 Card",
					CardImage = "92",
					GoalText = "[17459]Nairobi: Drop {0} SO10"
				},
				new SoConfig
				{
					Title = "[17444]Nairobi SO11 Title",
					Description = "[17445]Nairobi SO11 Desc",
					Character = "NairobiFarmer",
					CardName = "[17446]Nairobi SO11 Card",
					CardImage = "102",
					GoalText = "[17460]Nairobi: Drop {0} SO11"
				},
				new SoConfig
				{
					Title = "[17447]Nairobi SO12 Title",
					Description = "[17448]Nairobi SO12 Desc",
					Character = "NairobiRacer",
					CardName = "[17449]Nairobi SO12 Card",
					CardImage = "112",
					GoalText = "[17461]Nairobi: Drop {0} SO12"
				}
			};

		/// <summary>
		/// Twelve entries, KB_01 to KB_12. Each HelperMessage names the building that blocks new
		/// levels until it is built.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new[]
			{
				new KeyBuildingConfig
				{
					Name = "[17378]Nairobi: Karen Blixen Museum",
					Description = "[17379]Nairobi: Karen Blixen Museum Description",
					HelperMessage = "[17380]Nairobi: You can't unlock new levels until you've built the Karen Blixen Museum",
					Image = "Game/Levels/Nairobi/Data/KeyBuildings/KB_01"
				},
				new KeyBuildingConfig
				{
					Name = "[17381]Nairobi: Kenyan Parliament Building",
					Description = "[17382]Nairobi: Kenyan Parliament Building Description",
					HelperMessage = "[17383]Nairobi: You can't unlock new levels until you've built the Kenyan Parliament Building",
					Image = "Game/Levels/Nairobi/Data/KeyBuildings/KB_02"
				},
				new KeyBuildingConfig
				{
					Name = "[17384]Nairobi: Sarit Centre",
					Description = "[17385]Nairobi: Sarit Centre Description",
					HelperMessage = "[17386]Nairobi: You can't unlock new levels until you've built the Sarit Centre",
					Image = "Game/Levels/Nairobi/Data/KeyBuildings/KB_03"
				},
				new KeyBuildingConfig
				{
					Name = "[17387]Nairobi: Kenya National Theatre",
					Description = "[17388]Nairobi: Kenya National Theatre Description",
					HelperMessage = "[17389]Nairobi: You can't unlock new levels until you've built the Kenya National Theatre",
					Image = "Game/Levels/Nairobi/Data/KeyBuildings/KB_04"
				},
				new KeyBuildingConfig
				{
					Name = "[17390]Nairobi: University of Nairobi Towers",
					Description = "[17391]Nairobi: University of Nairobi Towers Description",
					HelperMessage = "[17392]Nairobi: You can't unlock new levels until you've built the University of Nairobi Towers",
					Image = "Game/Levels/Nairobi/Data/KeyBuildings/KB_05"
				},
				new KeyBuildingConfig
				{
					Name = "[17393]Nairobi: Nairobi Galler",
					Description = "[17394]Nairobi: Nairobi Galler Description",
					HelperMessage = "[17395]Nairobi: You can't unlock new levels until you've built the Nairobi Galler",
					Image = "Game/Levels/Nairobi/Data/KeyBuildings/KB_06"
				},
				new KeyBuildingConfig
				{
					Name = "[17396]Nairobi: Cathedral Basilica of the Holy Family",
					Description = "[17397]Nairobi: Cathedral Basilica of the Holy Family Description",
					HelperMessage = "[17398]Nairobi: You can't unlock new levels until you've built the Cathedral Basilica of the Holy Family",
					Image = "Game/Levels/Nairobi/Data/KeyBuildings/KB_07"
				},
				new KeyBuildingConfig
				{
					Name = "[17399]Nairobi: Kenyatta International Convention Centre",
					Description = "[17400]Nairobi: Kenyatta International Convention Centre Description",
					HelperMessage = "[17401]Nairobi: You can't unlock new levels until you've built the Kenyatta International Convention Centre",
					Image = "Game/Levels/Nairobi/Data/KeyBuildings/KB_08"
				},
				new KeyBuildingConfig
				{
					Name = "[17402]Nairobi: Times tower",
					Description = "[17403]Nairobi: Times tower Description",
					HelperMessage = "[17404]Nairobi: You can't unlock new levels until you've built the Times tower",
					Image = "Game/Levels/Nairobi/Data/KeyBuildings/KB_09"
				},
				new KeyBuildingConfig
				{
					Name = "[17405]Nairobi: Nairobi railway station",
					Description = "[17406]Nairobi: Nairobi railway station Description",
					HelperMessage = "[17407]Nairobi: You can't unlock new levels until you've built the Nairobi railway station",
					Image = "Game/Levels/Nairobi/Data/KeyBuildings/KB_10"
				},
				new KeyBuildingConfig
				{
					Name = "[17408]Nairobi: African Heritage House",
					Description = "[17409]Nairobi: African Heritage House Description",
					HelperMessage = "[17410]Nairobi: You can't unlock new levels until you've built the African Heritage House",
					Image = "Game/Levels/Nairobi/Data/KeyBuildings/KB_11"
				},
				new KeyBuildingConfig
				{
					Name = "[17411]Nairobi: Jomo Kenyatta International Airport",
					Description = "[17412]Nairobi: Jomo Kenyatta International Airport Description",
					HelperMessage = "[17413]Nairobi: You can't unlock new levels until you've built the Jomo Kenyatta International Airport",
					Image = "Game/Levels/Nairobi/Data/KeyBuildings/KB_12"
				}
			};

		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// The path starts at (-5, 6.5), higher than the event map's (-5, 0), with zero tangent
			// weight and a flat end tangent.
			startPoint.Position = new Vector2(-5.0f, 6.5f);
			startPoint.TangentAngle = 0.0f;
			startPoint.TangentWeight = 0.0f;
			endPoint.TangentAngle = 0.0f;
		}

		protected override void CreateCollectibles()
		{
			// Ten collectibles are built in story order. Each constructor receives this map and
			// registers itself there, so the new objects are not kept here.
			new NairobiGlasses(this);
			new NairobiBinoculars(this);
			new NairobiWrenches(this);
			new NairobiForksJembe(this);
			new NairobiNecklaces(this);
			new NairobiHelmets(this);
			new NairobiDodekaederModels(this);
			new NairobiScarfs(this);
			new NairobiHats(this);
			new NairobiRungu(this);
		}

		private class NairobiGlasses : ExtendedCollectible
		{
			/// <summary>
			/// This static flag belongs only to this class. It persists for the run, so a rebuilt
			/// map does not repeat the introduction after it has happened once.
			/// </summary>
			static private bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "NairobiCollectible1";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Nairobi/Data/StoryAni/SO1";
			}

			protected override string GetInitialString()
			{
				return "[17358]Nairobi: Teacher asks for Glasses at level 1";
			}

			protected override string GetGoalString()
			{
				return "[17359]Nairobi: Collect all Glasses";
			}

			/// <summary>
			/// The second base argument is true once any level data exists or the introduction has
			/// already run. The remaining arguments (0, three nulls, 10, false) match those of the
			/// event map's first collectible.
			/// </summary>
			public NairobiGlasses(Map owner) :
				base(
					owner,
					owner.cityData.Levels.Count > 0 || characterIntroduced,
					0, null, null, null, 10, false)
			{
				// Only the NotStarted state schedules the introduction. No branch here handles
				// Done, so this class plays no ShownDone animation.
				if (status == Status.NotStarted) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			private IEnumerator<object> IntroduceTask()
			{
				// Yields 1f per pass and keeps waiting while another dialog is on top or a camera
				// target widget exists.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// Skipping this when the map is closing leaves the flag false, so the next map
				// instance schedules the introduction again.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		private class NairobiBinoculars : AfterBuildingCollectible
		{
			/// <summary>
			/// Waits on key building index 0, the first entry of KbConfigs.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "NairobiCollectible2";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Nairobi/Data/StoryAni/SO2";
			}

			protected override string GetInitialString()
			{
				return "[17360]Nairobi: Officer KWS asks for Binoculars at level 11";
			}

			protected override string GetGoalString()
			{
				return "[17361]Nairobi: Collect all Binoculars";
			}

			/// <summary>
			/// The three nulls and 10 are passed unchanged to the base class, as in every other
			/// collectible in this map.
			/// </summary>
			public NairobiBinoculars(Map owner) : base(owner, AppearsAfterKeyBuildingId,
				null, null, null, 10)
			{
			}
		}

		private class NairobiWrenches : AfterBuildingCollectible
		{
			/// <summary>
			/// Key building index 1. Character roots step ten levels per collectible, starting from
			/// Level11 here.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "NairobiCollectible3";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Nairobi/Data/StoryAni/SO3";
			}

			protected override string GetInitialString()
			{
				return "[17362]Nairobi: Racer asks for Wrenches at level 21";
			}

			protected override string GetGoalString()
			{
				return "[17363]Nairobi: Collect all Wrenches";
			}

			/// <summary>
			/// The body is empty; construction relies entirely on the base class and the key
			/// building index.
			/// </summary>
			public NairobiWrenches(Map owner) : base(owner, AppearsAfterKeyBuildingId,
				null, null, null, 10)
			{
			}
		}

		private class NairobiForksJembe : AfterBuildingCollectible
		{
			/// <summary>
			/// Key building index 2. The next collectible jumps to index 4, so index 3 gates none
			/// of them.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "NairobiCollectible4";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Nairobi/Data/StoryAni/SO4";
			}

			protected override string GetInitialString()
			{
				return "[17364]Nairobi: Farmer asks for Forks Jembe at level 31";
			}

			protected override string GetGoalString()
			{
				return "[17365]Nairobi: Collect all Forks Jembe";
			}

			/// <summary>
			/// Passes key building index 2 with the same null and 10 arguments as its siblings.
			/// </summary>
			public NairobiForksJembe(Map owner) : base(owner, AppearsAfterKeyBuildingId,
				null, null, null, 10)
			{
			}
		}

		private class NairobiNecklaces : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 4 pairs with the Level51 root. Indices increase with the level number, except
			/// for the skipped ones.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "NairobiCollectible5";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Nairobi/Data/StoryAni/SO5";
			}

			protected override string GetInitialString()
			{
				return "[17366]Nairobi: Maasai woman asks for Necklaces at level 51";
			}

			protected override string GetGoalString()
			{
				return "[17367]Nairobi: Collect all Necklaces";
			}

			/// <summary>
			/// Construction is the same as for the other AfterBuildingCollectible classes; only the
			/// index differs.
			/// </summary>
			public NairobiNecklaces(Map owner) : base(owner, AppearsAfterKeyBuildingId,
				null, null, null, 10)
			{
			}
		}

		private class NairobiHelmets : AfterBuildingCollectible
		{
			/// <summary>
			/// Key building index 5, paired with the Level61 root.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "NairobiCollectible6";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Nairobi/Data/StoryAni/SO6";
			}

			protected override string GetInitialString()
			{
				return "[17368]Nairobi: Racer asks for Helmets at level 61";
			}

			protected override string GetGoalString()
			{
				return "[17369]Nairobi: Collect all Helmets";
			}

			/// <summary>
			/// No state-specific handling follows; the base class decides visibility from index 5.
			/// </summary>
			public NairobiHelmets(Map owner) : base(owner, AppearsAfterKeyBuildingId,
				null, null, null, 10)
			{
			}
		}

		private class NairobiDodekaederModels : AfterBuildingCollectible
		{
			/// <summary>
			/// Key building index 6. The next collectible uses index 8, so index 7 gates none of
			/// them.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "NairobiCollectible7";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Nairobi/Data/StoryAni/SO7";
			}

			protected override string GetInitialString()
			{
				return "[17370]Nairobi: Teacher asks for Dodekaeder models at level 71";
			}

			protected override string GetGoalString()
			{
				return "[17371]Nairobi: Collect all Dodekaeder models";
			}

			/// <summary>
			/// Passes index 6 and the shared arguments to the base class.
			/// </summary>
			public NairobiDodekaederModels(Map owner) : base(owner, AppearsAfterKeyBuildingId,
				null, null, null, 10)
			{
			}
		}

		private class NairobiScarfs : AfterBuildingCollectible
		{
			/// <summary>
			/// Key building index 8, paired with the Level91 root.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "NairobiCollectible8";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Nairobi/Data/StoryAni/SO8";
			}

			protected override string GetInitialString()
			{
				return "[17372]Nairobi: Farmer asks for Scarfs at level 91";
			}

			protected override string GetGoalString()
			{
				return "[17373]Nairobi: Collect all Scarfs";
			}

			/// <summary>
			/// Same argument pattern as the other collectibles, with index 8.
			/// </summary>
			public NairobiScarfs(Map owner) : base(owner, AppearsAfterKeyBuildingId,
				null, null, null, 10)
			{
			}
		}

		private class NairobiHats : AfterBuildingCollectible
		{
			/// <summary>
			/// Key building index 9, paired with the Level101 root.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "NairobiCollectible9";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Nairobi/Data/StoryAni/SO9";
			}

			protected override string GetInitialString()
			{
				return "[17374]Nairobi: Officer KWS asks for Hats at level 101";
			}

			protected override string GetGoalString()
			{
				return "[17375]Nairobi: Collect all Hats";
			}

			/// <summary>
			/// Passes index 9 to the base class.
			/// </summary>
			public NairobiHats(Map owner) : base(owner, AppearsAfterKeyBuildingId,
				null, null, null, 10)
			{
			}
		}

		private class NairobiRungu : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 10 is the highest used here. Entry 11 of KbConfigs gates no collectible.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "NairobiCollectible10";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Nairobi/Data/StoryAni/SO10";
			}

			protected override string GetInitialString()
			{
				return "[17376]Nairobi: Maasai woman asks for Rungu at level 111";
			}

			protected override string GetGoalString()
			{
				return "[17377]Nairobi: Collect all Rungu";
			}

			/// <summary>
			/// This is the last collectible created in CreateCollectibles and is built like its
			/// siblings.
			/// </summary>
			public NairobiRungu(Map owner) : base(owner, AppearsAfterKeyBuildingId,
				null, null, null, 10)
			{
			}
		}
	}
}
