/*
 * Defines the Salvador city map by overriding hooks of the Map base class. The hooks shape the
 * arrival spline and create the city's ten collectibles. Two public static arrays hold twelve
 * story-objective card configs and twelve key-building configs. Each collectible is a nested class
 * that answers base-class queries with fixed strings: root widget name, dialog marker, icon
 * texture path, initial text and goal text. The first collectible derives from ExtendedCollectible
 * and introduces its character through a queued task guarded by a static flag. The other nine
 * derive from AfterBuildingCollectible and pass a key-building id constant to their base
 * constructor.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// Holds no instance state of its own; all behaviour comes from the overrides and the nested
	/// collectible classes below.
	/// </summary>
	public class Salvador : Map
	{
		/// <summary>
		/// Adjusts the two spline points the caller passes in. The start point gets a fixed
		/// position of (5, 1), a tangent angle of 270 and a tangent weight of 2. Only the end
		/// point's tangent angle is set to 0, so its position and weight keep whatever values the
		/// caller gave it.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(5, 1);
			startPoint.TangentAngle = 270;
			startPoint.TangentWeight = 2;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Builds one instance of each nested collectible, passing this map as owner. The results
		/// are not stored here, so any link from the collectible to the map must be made inside the
		/// constructors. The order matches the icon paths SO1 through SO10.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new SalvadorBandana(this);
			new SalvadorFlask(this);
			new SalvadorAcaraje(this);
			new SalvadorCap(this);
			new SalvadorCordaOnBelt(this);
			new SalvadorNecklase(this);
			new SalvadorMap(this);
			new SalvadorRespirator(this);
			new SalvadorBerimbau(this);
			new SalvadorDrumstick(this);
		}

		/// <summary>
		/// Twelve story-objective entries in a fixed order. Each GoalText holds a {0}
		/// composite-format placeholder that a caller must fill, for example through string.Format,
		/// before display. Character names repeat across entries; SalvadorStreetArtist, for
		/// instance, appears in the second, seventh and eleventh. The bracketed numbers in the text
		/// keys run consecutively, four per entry, so a new entry inserted in the middle would
		/// break that sequence.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new SoConfig[]
		{
			new SoConfig
			{
				// CardImage is a numeric string, and its value grows from one entry to the next,
				// from "6" up to "116".
				Title = "[20719]Salvador SO1 Title",
				Description = "[20720]Salvador SO1 Desc",
				Character = "SalvadorMasterCapoeira",
				CardName = "[20721]Salvador SO1 Card",
				CardImage = "6",
				GoalText = "[20722]Salvador: Drop {0} SO1",
			},
			new SoConfig
			{
				Title = "[20723]Salvador SO2 Title",
				Description = "[20724]Salvador SO2 Desc",
				Character = "SalvadorStreetArtist",
				CardName = "[20725]Salvador SO2 Card",
				CardImage = "15",
				GoalText = "[20726]Salvador: Drop {0} SO2",
			},
			new SoConfig
			{
				Title = "[20727]Salvador SO3 Title",
				Description = "[20728]Salvador SO3 Desc",
				Character = "SalvadorCarnivalMusician",
				CardName = "[20729]Salvador SO3 Card",
				CardImage = "28",
				GoalText = "[20730]Salvador: Drop {0} SO3",
			},
			new SoConfig
			{
				Title = "[20731]Salvador SO4 Title",
				Description = "[20732]Salvador SO4 Desc",
				Character = "SalvadorTouristGuide",
				CardName = "[20733]Salvador SO4 Card",
				CardImage = "34",
				GoalText = "[20734]Salvador: Drop {0} SO4",
			},
			new SoConfig
			{
				Title = "[20735]Salvador SO5 Title",
				Description = "[20736]Salvador SO5 Desc",
				Character = "SalvadorVisitor",
				CardName = "[20737]Salvador SO5 Card",
				CardImage = "43",
				GoalText = "[20738]Salvador: Drop {0} SO5",
			},
			new SoConfig
			{
				Title = "[20739]Salvador SO6 Title",
				Description = "[20740]Salvador SO6 Desc",
				Character = "SalvadorCarnivalMusician",
				CardName = "[20741]Salvador SO6 Card",
				CardImage = "53",
				GoalText = "[20742]Salvador: Drop {0} SO6",
			},
			new SoConfig
			{
				Title = "[20743]Salvador SO7 Title",
				Description = "[20744]Salvador SO7 Desc",
				Character = "SalvadorStreetArtist",
				CardName = "[20745]Salvador SO7 Card",
				CardImage = "62",
				GoalText = "[20746]Salvador: Drop {0} SO7",
			},
			new SoConfig
			{
				Title = "[20747]Salvador SO8 Title",
				Description = "[20748]Salvador SO8 Desc",
				Character = "SalvadorMasterCapoeira",
				CardName = "[20749]Salvador SO8 Card",
				CardImage = "74",
				GoalText = "[20750]Salvador: Drop {0} SO8",
			},
			new SoConfig
			{
				Title = "[20751]Salvador SO9 Title",
				Description = "[20752]Salvador SO9 Desc",
				Character = "SalvadorVisitor",
				CardName = "[20753]Salvador SO9 Card",
				CardImage = "84",
				GoalText = "[20754]Salvador: Drop {0} SO9",
			},
			new SoConfig
			{
				Title = "[20755]Salvador SO10 Title",
				Description = "[20756]Salvador SO10 Desc",
				Character = "SalvadorTouristGuide",
				CardName = "[20757]Salvador SO10 Card",
				CardImage = "95",
				GoalText = "[20758]Salvador: Drop {0} SO10",
			},
			new SoConfig
			{
				Title = "[20759]Salvador SO11 Title",
				Description = "[20760]Salvador SO11 Desc",
				Character = "SalvadorStreetArtist",
				CardName = "[20761]Salvador SO11 Card",
				CardImage = "104",
				GoalText = "[20762]Salvador: Drop {0} SO11",
			},
			new SoConfig
			{
				Title = "[20763]Salvador SO12 Title",
				Description = "[20764]Salvador SO12 Desc",
				Character = "SalvadorVisitor",
				CardName = "[20765]Salvador SO12 Card",
				CardImage = "116",
				GoalText = "[20766]Salvador: Drop {0} SO12",
			},
		};

		/// <summary>
		/// Twelve key-building entries, indexed 0 to 11. The entry at index i uses image KB_(i+1);
		/// index 0 uses KB_01, for example. Each HelperMessage names the same building as its Name.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig[]
		{
			new KeyBuildingConfig
			{
				// Name, Description and HelperMessage keys take three consecutive bracketed
				// numbers, 20683 to 20718 across the array.
				Name = "[20683]Salvador: Bahia Naútico Museum",
				Description = "[20684]Salvador: Bahia Naútico Museum Description",
				HelperMessage = "[20685]Salvador: You can't unlock new levels until you've built the Bahia Naútico Museum",
				Image = "Game/Levels/Salvador/Data/KeyBuildings/KB_01",
			},
			new KeyBuildingConfig
			{
				Name = "[20686]Salvador: Carlos Costa Pinto Museum",
				Description = "[20687]Salvador: Carlos Costa Pinto Museum Description",
				HelperMessage = "[20688]Salvador: You can't unlock new levels until you've built the Carlos Costa Pinto Museum",
				Image = "Game/Levels/Salvador/Data/KeyBuildings/KB_02",
			},
			new KeyBuildingConfig
			{
				Name = "[20689]Salvador: Teatro Castro Alves",
				Description = "[20690]Salvador: Teatro Castro Alves Description",
				HelperMessage = "[20691]Salvador: You can't unlock new levels until you've built the Teatro Castro Alves",
				Image = "Game/Levels/Salvador/Data/KeyBuildings/KB_03",
			},
			new KeyBuildingConfig
			{
				Name = "[20692]Salvador: Itaipava Arena Fonte Nova",
				Description = "[20693]Salvador: Itaipava Arena Fonte Nova Description",
				HelperMessage = "[20694]Salvador: You can't unlock new levels until you've built the Itaipava Arena Fonte Nova",
				Image = "Game/Levels/Salvador/Data/KeyBuildings/KB_04",
			},
			new KeyBuildingConfig
			{
				Name = "[20695]Salvador: Rio Branco Palace",
				Description = "[20696]Salvador: Rio Branco Palace Description",
				HelperMessage = "[20697]Salvador: You can't unlock new levels until you've built the Rio Branco Palace",
				Image = "Game/Levels/Salvador/Data/KeyBuildings/KB_05",
			},
			new KeyBuildingConfig
			{
				Name = "[20698]Salvador: Elevador Lacerda",
				Description = "[20699]Salvador: Elevador Lacerda Description",
				HelperMessage = "[20700]Salvador: You can't unlock new levels until you've built the Elevador Lacerda",
				Image = "Game/Levels/Salvador/Data/KeyBuildings/KB_06",
			},
			new KeyBuildingConfig
			{
				Name = "[20701]Salvador: Afro-Brazilian Museum UFBA",
				Description = "[20702]Salvador: Afro-Brazilian Museum UFBA Description",
				HelperMessage = "[20703]Salvador: You can't unlock new levels until you've built the Afro-Brazilian Museum UFBA",
				Image = "Game/Levels/Salvador/Data/KeyBuildings/KB_07",
			},
			new KeyBuildingConfig
			{
				Name = "[20704]Salvador: Cathedral of Salvador",
				Description = "[20705]Salvador: Cathedral of Salvador Description",
				HelperMessage = "[20706]Salvador: You can't unlock new levels until you've built the Cathedral of Salvador",
				Image = "Game/Levels/Salvador/Data/KeyBuildings/KB_08",
			},
			new KeyBuildingConfig
			{
				Name = "[20707]Salvador: Church of the Third Order of Our Lady of the Rosary",
				Description = "[20708]Salvador: Church of the Third Order of Our Lady of the Rosary Description",
				HelperMessage = "[20709]Salvador: You can't unlock new levels until you've built the Church of the Third Order of Our Lady of the Rosary",
				Image = "Game/Levels/Salvador/Data/KeyBuildings/KB_09",
			},
			new KeyBuildingConfig
			{
				Name = "[20710]Salvador: Foundation Casa de Jorge Amado",
				Description = "[20711]Salvador: Foundation Casa de Jorge Amado Description",
				HelperMessage = "[20712]Salvador: You can't unlock new levels until you've built the Foundation Casa de Jorge Amado",
				Image = "Game/Levels/Salvador/Data/KeyBuildings/KB_10",
			},
			new KeyBuildingConfig
			{
				Name = "[20713]Salvador: Barradão",
				Description = "[20714]Salvador: Barradão Description",
				HelperMessage = "[20715]Salvador: You can't unlock new levels until you've built the Barradão",
				Image = "Game/Levels/Salvador/Data/KeyBuildings/KB_11",
			},
			new KeyBuildingConfig
			{
				Name = "[20716]Salvador: São Marcelo Fort",
				Description = "[20717]Salvador: São Marcelo Fort Description",
				HelperMessage = "[20718]Salvador: You can't unlock new levels until you've built the São Marcelo Fort",
				Image = "Game/Levels/Salvador/Data/KeyBuildings/KB_12",
			},
		};

		/// <summary>
		/// Only collectible built on ExtendedCollectible instead of AfterBuildingCollectible, so it
		/// does not take a key-building id. It waits for a quiet moment on the map and then
		/// introduces its character once.
		/// </summary>
		class SalvadorBandana : ExtendedCollectible
		{
			/// <summary>
			/// Static, so one value is shared by every SalvadorBandana instance and survives for
			/// the life of the process. Once a map instance has run the introduction, later
			/// instances see it as true.
			/// </summary>
			static bool characterIntroduced;

			/// <summary>
			/// Root widget name follows the pattern "Level{n}-Collectible". Each sibling class uses
			/// the same pattern with the level number that appears in its initial string.
			/// </summary>
			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SalvadorCollectible1";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Salvador/Data/StoryAni/SO1";
			}

			protected override string GetInitialString()
			{
				return "[20663]Salvador: StreetArtist asks for Bandana at level 1";
			}

			protected override string GetGoalString()
			{
				return "[20664]Salvador: Collect all Bandana";
			}

			/// <summary>
			/// The second base argument is true when the city already has levels or the
			/// introduction has run before. For example, a city with zero levels and no prior
			/// introduction passes false. After IntroduceTask has set the flag, a new Salvador
			/// instance with zero levels passes true. The remaining arguments, 0, three nulls and
			/// 10, go to the base unchanged.
			/// </summary>
			public SalvadorBandana(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null, 10)
			{
				// Status is read after the base constructor has run, so it reflects whatever the
				// base set. The intro task is queued on the map root's task list only while the
				// item is uncollected.
				if (status == CollectibleStatus.Uncollected)
					m.Root.Tasks.Add(IntroduceTask());
			}

			/// <summary>
			/// Coroutine run by the map's task list. The do-while loop yields 1f before its first
			/// check, so at least one pass always elapses. It keeps looping while the map is not
			/// the top dialog or the camera still has a target widget. It ends only when both
			/// conditions clear.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do yield return 1f;
				while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// If the map started closing while the task waited, the introduction is skipped
				// and the static flag stays unchanged.
				if (!m.closing)
				{
					// The flag is set before IntroduceCharacter is called, so it stays true even
					// if that call throws.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Appears after the key building with id 0. The id is passed to AfterBuildingCollectible
		/// along with three nulls and 10.
		/// </summary>
		class SalvadorFlask : AfterBuildingCollectible
		{
			/// <summary>
			/// Compile-time constant, used only as the base constructor argument.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SalvadorCollectible2";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Salvador/Data/StoryAni/SO2";
			}

			protected override string GetInitialString()
			{
				return "[20665]Salvador: Visitor asks for Flask at level 11";
			}

			protected override string GetGoalString()
			{
				return "[20666]Salvador: Collect all Flask";
			}

			public SalvadorFlask(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10)
			{
			}
		}

		/// <summary>
		/// Same shape as SalvadorFlask, with key-building id 1 and level-21 widget and marker
		/// names.
		/// </summary>
		class SalvadorAcaraje : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SalvadorCollectible3";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Salvador/Data/StoryAni/SO3";
			}

			protected override string GetInitialString()
			{
				return "[20667]Salvador: TouristGuide asks for Acaraje at level 21";
			}

			protected override string GetGoalString()
			{
				return "[20668]Salvador: Collect all Acaraje";
			}

			/// <summary>
			/// Passes the same trailing arguments as every AfterBuildingCollectible sibling: three
			/// nulls and 10.
			/// </summary>
			public SalvadorAcaraje(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10)
			{
			}
		}

		/// <summary>
		/// Tied to key-building id 2; its strings refer to level 31.
		/// </summary>
		class SalvadorCap : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SalvadorCollectible4";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Salvador/Data/StoryAni/SO4";
			}

			protected override string GetInitialString()
			{
				return "[20669]Salvador: CarnivalMusician asks for Cap at level 31";
			}

			protected override string GetGoalString()
			{
				return "[20670]Salvador: Collect all Cap";
			}

			public SalvadorCap(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10)
			{
			}
		}

		/// <summary>
		/// Tied to key-building id 4. Across the siblings the ids run 0, 1, 2, 4, 5, 6, 8, 9, 10,
		/// so 3 and 7 are not used by any collectible.
		/// </summary>
		class SalvadorCordaOnBelt : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SalvadorCollectible5";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Salvador/Data/StoryAni/SO5";
			}

			protected override string GetInitialString()
			{
				return "[20671]Salvador: MasterCapoeira asks for Corda on belt at level 51";
			}

			protected override string GetGoalString()
			{
				return "[20672]Salvador: Collect all Corda on belt";
			}

			public SalvadorCordaOnBelt(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10)
			{
			}
		}

		/// <summary>
		/// Tied to key-building id 5; its strings refer to level 61. The class name spelling is
		/// used as it stands, and it also appears in the text keys.
		/// </summary>
		class SalvadorNecklase : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SalvadorCollectible6";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Salvador/Data/StoryAni/SO6";
			}

			protected override string GetInitialString()
			{
				return "[20673]Salvador: TouristGuide asks for Necklase at level 61";
			}

			protected override string GetGoalString()
			{
				return "[20674]Salvador: Collect all Necklase";
			}

			public SalvadorNecklase(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10)
			{
			}
		}

		/// <summary>
		/// Tied to key-building id 6. This nested class name matches the Map base type only in
		/// part, so within these nested classes an unqualified reference to Map still means the
		/// base type.
		/// </summary>
		class SalvadorMap : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SalvadorCollectible7";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Salvador/Data/StoryAni/SO7";
			}

			protected override string GetInitialString()
			{
				return "[20675]Salvador: Visitor asks for Map at level 71";
			}

			protected override string GetGoalString()
			{
				return "[20676]Salvador: Collect all Map";
			}

			public SalvadorMap(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10)
			{
			}
		}

		/// <summary>
		/// Tied to key-building id 8; its strings refer to level 91.
		/// </summary>
		class SalvadorRespirator : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SalvadorCollectible8";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Salvador/Data/StoryAni/SO8";
			}

			protected override string GetInitialString()
			{
				return "[20677]Salvador: StreetArtist asks for Respirator at level 91";
			}

			protected override string GetGoalString()
			{
				return "[20678]Salvador: Collect all Respirator";
			}

			public SalvadorRespirator(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10)
			{
			}
		}

		/// <summary>
		/// Tied to key-building id 9; its strings refer to level 101.
		/// </summary>
		class SalvadorBerimbau : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SalvadorCollectible9";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Salvador/Data/StoryAni/SO9";
			}

			protected override string GetInitialString()
			{
				return "[20679]Salvador: MasterCapoeira asks for Berimbau at level 101";
			}

			protected override string GetGoalString()
			{
				return "[20680]Salvador: Collect all Berimbau";
			}

			public SalvadorBerimbau(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10)
			{
			}
		}

		/// <summary>
		/// Tied to key-building id 10, the highest id used, which still falls inside the range of
		/// the twelve KbConfigs entries. Its strings refer to level 111.
		/// </summary>
		class SalvadorDrumstick : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SalvadorCollectible10";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Salvador/Data/StoryAni/SO10";
			}

			protected override string GetInitialString()
			{
				return "[20681]Salvador: CarnivalMusician asks for Drumstick at level 111";
			}

			protected override string GetGoalString()
			{
				return "[20682]Salvador: Collect all Drumstick";
			}

			/// <summary>
			/// The last collectible created by CreateCollectibles, matching icon SO10 and dialog
			/// marker SalvadorCollectible10.
			/// </summary>
			public SalvadorDrumstick(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10)
			{
			}
		}
	}
}
